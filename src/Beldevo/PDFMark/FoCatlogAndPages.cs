/*
 * Writes the PDF Catalog object and the Pages tree object under the ids given to the constructor.
 * Init must supply the writer before WriteCatlogAndPages is called. The catalog points to the
 * Pages object with an indirect reference. Pages lists each supplied page id as "n 0 R" in Kids,
 * with /Count equal to the array length. For example, {5, 7} gives two kids and /Count 2, while an
 * empty array gives an empty Kids and /Count 0.
 */
using System;
using System.Text;

namespace Beldevo.PDFMark
{
    public class CCatlogAndPages
    {
        int _catalog;
        int _pages;
        IWritePDF _w;
        public CCatlogAndPages(int catlog, int pages)
        {
            _catalog = catlog;
            _pages = pages;
        }
        public void Init(IWritePDF w)
        {
            _w = w;
        }
        public void WriteCatlogAndPages(int[] page)
        {
            WriteCatalogObj();
            WritePagesObj(page);
        }
        void WriteCatalogObj()
        {
            _w.BeginObj(_catalog);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<</Type /Catalog");
            string s = string.Format("/Pages {0} 0 R", _pages);
            sb.AppendLine(s);
            sb.AppendLine(">>");
            _w.WriteContent(sb.ToString());
            _w.EndObj();
        }
        void WritePagesObj(int[] page)
        {
            _w.BeginObj(_pages);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<</Type /Pages");
            sb.AppendLine("/Kids [ ");
            string tmp;
            foreach (int p in page)
            {
                tmp = string.Format("{0} 0 R", p);
                sb.AppendLine(tmp);
            }
            sb.AppendLine("]");
            tmp = string.Format("/Count {0}", page.Length);
            sb.AppendLine(tmp);
            sb.AppendLine(">>");
            _w.WriteContent(sb.ToString());
            _w.EndObj();
        }
    }
}
