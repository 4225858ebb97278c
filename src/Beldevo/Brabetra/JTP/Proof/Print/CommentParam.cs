/*
 * Serializable settings for annotation printing: three text values for attached info, tone curve
 * and colour correction, plus five flags that choose which items print.
 */
using System;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    /// <summary>
    /// 注释打印相关
    /// </summary>
    [Serializable]
    public struct CommentParam
    {
        public string strPrintAttachedInfo;
        public string strColorToneCurve;
        public string strColorCorrection;
        public bool bPrintColorSolution;
        public bool bPrintJobName;
        public bool bPrintStartTime;
        public bool bPrintTuneCurve;
        public bool bPrintComment;
    }
}
