/*
 * Adds a PDF preflight step to a process host, with the preflight engine running as a COM object
 * in a separate executable host. One plugin, when the host starts, chains a filter that puts a
 * PDFProc into each work item's context. A second plugin chains a filter that builds a PDFParam
 * per item, holding the operation, the source PDF, the ticket and the callback. ResPreflight loads
 * the engine, and its base class forwards calls to it. Load must succeed before any forwarding
 * member is used, because it sets both the inner reference and the COM fields. PFCB callbacks
 * chain through Next and track the worst result reported.
 */
namespace Beldevo.Brabetra.JTP.SimpleJTP.Preflight {
    using System;
    using System.Linq;
    using System.IO;
    using Beldevo.Collections;
    using Beldevo.Ghost;
    using Beldevo.Interop;
    using Beldevo.Preflight;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Resource;
    using Beldevo.Workflow.Resource.Preflight;
    using Beldevo.Brabetra;
    using Beldevo.Brabetra.JTP;
    using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
    [Serializable]
    public class PIProcInitial : IPlugin, IPluginInit {
        #region IPlugin Members
        /// <summary>
        /// The filter is chained in the host's Starting event rather than here, and every time
        /// Starting is raised another InitialFilter is chained.
        /// </summary>
        public void Initiate(IProcessHost host) {
            host.Starting +=
(object o, EventArgs a) => {
    FilterChain.Chain<IFilter>(host.Filters(), new InitialFilter());
};
        }
        public void Shutdown(IProcessHost host) {
        }
        #endregion
        #region IPluginInit Members
        /// <summary>
        /// Registers this plugin with the site as an act sink; Uninstall and Shutdown do nothing,
        /// so the Starting handler is never detached.
        /// </summary>
        public void Install(IPlugSite site) {
            site.RegisterActSink(this);
        }
        public void Uninstall(IPlugSite site) {
        }
        #endregion
        class InitialFilter : InitFilter {
            /// <summary>
            /// Stores a PDFProc under the ISimpleProc type key before calling base Init, so the
            /// base filter and later ones can find the processor in the context.
            /// </summary>
            public override void Init(IWorkItem item, ContextDict ctx) {
                ctx[typeof(ISimpleProc)] = new PDFProc();
                base.Init(item, ctx);
            }
        }
    }
}
namespace Beldevo.Workflow.Resource.Preflight {
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using Beldevo.Ghost;
    using Beldevo.Interop;
    using Beldevo.Preflight;
    #region PreflightComWrapper
    [Serializable]
    public abstract class PreflightComWrapper : BaseResInst2 {
        /// <summary>
        /// Assigned by ResPreflight.Load, which points it at the resource itself; until then every
        /// forwarding member below dereferences null.
        /// </summary>
        private IResInstPreflight m_ResPreflight;
        public IResInstPreflight InnerResPreflight {
            set {
                m_ResPreflight = value;
            }
        }
        public IPFAbortAsync DefAsyncAbort() {
            return m_ResPreflight.COM_PreflightFace.DefaultAsyncAbort();
        }
        /// <summary>
        /// Passes the item by ref so the engine can write back into it, and returns the engine's
        /// code unchanged.
        /// </summary>
        public uint Process(ref PreflightItem item) {
            uint ret = 0;
            try {
                ret = m_ResPreflight.COM_PreflightFace.Process(ref item);
            } catch (Exception e) {
                throw e;
            }
            return ret;
        }
        /// <summary>
        /// Alive reads this value, and zero is taken to mean the engine is healthy.
        /// </summary>
        public uint Broken {
            get {
                return m_ResPreflight.COM_PreflightFace.Broken;
            }
        }
        public uint BuildNo {
            get {
                return m_ResPreflight.COM_PreflightFace.BuildNo;
            }
        }
        public string PFName {
            get {
                return m_ResPreflight.COM_PreflightFace.PFName;
            }
        }
        public uint SerialNo {
            get {
                return m_ResPreflight.COM_PreflightFace.SerialNo;
            }
        }
        public PFVersion VersionInfo {
            get {
                return m_ResPreflight.COM_PreflightFace.VersionInfo;
            }
        }
    }
    #endregion
    #region ResPreflight
    [Serializable]
    [Persist]
    public class ResPreflight : PreflightComWrapper, IResInstPreflight, IResourceImp, IResCOMHost, IResInst {
        /// <summary>
        /// Passed to the engine in Load, together with ModuleName, and replaceable through the
        /// Updating setter.
        /// </summary>
        private uint _dongleID = 427165480;
        [NonSerialized]
        private IPreflightFace m_PreflightFace = null;
        /// <summary>
        /// COMHost的引用
        /// </summary>
        [NonSerialized]
        private IComHost m_host = null;
        protected override Beldevo.Workflow.Resource.IResource CreateImp() {
            return new ResHoldImp(this);
        }
        public override string ResType {
            get {
                return "Preflight";
            }
        }
        #region IResCOMHost Members
        public IPreflightFace COM_PreflightFace {
            get {
                return this.m_PreflightFace;
            }
        }
        public IComHost COM_ComHost {
            get {
                return this.m_host;
            }
        }
        #endregion
        #region IResInstPreflight Members
        public uint DongleID {
            get {
                return _dongleID;
            }
            [Updating]
            set {
                _dongleID = value;
            }
        }
        /// <summary>
        /// Name of the module the engine is told to load; the default is the PDFPreflight DLL.
        /// </summary>
        private string _moduleName = "PDFPreflight.dll";
        public string ModuleName {
            get {
                return _moduleName;
            }
            [Updating]
            set {
                _moduleName = value;
            }
        }
        #endregion
        #region IResCOMHost Members
        /// <summary>
        /// Both of these go through COM_ComHost, which stays null until Load succeeds, so reading
        /// CLRHost earlier fails.
        /// </summary>
        public IClrHost CLRHost {
            get {
                return this.COMHost.CLRHost();
            }
        }
        public IComHost COMHost {
            get {
                return this.COM_ComHost;
            }
        }
        #endregion
        #region IResHost Members
        /// <summary>
        /// Double-checked locking: Available is tested outside and then inside the lock, so
        /// concurrent callers load only once. The fields are set only after host creation, temp-dir
        /// setup and engine Load all succeed, so Available stays false after any failure.
        /// </summary>
        public override bool Load() {
            if (this.Available)
                return true;
            lock (this) {
                if (this.Available) {
                    return true;
                }
                // Points the inherited forwarding members at this instance before the engine
                // exists.
                InnerResPreflight = this;
                IComHost host = null;
                IPreflightFace PreflightFace = null;
                try {
                    host = this.Host.CreateExeHost();
                    PreflightFace = (IPreflightFace)host.HostCOM(typeof(IPreflightFace).FullName, typeof(PreflightFaceClass));
                    SetTempDir(PreflightFace);
                    PreflightFace.Load(ModuleName, DongleID);
                } catch {
                    if (host != null) {
                        try {
                            host.Shutdown();
                        } catch {
                        } finally {
                            Marshal.ReleaseComObject(host);
                        }
                    }
                    return false;
                }
                this.m_host = host;
                this.m_PreflightFace = PreflightFace;
                return true;
            }
        }
        /// <summary>
        /// Appends a new GUID to the engine's current temp directory: a temp dir T becomes
        /// T\&lt;guid&gt;, so each loaded engine gets its own subfolder name.
        /// </summary>
        private void SetTempDir(IPreflightFace face) {
            Guid id = Guid.NewGuid();
            face.TempDir = System.IO.Path.Combine(face.TempDir, id.ToString());
        }
        /// <summary>
        /// Does nothing when no engine is loaded. The fields are cleared before the engine's Unload
        /// and the host's Shutdown, so Available reports false even if either of them throws, and
        /// the finally block releases the host in every case.
        /// </summary>
        public override void Unload() {
            lock (this) {
                IComHost host = this.COM_ComHost;
                IPreflightFace PreflightFace = this.COM_PreflightFace;
                if (PreflightFace == null)
                    return;
                try {
                    this.m_host = null;
                    this.m_PreflightFace = null;
                    PreflightFace.Unload();
                    host.Shutdown();
                } catch (Exception e) {
                    throw e;
                } finally {
                    Marshal.ReleaseComObject(host);
                }
            }
        }
        /// <summary>
        /// A COMException while reading Broken is treated as a dead engine: Unload is tried, its
        /// errors are ignored, and false is returned. Other exceptions propagate.
        /// </summary>
        protected bool Alive() {
            if (this.COM_PreflightFace == null)
                return false;
            try {
                return 0 == this.COM_PreflightFace.Broken;
            } catch (COMException) {
                try {
                    this.Unload();
                } catch {
                }
                return false;
            }
        }
        /// <summary>
        /// Takes the same lock as Load and Unload. C# locks are reentrant, so Alive can call Unload
        /// while this lock is held.
        /// </summary>
        public override bool Available {
            get {
                lock (this) {
                    return this.Alive();
                }
            }
        }
        #endregion
    }
    #endregion
}
namespace Beldevo.Brabetra.JTP.SimpleJTP.Preflight {
    using System;
    using System.IO;
    using System.Linq;
    using Beldevo.Collections;
    using Ghost;
    using Interop;
    using Beldevo.Preflight;
    using Beldevo.Brabetra;
    using Beldevo.Brabetra.JTP;
    using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
    using Beldevo.Workflow;
    using Beldevo.Workflow.Document;
    using Beldevo.Workflow.Process;

