/*
 * Serializable index of one spot separation: its number, the total count and the spot name.
 */
using System;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    [Serializable]
    public struct SpotIndex      //set spotindex & spotnum
    {
        public int SpotNo;
        public int TotalSpotCount;
        public string SpotName;
    }
}
