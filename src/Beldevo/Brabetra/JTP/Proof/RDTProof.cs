/*
 * Runs proof operations through three slave process hosts: color proof, RDT and IJP. `Init` fills
 * the RDT and IJP hosts with plugins and filters. `AddSlave` then loads one resource per host for
 * a machine, and `Connect` adds extra resources according to the host service's `CenterAmount`
 * before initiating the slaves. `RunOP` builds a two-step workflow, with either the proof or the
 * RDT step chained to an IJP step, and reports weighted progress. When the workflow completes, the
 * IJP resource's COM interface is terminated.
 */
using System;
using System.Collections;
using System.Linq;
using Beldevo.Interop;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RDT;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.RDT;
using Beldevo.Workflow.Resource.ProofColor;
using Beldevo.Workflow.Resource.IJP;
using Beldevo.Workflow.Process.IJP;
using System.Xml;
using Beldevo.Brabetra.JTP.Progress;
using Beldevo.Brabetra.JTP.Proof.Rip;
using Beldevo.Brabetra.JTP.Proof.RDT;

namespace Beldevo.Brabetra.JTP.Proof
{
    public class RDTProof : PlatformedJTP, IProofInfo
    {
        public IProcessHost SlaveRDT { get; protected set; }
        public IProcessHost SlaveIJP { get; protected set; }
        public IProcessHost SlaveProof { get; protected set; }

        protected override void Init() //仅开始时执行一次，容器启动时执行
        {
            // The proof host comes ready-built from `ProofColorSlave`, while the RDT and IJP hosts
            // are activated empty and populated below.
            SlaveProof = ProofColorSlave.BuildAndInitSlave();
            SlaveRDT = ProcessingExAct.Activate();
            Processing.ResourceBasedV(SlaveRDT);
            SlaveRDT.Install(new FailSafe());
            SlaveRDT.Install(new RunRDT());

            SlaveRDT.Install(new PIDivideTIFList());
            SlaveRDT.Install(new DivideTIFColor());
            // An ordered wrap chain with value -10 is installed on the RDT host's `IWrapInputV`
            // filters before the TIF color wrapper.
            FilterChain.InstallFilter<IWrapInputV>(SlaveRDT, new WrapChainOrdered(-10));
            FilterChain.InstallFilter<IWrapInputV, WrapTIFColor>(SlaveRDT);

            SlaveRDT.Install(new PIRDTInitial());
            SlaveRDT.Install(new PISrcImage());
            SlaveRDT.Install(new PIRotateFitPage());
            SlaveRDT.Install(new PIDstImage());
            FilterChain.InstallFilter<IWrapInputV, WrapRDTParam>(SlaveRDT);
            SlaveRDT.Install(new PIRDTParam());
            FilterChain.InstallFilter<IWrapInputV, RDT.WrapProgress>(SlaveRDT);

            SlaveRDT.Install(new PITraceProvider("Elecroc.RDTProof")); //trace
            SlaveRDT.Install(new PITraceRDT());
            SlaveRDT.Install(new PIReportMsg());

            FilterChain.InstallFilter<IWrapInputV, WrapBlueProof>(SlaveRDT);
            SlaveRDT.Install(new PIBlueProof());

            SlaveIJP = ProcessingExAct.Activate();
            Processing.ResourceBasedV(SlaveIJP);
            SlaveIJP.Install(new FailSafe());
            SlaveIJP.Install(new IJProofing());
            SlaveIJP.Install(new PIBrokenRestart());
            SlaveIJP.Install(new Print.DivideTIFDoc());
            FilterChain.InstallFilter<IWrapInputV, Print.WrapTIF>(SlaveIJP);

            FilterChain.InstallFilter<IWrapInputV, Print.WrapMcf>(SlaveIJP);
            FilterChain.InstallFilter<IWrapInputV, Print.WrapDeviceParam>(SlaveIJP);
            FilterChain.InstallFilter<IWrapInputV, Print.WrapAdvParamForEpson>(SlaveIJP);
            FilterChain.InstallFilter<IWrapInputV, Print.WrapAdvParamForCanon>(SlaveIJP);
            FilterChain.InstallFilter<IWrapInputV, Print.WrapAdvParamForCanon2>(SlaveIJP);
            FilterChain.InstallFilter<IWrapInputV, Print.WrapAdvParamForHP>(SlaveIJP);
            FilterChain.InstallFilter<IWrapInputV, Print.WrapAdvParamForHP2>(SlaveIJP);
            FilterChain.InstallFilter<IWrapInputV, Print.WrapAdvParamForHP3>(SlaveIJP);
            FilterChain.InstallFilter<IWrapInputV, Print.WrapAdvParamForLaserjet>(SlaveIJP);
            FilterChain.InstallFilter<IWrapInputV, Print.WrapCommentParam>(SlaveIJP);
            SlaveIJP.Install(new Print.PIDeviceParam());
            SlaveIJP.Install(new Print.PIOtherParam());
            SlaveIJP.Install(new Print.PIAdvParamForEpson());
            SlaveIJP.Install(new Print.PIAdvParamForCanon());
            SlaveIJP.Install(new Print.PIAdvParamForCanon2());
            SlaveIJP.Install(new Print.PIAdvParamForHP());
            SlaveIJP.Install(new Print.PIAdvParamForHP2());
            SlaveIJP.Install(new Print.PIAdvParamForHP3());
            SlaveIJP.Install(new Print.PIAdvParamForLaserjet());
            SlaveIJP.Install(new PIOrderSepList());
            SlaveIJP.Install(new PITraceProvider("Elecroc.RDTProof")); //trace
            SlaveIJP.Install(new Print.PILogParam());
            SlaveIJP.Install(new PIDotProviderFeed());
            SlaveIJP.Install(new Print.PITiffPageDotSource());
            SlaveIJP.Install(new Print.PIAddComment());
            SlaveIJP.Install(new Print.PIDeleteOnFinish());
            // This plugin hooks the IJP host's start, so spot resolution is chained when
            // `SlaveIJP.Initiate` runs in `Connect`.
            SlaveIJP.Install(new Print.PIResolveSpot());

            FilterChain.InstallFilter<IWrapInputV, Print.WrapColorReplace>(SlaveIJP);
            SlaveIJP.Install(new Print.PIColorReplace());

            SlaveIJP.Install(new PIEventsIJP());
            SlaveIJP.Install(new Print.PIProofProgress());
            SlaveIJP.Install(new Print.PIReportMsg());
            SlaveIJP.Install(new Print.PITracePrint());
            FilterChain.InstallFilter<IWrapInputV, Print.WrapCopyParam>(SlaveIJP);
            SlaveIJP.Install(new Print.DivideTIFCopy());

            FilterChain.InstallFilter<IWrapInputV, Print.WrapLayout>(SlaveIJP);
            SlaveIJP.Install(new Print.PILayoutDotSource());
            SlaveIJP.Install(new Print.PIScaleFeed());
            SlaveIJP.Install(new Print.PIAbortPrint());

            SlaveIJP.Install(new Print.PIDotGain());
            SlaveIJP.Install(new Print.PICheckProofLine());
            SlaveIJP.Install(new Print.PIMcfInfo());
        }

