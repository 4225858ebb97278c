/*
 * Serializable overlap settings: gap values, an enable flag and an auto-split flag.
 */
using System;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    [Serializable]
    public struct OverlapParam
    {
        public float[] Gap;
        public bool bEnable;
        public bool bAutoSplit;
    }
}
