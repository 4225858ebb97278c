// Stand-in for the native PDF page-info engine (Beldevo.PDF COM interop: DoPageInfoClass,
// IDoPageInfo, IPageInfoObj(2)). It reads page count, boxes, sizes and spot colours with PDFsharp.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;

namespace Beldevo.PDF
{
    public struct _t_rect_pdf
    {
        public float llx;
        public float lly;
        public float urx;
        public float ury;
    }

    public interface IPageInfoObj
    {
        void GetFileSize(out int size);
        // width and height in 1/1000 point
        void GetMediaBox(out int width, out int height);
        void GetSeparationCount(out int count);
        void GetSeparationOrder(int index, ref string name);
        void GetSpotsCount(out int count);
        void GetSpotValue(int index, byte[] cmyk);
        void GetSpotNameTable(int index, out string name);
    }

    public interface IPageInfoObj2 : IPageInfoObj
    {
        void GetCropBox(ref _t_rect_pdf rect);
    }

    public partial interface IDoPageInfo
    {
        void Open(string path);
        void Close();
        int GetTotalPages();
        IPageInfoObj GetPageInfo(int pageNo);
        // the name of the open file's security handler ("Standard", ...), empty when not encrypted
        string EncryptType();
        // fails where the open file is encrypted and no decrypter for it is registered
        void CheckPermission(ref int flag);
        // 1 where the page (from 1) is pre-separated (it has /SeparationInfo), else 0
        void IsSepPDF(int pageNo, ref int isSep);
    }

    /// <summary>Pantone names of the open file's spot colours</summary>
    public interface IColorName
    {
        // writes the open file as dst with each PANTONE spot's name in the standard form: its trailing
        // suffix (C, U, CV, ...) dropped and, where addSuffix is 1, suffix put in its place
        void ColorTransform(string dst, int addSuffix, string suffix);
    }

    [ComVisible(true)]
    [Guid("6C0D3A52-3B1D-4C5E-9F0E-2A4B8D1E7C01")]
    public partial class DoPageInfoClass : IDoPageInfo, IDecryptable, IColorName
    {
        private PdfDocument _doc;

        private string _encrypt;

        public void Open(string path)
        {
            _path = path;
            try
            {
                _doc = PdfReader.Open(path, PdfDocumentOpenMode.Import);
                _encrypt = _doc.SecurityHandler.Elements.GetName("/Filter").TrimStart('/');
            }
            catch (Exception)
            {
                // a security handler PDFsharp can't open (the dongle's): tell its name, nothing more
                _encrypt = ForeignSecurity(path);
                if (_encrypt == null)
                    throw;
                _foreignPages = ForeignPageCount(path);
            }
        }

        public string EncryptType()
        {
            return _encrypt;
        }

        public bool Decrypts { private get; set; }

        public void CheckPermission(ref int flag)
        {
            if (_encrypt != "" && !(_encrypt == "Standard" && Decrypts && Opens()))
                throw new COMException("no permission: no decrypter for the " + _encrypt + " security handler");
            flag = -1;
        }

        private int _foreignPages;

        // the page count of a file PDFsharp can't open: the /Count of its page tree's root
        private static int ForeignPageCount(string path)
        {
            string text = System.Text.Encoding.GetEncoding(28591).GetString(System.IO.File.ReadAllBytes(path));
            var count = System.Text.RegularExpressions.Regex.Match(text, @"/Type\s*/Pages\b[^>]*?/Count\s+(\d+)");
            return count.Success ? int.Parse(count.Groups[1].Value) : 0;
        }

        // the /Filter of the file's encryption dictionary, null when it has none
        internal static string ForeignSecurity(string path)
        {
            string text = System.Text.Encoding.GetEncoding(28591).GetString(System.IO.File.ReadAllBytes(path));
            var trailer = System.Text.RegularExpressions.Regex.Match(text, @"/Encrypt\s+(\d+)\s+(\d+)\s+R");
            if (!trailer.Success)
                return null;
            var obj = System.Text.RegularExpressions.Regex.Match(text,
                trailer.Groups[1].Value + @"\s+" + trailer.Groups[2].Value + @"\s+obj.*?/Filter\s*/(\w+)",
                System.Text.RegularExpressions.RegexOptions.Singleline);
            return obj.Success ? obj.Groups[1].Value : null;
        }

        public void Close()
        {
            if (_doc != null)
                _doc.Dispose();
            _doc = null;
        }

        public int GetTotalPages()
        {
            return _doc == null ? _foreignPages : _doc.PageCount;
        }

        // pages are counted from 1
        public IPageInfoObj GetPageInfo(int pageNo)
        {
            return new PageInfoObj(_doc.Pages[pageNo - 1]);
        }

