// Stand-in for the members of the PDF engine (Beldevo.PDF COM interop) that the normaliser calls, beside
// PageInfo.cs and Merging.cs, with PDFsharp: the page-info engine tells whether fonts are embedded,
// opens a file with a password, and writes a page (its box widened by the bleed, turned) to a PDF of
// its own; a merged page's boxes, rotation and scale; the crypter's licence check of the normaliser
// (PreNormByType), which refuses: no dongle grants the right here.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;

namespace Beldevo.PDF
{
    public partial interface IDoPageInfo
    {
        /// <summary>opens the file with a password; fails where it doesn't open it</summary>
        void InputPassword(string password, out int isOwner);
        /// <summary>the number of fonts of the file that are not embedded</summary>
        void FontEmbed(int embedBaseFonts, ref int notEmbedded);
        /// <summary>the box (0 media, 1 bleed, 2 trim, 3 art, 4 crop; -1 the crop box), bleed and rotation of a page written by DispartPages</summary>
        void SetBleedAndRotate(int pageNo, float[] bleed, int bleedHorzSymmetric, int rotate, int boxType);
        /// <summary>writes a page to a PDF of its own; count: the pages written</summary>
        IPageInfoObj DispartPages(string path, int pageNo, ref int count);
    }

    public partial class DoPageInfoClass
    {
        private string _path;
        private readonly Dictionary<int, KeyValuePair<float[], int>> _layout = new Dictionary<int, KeyValuePair<float[], int>>();

        /// <summary>the user and owner passwords of the standard security handler registered</summary>
        internal string[] Passwords { private get; set; }

        // the file opens (with the registered passwords where it needs one)
        private bool Opens()
        {
            foreach (string password in _doc != null ? new string[0] : Passwords ?? new string[0])
            {
                try
                {
                    _doc = PdfReader.Open(_path, password, PdfDocumentOpenMode.Import);
                }
                catch (Exception)
                {
                }
            }
            return _doc != null;
        }

        public void InputPassword(string password, out int isOwner)
        {
            isOwner = 0;
            try
            {
                // the owner password opens the file for changes too
                PdfReader.Open(_path, password, PdfDocumentOpenMode.Modify).Dispose();
                isOwner = 1;
            }
            catch (Exception)
            {
            }
            try
            {
                _doc = PdfReader.Open(_path, password, PdfDocumentOpenMode.Import);
            }
            catch (Exception e)
            {
                throw new COMException("password error: " + e.Message);
            }
        }

        public void FontEmbed(int embedBaseFonts, ref int notEmbedded)
        {
            notEmbedded = 0;
            foreach (PdfPage page in _doc.Pages)
            {
                PdfDictionary fonts = page.Resources.Elements.GetDictionary("/Font");
                foreach (string key in fonts == null ? new string[0] : fonts.Elements.Keys)
                {
                    PdfDictionary font = fonts.Elements.GetDictionary(key);
                    PdfArray descendants = font == null ? null : font.Elements.GetArray("/DescendantFonts");
                    if (descendants != null && descendants.Elements.Count > 0)
                        font = descendants.Elements.GetDictionary(0);
                    PdfDictionary descriptor = font == null ? null : font.Elements.GetDictionary("/FontDescriptor");
                    bool embedded = descriptor != null && (descriptor.Elements.ContainsKey("/FontFile")
                        || descriptor.Elements.ContainsKey("/FontFile2") || descriptor.Elements.ContainsKey("/FontFile3"));
                    // a base font without a descriptor needs no embedding unless base fonts are embedded
                    if (!embedded && (descriptor != null || embedBaseFonts != 0))
                        notEmbedded++;
                }
            }
        }

        public void SetBleedAndRotate(int pageNo, float[] bleed, int bleedHorzSymmetric, int rotate, int boxType)
        {
            PdfPage page = _doc.Pages[pageNo - 1];
            PdfRectangle r = boxType == 1 ? page.BleedBox : boxType == 2 ? page.TrimBox : boxType == 3 ? page.ArtBox
                : boxType == 0 ? page.MediaBox : page.CropBox;
            bool swap = bleedHorzSymmetric == 1 && pageNo % 2 == 0;
            float[] box =
            {
                (float)r.X1 - bleed[swap ? 2 : 0], (float)r.Y1 - bleed[1],
                (float)r.X2 + bleed[swap ? 0 : 2], (float)r.Y2 + bleed[3],
            };
            _layout[pageNo] = new KeyValuePair<float[], int>(box, ((page.Rotate + 360 - rotate * 90) % 360 + 360) % 360);
        }

