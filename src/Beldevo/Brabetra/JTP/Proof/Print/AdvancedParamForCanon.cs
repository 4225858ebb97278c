/*
 * Serializable advanced printer options: roll and auto-cut flags, ink and cartridge types, media
 * as both number and string, and print quality.
 */
using System;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public struct AdvancedParamForCanon
    {
        public bool NotRoll;
        public bool AutoCut;
        public int InkType;         //墨水类型
        public int BKInkType;       //墨盒类型
        public int MediaType;       //114介质类型
        public string MediaString;  //105介质类型
        public int PrintQuality;    //打印质量
    }
}
