// Stand-in for Adobe Reader's ActiveX control (AxAcroPDFLib.AxAcroPDF, not to be had here): PDFsharp opens
// the file and the pages asked for go to the default printer's spool (FenneTec.PrinterAPI) as a PDF job.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace AxAcroPDFLib
{
    public class AxAcroPDF : Control, ISupportInitialize
    {
        private PdfDocument _pdf;
        private string _file;

        public event EventHandler OnMessage;
        public event EventHandler OnError;

        public AxHost.State OcxState { get; set; }

        public bool LoadFile(string fileName)
        {
            try
            {
                _pdf = PdfReader.Open(fileName, PdfDocumentOpenMode.Import);
                _file = fileName;
                return true;
            }
            catch (Exception)
            {
                if (OnError != null)
                {
                    OnError(this, EventArgs.Empty);
                }
                return false;
            }
        }

        public void gotoLastPage()
        {
        }

        public void printPages(int from, int to)
        {
            List<int> pages = new List<int>();
            for (int i = Math.Max(1, from); i <= Math.Min(to, _pdf.PageCount); i++)
            {
                pages.Add(i);
            }
            FenneTec.PrinterAPI.SpoolPdf(FenneTec.PrinterAPI.DefaultPrinter, Path.GetFileName(_file), _pdf, pages);
            if (OnMessage != null)
            {
                OnMessage(this, EventArgs.Empty);
            }
        }

        public void printAll()
        {
            printPages(1, _pdf.PageCount);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