        protected override void AddSlave(string host) //仅开始时执行一次，容器启动时执行
        {
            MachineName = host;

            // With `NoIdle` set, every resource created here gets a zero `IdleTime`; otherwise
            // each keeps the default its type provides.
            bool noIdle = ServerConfig.ValueBool("NoIdle");

            IResCluster resourceProof = PluginHelper.Request<IResCluster>(SlaveProof);
            ResProofColorMean resProof = noIdle ? new ResProofColorMean() { Host = host, IdleTime = System.TimeSpan.Zero } : new ResProofColorMean() { Host = host };

            // If a load fails, all three slaves are shut down and unloaded through `StopJTP`, even
            // those not yet given a resource, and the resources after it are never created.
            if (!resProof.Load())
            {
                StopJTP();
                throw new System.Runtime.InteropServices.COMException();
            }
            resourceProof.Add(resProof);

            IResCluster resourceRDT = PluginHelper.Request<IResCluster>(SlaveRDT);
            ResRDTMean resRDT = noIdle ? new ResRDTMean() { Host = host, IdleTime = System.TimeSpan.Zero } : new ResRDTMean() { Host = host };

            if (!resRDT.Load())
            {
                StopJTP();
                throw new System.Runtime.InteropServices.COMException();
            }
            resourceRDT.Add(resRDT);

            IResCluster resourceIJP = PluginHelper.Request<IResCluster>(SlaveIJP);
            ResIJPMean resIJP = noIdle ? new ResIJPMean() { Host = host, IdleTime = System.TimeSpan.Zero } : new ResIJPMean() { Host = host };

            if (!resIJP.Load())
            {
                StopJTP();
                throw new System.Runtime.InteropServices.COMException();
            }
            resourceIJP.Add(resIJP);
        }