    [Serializable]
    public class PDFParam : BasePDFParam {
        /// <summary>
        /// The engine request: input file, report names, flags, ticket, callback chain and abort
        /// hook.
        /// </summary>
        PreflightItem item;
        PreflightTicketDict hTicket;
        public PreflightItem Item {
            get { return item; }
        }
        public PreflightTicketDict TicketDict {
            get { return hTicket; }
        }
        /// <summary>
        /// Flags start at zero and the input stream at null; ParseParam fills in the file names
        /// later.
        /// </summary>
        public PDFParam() {
            this.item = new PreflightItem();
            item.flags = 0;
            item.streamIn = null;
            this.hTicket = new PreflightTicketDict();
        }
        /// <summary>
        /// For a generated base name B, the XML report is B_Report.XML and the PDF report is
        /// B_Report.XML.pdf. The source file is then copied, overwriting any existing file, to the
        /// path of the freshly built Dest.
        /// </summary>
        public override void ParseParam() {
            item.file = this.SourcePathName;
            item.XMLName = PreflightName.GenPreflightName(this.SourcePathName, Oper) + "_Report.XML";
            item.PDFName = item.XMLName + ".pdf";
            // 复制一个原文件，作为标引结果
            File.Copy(this.SourcePathName, this.Dest().PathName, true);
        }
        public void SetTicketDict(PreflightTicketDict TicketDict) {
            this.hTicket = TicketDict;
        }
        public void SetTicket(string ticket) {
            item.ticket = ticket;
        }
        /// <summary>
        /// Each call prepends a callback: the new PFCB wraps cb and keeps the previous callback as
        /// Next, so the latest callback runs first and forwards to the earlier ones.
        /// </summary>
        public void SetProcCB(IProcCB cb) {
            var old = this.item.callBack;
            item.callBack = new PFCB() { Next = old, CallBack = cb };
        }
        /// <summary>
        /// Only the first abort is stored and hooked up; once item.abort is set, later calls do
        /// nothing. When a status change on the work item is an abort, the engine's async abort is
        /// signalled.
        /// </summary>
        public void SetAbort(IPFAbortAsync abort, IWorkItem work) {
            ItemStatusChanged handler = null;
            if (item.abort == null) {
                item.abort = abort;
                work.StatusChanged += handler = (IWorkItem o, ItemStatusChangedArgs a) => {
                    if (a.Changed.IsAbort()) {
                        abort.abort();
                    }
                };
            }
        }
        /// <summary>
        /// Uses the same GenPreflightName base as ParseParam and takes its page count from Source;
        /// each call builds a new PDFFile.
        /// </summary>
        public override PDFFile Dest() {
            //设置标引结果文件名称
            string fileName = PreflightName.GenPreflightName(SourcePathName, Oper) + ".pdf";
            //设置标引结果文件存储路径
            PDFFile pdfDest = PDFFile.Create(fileName, Source.Pages);
            return pdfDest;
        }
    }
    public static class PreflightName {
        /// <summary>
        /// Suppose NodeID is 7, the source is a_3.pdf, and IsPageNumber accepts only "3". Then
        /// srcFileName is "7_a_3", the segments become 7, a and Preflight_3, and the result is
        /// "7_a_Preflight_3" under the job's page path. For a.pdf the result would be
        /// "7_a_Preflight".
        /// </summary>
        public static string GenPreflightName(string SourcePathName,
            OperItem Oper) {
            string srcFileName = Path.GetFileNameWithoutExtension(SourcePathName);
            string prefix = "_";
            srcFileName = string.Join(prefix, Oper.NodeID.ToString(), srcFileName);
            var path = ExtPoint.Services.Find<ISystemPath>();
            string jobPage = path.JobPagePath((int)Oper.JobID);
            var technology = string.Join("_", new[] { srcFileName, "Preflight" });
            // Naming has a side effect: the job page folder is created if it is missing.
            if (!Directory.Exists(jobPage))
                Directory.CreateDirectory(jobPage);
            // 判断是否是多页文件名称且带有页号
            var nameSegs = srcFileName.Split(new[] { '_' });
            // The split includes the node ID segment, so that segment is tested as a page number
            // too.
            bool IsCutted = nameSegs.Any(s => SimplizedFileName.IsPageNumber(s));
            if (IsCutted)
                technology = string.Join("_", nameSegs.Select(
                    next => SimplizedFileName.IsPageNumber(next) ? "Preflight_" + next : next).ToArray());

            return Path.Combine(jobPage, technology);
        }
    }
    #region PFCB
    /// <summary>
    /// Passes every report down the Next chain and records the worst action seen.
    /// </summary>
    class PFCB : IPFCallback {
        public IPFCallback Next {
            get; set;
        }
        public IProcCB CallBack {
            get;
            set;
        }
        public MessageType ResuleType {
            get;
            private set;
        }
        #region IPFCallback members

