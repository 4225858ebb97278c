/*
 * COM-visible pipeline that builds a processing engine for generating and verifying sheet data and
 * runs RIP queue operations on it. Init creates the engine and installs its plugins and filter
 * chain. AddSlave adds a PDF RIP instance to the engine's resource pool, and MonitorLoad attaches
 * an idle monitor to every pooled instance. RunOP builds a flow and execution for each operation,
 * keyed by process ID. StopJTP shuts the engine down and unloads the pooled instances. Slave is
 * null until Init runs, so AddSlave, Connect, MonitorLoad, RunOP and StopJTP depend on Init having
 * been called.
 */
using Beldevo.Workflow.Resource.RIP;
using Beldevo.Workflow.Process;
using Beldevo.Collections;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    /// <summary>
    /// 拼大版数据生成流程
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("6ACFE0F2-53B7-43a7-A022-1D78EE093703")]
    public class VerifyGenJTP : Beldevo.Brabetra.JTP.PlatformedJTP
    {
        /// <summary>
        /// 处理引擎
        /// </summary>
        IProcessHost _slave = null;

        /// <summary>
        /// 处理引擎
        /// </summary>
        public IProcessHost Slave
        {
            get
            {
                return _slave;
            }
        }

        /// <summary>
        /// 初始化处理引擎
        /// </summary>
        protected override void Init()
        {
            //1	创建引擎
            _slave = ProcessingExAct.Activate();

            //2	安装locale
            //	2.1	Resource-Based
            Processing.ResourceBasedV(_slave);

            //3	安装FailSafe插件
            _slave.Install(new FailSafe());


            //4	安装特定jtp相关插件
            //		4.01	rip
            _slave.Install(new Beldevo.Workflow.Process.RIP.Ripping());
            //		4.02	jtp扩充用 tif 页面页版插件
            _slave.Install(new Beldevo.Workflow.Process.RIP.DefaultPageDotPlugin());
            //		4.03	jtp扩充用 rip 完成通知插件
            _slave.Install(new Beldevo.Workflow.Process.RIP.PaneReadyEventPlugin());
            //		4.04	jtp扩充用 tif 文件保存插件
            _slave.Install(new Beldevo.Workflow.Process.RIP.SaveTIFPlugin());
            //		4.05	jtp扩充用 hashcode plugin
            _slave.Install(new Beldevo.Workflow.Process.RIP.Dict2TicketPlugin());
            //		4.06	jtp扩充用 存储 dict plugin
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PISheetDict());
            //		4.06	jtp扩充用 rip 初始化配置环境插件
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIRipInitial());
            //		4.07	jtp扩充用 report 插件
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIReport());
            //		4.07	jtp扩充用 ripabortplugin
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIForcedAbort());
            //		4.08	jtp扩充用 pipolicy plugin
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIBmpPolicy());
            //		4.09	jtp扩充用 tif 文件流程合成插件
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIBuildTIF());
            //		4.04	jtp扩充用 rip路径清理插件
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIBlankiller());
            //		4.10	jtp扩充用hash store plugin
            _slave.Install(new PIHashStore());
            //		4.10	jtp扩充用hashcollect plugin
            _slave.Install(new Beldevo.Workflow.Process.RIP.HashCollector());
            //		4.04	jtp扩充用 trace定义插件
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PITraceDef());
            //		4.05	jtp扩充用 数据库trace记录插件
            _slave.Install(new PITraceProvider("Elecroc.DotStorage"));

            //5	安装过滤器链
            //		5.1	WrapDotParam		
            FilterChain.InstallFilter<IWrapInputV, Beldevo.Brabetra.JTP.Screen.Plugin.WrapDotParam>(_slave);
            //		5.2	WrapVerifyGenParam		
            FilterChain.InstallFilter<IWrapInputV, WrapVerifyGenParam>(_slave);
            //		5.3	WrapProgress 

            FilterChain.InstallFilter<IWrapInputV, Beldevo.Brabetra.JTP.Screen.Plugin.WrapProgress>(_slave);
            //		5.4	FailPreseparation
            FilterChain.InstallFilter<IWrapInputV, Beldevo.Brabetra.JTP.Screen.Plugin.WIFailPresep>(_slave);
            //		5.5	DividePlugin
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIDivideOperJDF());
            //		5.6	放版操作插件
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIDivideLayout());
            //		5.7	删除文件插件
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIDeleteOnFail());
            //		5.8	WrapHiFi 			
            FilterChain.InstallFilter<IWrapInputV, Beldevo.Brabetra.JTP.Screen.Plugin.WrapHiFi>(_slave);
            //		5.9	DividePresep
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.DividePresep());
            //		5.10	WrapSheetFace

            FilterChain.InstallFilter<IWrapInputV, Beldevo.Brabetra.JTP.Screen.Plugin.WrapSheetFace>(_slave);

            //通知安装rip host
            Beldevo.Brabetra.ExtPoint.Services.Fire(this, new WriteOutputArgs()
            {
                JtpID = this.JtpID(),
                SlaveRIP = _slave
            });
        }

        /// <summary>
        /// 添加slave主机
        /// </summary>
        /// <param name="host">主机名</param>
        protected override void AddSlave(string host)
        {
            //首先生成于主机的关键参数
            MachineName = host;

            //取得Layout目录
            string layoutDir = "";

            // A temporary executable host is started on the target machine only to read the setup
            // directory. It is shut down as soon as the value is read.
            var RipHost = Beldevo.Interop.COMActivator.CreateExeHost(host);
            var clr = Beldevo.Interop.COMActivator.CLRHost(RipHost);

            // The cast throws if the service returns something other than a string. A null result
            // still builds a path, because concatenating null adds nothing.
            layoutDir = (string)clr.HostSvc("GetBrabetraParam", new object[] { null, "PrinterJtp_SetupDir" });

            RipHost.Shutdown();

            //启动PDF rip
            var script = layoutDir + "\\PepRip\\bin\\PDFRIP.dll";
            // The pool comes from the engine, so Init must already have created Slave.
            var pool = PluginHelper.Request<Beldevo.Workflow.Resource.IResCluster>(Slave);
            // The instance enables both PDF info and PDF document verification, because the flag
            // values are combined with a bitwise OR.
            var rip = new RipInstIA { Host = host, DongleID = DongleID, ModuleName = script, ActiveCMS = CMSModule.PDFInfo | CMSModule.PDFDocVerify };

            // If the module does not load, a COMException is thrown and the instance is never
            // added to the pool.
            if (!rip.Load())
            {
                throw new System.Runtime.InteropServices.COMException();
            }
            pool.Add(rip);
        }

        /// <summary>
        /// 链接流水线
        /// </summary>
        /// <param name="pIUnk"></param>
        /// <param name="dwJTPID"></param>
        protected override void Connect(object pIUnk, uint dwJTPID)
        {
            // The engine is initiated before the base class connects the pipeline.
            _slave.Initiate();

            base.Connect(pIUnk, dwJTPID);
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        protected override void StopJTP()
        {
            // 关闭rip
            _slave.Shutdown();

            // Pooled RIP instances are unloaded only after the engine has shut down.
            UnloadResource(_slave);
        }

        static void UnloadResource(IProcessHost site)
        {
            var pool = PluginHelper.Find<Beldevo.Workflow.Resource.IResCluster>(site);

            foreach (Beldevo.Workflow.Resource.IResInst inst in pool.Items)
            {
                // Each instance is unloaded while its resource is held. The finally block releases
                // the hold even if Unload throws, but the exception still ends the loop over the
                // remaining instances.
                var hold = Beldevo.Workflow.Resource.SyncAcquire.Acquire(inst.Resource);

                try
                {
                    inst.Unload();
                }
                finally
                {
                    hold.Release();
                }
            }
        }

        /// <summary>
        /// 测量空闲
        /// </summary>
        protected override void MonitorLoad()
        {
            //监控jtp中的参数
            var pool = PluginHelper.Request<Beldevo.Workflow.Resource.IResCluster>(Slave);

            // A single IdleMonitor, tied to this pipeline, is registered with every pooled
            // instance's resource.
            var idleDect = new IdleMonitor(this);

            foreach (Beldevo.Workflow.Resource.IResInst inst in pool.Items)
            {
                inst.Resource.Register(idleDect);
            }
        }

        /// <summary>
        /// 正式运行
        /// </summary>
        /// <param name="iOper">Elecroc rip队列操作</param>
        protected override void RunOP(IOper iOper)
        {
            //2	由引擎创建Workflow
            var flow = FlowTreeAct.Activate();

            //由引擎创建Execution
            var exec = ExecutionAct.Activate(flow);

            // The operation is wrapped in an OperItem together with this pipeline's ID. The
            // DotVerify steps cast the item's origin back to this OperItem when they report.
            var item = new OperItem(iOper,JtpID());

            //3	向引擎添加插件 & 过滤器链
            flow.Add(_slave, null);

            // The execution is mapped under the operation's process ID before submission, so it
            // can be found by that ID while it runs.
            uint procID; iOper.GetProcID(out procID);

            Map(procID, exec);
            //4	提交 Operitem，并运行执行单位
            try
            {
                // The machine is reported, a fresh parameter table is set, and the item is
                // submitted to the first execution unit. A failure in any of these steps is
                // handled by the catch.
                Screen.ScreenJTP.ReportRunOn(iOper, this.MachineName);
                (exec[0]).Parameter = new System.Collections.Hashtable();
                exec[0].Submit(item);
            }
            catch
            {
                // On failure the mapping is undone and the operation is completed as Faulted. The
                // early return means no completion handler is attached.
                RemoveMap(procID);

                //End program if item faulted
                iOper.Complete(ItemStatus.Faulted);

                return;
            }

            //5
            exec.OnComplete(o =>
            {
                // After a successful submit, the process ID mapping is removed when the execution
                // completes.
                RemoveMap(procID);
            });
        }
    }
}
