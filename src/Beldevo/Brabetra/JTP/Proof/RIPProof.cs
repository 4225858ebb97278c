/*
 * Runs proofing jobs by driving three process hosts: a RIP host, an IJP host and a proof-color
 * host. Init builds the RIP and IJP hosts from plugins and input filters and takes the proof-color
 * host ready-made. AddSlave loads one resource into each host's cluster for a given machine, and
 * Connect clones those resources for a job ID before initiating all three hosts. RunOP builds a
 * two-step workflow: either the proof-color host or the RIP host runs first, chained into the IJP
 * host, with both steps feeding one progress report. StopJTP shuts down and unloads all three
 * hosts, and is also called when setup fails.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Beldevo.Interop;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.RIP;
using Beldevo.Workflow.Resource.IJP;
using Beldevo.Workflow.Resource.ProofColor;
using Beldevo.Brabetra.JTP.Screen;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Brabetra.JTP.Proof.Rip;
using Beldevo.Brabetra.JTP.Proof.Print;
using Beldevo.Brabetra.JTP.Progress;

namespace Beldevo.Brabetra.JTP.Proof
{
	/// <summary>
	/// Besides running jobs, exposes the size of the IJP resource cluster through IProofInfo.
	/// </summary>
	public class RIPProof : PlatformedJTP, IProofInfo
	{
		/// <summary>
		/// First step for non-proofing jobs; its resources load PDFRIP.dll.
		/// </summary>
		public IProcessHost SlaveRIP { get; protected set; }
		/// <summary>
		/// Second step of every job, chained after either the RIP host or the proof-color host.
		/// </summary>
		public IProcessHost SlaveIJP { get; protected set; }
		/// <summary>
		/// First step used in place of SlaveRIP when the job's JDF marks it as proofing.
		/// </summary>
		public IProcessHost SlaveProof { get; protected set; }

		/// <summary>
		/// ResourceBasedV is called on each activated host before any plugin or filter is installed
		/// on it.
		/// </summary>
		protected override void Init()
		{
			SlaveProof = ProofColorSlave.BuildAndInitSlave();
			SlaveRIP = ProcessingExAct.Activate();
			SlaveRIP.ResourceBasedV();
			SlaveRIP.Install(new FailSafe());
			SlaveRIP.Install(new Ripping());
			SlaveRIP.Install(new DefaultPageDotPlugin());
			SlaveRIP.Install(new PaneReadyEventPlugin());
			SlaveRIP.Install(new SaveTIFPlugin());
			SlaveRIP.Install(new Dict2TicketPlugin());
			SlaveRIP.Install(new PINewMarkGen());
			SlaveRIP.Install(new PISheetDict());
			SlaveRIP.Install(new PIRipInitial());
			SlaveRIP.Install(new PIReport());
			SlaveRIP.Install(new PIRemoveCheckLine());
			SlaveRIP.InstallFilter<IWrapInputV, WrapProofLineSpotPolicy>();
			SlaveRIP.Install(new Rip.PISheetNotify());
			SlaveRIP.Install(new PIForcedAbort());
			SlaveRIP.Install(new Beldevo.Brabetra.JTP.Print.JDF.PIDivideOperSimple());
			SlaveRIP.Install(new PIDivideLayout());
			SlaveRIP.Install(new PIDeleteOnFail());
			SlaveRIP.Install(new DividePresep());
			SlaveRIP.Install(new PIBuildTiffPage());
			SlaveRIP.Install(new PIBlankiller());
			SlaveRIP.Install(new PIRotateSheet());
			SlaveRIP.InstallFilter<IWrapInputV, WrapRipParam>();
			SlaveRIP.InstallFilter<IWrapInputV, WrapDotParam>();
			SlaveRIP.InstallFilter<IWrapInputV, WrapNewMarkParam>();
			SlaveRIP.InstallFilter<IWrapInputV, WrapSheetFace>();
			SlaveRIP.InstallFilter<IWrapInputV>(new WrapChainOrdered(-1));
			SlaveRIP.Install(new PIAdjustSep());
			SlaveRIP.Install(new PITraceDef());
			// The same trace provider name is installed on the IJP host below, so traces from both
			// steps share one name.
			SlaveRIP.Install(new PITraceProvider("Brabetra.RIPProof"));
			SlaveRIP.InstallFilter<IWrapInputV, Rip.WrapProgress>();

			SlaveIJP = ProcessingExAct.Activate();
			SlaveIJP.ResourceBasedV();
			SlaveIJP.Install(new FailSafe());
			SlaveIJP.Install(new IJProofing());
			SlaveIJP.Install(new PIBrokenRestart());
			SlaveIJP.Install(new DivideTIFDoc());
			SlaveIJP.InstallFilter<IWrapInputV, WrapTIF>();
			SlaveIJP.InstallFilter<IWrapInputV, WrapMcf>();
			SlaveIJP.InstallFilter<IWrapInputV, WrapDeviceParam>();
			SlaveIJP.InstallFilter<IWrapInputV, WrapAdvParamForEpson>();
			SlaveIJP.InstallFilter<IWrapInputV, WrapAdvParamForCanon>();
			SlaveIJP.InstallFilter<IWrapInputV, WrapAdvParamForCanon2>();
			SlaveIJP.InstallFilter<IWrapInputV, WrapAdvParamForHP>();
			SlaveIJP.InstallFilter<IWrapInputV, WrapAdvParamForHP2>();
			SlaveIJP.InstallFilter<IWrapInputV, WrapAdvParamForHP3>();
			SlaveIJP.InstallFilter<IWrapInputV, WrapAdvParamForLaserjet>();
			SlaveIJP.InstallFilter<IWrapInputV, WrapCommentParam>();
			SlaveIJP.InstallFilter<IWrapInputV, WrapCopyParam>();
			SlaveIJP.Install(new DivideTIFCopy());
			SlaveIJP.Install(new PIDeviceParam());
			SlaveIJP.Install(new PIOtherParam());
			SlaveIJP.Install(new PIAdvParamForEpson());
			SlaveIJP.Install(new PIAdvParamForCanon());
			SlaveIJP.Install(new PIAdvParamForCanon2());
			SlaveIJP.Install(new PIAdvParamForHP());
			SlaveIJP.Install(new PIAdvParamForHP2());
			SlaveIJP.Install(new PIAdvParamForHP3());
			SlaveIJP.Install(new PIAdvParamForLaserjet());
			SlaveIJP.Install(new PIOrderSepList());
			SlaveIJP.Install(new PITraceProvider("Brabetra.RIPProof"));
			SlaveIJP.Install(new PILogParam());
			SlaveIJP.Install(new PIDotProviderFeed());
			SlaveIJP.Install(new PITiffPageDotSource());
			SlaveIJP.Install(new PIAddComment());
			SlaveIJP.Install(new PIDeleteOnFinish());
			SlaveIJP.Install(new PIResolveSpot());
			SlaveIJP.InstallFilter<IWrapInputV, WrapColorReplace>();
			SlaveIJP.Install(new PIColorReplace());
			SlaveIJP.Install(new PIEventsIJP());
			SlaveIJP.Install(new PIProofProgress());
			SlaveIJP.Install(new PIReportMsg());
			SlaveIJP.Install(new PITracePrint());
            SlaveIJP.InstallFilter<IWrapInputV, WrapLayout>();
            SlaveIJP.Install(new PILayoutDotSource());
            SlaveIJP.Install(new PIAbortPrint());
            SlaveIJP.Install(new PICheckProofLine());
            SlaveIJP.Install(new PIMcfInfo());
		}

		/// <summary>
		/// Reads the setup directory through a temporary COM exe host on the target machine,
		/// shutting that host down right away.
		/// </summary>
		protected override void AddSlave(string host)
		{
			bool isNoIdle = ServerConfig.ValueBool("NoIdle");
			this.MachineName = host;
            IComHost hostcom = COMActivator.CreateExeHost(host);
            IClrHost clrHost = COMActivator.CLRHost(hostcom);
			string setupDir = (string)clrHost.HostSvc("GetBrabetraParam", null, "PrinterJtp_SetupDir");
			hostcom.Shutdown();

			// Prefers the PepRip copy of the module and falls back to the bin copy when the PepRip
			// copy is absent.
			string moduleName = setupDir + @"\PepRip\bin\PDFRIP.dll";
			if (!File.Exists(moduleName))
			{
				moduleName = setupDir + @"\bin\PDFRIP.dll";
			}

			var ripSlave = SlaveRIP.Request<IResCluster>();
			var ripInst = new RipInstIA
			{
				Host = host,
				DongleID = DongleID,
				ModuleName = moduleName,
				ActiveCMS = CMSModule.RIP
			};
			// With the NoIdle setting on, each of the three resources gets a zero IdleTime.
			if (isNoIdle)
			{
				ripInst.IdleTime = TimeSpan.Zero;
			}
			// A failed load stops all three hosts before throwing, so no host is left running with
			// a partial set of resources.
			if (!ripInst.Load())
			{
				StopJTP();
				throw new COMException();
			}
			ripSlave.Add(ripInst);

			var ijpSlave = SlaveIJP.Request<IResCluster>();
			var ijpInst = new ResIJPMean
			{
				Host = host
			};
			if (isNoIdle)
			{
				ijpInst.IdleTime = TimeSpan.Zero;
			}
			if (!ijpInst.Load())
			{
				StopJTP();
				throw new COMException();
			}
			ijpSlave.Add(ijpInst);

			var proofSlave = SlaveProof.Request<IResCluster>();
			var proofInst = new ResProofColorMean
			{
				Host = host
			};
			if (isNoIdle)
			{
				proofInst.IdleTime = TimeSpan.Zero;
			}
			if (!proofInst.Load())
			{
				StopJTP();
				throw new COMException();
			}
			proofSlave.Add(proofInst);
		}
		/// <summary>
		/// Returns 1 after AddSlave, plus one for each printer copy that CopyIJP added.
		/// </summary>
		int IProofInfo.ProofStatus()
		{
			return SlaveIJP.Request<IResCluster>().Items.Count;
		}

		/// <summary>
		/// Clones the first IJP resource once for each extra device that has parameters, reusing
		/// its Host and IdleTime.
		/// </summary>
		public static void CopyIJP(IProcessHost slave, uint jtpID)
		{
			var slaveCluster = slave.Request<IResCluster>();
			var first = slaveCluster.Items.Cast<ResIJPMean>().First();
			IClrHost clrHost = COMActivator.CLRHost(first.Inner.ComHost);
			// Probes Printer2 to Printer15 in order and stops at the first empty parameter; if
			// Printer2 and Printer3 have parameters but Printer4 has none, two copies are added
			// and the cluster holds three.
			for (int i = 2; i < 16; ++i)
			{
				string deviceName = "Printer" + i;
				string param = clrHost.HostSvc<string>("GetDeviceParam", jtpID, deviceName);
				if (string.IsNullOrEmpty(param))
				{
					break;
				}
				var inst = new ResIJPMean
				{
					Host = first.Host,
					IdleTime = first.IdleTime
				};
				if (!inst.Load())
				{
					// Unlike AddSlave, this does not stop the hosts itself; Connect's catch block
					// does that.
					throw new COMException();
				}
				slaveCluster.Add(inst);
			}
		}

		/// <summary>
		/// All three hosts are copied for the job before any is initiated; any copy failure stops
		/// every host and rethrows.
		/// </summary>
		protected override void Connect(object pIUnk, uint dwJTPID)
		{
			try
			{
				ScreenJTP.CopySlave(SlaveRIP, dwJTPID);
				CopyIJP(SlaveIJP, dwJTPID);
				RDTProof.CopyProof(SlaveProof, dwJTPID);
			}
			catch
			{
				StopJTP();
				throw;
			}
			SlaveRIP.Initiate();
			SlaveIJP.Initiate();
			SlaveProof.Initiate();
			base.Connect(pIUnk, dwJTPID);
		}

		/// <summary>
		/// Every host is shut down before any resource is unloaded.
		/// </summary>
		protected override void StopJTP()
		{
			SlaveRIP.Shutdown();
			SlaveIJP.Shutdown();
            SlaveProof.Shutdown();
			SlaveIJP.UnloadResource();
			SlaveRIP.UnloadResource();
			SlaveProof.UnloadResource();
		}

		/// <summary>
		/// One IdleMonitor2 is shared by all RIP resources; when it fires it calls RequestOP, and
		/// it is given the IJP host as RefProc.
		/// </summary>
		protected override void MonitorLoad()
		{
			var ripSlave = SlaveRIP.Request<IResCluster>();
			var monitor = new IdleMonitor2
			{
				IdleCall = o => RequestOP(),
				RefProc = SlaveIJP,
				MinWaits = 30,
				MaxWaits = 60
			};
			foreach (IResInst item in ripSlave.Items)
			{
				item.Resource.Register(monitor);
			}
		}

		protected override void RunOP(IOper iOper)
		{
			IWorkflow workflow = FlowTreeAct.Activate();
			IExecution execution = ExecutionAct.Activate(workflow);
			OperItem item = new OperItem(iOper, JtpID());
			// Combines the weighted progress of both workflow steps into one value.
			BalancedWeight prg = new BalancedWeight();
			EventHandler<ProgressEvtArgs> progress = (o, a) =>
			{
                try
                {
                    // The value is truncated and zero-padded, so 42.7 is reported as "Proof/0042".
                    string msg = string.Format("Proof/{0:D4}", (int)prg.Value());
                    item.Oper.ReportPrg(msg);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(String.Format("RipProof: exception = {0}", ex.Message));
                }
			};
			XmlElement root = item.Jdf.DocumentElement;
			bool isProof = root.GetAttribute("IsProofing") != null && root.JDFBool("IsProofing");
			int procRipID = -1;
            XmlElement Proof2_ColorSetting;
            string FZ_ColorCorrectio;
            // Proofing jobs skip the color-correction check and go straight to the proof-color
            // host.
            if (isProof)
            {
                procRipID = workflow.Add(SlaveProof, null);
            }
            else
            {
                Proof2_ColorSetting = (XmlElement)root.SelectSingleNode(".//Proof2_ColorSetting");//版式灰度输出选项判断
                if (Proof2_ColorSetting != null)
                {
                    FZ_ColorCorrectio = Proof2_ColorSetting.GetAttribute("FZ_ColorCorrection");
                    // A FZ_ColorCorrection of "None", in any letter case, fails the operation
                    // before any workflow step is mapped or run.
                    if (string.Compare(FZ_ColorCorrectio, "None", true) == 0)
                    {
                        item.Report("Proof", Resource.Solution_Error, 2);
                        iOper.Complete(ItemStatus.Altered | ItemStatus.Failed);
                        return;
                    }
                }
                procRipID = workflow.Add(SlaveRIP, null);
			}
			// Whichever first step was chosen is chained into the IJP step.
			int procIjpID = workflow.Add(SlaveIJP, null);
			workflow.Chain(procRipID, procIjpID);
			// The mapping is made before submission so the catch block and the completion handler
			// can remove it.
			Map(item.ProcID, execution);
			try
			{
				ReportRunOn(iOper, MachineName);
                // Each step gets its own ContextDict with a fresh AverageWeight; both dictionaries
                // share the OperItem and the progress handler.
                ContextDict dict = new ContextDict(new Hashtable { 
                    {typeof(OperItem), item},
                    { typeof(AverageWeight), new AverageWeight()},
                    { typeof(ProofLimitSize),new RIPProofLimitSize()}
                });
				execution[procIjpID].Parameter = dict.Dict;
                // The IJP step counts 0.4 of the combined progress and the first step counts 0.6.
                prg.AddBranch(0.4f, dict.Find<AverageWeight>().Value);
				dict.Connect(progress);
                dict = new ContextDict(new Hashtable { 
                    {typeof(OperItem), item},
                    { typeof(AverageWeight), new AverageWeight()},
                    { typeof(ProofLimitSize),new RIPProofLimitSize()}
                });
				// procRipID holds the proof-color step for proofing jobs, so this line covers both
				// kinds of job.
				execution[procRipID].Parameter = dict.Dict;
                prg.AddBranch(0.6f, dict.Find<AverageWeight>().Value);
				dict.Connect(progress);
				// Only the first step is submitted directly; the IJP step is linked to it by the
				// Chain call above.
				execution[procRipID].Submit(item);
			}
			catch
			{
				RemoveMap(item.ProcID);
				// Any setup or submit failure removes the mapping and fails the operation without
				// waiting for completion.
				item.Report("RIPProof", Resource.InterpretFail, 2);
				iOper.Complete(ItemStatus.Altered | ItemStatus.Failed);
				return;
			}
			// After the workflow completes, the first IJP resource's COM face is terminated, and a
			// failed terminate reloads that resource before the operation is completed with the
			// workflow result.
			execution.OnComplete(o =>
			{
				var slave = SlaveIJP.Request<IResCluster>();
				var inst = slave.Items.Cast<ResIJPMean>().First();
				try
				{
					inst.Inner.ComFace.Terminate();
				}
				catch
				{
					//重启Print.exe
					inst.Reload();
				}
				RemoveMap(item.ProcID);
				item.Oper.Complete(o);
			});
		}

		/// <summary>
		/// Reports the running machine under the Proof heading, with the name placed into
		/// Resource.Running_On.
		/// </summary>
		public static void ReportRunOn(IOper iOper, string machineName)
		{
			string ic = String.Format(Resource.Running_On, machineName);
			iOper.ReportOpInfo(Resource.Proof, ic, 0);
		}
	}
}
