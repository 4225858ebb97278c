/*
 * Sets up a gray printing job as two processing hosts: a RIP host that renders sheets and an
 * inkjet (IJP) host that prints them. Init fills both hosts with plugins and input-wrap filters.
 * AddSlave loads one RIP instance and one printer instance on a machine. Connect then adds further
 * printer instances, starts both hosts and connects the base job, and StopJTP shuts both hosts
 * down. RunOP chains the RIP step into the IJP step for each operation and gives each step a
 * context dictionary that shares the OperItem, PrinterParam and one PrintPageController. It blends
 * the progress of the two steps into one report.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Data;
using Beldevo.Brabetra.JTP.Print.JDF;
using Beldevo.Brabetra.JTP.Print.Print;
using Beldevo.Brabetra.JTP.Print.Rip;
using Beldevo.Brabetra.JTP.Print.RIP;
using Beldevo.Brabetra.JTP.Progress;
using Beldevo.Brabetra.JTP.Screen;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Brabetra.JTP.Proof;
using Beldevo.Brabetra.JTP.Proof.Rip;
using Beldevo.Brabetra.JTP.Proof.Print;
using Beldevo.Interop;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.IJP;
using Beldevo.Workflow.Resource.RIP;
using System.Data.SqlClient;

namespace Beldevo.Brabetra.JTP.Print
{
    public class GrayPrint : PlatformedJTP, IPrintInfo
    {
        /// <summary>
        /// Both hosts are created here, so Init must run before AddSlave, Connect, MonitorLoad or
        /// RunOP read SlaveRIP or SlaveIJP.
        /// </summary>
        protected override void Init()
        {
            #region RIP - slave 0
            SlaveRIP = ProcessingExAct.Activate();
            Processing.ResourceBasedV(SlaveRIP);
            SlaveRIP.Install(new FailSafe());

            SlaveRIP.Install(new Ripping());
            SlaveRIP.Install(new DefaultPageDotPlugin());

            SlaveRIP.Install(new PaneReadyEventPlugin());
            SlaveRIP.Install(new PrintSaveTIFPlugin());
            SlaveRIP.Install(new Dict2TicketPlugin());

            SlaveRIP.Install(new PINewMarkGen());
            SlaveRIP.Install(new PISheetDict());
            SlaveRIP.Install(new PIGrayPrintRipInitial());
            SlaveRIP.Install(new PIReport());
            SlaveRIP.Install(new PIPrintSheetNotify());
            SlaveRIP.Install(new PIForcedAbort());

            SlaveRIP.Install(new PIDivideOperSimple());
            SlaveRIP.Install(new PIDivideLayout());
            SlaveRIP.Install(new PIDeleteOnFail());

            SlaveRIP.Install(new DivideGrayPrintPresep());

            SlaveRIP.Install(new PIBuildTiffPage());
            #region sheet cache
            SlaveRIP.Install(new PIBlankiller());
            SlaveRIP.Install(new PIRotateAndFitSheet());
            #endregion

            #region WrapInputV filters - source
            FilterChain.InstallFilter<IWrapInputV, WrapPrintRipParam>(SlaveRIP);
            FilterChain.InstallFilter<IWrapInputV, WrapScaleParam>(SlaveRIP);
            FilterChain.InstallFilter<IWrapInputV, WrapDotParam>(SlaveRIP);
            FilterChain.InstallFilter<IWrapInputV, WrapNewMarkParam>(SlaveRIP);
            FilterChain.InstallFilter<IWrapInputV, WrapSheetFace>(SlaveRIP);
            #endregion
            FilterChain.InstallFilter<IWrapInputV>(SlaveRIP, new WrapChainOrdered(-1));

            SlaveRIP.Install(new PIOverMedia());
            SlaveRIP.Install(new RIP.PICheckProofLine());


            SlaveRIP.Install(new PIPIRReady());

            SlaveRIP.Install(new PITraceDef());
            // The IJP host installs a trace provider with this same name string.
            SlaveRIP.Install(new PITraceProvider("Elecroc.GrayPrint"));


            FilterChain.InstallFilter<IWrapInputV, Proof.Rip.WrapProgress>(SlaveRIP);
            #endregion

            #region IJP-slave 1
            #region IJP - slave
            SlaveIJP = ProcessingExAct.Activate();
            Processing.ResourceBasedV(SlaveIJP);

            SlaveIJP.Install(new FailSafe());
            SlaveIJP.Install(new IJProofing());

            SlaveIJP.Install(new PIBrokenRestart());


            SlaveIJP.Install(new DivideTIFDoc());
            #endregion
            #region WrapInputV - IJP



            FilterChain.InstallFilter<IWrapInputV, WrapPrintTIF>(SlaveIJP);

            FilterChain.InstallFilter<IWrapInputV, WrapPrintDeviceParam>(SlaveIJP);
            FilterChain.InstallFilter<IWrapInputV, WrapPrintCopyParam>(SlaveIJP);

            SlaveIJP.Install(new DividePrintTIFCopy());
            FilterChain.InstallFilter<IWrapInputV, WrapPrintOverlapParam>(SlaveIJP);
            SlaveIJP.Install(new DividePrintTIFOverlapAndExMedia());

            SlaveIJP.Install(new PIPrintDeviceParam());

            #endregion
            SlaveIJP.Install(new PIOtherParam());
            SlaveIJP.Install(new PIOrderSepList());
            SlaveIJP.Install(new PITraceProvider("Elecroc.GrayPrint"));

            SlaveIJP.Install(new PILogParam());
            SlaveIJP.Install(new PIDotProviderFeed());
            SlaveIJP.Install(new PITiffPageDotSource());
            SlaveIJP.Install(new PIDeleteOnFinish());

            SlaveIJP.Install(new PIGrayPrintResolveSpot());

            SlaveIJP.Install(new PIPrintGrayPrint());

            SlaveIJP.Install(new PIEventsIJP());

            SlaveIJP.Install(new PIProofProgress());
            SlaveIJP.Install(new PIPrintReportMsg());
            SlaveIJP.Install(new PITracePrint());

            FilterChain.InstallFilter<IWrapInputV, WrapPrintLayout>(SlaveIJP);
            SlaveIJP.Install(new PILayoutDotSource());

            SlaveIJP.Install(new PIAbortPrint());

            SlaveIJP.Install(new PIPrintCheckProofLine());
            SlaveIJP.Install(new DivideGrayPrintTIFSpot());
            #endregion
        }

        /// <summary>
        /// Records the machine name and asks a temporary COM host for the setup directory, shutting
        /// that host down before any module is loaded. It then loads one RIP instance and one
        /// printer instance into the resource clusters of the two hosts.
        /// </summary>
        protected override void AddSlave(string host)
        {
            this.MachineName = host;
            bool noIdle = ServerConfig.ValueBool("NoIdle");

            IComHost maker = COMActivator.CreateExeHost(host);
            IClrHost center = maker.CLRHost();

            // If the service returns null, the concatenations below treat it as an empty string,
            // giving a path such as "\PepRip\bin\PDFRIP.dll".
            string guiPath = (string)center.HostSvc("GetBrabetraParam", new object[] { null, "PrinterJtp_SetupDir" });
            maker.Shutdown();

            //RIPInstance:
            string ripModulePath = guiPath + "\\PepRip\\bin\\PDFRIP.dll";
            // The PepRip location is preferred. The fallback path under bin is not checked, so a
            // missing module shows up as a Load failure below.
            if (!File.Exists(ripModulePath))
            {
                ripModulePath = guiPath + "\\bin\\PDFRIP.dll";
            }
            IResCluster ripInsts = PluginHelper.Request<IResCluster>(this.SlaveRIP);
            var ripFace = new RipInstIA()
            {
                Host = host,
                DongleID = this.DongleID,
                ModuleName = ripModulePath,
                ActiveCMS = CMSModule.Gray,
            };
            // With the NoIdle setting, the RIP instance gets a zero idle time; otherwise it keeps
            // the RipInstIA default. The printer instance below always gets zero.
            if (noIdle)
            {
                ripFace.IdleTime = TimeSpan.Zero;
            }
            // On a load failure, both hosts are shut down and unloaded before the COMException is
            // thrown, so no half-set-up job remains.
            if (!ripFace.Load())
            {
                StopJTP();
                throw new COMException();
            }
            ripInsts.Add(ripFace);

            //IJPInstance:
            IResCluster ijpInsts = PluginHelper.Request<IResCluster>(SlaveIJP);
            var ijpFace = new ResIJPMean()
            {
                Host = host,
                ModuleName = "Printer.dll",
                IdleTime = TimeSpan.Zero
            };
            if (!ijpFace.Load())
            {
                StopJTP();
                throw new COMException();
            }
            ijpInsts.Add(ijpFace);
        }

        public IProcessHost SlaveRIP
        {
            get;
            protected set;
        }

        public IProcessHost SlaveIJP
        {
            get;
            protected set;
        }

        public string MachineName
        {
            get;
            set;
        }

        #region IPrintInfo member

        /// <summary>
        /// Returns how many printer instances the IJP cluster holds: the one from AddSlave plus any
        /// that CopyIJP added.
        /// </summary>
        int IPrintInfo.ProofStatus()
        {
            IResCluster service = PluginHelper.Request<IResCluster>(SlaveIJP);
            return service.Items.Count;
        }

        #endregion
        /// <summary>
        /// Uses the first printer instance as a template. It asks that instance's CLR host for the
        /// device parameters "Printer2" through "Printer15" and adds one more instance for each
        /// name that has a value. For example, if Printer2 and Printer3 are set and Printer4 is
        /// empty, the loop stops at i = 4 and the cluster holds 3 instances. At most 14 are added.
        /// </summary>
        public void CopyIJP(IProcessHost slave, uint jtpID)
        {
            IResCluster ijpInsts = PluginHelper.Request<IResCluster>(slave);
            ResIJPMean master = ijpInsts.Items.Cast<ResIJPMean>().First();
            IClrHost maker2 = master.Inner.ComHost.CLRHost();
            for (int i = 2; i < 16; i++)
            {

                string paramName = "Printer" + i;
                string param = maker2.HostSvc<string>("GetDeviceParam", jtpID, paramName);
                if (string.IsNullOrEmpty(param))
                {
                    // The first empty parameter ends the search, so later names are never read
                    // even if they have values.
                    return;
                }
                ResIJPMean ijpFace = new ResIJPMean()
                {
                    Host = master.Host,
                    ModuleName = master.ModuleName,
                    IdleTime = master.IdleTime,
                };
                if (!ijpFace.Load())
                {
                    // Unlike AddSlave, this method does not call StopJTP on failure; Connect
                    // catches the exception and does that.
                    throw new COMException();
                }
                ijpInsts.Add(ijpFace);
            }
        }
        #region JTP管理
        /// <summary>
        /// Both hosts are started only after the copies of both succeed. A failure in either copy
        /// shuts everything down and rethrows before base.Connect runs.
        /// </summary>
        protected override void Connect(object pIUnk, uint dwJTPID)
        {
            try
            {
                ScreenJTP.CopySlave(SlaveRIP, dwJTPID);
                this.CopyIJP(SlaveIJP, dwJTPID);
            }
            catch
            {
                this.StopJTP();
                throw;
            }
            SlaveRIP.Initiate();
            SlaveIJP.Initiate();
            base.Connect(pIUnk, dwJTPID);
        }

        /// <summary>
        /// Both hosts are shut down before either one's resources are unloaded.
        /// </summary>
        protected override void StopJTP()
        {
            SlaveRIP.Shutdown();
            SlaveIJP.Shutdown();
            SlaveIJP.UnloadResource();
            SlaveRIP.UnloadResource();
        }
        #endregion

        #region IJP上限流控制
        /// <summary>
        /// One IdleMonitor2 is registered on every RIP instance, so all of them share the same
        /// callback and limits. The callback asks for the next operation through RequestOP, and the
        /// monitor refers to the IJP host.
        /// </summary>
        protected override void MonitorLoad()
        {
            IResCluster ripInsts = PluginHelper.Request<IResCluster>(SlaveRIP);
            var wait = new IdleMonitor2()
            {
                IdleCall = _ =>
                {
                    this.RequestOP();
                    return;
                },
                RefProc = SlaveIJP,
                MinWaits = 30,
                MaxWaits = 60,
            };
            foreach (IResInst at in ripInsts.Items)
            {
                at.Resource.Register(wait);
            }
        }
        #endregion

        #region 将JDF任务投递到个机架槽
        /// <summary>
        /// Each call builds its own workflow and execution, in which the RIP step feeds the IJP
        /// step. Only the RIP step is submitted, and completion is handled in the OnComplete
        /// callback.
        /// </summary>
        protected override void RunOP(IOper iOper)
        {
            IWorkflow flow = FlowTreeAct.Activate();
            IExecution exec = ExecutionAct.Activate(flow);
            OperItem item = new OperItem(iOper, JtpID());
            var ppctl = new PrintPageController();

            // The indices that flow.Add returns are used below to reach each step through exec.
            int ripOp = flow.Add(SlaveRIP, null);
            int ijpOp = flow.Add(SlaveIJP, null);

            IResCluster ijpInsts = PluginHelper.Request<IResCluster>(SlaveIJP);
            ResIJPMean IJPMean = ijpInsts.Items.Cast<ResIJPMean>().First();

            PrinterParam printParam;
            try
            {
                // PrinterParam is built from the first printer instance only. If this throws, the
                // operation is reported at level 2 and completed as Error without anything being
                // submitted.
                printParam = new PrinterParam(this.JtpID(), IJPMean.Inner, this.MachineName);
            }
            catch
            {
                RemoveMap(item.ProcID);
                item.Report("ColorPrint", Resource.GetPrinterParamFail, 2);
                iOper.Complete(ItemStatus.Error);
                return;
            }
            //版面progress
            var prg = new BalancedWeight();
            // The RIP branch weighs 0.6 and the IJP branch weighs 0.4. The blended value is
            // truncated to an int and padded to four digits, so a value of 37.8 is reported as
            // "Print/0037".
            EventHandler<ProgressEvtArgs> evPrgVoid = (o, a) =>
            {
                try
                {
                    string response = string.Format("Print/{0:D4}", (int)prg.Value());
                    item.Oper.ReportPrg(response);
                }
                catch (COMException e)
                {
                    Trace.WriteLine(string.Format("Gray Print: exception = {0}", e.Message));
                }
                catch (SqlException e1)
                {
                    Trace.WriteLine(string.Format("Gray Print: exception = {0}", e1.Message));
                }
                catch (Exception e2)
                {
                    Trace.WriteLine(string.Format("Gray Print: exception = {0}", e2.Message));
                }
            };
            EventHandler<PrintFaceEvtArgs> evFaceVoid = (o, a) =>
            {
                ppctl.SetFaceCount(a.Faces);
            };
            EventHandler<PrintFaceFailedEvtArgs> evFaceFailedVoid = (o, a) =>
            {
                ppctl.SetFailedFace(a.Inx);
            };
            EventHandler<PrintFaceReadyEvtArgs> evFaceReadyVoid = (o, a) =>
            {
                ppctl.RIPReady(a.Inx);
            };
            EventHandler<PrintDividePageEvtArgs> evDividePageVoid = (o, a) =>
            {
                // Each argument type is checked on its own, and types other than COPY, OVERLAP and
                // SPOT are ignored.
                if (a.Types == PrintDividePageEvtArgs.ArgType.COPY)
                {
                    ppctl.SetFacesCopyCount(a.Num);
                }
                if (a.Types == PrintDividePageEvtArgs.ArgType.OVERLAP )
                {
                    ppctl.SetFaceDivideCount(a.Page , a.Num);
                }
                if(a.Types == PrintDividePageEvtArgs.ArgType.SPOT )
                {
                    ppctl.SetFaceSpotCount(a.Page ,a.Num);
                }
            };
            EventHandler<PrintFaceNoOutputEvtArgs> evNoOutputVoid = (o,a) =>
            {
                ppctl.SetFaceNoOutput();
            };
            // The chain makes the IJP step receive the RIP step's output, which is why only the
            // RIP step is submitted.
            flow.Chain(ripOp, ijpOp);
            // The mapping is made before submission so the process ID resolves to this execution
            // while it runs. Every failure path and the completion callback remove it again.
            Map(item.ProcID, exec);
            try
            {
                ReportRunOn(iOper, this.MachineName);
                // This is the IJP step's context. Beyond the objects it shares with the RIP
                // context, it carries a DeviceSelector. It gets its own AverageWeight and
                // GrayPrintLimitSize instances.
                var alpha = new ContextDict(new Hashtable
                        {
                            { typeof(OperItem), item },
                            { typeof(Beldevo.Brabetra.JTP.Progress.AverageWeight),new Beldevo.Brabetra.JTP.Progress.AverageWeight() },
                            { typeof(PrintPageController), ppctl },
                            { typeof(IDeviceSelector), new DeviceSelector() }, 
                            { typeof(PrinterParam), printParam },
                            { typeof(Beldevo.Brabetra.JTP.Print.Rip.PrintLimitSize), new GrayPrintLimitSize() },
                });
                exec[ijpOp].Parameter = alpha.Dict;
                prg.AddBranch(0.4f, alpha.Find<AverageWeight>().Value);
                alpha.Connect<ProgressEvtArgs>(evPrgVoid);
                // Divide-page events, which set the copy, overlap and spot counts, are listened to
                // only in the IJP context.
                alpha.Connect<PrintDividePageEvtArgs>(evDividePageVoid);

                // This is the RIP step's context. Face count, failure, ready and no-output events
                // from this step drive the shared PrintPageController.
                var beta = new ContextDict(new Hashtable
            {
                {typeof(OperItem), item},
                {typeof(Beldevo.Brabetra.JTP.Progress.AverageWeight), new Beldevo.Brabetra.JTP.Progress.AverageWeight()},
                {typeof(PrinterParam), printParam},
                {typeof(PrintPageController), ppctl},
                {typeof(PrintLimitSize), new GrayPrintLimitSize()},
                });
                exec[ripOp].Parameter = beta.Dict;
                prg.AddBranch(0.6f, beta.Find<AverageWeight>().Value);
                beta.Connect<ProgressEvtArgs>(evPrgVoid);
                beta.Connect<PrintFaceEvtArgs>(evFaceVoid);
                beta.Connect<PrintFaceFailedEvtArgs>(evFaceFailedVoid);
                beta.Connect<PrintFaceReadyEvtArgs>(evFaceReadyVoid);
                beta.Connect<PrintFaceNoOutputEvtArgs>(evNoOutputVoid);

                exec[ripOp].Submit(item);
            }
            catch
            {
                RemoveMap(item.ProcID);
                item.Report("GrayPrint", Resource.InterpretFail, 2);
                iOper.Complete(ItemStatus.Error);
                return;
            }

            //映射表移除JTP-ID
            exec.OnComplete(o =>
            {
                // If the page controller has not seen every face finish, the printer is told to
                // terminate. If Terminate itself throws, the printer instance is reloaded instead.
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
                // The operation is completed with the status the execution passes to this
                // callback.
                item.Oper.Complete(o);
                return;
            });
        }

        /// <summary>
        /// Reports at level 0 which machine runs the operation, formatting the Running_On resource
        /// text with the machine name.
        /// </summary>
        public static void ReportRunOn(IOper iOper, string machineName)
        {
            string input = string.Format(Resource.Running_On, machineName);
            iOper.ReportOpInfo(Resource.Print, input, 0);
        }
        #endregion
    }
}
