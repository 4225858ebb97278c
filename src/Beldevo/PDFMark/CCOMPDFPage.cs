/*
 * Builds a page whose resources carry a ColorSpace dictionary with gray as CS0, CMYK as CS1 and
 * one indirect entry per registered spot color. AddSpotColor gives each spot the next CS index,
 * starting at 2, and records its object number. GetResourcesDict reads both tables back, so every
 * spot must be added before the page is written.
 */
using System;
using System.Collections;

namespace Beldevo.PDFMark
{
    public class CComPDFPage : CPDFPage
    {
        private Hashtable _SpotName2ObjNum;
        private Hashtable _CSIndex2SpotName;
        private int _CSIndex;

        public CComPDFPage(IWritePDF w)
            :base(w)
        {
            _SpotName2ObjNum = new System.Collections.Hashtable();
            _CSIndex2SpotName = new System.Collections.Hashtable();
            _CSIndex = 1;
        }

        public CComPDFPage()
        {
            _SpotName2ObjNum = new System.Collections.Hashtable();
            _CSIndex2SpotName = new System.Collections.Hashtable();
            _CSIndex = 1;
        }
        public void AddSpotColor(string spot, int objnum)
        {
            // _CSIndex starts at 1, so the pre-increment gives the first spot index 2 and the next
            // one 3. Adding a spot name that is already present makes the second Add throw, after
            // the index has already advanced.
            _CSIndex2SpotName.Add(++_CSIndex, spot);
            _SpotName2ObjNum.Add(spot, objnum);
        }

        /// <summary>
        /// Searches indices 2 through _CSIndex in order and returns the first match, or 0 when the
        /// name is not registered.
        /// </summary>
        public int GetSpotIndex(string spot)
        {
            for (int cur = 2; cur <= _CSIndex; ++cur)
            {
                string s = (string)_CSIndex2SpotName[cur];
                if (s.Equals(spot))
                    return cur;
            }
            return 0;
        }

        protected override void GetResourcesDict(int obj_font)
        {
            base.GetResourcesDict(obj_font);
            _resources.AppendLine("/ColorSpace");
            _resources.AppendLine("<</CS0 /DeviceGray");
            _resources.AppendLine("/CS1 /DeviceCMYK");
            
            // CS2 is always looked up by the spot named "All", not by whatever name index 2 holds.
            string str = string.Format("/CS2 {0} 0 R", _SpotName2ObjNum["All"]);
            _resources.AppendLine(str);
            // Entries from 3 upward map index to name and name to object number, so the third spot
            // added with object 15 writes "/CS4 15 0 R".
            for (int i = 3; i <= _CSIndex; ++i)
            {
                str = string.Format("/CS{0} {1} 0 R", i, _SpotName2ObjNum[_CSIndex2SpotName[i]]);
                _resources.AppendLine(str);
            }

            // The first >> ends the ColorSpace dictionary and the second ends the enclosing
            // resources dictionary.
            _resources.AppendLine(">>");

            _resources.AppendLine(">>");
        }

        protected override void WritePageObj(int obj_parent, int obj_content)
        {
            int objnum = _w.BeginObj();

            // The base call fills _pagedict inside the object opened above, and the closing >> is
            // appended before the text is written out.
            base.WritePageObj(obj_parent, obj_content);

            _pagedict.AppendLine(">>");

            _w.WriteContent(_pagedict.ToString());

            _w.EndObj();
        }
    }
}
