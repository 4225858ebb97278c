// Stand-in for the native trapping engine PDFTrapping.dll (Beldevo.Trap COM interop: TrapfaceClass,
// ITrapface, TrapItem, IPTCallback, IPTAbortAsync, PTVersion). Process opens the file with PDFsharp (else
// OPENFILE_ERROR after ReportMsg) and saves it as outfile; no trap is drawn here.
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Beldevo.PDFColor;

namespace Beldevo.Trap
{
    /// <summary>引擎的消息回调</summary>
    public interface IPTCallback
    {
        void ReportMsg(uint code, string param);
    }

    /// <summary>异步中止一次陷印</summary>
    public interface IPTAbortAsync
    {
        void abort();
    }

    /// <summary>引擎版本(调用方不读其成员)</summary>
    public struct PTVersion
    {
    }

    /// <summary>一次陷印: 源文件(或流)、输出文件、票据、回调、中止</summary>
    public struct TrapItem
    {
        public uint flags;
        public string file;
        public IStream streamIn;
        public string outfile;
        public string ticket;
        public IPTCallback callBack;
        public IPTAbortAsync abort;
    }

    public interface ITrapface
    {
        string TempDir { get; set; }

        uint Broken { get; }

        uint BuildNo { get; }

        string PTName { get; }

        uint SerialNo { get; }

        PTVersion VersionInfo { get; }

        void Load(string moduleName, uint dongleID);

        void Unload();

        IPTAbortAsync DefaultAsyncAbort();

        uint Process(ref TrapItem item);
    }

    [ComVisible(true)]
    [Guid("8A4D2E6F-1C3B-4B7A-9D5E-2F6A7B8C9D02")]
    public class TrapfaceClass : ITrapface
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

        public string PTName
        {
            get { return _module; }
        }

        /// <summary>the licence the engine was loaded with</summary>
        public uint SerialNo
        {
            get { return _dongleID; }
        }

        public PTVersion VersionInfo
        {
            get { return new PTVersion(); }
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

        public IPTAbortAsync DefaultAsyncAbort()
        {
            return new AbortAsync();
        }

        public uint Process(ref TrapItem item)
        {
            var cb = item.callBack;
            return EngineFile.Pass(item.file, item.outfile, item.abort as AbortAsync, spot => { },
                (code, param) =>
                {
                    if (cb != null)
                        cb.ReportMsg(code, param);
                });
        }
    }
}
