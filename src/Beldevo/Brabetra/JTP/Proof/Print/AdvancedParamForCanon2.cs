/*
 * Serializable advanced printer options: bidirectional printing, media as both number and string,
 * auto-cut, paper path and print quality.
 */
using System;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public struct AdvancedParamForCanon2
    {
        public bool BiDirection;    //双向打印
        public int MediaType;       //114介质类型
        public string MediaString;  //105介质类型
        public int AutoCut;         //自动切纸
        public int PaperPath;       //纸张路径
        public int PrintQuality;    //打印质量

    }
}
