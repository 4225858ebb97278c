/*
 * Serializable scaling settings: a fit flag and an array of scale factors.
 */
using System;

namespace Beldevo.Brabetra.JTP.Print.Rip
{
    [Serializable]
    public struct ScaleParam
    {
        public bool IsFit;
        public float[] Scale;
    }
}
