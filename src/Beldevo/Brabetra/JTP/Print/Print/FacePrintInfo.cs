/*
 * Per-face print flags for first, last and separation, plus counts of copies, divided pages and
 * spots.
 */
namespace Beldevo.Brabetra.JTP.Print.Print
{
    public struct FacePrintInfo
    {
        public bool IsFirst;
        public bool IsLast;
        public bool IsSep;              //分色

        public int CopyNum;             //拼大版
        public int DivPageNum;          //单页校色
        public int DivSpotNum;          //单色校色
    }
}
