// Stand-in for the maker's PDF engine objects (Beldevo.PDF COM interop): the crypter
// (CrypterObjClass / ICrypterObj), which registers decrypters on another engine object (the page
// merger, the page-info engine), and the page merger (PDFMergingClass / IPDFMerging, IMergedPage),
// which appends pages of PDF files to a new file. They do the work with PDFsharp: a source under
// the standard security handler (RC4 or AES, opened with its empty user password) is read only
// where its decrypter is registered; the maker's own handlers (Elecroc RC4, stream crypter) have no
// decrypter here; the file written is not encrypted.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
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

    public partial interface IMergedPage
    {
    }

    public interface IPDFMerging
    {
        void Create(string path);
        IMergedPage AppendPage2(string path, int pageNo);
        void FinishAppend(ref IMergedPage page);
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

        public void Close()
        {
            _doc.Save(_path);
            _doc.Dispose();
            foreach (PdfDocument src in _sources.Values)
                src.Dispose();
            _sources.Clear();
        }
    }
}