        public PFCB() {
            ResuleType = MessageType.MsgNone;
        }
        /// <summary>
        /// Only a non-empty parsed message reaches CallBack, typed by GetErrType; the raw code and
        /// parameter always go on to Next.
        /// </summary>
        public void ReportMsg(uint code, string param) {
            string s = ReportInfo.ParseReportInfo(code, param);
            if (s != string.Empty) {
                CallBack.ReportMsg(s, ReportInfo.GetErrType(code));
            }

            if (Next != null)
                Next.ReportMsg(code, param);
        }
        /// <summary>
        /// "Warn" maps to warning and "Error" to error, and any other action stays MsgNone.
        /// ResuleType keeps the highest value by the enum's ordering, so it never drops back.
        /// </summary>
        public void ReportPFResult(int LogicalPageIndex, uint PFInfoType, string PFAction, string PFInfoData) {
            MessageType type = MessageType.MsgNone;
            switch (PFAction) {
            case "Warn":
                type = MessageType.MsgWarning;
                break;
            case "Error":
                type = MessageType.MsgError;
                break;
            }
            if (type > ResuleType)
                ResuleType = type;

            if (Next != null)
                Next.ReportPFResult(LogicalPageIndex, PFInfoType, PFAction, PFInfoData);
        }
        #endregion
    }
    #endregion
    [Serializable]
    public class PIProcParam : IPlugin, IPluginInit {
        #region IPlugin Members
        public void Initiate(IProcessHost host) {
            host.Starting +=
(object o, EventArgs a) => {
    FilterChain.Chain<IFilter>(host.Filters(), new ParamFilter());
};
        }
        public void Shutdown(IProcessHost host) {
        }
        #endregion
        #region IPluginInit Members
        public void Install(IPlugSite site) {
            site.RegisterActSink(this);
        }
        public void Uninstall(IPlugSite site) {
        }
        #endregion
        class ParamFilter : Filter {
            /// <summary>
            /// A fixed value of -8 places this filter among the chained filters.
            /// </summary>
            public override int Ordinal {
                get {
                    return -8;
                }
            }
            /// <summary>
            /// Gathers the operation from the step dict, the origin PDF, and the divide index; the
            /// cast to IDividedWorkItem throws for items that are not divided work items. The
            /// ticket and ticket dict are read from the step dict by type key and cast, then the
            /// finished PDFParam is handed to the base filter.
            /// </summary>
            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param) {
                var t = item.StepDict();
                var oper = t.Find<OperItem>();
                var src = item.FindOrigin<PDFFile>();
                var divi = (int)((IDividedWorkItem)item).DivideIndex;
                var pdfparam = new PDFParam() {
                    Oper = oper, Source = src, DividedIndex = divi
                };
                pdfparam.SetProcCB(param.cb);
                pdfparam.SetTicket((string)t[typeof(PreflightTicket)]);
                pdfparam.SetTicketDict((PreflightTicketDict)t[typeof(PreflightTicketDict)]);
                param.param = pdfparam;
                base.Param(item, ctx, ref param);
            }
        }
    }
}
