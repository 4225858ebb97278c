/*
 * Holds a dictionary from string keys to byte arrays.
 */
using System.Collections.Generic;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    public struct AntiCurveMap
    {
        public Dictionary<string, byte[]> Map;
    }
}