        public void ColorTransform(string dst, int addSuffix, string suffix)
        {
            using (var doc = PdfReader.Open(_path, PdfDocumentOpenMode.Modify))
            {
                foreach (PdfPage page in doc.Pages)
                {
                    PdfDictionary spaces = page.Resources.Elements.GetDictionary("/ColorSpace");
                    foreach (string key in spaces == null ? new string[0] : new List<string>(spaces.Elements.Keys).ToArray())
                    {
                        PdfArray cs = PageInfoObj.Resolve(spaces.Elements[key]) as PdfArray;
                        if (cs == null || cs.Elements.Count < 4 || cs.Elements.GetName(0) != "/Separation")
                            continue;
                        string name = cs.Elements.GetName(1).TrimStart('/');
                        if (!name.StartsWith("PANTONE", StringComparison.OrdinalIgnoreCase))
                            continue;
                        name = System.Text.RegularExpressions.Regex.Replace(name, @"\s+[A-Za-z]{1,3}$", "");
                        cs.Elements[1] = new PdfName("/" + name + (addSuffix == 1 ? " " + suffix : ""));
                    }
                }
                doc.Save(dst);
            }
        }

        public void IsSepPDF(int pageNo, ref int isSep)
        {
            isSep = _doc.Pages[pageNo - 1].Elements.ContainsKey("/SeparationInfo") ? 1 : 0;
        }
    }

    internal class PageInfoObj : IPageInfoObj2
    {
        private readonly PdfPage _page;
        private readonly List<KeyValuePair<string, byte[]>> _spots = new List<KeyValuePair<string, byte[]>>();

        public PageInfoObj(PdfPage page)
        {
            _page = page;
            PdfDictionary spaces = page.Resources.Elements.GetDictionary("/ColorSpace");
            if (spaces == null)
                return;
            foreach (string key in spaces.Elements.Keys)
            {
                PdfArray cs = Resolve(spaces.Elements[key]) as PdfArray;
                if (cs == null || cs.Elements.Count < 4 || cs.Elements.GetName(0) != "/Separation")
                    continue;
                _spots.Add(new KeyValuePair<string, byte[]>(cs.Elements.GetName(1).TrimStart('/'), Tint(Resolve(cs.Elements[3]) as PdfDictionary)));
            }
        }

        internal static PdfItem Resolve(PdfItem item)
        {
            PdfReference r = item as PdfReference;
            return r != null ? r.Value : item;
        }

        // the full tint of a type 2 (exponential) function: its C1 values as CMYK bytes
        private static byte[] Tint(PdfDictionary func)
        {
            byte[] cmyk = new byte[4];
            PdfArray c1 = func == null ? null : func.Elements.GetArray("/C1");
            for (int i = 0; c1 != null && i < 4 && i < c1.Elements.Count; i++)
                cmyk[i] = (byte)Math.Round(255 * c1.Elements.GetReal(i));
            return cmyk;
        }

        public void GetFileSize(out int size)
        {
            size = 0;
            foreach (PdfItem item in _page.Contents.Elements)
            {
                PdfDictionary stream = Resolve(item) as PdfDictionary;
                if (stream != null && stream.Stream != null)
                    size += stream.Stream.Length;
            }
        }

        public void GetMediaBox(out int width, out int height)
        {
            width = (int)(_page.MediaBox.Width * 1000);
            height = (int)(_page.MediaBox.Height * 1000);
        }

        public void GetCropBox(ref _t_rect_pdf rect)
        {
            PdfRectangle box = _page.Elements.ContainsKey("/CropBox") ? _page.CropBox : _page.MediaBox;
            rect.llx = (float)box.X1;
            rect.lly = (float)box.Y1;
            rect.urx = (float)box.X2;
            rect.ury = (float)box.Y2;
        }

        // the separation of a pre-separated page (one with /SeparationInfo): its /DeviceColorant
        public void GetSeparationCount(out int count)
        {
            count = _page.Elements.ContainsKey("/SeparationInfo") ? 1 : 0;
        }

        public void GetSeparationOrder(int index, ref string name)
        {
            PdfDictionary info = _page.Elements.GetDictionary("/SeparationInfo");
            if (info == null || index != 0)
                throw new ArgumentOutOfRangeException("index");
            name = info.Elements.ContainsKey("/DeviceColorant") ? info.Elements.GetName("/DeviceColorant").TrimStart('/') : "Black";
        }

        public void GetSpotsCount(out int count)
        {
            count = _spots.Count;
        }

        public void GetSpotValue(int index, byte[] cmyk)
        {
            Array.Copy(_spots[index].Value, cmyk, 4);
        }

        public void GetSpotNameTable(int index, out string name)
        {
            name = _spots[index].Key;
        }
    }
}
