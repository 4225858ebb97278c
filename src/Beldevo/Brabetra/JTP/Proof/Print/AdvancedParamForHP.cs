/*
 * Serializable advanced printer options: paper path, auto-cut, media as both number and string,
 * and print quality.
 */
using System;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public struct AdvancedParamForHP
    {
        public int PapaerPath;
        public bool AutoCut;
        public int MediaType;       //114介质类型
        public string MediaString;  //105介质类型
        public int PrintQuality;    //打印质量
    }
}
