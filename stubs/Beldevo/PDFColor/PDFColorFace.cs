// Stand-in for the native PDF colour engine fzpc.dll (Beldevo.PDFColor COM interop: PDFColorFaceClass,
// IPDFColorFace, PDFColorItem, IPCCallback, IPCAbortAsync, PCVersion), which the PDF Color, PDF Ink,
// DropResolution and PDF Tools JTPs and the normaliser load. Process opens the file with PDFsharp (else OPENFILE_ERROR after
// ReportMsg), asks the callback's SpotEvaluation for each spot colour of its pages and saves the file as
// outfile; no colour is converted here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Beldevo.PDFColor
{
    /// <summary>引擎的消息与专色取值的回调</summary>
    public interface IPCCallback
    {
        void ReportMsg(uint code, string param);

        bool SpotEvaluation(string SpotName, out float c1, out float c2, out float c3, out float c4);
    }

    /// <summary>异步中止一次处理</summary>
    public interface IPCAbortAsync
    {
        void abort();
    }

    /// <summary>引擎版本(调用方不读其成员)</summary>
    public struct PCVersion
    {
    }

    /// <summary>一次处理: 源文件(或流)、输出文件、票据、专色表、回调、中止</summary>
    public struct PDFColorItem
    {
        public uint flags;
        public string file;
        public IStream streamIn;
        public string outfile;
        public string ticket;
        public string sportTable;
        public IPCCallback callBack;
        public IPCAbortAsync abort;
    }

    public interface IPDFColorFace
    {
        string TempDir { get; set; }

        uint Broken { get; }

        uint BuildNo { get; }

        string PCName { get; }

        uint SerialNo { get; }

        PCVersion VersionInfo { get; }

        void Load(string moduleName, uint dongleID);

        void Load2(string moduleName, uint dongleID, uint cmmModuleType);

        void Unload();

        IPCAbortAsync DefaultAsyncAbort();

        uint Process(ref PDFColorItem item);
    }

    [ComVisible(true)]
    [Guid("5E0B6C2A-7D31-4F8E-A4C9-1B2D3E4F5A61")]
    public class PDFColorFaceClass : IPDFColorFace
    {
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

        public string PCName
        {
            get { return _module; }
        }

        /// <summary>the licence the engine was loaded with</summary>
        public uint SerialNo
        {
            get { return _dongleID; }
        }

        public PCVersion VersionInfo
        {
            get { return new PCVersion(); }
        }

        public void Load(string moduleName, uint dongleID)
        {
            Load2(moduleName, dongleID, 0);
        }

        public void Load2(string moduleName, uint dongleID, uint cmmModuleType)
        {
            _module = moduleName;
            _dongleID = dongleID;
        }

        public void Unload()
        {
            _module = null;
        }

        public IPCAbortAsync DefaultAsyncAbort()
        {
            return new AbortAsync();
        }

        public uint Process(ref PDFColorItem item)
        {
            var cb = item.callBack;
            return EngineFile.Pass(item.file, item.outfile, item.abort as AbortAsync,
                spot =>
                {
                    float c, m, y, k;
                    if (cb != null)
                        cb.SpotEvaluation(spot, out c, out m, out y, out k);
                },
                (code, param) =>
                {
                    if (cb != null)
                        cb.ReportMsg(code, param);
                });
        }
    }

    internal class AbortAsync : IPCAbortAsync, Beldevo.Trap.IPTAbortAsync
    {
        public bool Aborted { get; private set; }

        public void abort()
        {
            Aborted = true;
        }
    }

    /// <summary>What the colour and trapping engines do here: the file read and written again with PDFsharp.</summary>
    internal static class EngineFile
    {
        public const uint USER_TERMINATED_ERROR = 0xFFFF0000;
        public const uint OPENFILE_ERROR = 0xFFFF2002;
        public const uint WRITEFILE_ERROR = 0xFFFF2004;

        /// <summary>0, or the engine's error code after report(code, file)</summary>
        public static uint Pass(string file, string outfile, AbortAsync abort, Action<string> spot, Action<uint, string> report)
        {
            if (abort != null && abort.Aborted)
                return USER_TERMINATED_ERROR;
            PdfDocument doc;
            try
            {
                doc = PdfReader.Open(file, PdfDocumentOpenMode.Modify);
            }
            catch (Exception)
            {
                report(OPENFILE_ERROR, file);
                return OPENFILE_ERROR;
            }
            using (doc)
            {
                foreach (string name in Spots(doc))
                    spot(name);
                if (abort != null && abort.Aborted)
                    return USER_TERMINATED_ERROR;
                try
                {
                    doc.Save(outfile);
                }
                catch (Exception)
                {
                    report(WRITEFILE_ERROR, outfile);
                    return WRITEFILE_ERROR;
                }
            }
            return 0;
        }

        /// <summary>the names of the Separation colour spaces of the pages' resources</summary>
        public static IEnumerable<string> Spots(PdfDocument doc)
        {
            var names = new List<string>();
            foreach (PdfPage page in doc.Pages)
            {
                PdfDictionary spaces = page.Resources.Elements.GetDictionary("/ColorSpace");
                if (spaces == null)
                    continue;
                foreach (string key in spaces.Elements.Keys)
                {
                    var item = spaces.Elements[key];
                    var cs = (item is PdfSharp.Pdf.Advanced.PdfReference ? ((PdfSharp.Pdf.Advanced.PdfReference)item).Value : item) as PdfArray;
                    if (cs != null && cs.Elements.Count >= 4 && cs.Elements.GetName(0) == "/Separation")
                        names.Add(cs.Elements.GetName(1).TrimStart('/'));
                }
            }
            return names.Distinct();
        }
    }
}
