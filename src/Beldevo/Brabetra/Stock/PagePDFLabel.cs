/*
 * Orders page labels by title using NaturalStringComparer, then by original page number; equal
 * titles with pages 3 and 7 compare negative.
 */
using System;
using Beldevo.Text;

namespace Beldevo.Brabetra.Stock
{
    public class PagePDFLabel : IComparable<PagePDFLabel>
    {
        public string Title;
        public int OrgPageNo;

        public int CompareTo(PagePDFLabel other)
        {
            int ret = NaturalStringComparer.Value.Compare(this.Title, other.Title);
            if (ret == 0) ret = this.OrgPageNo - other.OrgPageNo;
            return ret;
        }
    }
}
