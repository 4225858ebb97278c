/*
 * Serializable position of one overlap tile: its number, the total count, its origin and its size.
 */
using System;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    [Serializable]
    public struct OverlapIndex
    {
        public int OverlapNo;
        public int TotalOverlapCount;
        public int PosX;
        public int PosY;
        public int Height;
        public int Width;
    }
}
