/*
 * Serializable pair: the current copy number and the total copy count.
 */
using System;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public struct CopyIndex
    {
        public int CopyNo;          //当前份数NO
        public int TotalCopy;       //总的打印份数
    }
}
