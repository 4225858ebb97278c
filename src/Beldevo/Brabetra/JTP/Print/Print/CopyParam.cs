/*
 * Serializable copy settings: gap values, a copy count and a ganging flag.
 */
using System;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    [Serializable]
    public struct CopyParam
    {
        public float[] Gap;

        public int Copies;        //打印份数
        public bool bGanging;     //拼大版
    }
}
