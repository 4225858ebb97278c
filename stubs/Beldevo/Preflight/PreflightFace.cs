// Stand-in for the native preflight engine PDFPreflight.dll (Beldevo.Preflight COM interop:
// PreflightFaceClass, IPreflightFace, PreflightItem, IPFCallback, IPFAbortAsync, PFVersion).
// It opens the PDF with PDFsharp and checks the ticket's /PDFVersion rule; each hit goes to the
// callback (ReportPFResult) and into the XML report (PreflightReport, sections General ... Rendering,
// PreflightDetail ID/PDFValue/Action) and, as a bookmark, into the navigation PDF (PDFName).
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;
using System.Xml;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Beldevo.Preflight
{
    /// <summary>预飞的回调: 引擎消息与每条检查结果</summary>
    public interface IPFCallback
    {
        void ReportMsg(uint code, string param);

        void ReportPFResult(int LogicalPageIndex, uint PFInfoType, string PFAction, string PFInfoData);
    }

    /// <summary>异步中止一次预飞</summary>
    public interface IPFAbortAsync
    {
        void abort();
    }

    /// <summary>引擎版本(调用方不读其成员)</summary>
    public struct PFVersion
    {
    }

    /// <summary>一次预飞: 源文件(或流)、票据、报告与导航 PDF 的文件名、回调、中止</summary>
    public struct PreflightItem
    {
        public uint flags;
        public string file;
        public IStream streamIn;
        public string ticket;
        public string XMLName;
        public string PDFName;
        public IPFCallback callBack;
        public IPFAbortAsync abort;
    }

    public interface IPreflightFace
    {
        string TempDir { get; set; }

        uint Broken { get; }

        uint BuildNo { get; }

        string PFName { get; }

        uint SerialNo { get; }

        PFVersion VersionInfo { get; }

        void Load(string moduleName, uint dongleID);

        void Unload();

        IPFAbortAsync DefaultAsyncAbort();

        uint Process(ref PreflightItem item);
    }

    [ComVisible(true)]
    [Guid("3F7A2C1E-8B54-4D0A-9E61-5C2B7D9A4F13")]
    public class PreflightFaceClass : IPreflightFace
    {
        // the engine's codes (as the RIP's): aborted by the user, a file it can't open / write
        private const uint USER_TERMINATED_ERROR = 0xFFFF0000;
        private const uint OPENFILE_ERROR = 0xFFFF2002;
        private const uint WRITEFILE_ERROR = 0xFFFF2004;

        private const uint PF_INFO_PDFVERSION = 0x01000001;

        private static readonly string[] Sections = { "General", "Page", "Image", "Color", "Font", "Rendering" };

        // the ticket's compare words 0..5
        private static readonly string[] Compares = { "=", "<>", ">", ">=", "<", "<=" };

        private string _module;
        private uint _dongleID;
        private string _tempDir = Path.GetTempPath();

        public string TempDir
        {
            get { return _tempDir; }
            set { _tempDir = value; }
        }

        /// <summary>0 while the engine is loaded</summary>
        public uint Broken
        {
            get { return _module != null ? 0u : 1u; }
        }

        public uint BuildNo
        {
            get { return 0; }
        }

        public string PFName
        {
            get { return _module; }
        }

        /// <summary>the licence the engine was loaded with</summary>
        public uint SerialNo
        {
            get { return _dongleID; }
        }

        public PFVersion VersionInfo
        {
            get { return new PFVersion(); }
        }

        public void Load(string moduleName, uint dongleID)
        {
            _module = moduleName;
            _dongleID = dongleID;
        }

        public void Unload()
        {
            _module = null;
        }

        public IPFAbortAsync DefaultAsyncAbort()
        {
            return new PFAbortAsync();
        }

        /// <summary>预飞 item.file: 0 为完成(检查结果见报告), 否则为引擎错误码</summary>
        public uint Process(ref PreflightItem item)
        {
            if (Aborted(item))
                return USER_TERMINATED_ERROR;
            PdfDocument doc;
            try
            {
                doc = PdfReader.Open(item.file, PdfDocumentOpenMode.Modify);
            }
            catch (Exception)
            {
                Report(item, OPENFILE_ERROR, item.file);
                return OPENFILE_ERROR;
            }
            using (doc)
            {
                XmlDocument report = new XmlDocument();
                XmlElement root = report.CreateElement("PreflightReport");
                report.AppendChild(root);
                foreach (string s in Sections)
                    root.AppendChild(report.CreateElement(s));

                CheckPDFVersion(item, doc, (XmlElement)root.SelectSingleNode("General"));

                if (Aborted(item))
                    return USER_TERMINATED_ERROR;
                try
                {
                    report.Save(item.XMLName);
                    doc.Save(item.PDFName);
                }
                catch (Exception)
                {
                    Report(item, WRITEFILE_ERROR, item.XMLName);
                    return WRITEFILE_ERROR;
                }
            }
            return 0;
        }

        // /PDFVersion [ (Action) compare version ]; other compare words count as 0 (as the ticket's texts do)
        private static void CheckPDFVersion(PreflightItem item, PdfDocument doc, XmlElement section)
        {
            Match rule = Regex.Match(item.ticket ?? "", @"/PDFVersion\s*\[\s*\((\w+)\)\s*(\d+)\s+([\d.]+)\s*\]");
            if (!rule.Success)
                return;
            decimal actual = doc.Version / 10m;
            decimal limit = decimal.Parse(rule.Groups[3].Value, CultureInfo.InvariantCulture);
            int cmp = actual.CompareTo(limit);
            int word = int.Parse(rule.Groups[2].Value);
            if (word >= Compares.Length)
                word = 0;
            bool hit;
            switch (word)
            {
                case 1: hit = cmp != 0; break;
                case 2: hit = cmp > 0; break;
                case 3: hit = cmp >= 0; break;
                case 4: hit = cmp < 0; break;
                case 5: hit = cmp <= 0; break;
                default: hit = cmp == 0; break;
            }
            if (hit)
            {
                string value = actual.ToString("0.0", CultureInfo.InvariantCulture);
                AddDetail(item, doc, section, PF_INFO_PDFVERSION, rule.Groups[1].Value, value,
                    "PDF version " + Compares[word] + " " + rule.Groups[3].Value);
            }
        }

        private static void AddDetail(PreflightItem item, PdfDocument doc, XmlElement section, uint id,
            string action, string value, string rule)
        {
            XmlElement detail = section.OwnerDocument.CreateElement("PreflightDetail");
            detail.SetAttribute("ID", id.ToString("X8"));
            detail.SetAttribute("PDFValue", value);
            detail.SetAttribute("Action", action);
            detail.SetAttribute("PrelightRule", rule);
            section.AppendChild(detail);
            if (doc.PageCount > 0)
                doc.Outlines.Add(action + ": " + rule + " (" + value + ")", doc.Pages[0]);
            if (item.callBack != null)
                item.callBack.ReportPFResult(-1, id, action, value);
        }

        private static void Report(PreflightItem item, uint code, string param)
        {
            if (item.callBack != null)
                item.callBack.ReportMsg(code, param);
        }

        private static bool Aborted(PreflightItem item)
        {
            PFAbortAsync abort = item.abort as PFAbortAsync;
            return abort != null && abort.Aborted;
        }

        private class PFAbortAsync : IPFAbortAsync
        {
            public bool Aborted { get; private set; }

            public void abort()
            {
                Aborted = true;
            }
        }
    }
}
