// Stand-in for TallComponents PDFKit.NET (commercial PDF library, not to be had here): PDFsharp opens the
// document (with its password where it has one) and printing sends the pages asked for to the printer's
// spool (FenneTec.PrinterAPI) as a PDF job.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace TallComponents.PDF
{
    public class Document
    {
        private readonly PdfDocument _pdf;

        public Document(BinaryReader reader)
            : this(reader, null)
        {
        }

        public Document(BinaryReader reader, string password)
        {
            MemoryStream data = new MemoryStream();
            reader.BaseStream.CopyTo(data);
            data.Position = 0;
            _pdf = password == null ? PdfReader.Open(data, PdfDocumentOpenMode.Import) : PdfReader.Open(data, password, PdfDocumentOpenMode.Import);
            Pages = new PageCollection(_pdf.PageCount);
            DocumentInfo = new DocumentInfo();
        }

        public PageCollection Pages { get; private set; }

        public DocumentInfo DocumentInfo { get; private set; }

        public void Print(Printing.PrintSettings settings)
        {
            List<int> pages = Printing.PrintSettings.ParsePages(settings.PagesAsString, _pdf.PageCount);
            List<int> job = new List<int>();
            for (int copy = 0; copy < Math.Max(1, settings.Copies); copy++)
            {
                job.AddRange(pages);
            }
            FenneTec.PrinterAPI.SpoolPdf(settings.PrinterName, DocumentInfo.Title, _pdf, job);
        }
    }

    public class PageCollection
    {
        public PageCollection(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }

    public class DocumentInfo
    {
        public string Title { get; set; }
    }
}

namespace TallComponents.PDF.Printing
{
    public class PrintSettings
    {
        public PrintSettings()
        {
            Copies = 1;
            PagePrintSettings = new PagePrintSettings();
        }

        public string PrinterName { get; set; }
        public System.Drawing.Printing.Duplex Duplex { get; set; }
        public int Copies { get; set; }

        /// <summary>
        /// Pages to print, "1-3,5"; all when empty
        /// </summary>
        public string PagesAsString { get; set; }

        public PagePrintSettings PagePrintSettings { get; private set; }

        internal static List<int> ParsePages(string pages, int count)
        {
            List<int> result = new List<int>();
            if (string.IsNullOrEmpty(pages))
            {
                for (int i = 1; i <= count; i++)
                {
                    result.Add(i);
                }
                return result;
            }
            foreach (string part in pages.Split(','))
            {
                string[] range = part.Split('-');
                int first = int.Parse(range[0].Trim());
                int last = range.Length > 1 ? int.Parse(range[1].Trim()) : first;
                for (int i = first; i <= last; i++)
                {
                    if (i < 1 || i > count)
                    {
                        throw new ArgumentOutOfRangeException("pages", "page " + i + " is not in the document (" + count + " pages)");
                    }
                    result.Add(i);
                }
            }
            return result;
        }
    }

    public class PagePrintSettings
    {
        public PagePrintSettings()
        {
            RenderSettings = new RenderSettings();
        }

        public bool ScaleToFit { get; set; }
        public RenderSettings RenderSettings { get; private set; }
    }

    public class RenderSettings
    {
        public RenderSettings()
        {
            GdiSettings = new GdiSettings();
            ImageSettings = new ImageSettings();
        }

        public GdiSettings GdiSettings { get; private set; }
        public ImageSettings ImageSettings { get; private set; }
    }

    public class GdiSettings
    {
        public bool WorkAroundImageTransparencyPrintSize { get; set; }
    }

    public class ImageSettings
    {
        public Configuration.ImageStripMode ImageStripMode { get; set; }
    }
}

namespace TallComponents.PDF.Configuration
{
    public enum ImageStripMode
    {
        AutoDetect,
        Upload,
        Strip,
        None
    }
}
