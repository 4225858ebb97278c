/*
 * Holds the mapping of one source page to a destination page, with a clip flag and a side value,
 * and a comparer that orders these mappings by destination page number. Null sorts before any
 * mapping, and two nulls compare equal.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Brabetra.JTP.Norm
{
    public class PageOrder
    {
        public PageOrder(string _orignFile,int _orignPageNo,int _destPageNo,bool _isClip,int _leftOrRight)
        {
            OrignFile = _orignFile;
            OrignPageNo = _orignPageNo;
            DestPageNo = _destPageNo;
            IsClip = _isClip;
            LeftOrRight = _leftOrRight;
        }
        public string OrignFile { get; set; }
        public string DestFile { get; set; }
        public int OrignPageNo { get; set; }
        public int DestPageNo { get; set; }
        public bool IsClip { get; set; }
        public int LeftOrRight { get; set; }
    }

    public class PageOrderComparer : IComparer<PageOrder>
    {
        public int Compare(PageOrder x, PageOrder y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;

                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                else
                {
                    // Only DestPageNo is compared, so mappings with the same destination page
                    // compare equal.
                    return x.DestPageNo.CompareTo(y.DestPageNo);
                }
            }
        }
    }
}
