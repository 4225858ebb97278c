/*
 * Collects the drawing operators for one PDF page and writes them out through an IWritePDF. The
 * content goes out as a stream object, followed by a page dictionary that points at it. Callers
 * set the writer, through the constructor or Init, and the media box. They then append content
 * with WriteContent and call WritePage once with the object numbers of the parent pages object and
 * the font.
 */
using System.Linq;
using System;
using System.Text;

namespace Beldevo.PDFMark
{
    public class CPDFPage
    {
        protected StringBuilder _resources;
        protected StringBuilder _pagedict;
        public CPDFPage(IWritePDF w)
            : this()
        {
            _w = w;
        }

        public CPDFPage()
        {
            _content = new StringBuilder();
            _resources = new StringBuilder();
            _pagedict = new StringBuilder();
            _box = new float[4];
        }
        
        public void Init(IWritePDF w)
        {
            _w = w;
        }
        /// <summary>
        /// Set one page size left,lower,right,upper
        /// </summary>
        /// <param name="box">array[4]</param>
        public void SetMediaBox(float[] box)
        {
            // CopyTo copies into the four-element _box, so a longer array throws and a shorter one
            // leaves the remaining corners unchanged.
            box.CopyTo(_box, 0);
        }

        public void WriteContent(string content)
        {
            _content.Append(content);
        }

        public void WritePage(int obj_parent, int obj_font)
        {
            // The content stream is written first so its object number exists for /Contents. The
            // resources text is built before the page dictionary because WritePageObj appends it.
            int obj_content = WriteContentObj();
            GetResourcesDict(obj_font);
            WritePageObj(obj_parent, obj_content);
        }

        protected virtual void GetResourcesDict(int obj_font)
        {
            _resources.AppendLine("/Resources");
            _resources.AppendLine("<<");
            _resources.AppendLine("/ProcSet [/PDF /Text]");
            string strfmt = string.Format(@"/Font <</F1 {0} 0 R>>", obj_font);
            _resources.AppendLine(strfmt);
        }

        protected virtual void WritePageObj(int obj_parent, int obj_content)
        {
            _pagedict.AppendLine("<</Type /Page");
            // The invariant culture keeps a period as the decimal mark in any locale, so a box of
            // 0, 0, 595.276, 841.89 prints as [ 0.00 0.00 595.28 841.89 ].
            string strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "/MediaBox [ {0:f2} {1:f2} {2:f2} {3:f2} ]", _box[0], _box[1], _box[2], _box[3]);
           _pagedict.AppendLine(strfmt);
            strfmt = string.Format(@"/Parent {0} 0 R", obj_parent);
            _pagedict.AppendLine(strfmt);
            strfmt = string.Format(@"/Contents {0} 0 R", obj_content);
            _pagedict.AppendLine(strfmt);
            _pagedict.Append(_resources.ToString());
        }
        protected int WriteContentObj()
        {
            int obj = _w.BeginObj();

            //get content bytes
            System.Text.Encoding encoder = System.Text.Encoding.Default;
            byte[] content = encoder.GetBytes(_content.ToString());

            // /Length is the byte count after encoding, not the character count, so it matches the
            // bytes written as the stream body.
            string strfmt = string.Format(@"<</Length {0}>>" + "\r\nstream\n", content.Length);
            _w.WriteContent(strfmt);

            _w.WriteContent(content);

            _w.WriteContent("\r\nendstream\r\n");

            _w.EndObj();
            return obj;
        }

        
        private StringBuilder _content;
        protected float[] _box;
        protected IWritePDF _w;
    }
}
