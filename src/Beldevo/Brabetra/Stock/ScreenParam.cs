/*
 * Plain serializable holders: ScreenParam carries screening settings as public fields with no
 * checks. CurveSetInfo is a value type grouping four curve-set names.
 */
using System;
namespace Beldevo.Brabetra.Stock {
    [Serializable]
    public class ScreenParam {
        public int Frequency;
        public int GrayscaleLevel;
        public float Angle;
        public float FrequencyPointSize;
        public string ScreeningFamily;

        public ScreenParam() { }

    }
    [Serializable]
    public struct CurveSetInfo {
        public string TransferCurveSet;
        public string TuneCurveSet;
        public string IntendedCurveSet;//目标曲线
        public string DotGainCurveSet;
        /// <summary>
        /// The arguments are assigned in order: transfer, tune, intended, dot gain.
        /// </summary>
        public CurveSetInfo(string transfer, string tune, string intended, string dotGain) {
            TransferCurveSet = transfer;
            TuneCurveSet = tune;
            IntendedCurveSet = intended;
            DotGainCurveSet = dotGain;
        }
    }

}
