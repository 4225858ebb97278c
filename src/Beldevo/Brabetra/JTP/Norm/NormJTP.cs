/*
 * Builds three processing hosts and runs one job through them: one checks protected PDFs, one
 * normalizes files, and one renders previews. Init installs the plugins and input wrappers on each
 * host. AddSlave loads resource instances onto the hosts for each machine, and Connect starts the
 * hosts only when both the normalizer and the preview have resources. RunOP reads the job's JDF
 * and chains the hosts into a workflow, with verification first only when protected PDFs are
 * found. Completion comes back through Exec_OPOver, which uses the process-id map that RunOP
 * filled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

using Beldevo.Collections;
using Beldevo.Brabetra.JTP.DotVerify;
using Beldevo.Interop;
using Beldevo.Threading;
using Beldevo.Workflow;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.Divide;
using Beldevo.Workflow.Process.Normalizer;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.Normalizer;
using Beldevo.Workflow.Resource.RIP;
using Microsoft.Win32;

namespace Beldevo.Brabetra.JTP.Norm
{
    /// <summary>
    /// The three process hosts are built in Init, filled with resources in AddSlave, started in
    /// Connect and torn down in StopJTP; every job run by RunOP shares them.
    /// </summary>
    [ComVisible(true)]
    [Guid("D9CC61E1-FED1-401f-923E-6FC41D9BDA20")]
    public class NormJTP : PlatformedJTP, INormInfo
    {
        /// <summary>
        /// Normalizing host; its resource count decides whether Connect succeeds, and NormStatus
        /// reports that count.
        /// </summary>
        private IProcessHost _slave;

        /// <summary>
        /// Preview host, always chained after the normalizing host in each job's workflow.
        /// </summary>
        private IProcessHost _preview;

        /// <summary>
        /// Verification host, added to a job's workflow only when FilterPepFile finds matching
        /// files.
        /// </summary>
        private IProcessHost _dotVerify;

        /// <summary>
        /// Looked up from the service registry on every access rather than cached; Init configures
        /// _slave through it and RunOP creates a per-job OperNorm from it.
        /// </summary>
        public INormProtocol Protocol { get { return ExtPoint.Services.Find<INormProtocol>(); } }

        protected override void Init()
        {
            #region 校验
            // The verification host is set up with ResourceBasedV, while the other two hosts use
            // ResourceBased.
            _dotVerify = ProcessingExAct.Activate();
            Processing.ResourceBasedV(_dotVerify);
            _dotVerify.Install(new FailSafe());
            _dotVerify.Install(new Ripping());
            _dotVerify.Install(new DefaultPageDotPlugin());
            _dotVerify.Install(new PaneReadyEventPlugin());
            _dotVerify.Install(new SaveTIFPlugin());
            _dotVerify.Install(new Dict2TicketPlugin());
            _dotVerify.Install(new Screen.Plugin.PISheetDict());
            _dotVerify.Install(new PIDotVerifyInitial());
            _dotVerify.Install(new Screen.Plugin.PIReport());

            //增加强制bdy停止处理插件项
            _dotVerify.Install(new Screen.Plugin.PIForcedAbort());

            _dotVerify.Install(new Screen.Plugin.PIBmpPolicy());
            _dotVerify.Install(new Screen.Plugin.PIBuildTIF());
            _dotVerify.Install(new Screen.Plugin.PIBlankiller());
            _dotVerify.Install(new PIHashStore());
            _dotVerify.Install(new HashCollector());

            _dotVerify.Install(new Screen.Plugin.PIDotPathDef());

            FilterChain.InstallFilter<IWrapInputV, WrapDotVerifyParam>(_dotVerify);
            FilterChain.InstallFilter<IWrapInputV, Beldevo.Brabetra.JTP.Screen.Plugin.WIFailPresep>(_dotVerify);

            //支持正式拼版验证
            _dotVerify.Install(new DivideDict());
            _dotVerify.Install(new PIDivideVerifyJDF());
            _dotVerify.Install(new Screen.Plugin.DividePresep());
            FilterChain.InstallFilter<IWrapInputV, Screen.Plugin.WrapSheetFace>(_dotVerify);


            FilterChain.InstallFilter<IWrapInputV, WrapOrderedFinish>(_dotVerify);

            // Publishes the verification host together with this JTP's id so that other services
            // can reach it.
            ExtPoint.Services.Fire(this,
                new WriteOutputArgs2
                {
                    JtpID = JtpID(),
                    SlaveRIP = _dotVerify
                }
            );
            #endregion

            #region 合拼
            _slave = ProcessingExAct.Activate();
            Processing.ResourceBased(_slave);
            _slave.Install(new FailSafe());
            // All three input wrappers go onto the same WrapInput of the normalizing host, each
            // with its own number: 0, 5 and 10.
            WrapInput.Find(_slave).Add(new WrapInputPDS(), 0);           //add pdl输入源
            WrapInput.Find(_slave).Add(new WrapInputPDF(), 5);
            WrapInput.Find(_slave).Add(new WrapInputPDL(), 10);

            // general
            _slave.Install(new DivideWrapper(new NormDivideRunlist(), 0));
            _slave.Install(new Normalizing());

            // 合拼器协议
            Protocol.Config(_slave);
            #endregion

            #region 预览
            _preview = ProcessingExAct.Activate();
            Processing.ResourceBased(_preview);
            _preview.Install(new FailSafe());
            // The preview host gets IgnoreOrdered and accepts only the PDF preview input.
            _preview.Install(new IgnoreOrdered());
            WrapInput.Find(_preview).Add(new WrapInputPDFPrev(), 10);



            _preview.Install(new DivideWrapper(new PreviewDivide(), 0));
            _preview.Install(new Ripping());
            #endregion
        }

        protected override void AddSlave(string host)
        {
            // Stays false unless the dongle query below succeeds and returns a first element of 1.
            bool needTipForEncrypt = false;
            this.MachineName = host;
            IComHost comHost = COMActivator.CreateExeHost(host);
            IClrHost clrHost = COMActivator.CLRHost(comHost);
            // The setup directory is read through the remote host's CLR, and that host is shut
            // down as soon as the value is returned.
            string binDir = (string)clrHost.HostSvc("GetBrabetraParam", null, "PrinterJtp_SetupDir");

            comHost.Shutdown();

            // If PDFRIP.dll is missing under the setup directory, the verification host gets no
            // RIP instance. ResourceReady does not check this host, so Connect can still succeed
            // without one.
            string rip = Path.Combine(binDir, "PepRip", "bin", "PDFRIP.dll");
            if (File.Exists(rip))
            {
                IResCluster res = _dotVerify.Find<IResCluster>();
                RipInstIA r = new RipInstIA();

                r.Host = host;
                r.DongleID = DongleID;
                r.ModuleName = rip;
                // The instance is added to the cluster only when Load returns true; a failed load
                // is dropped silently.
                r.ActiveCMS = Beldevo.Workflow.Resource.RIP.CMSModule.All;
                if (r.Load())
                {
                    res.Add(r);
                }
            }

            // These keys are read from the local machine's registry, not from the host being
            // added, so the same counts apply to every host.
            RegistryKey BasicKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Brabetra\Normalizer Center\Normalizer");
            RegistryKey PrevKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Brabetra\Normalizer Center\GenPreview");

            int normCount = 1;
            int prevCount = 1;

            if (BasicKey != null)
            {
                // GetValue returns the default of 1 only when the value is absent; the cast
                // expects a DWORD value.
                normCount = (int)BasicKey.GetValue("Count", 1);
                BasicKey.Close();
            }

            if (PrevKey != null)
            {
                prevCount = (int)PrevKey.GetValue("Count", 1);
                PrevKey.Close();
            }

            // With Count = 3, three ResNorm instances are created for this host. Only those whose
            // Load succeeds are added, so a host can end up contributing fewer.
            for (int i = 0; i < normCount; i++)
            {
                IResCluster res = _slave.Find<IResCluster>();
                ResNorm r = new ResNorm();
                r.Host = host;
                if (r.Load())
                {
                    res.Add(r);
                }
            }

            for (int i = 0; i < prevCount; i++)
            {
                IResCluster res = _preview.Find<IResCluster>();
                RipInstIA r = new RipInstIA();
                r.Host = host;
                r.DongleID = DongleID;
                // Unlike the verification RIP, the preview RIP is given the bare module name
                // rather than a full path.
                r.ModuleName = "PDFRIP.dll";
                if (r.Load())
                {
                    res.Add(r);
                }
            }


            ISharedComHost shared = ExtPoint.Services.Find<ISharedComHost>();
            // The shared host wrapper is disposed once the dongle query ends, whether or not the
            // query succeeded.
            using (shared)
            {
                IComHost nComHost = shared.Host;
                try
                {
                    DongleInfoCom.Interop.IDongleOp DongleOp = (DongleInfoCom.Interop.IDongleOp)COMActivator.HostCOM<DongleInfoCom.Interop.DongleOpClass>(nComHost);
                    int iRet = DongleOp.Initialize();
                    if (iRet == (int)DongleCommonEnum.DongleErrorCode.DE_SUCCESS)
                    {
                        object dongleJTP = DongleOp.GetDongleJTP();
                        short[] strDongleJTP = (short[])dongleJTP;
                        // Any failure to initialize the dongle, or any exception in the query,
                        // leaves the flag false.
                        needTipForEncrypt = (strDongleJTP[0] == 1);
                    }
                }
                catch
                {
                    needTipForEncrypt = false;
                }
            }
            // These static fields are overwritten on each AddSlave call, so they reflect the last
            // host added.
            DongleInfo.dongleID = this.DongleID;
            DongleInfo.isDongleEncrypt = needTipForEncrypt;
        }

        /// <summary>
        /// Returns true only when both the normalizing and preview hosts hold at least one resource
        /// instance; the verification host is not considered.
        /// </summary>
        private bool ResourceReady()
        {
            IResCluster res = _slave.Find<IResCluster>();

            if (res.Items.Count == 0)
            {
                return false;
            }
            res = _preview.Find<IResCluster>();

            return (res.Items.Count > 0);
        }

        protected override void Connect(object pIUnk, uint dwJTPID)
        {
            if (!ResourceReady())
            {
                // All three hosts are unloaded before the empty COMException is thrown, so a
                // failed connect leaves no instances loaded.
                UnloadResource(_dotVerify);
                UnloadResource(_slave);
                UnloadResource(_preview);
                throw new COMException();
            }

            // Each host is initiated before base.Connect, so the hosts are running before the base
            // connection proceeds.
            _dotVerify.Initiate();
            _slave.Initiate();
            _preview.Initiate();
            base.Connect(pIUnk, dwJTPID);
        }

        protected override void MonitorLoad()
        {
            IResCluster res = _slave.Find<IResCluster>();
            // A single IdleMonitor is registered on every normalizer resource; preview and
            // verification resources are not monitored.
            IAcquire slaver = new IdleMonitor(this);
            foreach (IResInst r in res.Items)
            {
                r.Resource.Register(slaver);
            }
        }

        protected override void RunOP(IOper iOper)
        {
            string strName = string.Format(Resource.Running_On, MachineName);
            iOper.ReportOpInfo(Resource.PDF_Generator, strName, 3);

            XmlDocument doc = new XmlDocument();
            List<string> pepfilelist = null;
            string jdPath;
            ((IOper2)iOper).GetJDFile(out jdPath);

            // A failure either to load the JDF or to scan its files reports the path, completes
            // the operation with a severe error and returns before any workflow exists.
            try
            {
                doc.Load(jdPath);
                pepfilelist = this.FilterPepFile(doc);
            }
            catch
            {
                iOper.ReportOpInfo(Resource.PDF_Generator, string.Format(Resource.LOADJDF_FAIL, jdPath), 2);
                iOper.Complete(ItemStatus.JP_OP_SEVERE_ERROR);
                return;
            }

            // The normalize-to-preview chain is always built. Verification is put in front only
            // when protected files exist: for example, two matching files give verify → norm →
            // prev. Otherwise verifyID stays -1 and is never used.
            IWorkflow flowTree = FlowTreeAct.Activate();

            int verifyID = -1;
            
            int normID = flowTree.Add(_slave, null);
            int prevID = flowTree.Add(_preview, null);

            if (pepfilelist.Count > 0)
            {
                verifyID = flowTree.Add(_dotVerify, null);
                flowTree.Chain(verifyID, normID);
                flowTree.Chain(normID, prevID);
            }
            else
            {
                flowTree.Chain(normID, prevID);
            }
            IExecution exec = ExecutionAct.Activate(flowTree);

            uint procID;
            iOper.GetProcID(out procID);
            // If mapping fails, the entry is removed but the job still proceeds; Exec_OPOver later
            // looks up this map by process id.
            try
            {
                this.Map(procID, exec);
            }
            catch
            {
                this.RemoveMap(procID);
            }

            NormParam norm = GetNormParam(iOper, doc);
            PreviewParam prev = GetPrevParam(iOper, doc);

            // One OperNorm is created per job and later handed to the preview parameter, so both
            // stages report to the same object.
            norm.OperNorm = Protocol.Create();
            norm.OperNorm.Init(iOper, this._slave);

            // Makes the verification handler act once, even if the signal fires again before the
            // handler disconnects.
            bool nornSubmited = false;
            if (pepfilelist.Count > 0)
            {
                EventHandler<DoVerifyEndArgs> verifyEnd = null;
                // The signal belongs to the shared host and fires for every job, so the handler
                // acts only when the sender is this job's execution, and then it disconnects
                // itself.
                this._slave.Signal.Connect<DoVerifyEndArgs>(verifyEnd = (o, a) => {
                    if (!nornSubmited && o == exec)
                    {
                        nornSubmited = true;
                        this._slave.Signal.Disconnect<DoVerifyEndArgs>(verifyEnd);
                        // Drops files that failed verification; files the verifier did not report
                        // are kept.
                        IDocAdapter pdlist = GetPdlList(doc, a._VerifyRes);
                        // When no file survives, or verification was aborted, the operation
                        // completes with JP_OP_EXCEED_ERROR. The map entry is removed once the
                        // execution ends, and the normalizer is never submitted.
                        if (pdlist.Count > 0 && !a._IsAbort)
                        {
                            norm.Meter = new NormMeter(pdlist.Count);
                            prev.OperNorm = norm.OperNorm;
                            if (prev.GenPreview)
                            {
                                new ProgressReport(iOper, norm.Meter, prev.Meter);
                            }
                            else
                            {
                                new ProgressReport(iOper, norm.Meter, null);
                            }
                            exec[normID].Parameter = norm;
                            exec[prevID].Parameter = prev;
                            exec[normID].Submit(pdlist);
                        }
                        else
                        {
                            iOper.Complete(ItemStatus.JP_OP_EXCEED_ERROR);
                            exec.OnComplete(
                                e => { this.RemoveMap(procID); }
                            );
                        }
                    }
                });
                // The verification step receives an empty Hashtable as its parameter and an
                // OperItem as its input, instead of the file list.
                exec[verifyID].Parameter = new System.Collections.Hashtable();
                exec[verifyID].Submit(new OperItem(iOper, this.JtpID()));
            }
            else
            {
                // Without protected files, every FileSpec under in_Pdl is normalized.
                IDocAdapter pdlist = GetPdlList(doc);

                norm.Meter = new NormMeter(pdlist.Count);
                prev.OperNorm = norm.OperNorm;
                if (prev.GenPreview)
                {
                    new ProgressReport(iOper, norm.Meter, prev.Meter);
                }
                else
                {
                    new ProgressReport(iOper, norm.Meter, null);
                }
                
                exec[normID].Parameter = norm;
                exec[prevID].Parameter = prev;
                exec[normID].Submit(pdlist);
            }
        }

        /// <summary>
        /// Each FileSpec under the RunList with ID in_Pdl becomes a PdlFile, in document order; if
        /// there are none, the adapter is empty.
        /// </summary>
        private static IDocAdapter GetPdlList(XmlDocument doc)
        {
            XmlNodeList files = doc.SelectNodes(".//RunList[@ID='in_Pdl']//FileSpec");
            IDocItem[] items = new IDocItem[files.Count];
            for (int i = 0; i < files.Count; i++)
            {
                XmlElement node = (XmlElement)files[i];
                items[i] = new PdlFile(node.GetAttribute("FileName"));
            }

            return FixedDocAdapter.Init(string.Empty, items);
        }

        /// <summary>
        /// The extension test ignores case, and files that do not exist are skipped. A file that
        /// fails to open or throws while reporting its encryption type is treated as non-matching.
        /// A new COM page-info object is created for every PDF, and Close has its own try so that
        /// its errors are swallowed too.
        /// </summary>
        private List<String> FilterPepFile(XmlDocument doc)
        {
            List<string> pepFileList = new List<string>();
            XmlNodeList files = doc.SelectNodes(".//RunList[@ID='in_Pdl']//FileSpec");
            using (var sharedHost = ExtPoint.Services.Find<ISharedComHost>())
            {
                IComHost comHost = sharedHost.Host;
                foreach (XmlElement node in files)
                {
                    string filename = node.GetAttribute("FileName");

                    if (string.Compare(System.IO.Path.GetExtension(filename), ".pdf", true) == 0)
                    {
                        Beldevo.PDF.IDoPageInfo pi = (Beldevo.PDF.IDoPageInfo)COMActivator.HostCOM<Beldevo.PDF.DoPageInfoClass>(comHost);
                        if (File.Exists(filename))
                        {
                            try
                            {
                                pi.Open(filename);
                                string encrytype = pi.EncryptType();
                                if (string.Compare(encrytype, "fnrc_pep", true) == 0)
                                {
                                    pepFileList.Add(filename);
                                }
                            }
                            catch
                            { }
                            finally
                            {
                                try { pi.Close(); }
                                catch { }
                            }
                        }
                    }
                }
            }
            return pepFileList;
        }

        /// <summary>
        /// Each instance is unloaded while holding the hold that SyncAcquire returns for its
        /// resource; the hold is released in finally even if Unload throws.
        /// </summary>
        private static void UnloadResource(IProcessHost site)
        {
            IResCluster res = site.Find<IResCluster>();
            foreach (IResInst r in res.Items)
            {
                IResHold sync = SyncAcquire.Acquire(r.Resource);
                try
                {
                    r.Unload();
                }
                finally
                {
                    sync.Release();
                }
            }
        }

        /// <summary>
        /// The hosts are shut down before their resources are unloaded, in the same order used by
        /// Connect's failure path.
        /// </summary>
        protected override void StopJTP()
        {
            _dotVerify.Shutdown();
            _slave.Shutdown();
            _preview.Shutdown();
            UnloadResource(_dotVerify);
            UnloadResource(_slave);
            UnloadResource(_preview);
        }

        /// <summary>
        /// Returns the number of normalizer instances loaded across all hosts; 0 means Connect
        /// would refuse.
        /// </summary>
        int INormInfo.NormStatus()
        {
            IResCluster res = _slave.Find<IResCluster>();
            return res.Items.Count;
        }

        /// <summary>
        /// A file missing from verifyRes is kept, and a file present in it is kept only when its
        /// value is true. For example, with entries {a: true, b: false} and FileSpecs a, b and c,
        /// the result is a and c.
        /// </summary>
        public static IDocAdapter GetPdlList(XmlDocument doc, Dictionary<string, bool> verifyRes)
        {
            XmlNodeList files = doc.SelectNodes(".//RunList[@ID='in_Pdl']//FileSpec");
            List<IDocItem> pdfList = new List<IDocItem>();
            foreach (XmlElement node in files)
            {
                string fileName = node.GetAttribute("FileName");
                if (verifyRes.ContainsKey(fileName))
                {
                    if (verifyRes[fileName])
                    {
                        pdfList.Add(new PdlFile(fileName));
                    }
                }
                else
                {
                    pdfList.Add(new PdlFile(fileName));
                }
            }
            return FixedDocAdapter.Init(string.Empty, pdfList);
        }

        #region NormParam、ChaosAdapter
        /// <summary>
        /// The empty-named ChaosAdapter set here is what ChaosBuilder.Initiate later reads back
        /// from the step parameter.
        /// </summary>
        private NormParam GetNormParam(IOper iOper, XmlDocument doc)
        {
            NormParam norm = new NormParam();
            norm.Oper = iOper;
            BasicNormJobTicket ticketSetting = new BasicNormJobTicket(iOper, doc);
            norm.Ticket = ticketSetting.Ticket;
            norm.Adapter = new ChaosAdapter(string.Empty);
            norm.JTPEvent = this.Checkout();
            norm.OnOPOver += new EventHandler<NormOPOver>(Exec_OPOver);
            norm.jtpID = this.JtpID();
            return norm;
        }

        /// <summary>
        /// Whether a preview is generated depends on the ticket read through GetNormPrevPara for
        /// this JTP's id; the zoom and multi-page merge settings come from the same source.
        /// </summary>
        private PreviewParam GetPrevParam(IOper iOper, XmlDocument doc)
        {
            PreviewParam prev = new PreviewParam(iOper, doc);
            GetNormPrevPara npPara = new GetNormPrevPara(iOper, doc);
            prev.Zoom = npPara.GetZoom();
            int jtpID = (int)this.JtpID();
            prev.GenPreview = npPara.GeneratePreview(jtpID);
            prev.bMergedMultiPagepdf = npPara.BmergedMultiPagePdf();
            prev.OnOPOver += new EventHandler<NormOPOver>(Exec_OPOver);
            return prev;
        }

        /// <summary>
        /// Both the normalizer and preview parameters route OnOPOver here. The sender must be an
        /// IOper, and its execution is fetched and unmapped before CompleteOper.OpOver runs.
        /// </summary>
        private void Exec_OPOver(object sender, System.EventArgs e)
        {
            IOper iOper = (IOper)sender;

            uint dwProcID;
            iOper.GetProcID(out dwProcID);

            IExecution exec = this.Map(dwProcID);
            this.RemoveMap(dwProcID);

            CompleteOper.OpOver(exec, ((NormOPOver)e).OperNorm);
        }
        #endregion
    }

    /// <summary>
    /// Initiate must run before Ready because it caches the adapter and the execution item. Ready
    /// passes each item to the adapter and, when the adapter's Ready returns 0, submits the adapter
    /// to every successor of the current step before calling the base Ready.
    /// </summary>
    [Serializable]
    class ChaosBuilder : DocBuilder
    {
        private IChaosAdapter _doc;

        private IExecItem _item;
        public ChaosBuilder()
        { }

        public ChaosBuilder(IDocBuilder next)
            : base(next)
        { }

        public override void Initiate(IDocOrigin origin)
        {
            base.Initiate(origin);
            // The step parameter must be a NormParam, as RunOP sets for the normalizing step; any
            // other type makes this cast throw.
            NormParam norm = (NormParam)origin.Scope.Step.Parameter;
            _doc = norm.Adapter;
            _item = origin.Scope;
        }

        public override void Ready(int inx, IDocItem2 item)
        {
            // A zero result triggers submission, and the same adapter object goes to each
            // successor step.
            if (_doc.Ready(item) == 0)
            {
                IExecution exec = _item.Step.Parent;
                foreach (int i in _item.Successor())
                {
                    exec[i].Submit(_doc);
                }
            }
            base.Ready(inx, item);
        }
    }
}
