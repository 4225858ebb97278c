/*
 * Carries the colour names and hash bytes from one RIP run as two parallel lists, where Colors[i]
 * names the colour whose hash is HashVals[i].
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    [Serializable]
    public class HashResultArgs : EventArgs
    {
        public HashResultArgs(List<string> Colors, List<byte[]> HashVals)
        {
            this.Colors = Colors;
            this.HashVals = HashVals;
        }
        public List<string> Colors { get; private set; }
        public List<byte[]> HashVals { get; private set; }
    }
}
