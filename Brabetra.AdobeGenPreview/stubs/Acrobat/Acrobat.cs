// Stand-in for Adobe Acrobat's automation interface (Acrobat COM type library, AcroExch.*; not to be had
// here): PDFsharp opens the document and reads its pages' sizes; copying a page gives a white bitmap of the
// rectangle asked for, at the zoom asked for, which the page keeps for the caller to read (Mono's clipboard
// carries no bitmap).
using System;
using System.Drawing;
using System.Windows.Forms;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Acrobat
{
    public interface CAcroPDDoc
    {
        bool Open(string szFullPath);
        int GetNumPages();
        object AcquirePage(int nPage);
        bool Close();
    }

    public interface CAcroPDPage
    {
        object GetSize();
        bool CopyToClipboard(object boundRect, short nXOrigin, short nYOrigin, short nZoom);
    }

    public interface CAcroRect
    {
        short Left { get; set; }
        short Top { get; set; }
        short right { get; set; }
        short bottom { get; set; }
    }

    public interface CAcroPoint
    {
        short x { get; set; }
        short y { get; set; }
    }

    public class AcroPDDocClass : CAcroPDDoc
    {
        private PdfDocument _pdf;

        public bool Open(string szFullPath)
        {
            try
            {
                _pdf = PdfReader.Open(szFullPath, PdfDocumentOpenMode.Import);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public int GetNumPages()
        {
            return _pdf.PageCount;
        }

        public object AcquirePage(int nPage)
        {
            return new AcroPDPageClass(_pdf.Pages[nPage]);
        }

        public bool Close()
        {
            _pdf = null;
            return true;
        }
    }

    public class AcroPDPageClass : CAcroPDPage
    {
        private readonly PdfPage _page;

        public AcroPDPageClass(PdfPage page)
        {
            _page = page;
        }

        /// <summary>
        /// What the last CopyToClipboard copied
        /// </summary>
        public IDataObject ClipboardData { get; private set; }

        public object GetSize()
        {
            return new AcroPointClass { x = (short)_page.Width.Point, y = (short)_page.Height.Point };
        }

        public bool CopyToClipboard(object boundRect, short nXOrigin, short nYOrigin, short nZoom)
        {
            CAcroRect rect = (CAcroRect)boundRect;
            int width = Math.Max(1, (rect.right - rect.Left) * nZoom / 100);
            int height = Math.Max(1, (rect.bottom - rect.Top) * nZoom / 100);
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.DrawRectangle(Pens.Gray, 0, 0, width - 1, height - 1);
            }
            DataObject data = new DataObject();
            data.SetData(DataFormats.Bitmap, bitmap);
            ClipboardData = data;
            return true;
        }
    }

    public class AcroRectClass : CAcroRect
    {
        public short Left { get; set; }
        public short Top { get; set; }
        public short right { get; set; }
        public short bottom { get; set; }
    }

    public class AcroPointClass : CAcroPoint
    {
        public short x { get; set; }
        public short y { get; set; }
    }
}