        /// <summary>
        /// Grows the RDT cluster to max(`CenterAmount`, 2) resources, cloning host and idle time
        /// from the first one. For example, `CenterAmount` 4 gives loop indices 1 to 3 and three
        /// clones, four in all; 0 or 1 still yields one clone. `First` requires that `AddSlave`
        /// already placed a `ResRDTMean` there.
        /// </summary>
        public static void CopyRDT(IProcessHost slave, uint jtpID)
        {
            IResCluster resourceLocal = PluginHelper.Request<IResCluster>(slave);
            ResRDTMean resOrign = resourceLocal.Items.Cast<ResRDTMean>().First();
            var rip = COMActivator.CLRHost(resOrign.Inner.ComHost);
            int n = (int)rip.HostSvc("CenterAmount", jtpID);
            if (n < 2)
                n = 2;
            // The loop starts at 1 because the resource loaded in `AddSlave` counts as the first.
            for (int i = 1; i < n; i++)
            {
                ResRDTMean resRemote = new ResRDTMean() { Host = resOrign.Host, IdleTime = resOrign.IdleTime };
                // A failed clone load throws without removing clones added earlier; `Connect`
                // catches this and stops the slaves.
                if (!resRemote.Load())
                    throw new System.Runtime.InteropServices.COMException();

                resourceLocal.Add(resRemote);
            }
        }

        /// <summary>
        /// Same cloning rule as `CopyRDT`, applied to the color proof cluster.
        /// </summary>
        public static void CopyProof(IProcessHost slave, uint jtpID)
        {
            IResCluster resourceLocal = PluginHelper.Request<IResCluster>(slave);
            ResProofColorMean resOrign = resourceLocal.Items.Cast<ResProofColorMean>().First();
            var rip = COMActivator.CLRHost(resOrign.Inner.ComHost);
            int n = (int)rip.HostSvc("CenterAmount", jtpID);
            if (n < 2)
                n = 2;
            for (int i = 1; i < n; i++)
            {
                ResProofColorMean resRemote = new ResProofColorMean() { Host = resOrign.Host, IdleTime = resOrign.IdleTime };
                if (!resRemote.Load())
                    throw new System.Runtime.InteropServices.COMException();

                resourceLocal.Add(resRemote);
            }
        }

        /// <summary>
        /// Reports how many resources the IJP cluster currently holds.
        /// </summary>
        int IProofInfo.ProofStatus()
        {
            IResCluster resourceLocal = PluginHelper.Request<IResCluster>(SlaveIJP);
            return resourceLocal.Items.Count;
        }

        /// <summary>
        /// All clusters are enlarged before any slave is initiated. Any failure stops the slaves
        /// and rethrows, so no slave is initiated and `base.Connect` is never reached.
        /// </summary>
        protected override void Connect(object pIUnk, uint dwJTPID)
        {
            try
            {
                CopyRDT(SlaveRDT, dwJTPID);

                RIPProof.CopyIJP(SlaveIJP, dwJTPID);

                CopyProof(SlaveProof, dwJTPID);
            }
            catch
            {
                StopJTP();
                throw;
            }
            //then active the slave
            SlaveProof.Initiate();
            // Slaves are initiated in the order proof, RDT, IJP; `StopJTP` shuts them down in the
            // reverse order.
            SlaveRDT.Initiate();
            SlaveIJP.Initiate();
            base.Connect(pIUnk, dwJTPID);
        }

        protected override void StopJTP()
        {
            SlaveIJP.Shutdown();
            SlaveRDT.Shutdown();
            SlaveProof.Shutdown();

            // Resources are unloaded only after all three hosts are shut down.
            Extension.UnloadResource(SlaveIJP);
            Extension.UnloadResource(SlaveRDT);
            Extension.UnloadResource(SlaveProof);
        }

        protected override void MonitorLoad()
        {
            IResCluster resourceManual = PluginHelper.Request<IResCluster>(SlaveRDT);

            // A single monitor object is registered with every RDT resource, and its idle callback
            // asks for the next operation through `RequestOP`.
            PlatformedJTP.IdleMonitor2 idlereq = new PlatformedJTP.IdleMonitor2()
            {
                IdleCall = o => RequestOP(),
                RefProc = SlaveIJP,
                MinWaits = 20,
                MaxWaits = 40
            };

            foreach (IResInst inst in resourceManual.Items)
            {
                inst.Resource.Register(idlereq);
            }
        }

