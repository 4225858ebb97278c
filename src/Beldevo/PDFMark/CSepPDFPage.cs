/*
 * Builds the page object for a single separation. It declares gray as the only color space (CS1)
 * and adds a SeparationInfo dictionary naming the colorant SepName and listing the page objects
 * given to SetPages. SetPages must be called before the page is written, because WritePageObj
 * loops over _pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Utils;
namespace Beldevo.PDFMark
{
    public class CSepPDFPage : CPDFPage
    {
        private int[] _pages;
        public string SepName { get; set; }

        public CSepPDFPage(IWritePDF w)
            :base(w)
        {
        }

        public CSepPDFPage()
        {

        }

        public void SetPages(int[] pages)
        {
            // The array is copied, so later changes to the caller's array do not alter the
            // references written.
            _pages = new int[pages.Length];
            pages.CopyTo(_pages, 0);
        }
        protected override void GetResourcesDict(int obj_font)
        {
            base.GetResourcesDict(obj_font);
            _resources.AppendLine("/ColorSpace <</CS1 /DeviceGray>>");
            _resources.AppendLine(">>");
        }

        protected override void WritePageObj(int obj_parent, int obj_content)
        {
            int objnum = _w.BeginObj();
            // The base call fills _pagedict, and the separation entries are appended before the
            // dictionary is closed.
            base.WritePageObj(obj_parent, obj_content);
            //begin seperationinfo
            _pagedict.AppendLine("/SeparationInfo");
            _pagedict.AppendLine("<<");
            string str = string.Format("/DeviceColorant ({0})", SepName);
            _pagedict.AppendLine(str);
            _pagedict.Append("/Pages [");
            // Each page becomes an "N 0 R" reference on its own line; pages {4, 9} give "4 0 R"
            // and "9 0 R".
            for (int i = 0; i < _pages.Length; ++i)
            {
                str = string.Format("{0} 0 R ", _pages[i]);
                _pagedict.AppendLine(str);
            }
            _pagedict.AppendLine("]");
            _pagedict.AppendLine(">>");
            //end separationinfo

            _pagedict.AppendLine(">>");

            _w.WriteContent(_pagedict.ToString());

            _w.EndObj();
        }
    }
}
