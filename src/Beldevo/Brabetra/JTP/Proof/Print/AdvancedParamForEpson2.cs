/*
 * Serializable advanced printer options: front and back offsets, binding side, duplex and
 * economy-ink flags, input and output paper, and media as both number and string.
 */
using System;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public struct AdvancedParamForEpson2
    {
        public int FrontLeftOffset;
        public int FrontTopOffset;
        public int BackLeftOffset;
        public int BackTopOffset;
        public int BindSide;
        public bool DuplexPrint;
        public bool EconomyInk;
        public int InputPaper;
        public int OutputPaper;
        public int MediaType;
        public string MediaString;
    }
}