        protected override void RunOP(IOper iOper)
        {
            IWorkflow template = FlowTreeAct.Activate();
            IExecution exec = ExecutionAct.Activate(template);
            OperItem item = new OperItem(iOper, JtpID());

            BalancedWeight prg = new BalancedWeight();

            // Formats the overall progress value truncated to four digits; for example, 37.6 gives
            // "Proof/0037". Exceptions are only traced, so a progress report failure never reaches
            // the workflow.
            EventHandler<ProgressEvtArgs> devOnPrgMsg = (o, a) =>
            {
                try
                {
                    string msg = string.Format("Proof/{0:D4}", (int)prg.Value());
                    item.Oper.ReportPrg(msg);
                }
                catch (Exception reason)
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("RDTProof: exception = {0}", reason.Message));
                }
            };

            var node = item.Jdf.DocumentElement;
            // A proofing job runs on the proof slave. Any other job runs on the RDT slave unless
            // `FZ_ColorCorrection` equals "None", ignoring case; that case reports
            // `Solution_Error` and stops the operation before anything is mapped.
            bool isProofing = node.GetAttribute("IsProofing") != null && node.JDFBool("IsProofing");
            int p_proof = -1;
            if (isProofing)
            {
                p_proof = template.Add(SlaveProof, null);
            }
            else
            {
                var proof = node.SelectSingleNode(".//Proof2_ColorSetting") as XmlElement;
                if (proof != null)
                {
                    String info = proof.GetAttribute("FZ_ColorCorrection");
                    if (String.Compare(info, "None", true) == 0)
                    {
                        item.Report("Proof", Resource.Solution_Error, 2);
                        Extension.Complete(iOper, ItemStatus.Stopped);
                        return;
                    }
                }
                p_proof = template.Add(SlaveRDT, null);
            }
            
            // The IJP step is always added and chained after whichever first step was chosen.
            int p_ijp = template.Add(SlaveIJP, null);
            template.Chain(p_proof, p_ijp);

            // The mapping is made before the `try` so that the `catch` can remove it again.
            Map(item.ProcID, exec);
            try
            {
                ReportRunOn(iOper, MachineName);

                // Each step gets its own context and `AverageWeight`, while both share the same
                // `OperItem`.
                ContextDict frame = new ContextDict(new Hashtable()
                {
                    {typeof(OperItem), item},
                    {typeof(AverageWeight), new AverageWeight()},
                    {typeof(ProofLimitSize), new RDTProofLimitSize() }
                });

                exec[p_ijp].Parameter = frame.Dict;
                // The IJP step contributes weight 0.4 and the first step 0.6; both contexts drive
                // the same progress handler.
                prg.AddBranch(.4f, frame.Find<AverageWeight>().Value);
                frame.Connect(devOnPrgMsg);

                frame = new ContextDict(new Hashtable()
                {
                    {typeof(OperItem), item},
                    {typeof(AverageWeight), new AverageWeight()},
                    {typeof(ProofLimitSize), new RDTProofLimitSize() }
                });

                exec[p_proof].Parameter = frame.Dict;
                prg.AddBranch(.6f, frame.Find<AverageWeight>().Value);
                frame.Connect(devOnPrgMsg);
                
                // Only the first step is submitted here; the IJP step is reached through the chain
                // built above.
                exec[p_proof].Submit(item);
            }
            catch
            {
                // A setup failure undoes the mapping, reports `InterpretFail` and stops the
                // operation, and no completion handler is registered.
                RemoveMap(item.ProcID);
                item.Report("RDTProof", Resource.InterpretFail, 2);
                Extension.Complete(iOper, ItemStatus.Stopped);
                return;
            }

            // On completion, the first IJP resource's COM interface is terminated. If that throws,
            // the resource is reloaded instead, and the operation is then unmapped and completed
            // with the workflow's final status.
            exec.OnComplete(o =>
            {
                IResCluster resourceManual = PluginHelper.Request<IResCluster>(SlaveIJP);
                ResIJPMean resManual = resourceManual.Items.Cast<ResIJPMean>().First();
                try
                {
                    resManual.Inner.ComFace.Terminate();
                }
                catch
                {
                    resManual.Reload();
                }
                RemoveMap(item.ProcID);
                Extension.Complete(item.Oper, o);
            });
        }

        /// <summary>
        /// Sends the machine name as an informational `Proof` message with level 0.
        /// </summary>
        public static void ReportRunOn(IOper iOper, string machineName)
        {
            string msg = string.Format(Resource.Running_On, machineName);
            iOper.ReportOpInfo(Resource.Proof, msg, 0);
        }
    }
}
