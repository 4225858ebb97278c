/*
 * Runs a color print job through two processing hosts: a RIP host and an IJP host. Init creates
 * both hosts and installs their plugins and input filters. AddSlave then loads one RIP resource
 * and one printer resource on the named machine, and Connect adds further printer resources for
 * the JTP id before starting both hosts. For each operation, RunOP builds a workflow that chains
 * the RIP node into the IJP node, shares a PrintPageController and PrinterParam between their
 * contexts, and merges their progress into one report. StopJTP shuts down both hosts and unloads
 * their resources, and it is also called when loading, copying or connecting fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections;
using System.Runtime.InteropServices;
using COMException = System.Runtime.InteropServices.COMException;


using Beldevo.Interop;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.RIP;
using Beldevo.Workflow.Resource.IJP;


using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.Print;
using Beldevo.Brabetra.JTP.Progress;
using Beldevo.Brabetra.JTP.Print.Rip;
using Beldevo.Brabetra.JTP.Screen;
using Beldevo.Brabetra.JTP.Print.Print;
using Beldevo.Brabetra.JTP.Print.JDF;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Brabetra.JTP.Proof.Rip;
using Beldevo.Brabetra.JTP.Proof.Print;

namespace Beldevo.Brabetra.JTP.Print
{
	public class ColorPrint : PlatformedJTP, IPrintInfo
	{
        /// <summary>
        /// Created in Init. Its resource cluster holds the RIP instances loaded in AddSlave, and in
        /// RunOP it becomes the root node of each operation's workflow.
        /// </summary>
        public IProcessHost SlaveRIP { get; protected set; }
        public IProcessHost SlaveIJP { get; protected set; }

        public string MachineName { get; set; }

        protected override void Init()
        {
            // Each host is activated and passed to ResourceBasedV before any plugin is installed
            // on it. AddSlave, CopyIJP and RunOP later request an IResCluster from these hosts.
            SlaveRIP = ProcessingExAct.Activate();
            Processing.ResourceBasedV(SlaveRIP);
            SlaveRIP.Install(new FailSafe());
            SlaveRIP.Install(new Beldevo.Workflow.Process.RIP.Ripping());
            SlaveRIP.Install(new Beldevo.Workflow.Process.RIP.DefaultPageDotPlugin());
            SlaveRIP.Install(new Beldevo.Workflow.Process.RIP.PaneReadyEventPlugin());
            SlaveRIP.Install(new Beldevo.Workflow.Process.RIP.PrintSaveTIFPlugin());
            SlaveRIP.Install(new Beldevo.Workflow.Process.RIP.Dict2TicketPlugin());

            SlaveRIP.Install(new PINewMarkGen());
            SlaveRIP.Install(new PISheetDict());
            SlaveRIP.Install(new PIRipInitial());
            SlaveRIP.Install(new PIReport());
            SlaveRIP.Install(new PIColorPrintSheetNotify());
            SlaveRIP.Install(new PIForcedAbort());
            SlaveRIP.Install(new PIDivideOperSimple());
            SlaveRIP.Install(new PIDivideLayout());
            SlaveRIP.Install(new PIDeleteOnFail());

            SlaveRIP.Install(new DivideColorPrintPresep());
            SlaveRIP.Install(new PIBuildTiffPage());
            SlaveRIP.Install(new PIBlankiller());
            SlaveRIP.Install(new PIRotateAndFitSheet());

            FilterChain.InstallFilter<IWrapInputV, Beldevo.Brabetra.JTP.Print.Rip.WrapPrintRipParam>(SlaveRIP);
            FilterChain.InstallFilter<IWrapInputV, WrapScaleParam>(SlaveRIP);
            FilterChain.InstallFilter<IWrapInputV, WrapDotParam>(SlaveRIP);
            FilterChain.InstallFilter<IWrapInputV, WrapNewMarkParam>(SlaveRIP);
            FilterChain.InstallFilter<IWrapInputV, WrapSheetFace>(SlaveRIP);
            // WrapChainOrdered(-1) is installed after the five IWrapInputV filters above, and the
            // progress filter is added after it.
            FilterChain.InstallFilter<IWrapInputV>(SlaveRIP, new WrapChainOrdered(-1));

            SlaveRIP.Install(new PIOverMedia());
            SlaveRIP.Install(new Beldevo.Brabetra.JTP.Print.RIP.PICheckProofLine());
            SlaveRIP.Install(new PIPIRReady());
            SlaveRIP.Install(new PITraceDef());
            SlaveRIP.Install(new PITraceProvider("Brabetra.ColorPrint"));
            
            FilterChain.InstallFilter<IWrapInputV, Proof.Rip.WrapProgress>(SlaveRIP);

            // The IJP host is built the same way, starting with FailSafe. Copy division is
            // installed after its copy filter, and overlap division after the overlap filter.
            SlaveIJP = ProcessingExAct.Activate();
            Processing.ResourceBasedV(SlaveIJP);
            SlaveIJP.Install(new FailSafe());
            SlaveIJP.Install(new Beldevo.Workflow.Process.IJP.IJProofing());
            SlaveIJP.Install(new Beldevo.Workflow.Process.IJP.PIBrokenRestart());

            SlaveIJP.Install(new DivideTIFDoc());
            FilterChain.InstallFilter<IWrapInputV, WrapPrintTIF>(SlaveIJP);
            FilterChain.InstallFilter<IWrapInputV, WrapPrintDeviceParam>(SlaveIJP);
            FilterChain.InstallFilter<IWrapInputV, WrapPrintCopyParam>(SlaveIJP);
            SlaveIJP.Install(new DividePrintTIFCopy());

            FilterChain.InstallFilter<IWrapInputV, WrapPrintOverlapParam>(SlaveIJP);
            SlaveIJP.Install(new DividePrintTIFOverlapAndExMedia());

            SlaveIJP.Install(new PIPrintDeviceParam());

            SlaveIJP.Install(new PIOtherParam());
            SlaveIJP.Install(new PIOrderSepList());
            SlaveIJP.Install(new PITraceProvider("Brabetra.ColorPrint"));

            SlaveIJP.Install(new PILogParam());
            SlaveIJP.Install(new PIDotProviderFeed());
            SlaveIJP.Install(new PITiffPageDotSource());
            SlaveIJP.Install(new PIDeleteOnFinish());
            SlaveIJP.Install(new PIPrintResolveSpot());
            SlaveIJP.Install(new PIEventsIJP());

            SlaveIJP.Install(new PIProofProgress());
            SlaveIJP.Install(new PIPrintReportMsg());
            SlaveIJP.Install(new PITracePrint());
            
            FilterChain.InstallFilter<IWrapInputV, WrapPrintLayout>(SlaveIJP);
            SlaveIJP.Install(new PILayoutDotSource());
            SlaveIJP.Install(new PIAbortPrint());
            SlaveIJP.Install(new PIPrintCheckProofLine());
        }

        protected override void AddSlave(string host)
        {
            // The machine name is kept so RunOP can build PrinterParam and report where the
            // operation runs.
            MachineName = host;
            bool noIdle = ServerConfig.ValueBool("NoIdle");

            var ip = COMActivator.CreateExeHost(host);
            var ihp = COMActivator.CLRHost(ip);

            // A temporary COM host on the machine is used only to read the setup directory, and it
            // is shut down before any resource is loaded.
            string setupPath = (string)ihp.HostSvc("GetBrabetraParam", new object[] { null, "PrinterJtp_SetupDir" });
            ip.Shutdown();

            // PDFRIP.dll is taken from PepRip\bin under the setup directory if it exists there.
            // Otherwise the bin path is used without a further check, and Load reports whether it
            // works.
            string modulePath = setupPath + @"\PepRip\bin\PDFRIP.dll";
            if (!File.Exists(modulePath))
                modulePath = setupPath + @"\bin\PDFRIP.dll";

            var rc = PluginHelper.Request<IResCluster>(SlaveRIP);

            var ria = new RipInstIA() { Host = host, DongleID = this.DongleID, ModuleName = modulePath, ActiveCMS = CMSModule.None };
            // With NoIdle set, the RIP instance gets a zero IdleTime. The printer resource below
            // always gets zero.
            if (noIdle)
                ria.IdleTime = TimeSpan.Zero;
            // If the RIP load fails, both hosts are stopped and a COMException is thrown, so the
            // printer resource is never loaded.
            if (!ria.Load())
            {
                StopJTP();
                throw new COMException();
            }
            rc.Add(ria);

            var irc = PluginHelper.Request<IResCluster>(SlaveIJP);
            var imi = new ResIJPMean() { Host = host, ModuleName = @"Printer.dll", IdleTime = TimeSpan.Zero };
            if (!imi.Load())
            {
                StopJTP();
                throw new COMException();
            }
            irc.Add(imi);
        }

        /// <summary>
        /// Returns the number of printer resources in the IJP cluster: one from AddSlave plus any
        /// added by CopyIJP.
        /// </summary>
        int IPrintInfo.ProofStatus()
        {
            var rc = PluginHelper.Request<IResCluster>(SlaveIJP);
            return rc.Items.Count;
        }

        /// <summary>
        /// Uses the first ResIJPMean in the cluster as a template, and throws if the cluster is
        /// empty. One more resource is added for each key from "Printer2" up to "Printer15" that
        /// has a non-empty device parameter, stopping at the first empty one. Example: if Printer2
        /// and Printer3 are set and Printer4 is empty, two resources are added and the cluster
        /// holds three.
        /// </summary>
        public void CopyIJP(IProcessHost slave, uint jtpID)
        {
            var rc = PluginHelper.Request<IResCluster>(slave);
            var imi = rc.Items.Cast<ResIJPMean>().First();
            var ihp = COMActivator.CLRHost(imi.Inner.ComHost);

            for (int i = 2; i < 0x10; ++i)
            {
                string keyName = "Printer" + i;
                var def = ihp.HostSvc<string>("GetDeviceParam", new object[] { jtpID, keyName });
                if (string.IsNullOrEmpty(def))
                    break;

                var imi2 = new ResIJPMean() { Host = imi.Host, ModuleName = imi.ModuleName, IdleTime = imi.IdleTime };
                // A failed load throws, and resources added so far stay in the cluster. Connect
                // catches this and calls StopJTP.
                if (!imi2.Load())
                    throw new COMException();

                rc.Add(imi2);
            }
        }

        /// <summary>
        /// Both copies must succeed before either host is initiated. On any failure both hosts are
        /// stopped, the exception is rethrown, and base.Connect is not reached.
        /// </summary>
        protected override void Connect(object pIUnk, uint dwJTPID)
        {
            try
            {
                ScreenJTP.CopySlave(SlaveRIP, dwJTPID);
                CopyIJP(SlaveIJP, dwJTPID);
            }
            catch
            {
                StopJTP();
                throw;
            }

            SlaveRIP.Initiate();
            SlaveIJP.Initiate();
            base.Connect(pIUnk, dwJTPID);
        }

        protected override void StopJTP()
        {
            // Both hosts are shut down before either unloads its resources. IJP resources are
            // unloaded before RIP ones.
            SlaveRIP.Shutdown();
            SlaveIJP.Shutdown();
            SlaveIJP.UnloadResource();
            SlaveRIP.UnloadResource();
        }

        protected override void MonitorLoad()
        {
            var rc = PluginHelper.Request<IResCluster>(SlaveRIP);
            // One monitor is registered with every RIP resource instance. When it signals idle it
            // calls RequestOP, using the IJP host as reference with waits between 30 and 60.
            var im = new IdleMonitor2()
            {
                IdleCall = o => RequestOP(),
                RefProc = SlaveIJP,
                MinWaits = 30,
                MaxWaits = 60,
            };
            foreach (IResInst ri in rc.Items)
                ri.Resource.Register(im);
        }
            

        protected override void RunOP(IOper iOper)
        {
            // Each operation gets its own flow tree and execution. The RIP host is the root node
            // and is chained to the IJP node; only the root is submitted.
            var workflow = FlowTreeAct.Activate();
            var exec = ExecutionAct.Activate(workflow);

            OperItem item = new OperItem(iOper, JtpID());
            PrintPageController ppctl = new PrintPageController();
            int root = workflow.Add(SlaveRIP, null);
            int jtp = workflow.Add(SlaveIJP, null);

            var rc = PluginHelper.Request<IResCluster>(SlaveIJP);
            // This first printer resource supplies PrinterParam. At completion it is terminated or
            // reloaded if printing did not finish.
            var IJPMean = rc.Items.Cast<ResIJPMean>().First();

            PrinterParam printerParam;
            try
            {
                printerParam = new PrinterParam(JtpID(), IJPMean.Inner, MachineName);
            }
            catch
            {
                // Reading printer parameters failed. The operation is completed as ProcFail before
                // Map is called, so OnComplete is never registered.
                RemoveMap(item.ProcID);
                item.Report("ColorPrint", Resource.GetPrinterParamFail, 2);
                iOper.Complete(ItemStatus.ProcFail);
                return;
            }

            BalancedWeight prg = new BalancedWeight();
            EventHandler<ProgressEvtArgs> ev = (o, a) =>
            {
                try
                {
                    // The progress value is cast to int, which truncates it, and padded to four
                    // digits. For example, 37.9 becomes "Print/0037".
                    var s = "Print/" + string.Format("{0:D4}", (int)prg.Value());
                    item.Oper.ReportPrg(s);
                }
                catch (COMException e)
                {
                    Trace.WriteLine(string.Format("Gray Print: exception = {0}", e.Message));
                }
                catch (System.Data.SqlClient.SqlException e)
                {
                    Trace.WriteLine(string.Format("Gray Print: exception = {0}", e.Message));
                }
                catch (Exception e)
                {
                    Trace.WriteLine(string.Format("Gray Print: exception = {0}", e.Message));
                }
            };
            // These handlers feed the shared PrintPageController, whose IsFinish result decides at
            // completion whether the printer session must be terminated.
            EventHandler<PrintFaceEvtArgs> face = (o, a) => ppctl.SetFaceCount(a.Faces);
            EventHandler<PrintFaceFailedEvtArgs> failed = (o, a) => ppctl.SetFailedFace(a.Inx);
            EventHandler<PrintFaceReadyEvtArgs> ready = (o, a) => ppctl.RIPReady(a.Inx);
            EventHandler<PrintDividePageEvtArgs> divPage = (o, a) =>
                {
                    // COPY sets the per-face copy count and OVERLAP sets the divide count for one
                    // page. Any other type, such as SPOT, is ignored here.
                    if (a.Types == PrintDividePageEvtArgs.ArgType.COPY)
                        ppctl.SetFacesCopyCount(a.Num);
                    else if (a.Types == PrintDividePageEvtArgs.ArgType.OVERLAP)
                        ppctl.SetFaceDivideCount(a.Page, a.Num);
                };

            EventHandler<PrintFaceNoOutputEvtArgs> noutput = (o, a) => ppctl.SetFaceNoOutput();
            
            workflow.Chain(root, jtp);
            // The ProcID stays mapped to this execution until RemoveMap runs on failure or at
            // completion.
            Map(item.ProcID, exec);
		    // run
		    try
		    {
                ReportRunOn(iOper, MachineName);
                // IJP context: the controller, device selector and divide-page handler are
                // attached here. Both contexts share item and printerParam, but each gets its own
                // AverageWeight and ColorPrintLimitSize.
                var ctx = new ContextDict(new Hashtable { { typeof(OperItem), item }, 
                    {typeof(AverageWeight), new AverageWeight() }, 
                    {typeof(PrintPageController), ppctl }, 
                    {typeof(Beldevo.Workflow.Process.IJP.IDeviceSelector), new DeviceSelector() },
                    {typeof(PrinterParam), printerParam },
                    {typeof(Beldevo.Brabetra.JTP.Print.Rip.PrintLimitSize), new ColorPrintLimitSize() }
                });
                exec[jtp].Parameter = ctx.Dict;
                
                // Each branch's AverageWeight feeds the combined progress, with weight 0.4 for IJP
                // and 0.6 for RIP.
                prg.AddBranch(0.4f, ctx.Find<AverageWeight>().Value);
                ctx.Connect<ProgressEvtArgs>(ev);
                ctx.Connect<PrintDividePageEvtArgs>(divPage);

                ctx = new ContextDict(new Hashtable { { typeof(OperItem), item }, 
                    {typeof(AverageWeight), new AverageWeight() }, 
                    {typeof(PrinterParam), printerParam },
                    {typeof(Beldevo.Brabetra.JTP.Print.Rip.PrintLimitSize), new ColorPrintLimitSize() }
                });
                exec[root].Parameter = ctx.Dict;

                prg.AddBranch(0.6f, ctx.Find<AverageWeight>().Value);
                ctx.Connect<ProgressEvtArgs>(ev);
                // Face events are connected only on the RIP context, and they drive the
                // controller's face bookkeeping.
                ctx.Connect<PrintFaceEvtArgs>(face);
                ctx.Connect<PrintFaceFailedEvtArgs>(failed);
                ctx.Connect<PrintFaceReadyEvtArgs>(ready);
                ctx.Connect<PrintFaceNoOutputEvtArgs>(noutput);

                exec[root].Submit(item);
            }
            catch
            {
                // Building a context or submitting failed. The operation is unmapped and ends as
                // ProcFail without any completion handler.
                RemoveMap(item.ProcID);
                item.Report("ColorPrint", Resource.InterpretFail, 2);
                iOper.Complete(ItemStatus.ProcFail);
                return;
            }
           
            exec.OnComplete(o =>
            {
                // If the controller does not report every face as finished, the printer session is
                // terminated. If Terminate throws, the resource is reloaded instead, and the
                // result is then passed on unchanged.
                if (!ppctl.IsFinish())
                {
                    try
                    {
                        IJPMean.Inner.ComFace.Terminate();
                    }
                    catch
                    {
                        IJPMean.Reload();
                    }
                }
                RemoveMap(item.ProcID);
                item.Oper.Complete(o);
            });
        }

        /// <summary>
        /// Formats the machine name into Running_On and reports it with level 0 under the Print
        /// heading.
        /// </summary>
        public static void ReportRunOn(IOper iOper, string machineName)
        {
            string s = String.Format(Resource.Running_On, machineName);
            iOper.ReportOpInfo(Resource.Print, s, 0);
        }
    }
}
