/*
 * Event data for OnOPOver, carrying the IOperNorm whose pages have all been reported.
 */
using System;

namespace Beldevo.Brabetra.JTP.Norm
{
    public class NormOPOver : EventArgs
    {
        public IOperNorm OperNorm { get; set; }
    }
}
