/*
 * Holds a page's type, its number within that type and its flags, and orders pages by type and
 * then by number.
 */
using System;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Stock
{
    [DataContract]
    public class PageTypeInfo : IComparable<PageTypeInfo>
    {
        [DataMember]
        public int PageType { get; set; }

        [DataMember]
        public int TypePageNo { get; set; }

        [DataMember]
        public PageFlags Flags { get; set; }

        private int PageTypeOrd
        {
            get
            {
                // Type 0 maps to int.MaxValue so that untyped pages sort after typed ones; for
                // example, 0 against 2 compares positive.
                return PageType == 0 ? int.MaxValue : PageType;
            }
        }

        public int CompareTo(PageTypeInfo other)
        {
            int ret = (this.PageTypeOrd) - other.PageTypeOrd;
            if (ret == 0) ret = this.TypePageNo - other.TypePageNo;
            return ret;
        }
    }
}
