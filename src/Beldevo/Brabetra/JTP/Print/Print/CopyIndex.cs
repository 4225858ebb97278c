using System;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    /// <summary>
    /// Pairs the current copy number with the total. Both are zero by default.
    /// </summary>
    [Serializable]
    public struct CopyIndex     //set copyinfo & copynum
    {
        public int CopyNo;          //当前份数NO
        public int TotalCopy;       //总的打印份数
    }
}
