/*
 * Serializable advanced printer options: bidirectional printing, auto-cut, ink type, quality,
 * speed and pass count.
 */
using System;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public struct AdvancedParamForHP2
    {
        public bool BiDirection;    //双向打印
        public bool AutoCut;
        public int InkType;

        public int PrintQuality;    //打印质量
        public int PrintSpeed;
        public int PrintPass;

    }
}
