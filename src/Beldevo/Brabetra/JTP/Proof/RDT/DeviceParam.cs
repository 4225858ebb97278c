/*
 * Serializable device settings: a media info array and an automatic fit-to-page flag.
 */
using System;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    [Serializable]
    public struct RDTDeviceParam
    {
        public float[] MediaInfo;           //A3尺寸+边界
        public bool FitToPage;              //自动缩放
    }
}
