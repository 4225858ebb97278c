// Stand-in for the maker's PDF engine objects (Beldevo.PDF COM interop): the crypter
// (CrypterObjClass / ICrypterObj), which registers decrypters on another engine object (the page
// merger, the page-info engine), and the page merger (PDFMergingClass / IPDFMerging, IMergedPage),
// which appends pages of PDF files to a new file (each page rotated, scaled and boxed as asked) or
// places pages on new sheets by their CTM. They do the work with PDFsharp: a source under
// the standard security handler (RC4 or AES, opened with its empty user password) is read only
// where its decrypter is registered; the maker's own handlers (Elecroc RC4, stream crypter) have no
// decrypter here; the file written is not encrypted.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Beldevo.PDF
{
    public partial interface ICrypterObj
    {
        /// <summary>registers the RC4/AES (standard security) decrypter on an engine object</summary>
        void RegDecrypter_RC4([MarshalAs(UnmanagedType.IUnknown)] object plugin);
        /// <summary>the same, with the user and owner passwords to try</summary>
        void RegStdDecrypter([MarshalAs(UnmanagedType.IUnknown)] object plugin, string user, string owner);
        void RegElecroc_RC4([MarshalAs(UnmanagedType.IUnknown)] object plugin);
        void RegFZStmCrypter([MarshalAs(UnmanagedType.IUnknown)] object plugin);
        /// <summary>removes the decrypters registered on an engine object</summary>
        void UnRegPlugIn([MarshalAs(UnmanagedType.IUnknown)] object plugin);
    }

    /// <summary>A page being appended: its boxes (llx lly urx ury) and rotation, what it becomes.</summary>
    public partial interface IMergedPage
    {
        /// <summary>scales the page's content</summary>
        void SetScaleRadio(float scaleX, float scaleY);
    }

    /// <summary>A new page of the given box onto which pages are placed.</summary>
    public interface IMergedSheet
    {
        /// <summary>page pageNo of file, clipped to clipBox (sheet space) and placed by ctm</summary>
        void Place(string file, int pageNo, float[] clipBox, float[] ctm, int lockOrigin);
        void FinishSheet();
    }

    public interface IPDFMerging
    {
        void Create(string path);
        IMergedPage AppendPage2(string path, int pageNo);
        void FinishAppend(ref IMergedPage page);
        IMergedSheet CreateSheet(float[] bbox);
        void Close();
    }

    /// <summary>An engine object that decrypters are registered on.</summary>
    internal interface IDecryptable
    {
        bool Decrypts { set; }
    }

    [ComVisible(true)]
    [Guid("6C0D3A52-3B1D-4C5E-9F0E-2A4B8D1E7C02")]
    public partial class CrypterObjClass : ICrypterObj
    {
        public void RegDecrypter_RC4(object plugin)
        {
            ((IDecryptable)plugin).Decrypts = true;
        }

        public void RegStdDecrypter(object plugin, string user, string owner)
        {
            RegDecrypter_RC4(plugin);
            if (plugin is DoPageInfoClass)
                ((DoPageInfoClass)plugin).Passwords = new[] { user, owner };
        }

        // the maker's own security handlers: no decrypter for them here
        public void RegElecroc_RC4(object plugin)
        {
        }

        public void RegFZStmCrypter(object plugin)
        {
        }

        public void UnRegPlugIn(object plugin)
        {
            ((IDecryptable)plugin).Decrypts = false;
        }
    }

    internal partial class MergedPage : IMergedPage
    {
        public PdfPage Page;
        public float ScaleX = 1, ScaleY = 1;

        public void SetScaleRadio(float scaleX, float scaleY)
        {
            ScaleX = scaleX;
            ScaleY = scaleY;
        }
    }

    internal class MergedSheet : IMergedSheet
    {
        public PDFMergingClass Owner;
        public PdfPage Sheet;

        // each placed page as a form XObject drawn by its CTM (form space to sheet space) within its clip box
        public void Place(string file, int pageNo, float[] clipBox, float[] ctm, int lockOrigin)
        {
            var form = XPdfForm.FromFile(file);
            form.PageNumber = pageNo;
            PdfRectangle box = Sheet.MediaBox;
            // XGraphics is y-down from the box's upper left: its point of a form point = ctm, then back to XGraphics
            var toForm = new XMatrix(1, 0, 0, -1, 0, form.PointHeight);
            var toSheet = ctm != null && ctm.Length == 6 ? new XMatrix(ctm[0], ctm[1], ctm[2], ctm[3], ctm[4], ctm[5]) : XMatrix.Identity;
            var toGraphics = new XMatrix(1, 0, 0, -1, -box.X1, box.Y2);
            using (var g = XGraphics.FromPdfPage(Sheet))
            {
                if (clipBox != null && clipBox.Length == 4 && clipBox[2] > clipBox[0])
                    g.IntersectClip(new XRect(clipBox[0] - box.X1, box.Y2 - clipBox[3], clipBox[2] - clipBox[0], clipBox[3] - clipBox[1]));
                g.MultiplyTransform(XMatrix.Multiply(XMatrix.Multiply(toForm, toSheet), toGraphics));
                g.DrawImage(form, 0, 0);
            }
            Owner.Forms.Add(form);
        }

        public void FinishSheet()
        {
        }
    }

    [ComVisible(true)]
    [Guid("6C0D3A52-3B1D-4C5E-9F0E-2A4B8D1E7C03")]
    public class PDFMergingClass : IPDFMerging, IDecryptable
    {
        private readonly Dictionary<string, PdfDocument> _sources = new Dictionary<string, PdfDocument>();
        private PdfDocument _doc;
        private string _path;

        public bool Decrypts { private get; set; }

        public void Create(string path)
        {
            _doc = new PdfDocument();
            _path = path;
        }

        // pages are counted from 1
        public IMergedPage AppendPage2(string path, int pageNo)
        {
            PdfDocument src;
            if (!_sources.TryGetValue(path, out src))
            {
                src = PdfReader.Open(path, PdfDocumentOpenMode.Import);
                if (src.SecurityHandler.Elements.GetName("/Filter") != "" && !Decrypts)
                    throw new COMException("encrypted PDF: no decrypter registered");
                _sources.Add(path, src);
            }
            return new MergedPage { Page = src.Pages[pageNo - 1] };
        }

        public void FinishAppend(ref IMergedPage page)
        {
            ((MergedPage)page).Apply(_doc.AddPage(((MergedPage)page).Page));
            page = null;
        }

        internal readonly List<XPdfForm> Forms = new List<XPdfForm>();

        /// <summary>a new page of the box llx lly urx ury, its origin at the box's lower left</summary>
        public IMergedSheet CreateSheet(float[] bbox)
        {
            PdfPage sheet = _doc.AddPage();
            sheet.MediaBox = new PdfRectangle(new XPoint(bbox[0], bbox[1]), new XPoint(bbox[2], bbox[3]));
            return new MergedSheet { Owner = this, Sheet = sheet };
        }

        /// <summary>writes the merged file; one without pages is not written (PDFsharp writes none)</summary>
        public void Close()
        {
            if (_doc.PageCount > 0)
                _doc.Save(_path);
            foreach (XPdfForm form in Forms)
                form.Dispose();
            Forms.Clear();
            _doc.Dispose();
            foreach (PdfDocument src in _sources.Values)
                src.Dispose();
            _sources.Clear();
        }
    }
}