        public IPageInfoObj DispartPages(string path, int pageNo, ref int count)
        {
            using (var one = new PdfDocument())
            {
                PdfPage page = one.AddPage(_doc.Pages[pageNo - 1]);
                KeyValuePair<float[], int> layout;
                if (_layout.TryGetValue(pageNo, out layout))
                {
                    float[] b = layout.Key;
                    page.MediaBox = new PdfRectangle(new PdfSharp.Drawing.XPoint(b[0], b[1]), new PdfSharp.Drawing.XPoint(b[2], b[3]));
                    page.CropBox = page.MediaBox;
                    page.Rotate = layout.Value;
                }
                one.Save(path);
            }
            count = 1;
            return new PageInfoObj(PdfReader.Open(path, PdfDocumentOpenMode.Import).Pages[0]);
        }
    }

    public partial interface ICrypterObj
    {
        /// <summary>the licence to normalise: 3 encrypted PDFs, 4 PDFs, 5 PostScript/PDL; throws where there is none</summary>
        void PreNormByType(int type);
        void RegBrabetra_RC4([MarshalAs(UnmanagedType.IUnknown)] object plugin);
    }

    public partial class CrypterObjClass
    {
        // E_ACCESSDENIED: the dongle grants no right to normalise
        private const int NoRight = unchecked((int)0x80070005);

        public void PreNormByType(int type)
        {
            throw new COMException("no right to normalise (type " + type + "): no dongle", NoRight);
        }

        // the maker's own security handler: no decrypter for it here
        public void RegBrabetra_RC4(object plugin)
        {
        }
    }

    public partial interface IMergedPage
    {
        void GetRotate(ref int rotate);
        void SetRotate(int rotate);
        /// <summary>the boxes as llx, lly, urx, ury; a missing one as the PDF defaults it</summary>
        void GetMediaBox(float[] box);
        void GetCropBox(float[] box);
        void GetBleedBox(float[] box);
        void GetTrimBox(float[] box);
        void GetArtBox(float[] box);
        void SetCropBox(float[] box);
        /// <summary>sets the media box (and the crop box)</summary>
        void SetBox(float[] box);
    }

    internal partial class MergedPage
    {
        private float[] _media, _crop;
        private int? _rotate;

        private static void Copy(PdfRectangle r, float[] box)
        {
            box[0] = (float)r.X1;
            box[1] = (float)r.Y1;
            box[2] = (float)r.X2;
            box[3] = (float)r.Y2;
        }

        private static PdfRectangle Rect(float[] b)
        {
            return new PdfRectangle(new PdfSharp.Drawing.XPoint(b[0], b[1]), new PdfSharp.Drawing.XPoint(b[2], b[3]));
        }

        public void GetRotate(ref int rotate)
        {
            rotate = Page.Rotate;
        }

        public void SetRotate(int rotate)
        {
            _rotate = rotate;
        }

        public void GetMediaBox(float[] box)
        {
            Copy(Page.MediaBox, box);
        }

        public void GetCropBox(float[] box)
        {
            Copy(Page.Elements.ContainsKey("/CropBox") ? Page.CropBox : Page.MediaBox, box);
        }

        public void GetBleedBox(float[] box)
        {
            if (Page.Elements.ContainsKey("/BleedBox")) Copy(Page.BleedBox, box); else GetCropBox(box);
        }

        public void GetTrimBox(float[] box)
        {
            if (Page.Elements.ContainsKey("/TrimBox")) Copy(Page.TrimBox, box); else GetCropBox(box);
        }

        public void GetArtBox(float[] box)
        {
            if (Page.Elements.ContainsKey("/ArtBox")) Copy(Page.ArtBox, box); else GetCropBox(box);
        }

        public void SetCropBox(float[] box)
        {
            _crop = (float[])box.Clone();
        }

        public void SetBox(float[] box)
        {
            _media = (float[])box.Clone();
            _crop = _media;
        }

        /// <summary>the scale, boxes and rotation set, on the page as appended</summary>
        public void Apply(PdfPage page)
        {
            if (ScaleX != 1 || ScaleY != 1)
            {
                page.Contents.PrependContent().CreateStream(System.Text.Encoding.ASCII.GetBytes(string.Format(System.Globalization.CultureInfo.InvariantCulture, "q {0} 0 0 {1} 0 0 cm\n", ScaleX, ScaleY)));
                page.Contents.AppendContent().CreateStream(System.Text.Encoding.ASCII.GetBytes("\nQ"));
            }
            if (_media != null)
                page.MediaBox = Rect(_media);
            if (_crop != null)
                page.CropBox = Rect(_crop);
            if (_rotate.HasValue)
                page.Rotate = _rotate.Value;
        }
    }
}
