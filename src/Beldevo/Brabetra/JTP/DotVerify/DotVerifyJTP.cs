/*
 * Runs a dot-verification job processor on top of a slave process host. Init builds that host and
 * installs its RIP, screen and hashing plugins and its input filters. AddSlave loads a RIP module
 * from a named machine into the host's resource cluster. Connect starts the host, RunOP submits
 * each operation through a workflow whose only step is that host, and StopJTP shuts the host down
 * and unloads every resource. All of these use the slave host, so Init has to run before any of
 * them.
 */
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP.DotVerify;
using Beldevo.Interop;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.RIP;
using System;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    //HandsOn JTP， Active Session JTP
    [System.Runtime.InteropServices.ComVisible(true)] //compatible for dotnet
    [System.Runtime.InteropServices.Guid("28CEEF44-156E-4d5a-87BE-739E140F2002")]
    public class DotVerifyJTP : PlatformedJTP
    {
        /// <summary>
        /// Created in Init and used by every later step; it is null until Init has run.
        /// </summary>
        private Beldevo.Workflow.Process.IProcessHost _slave;

        public Beldevo.Workflow.Process.IProcessHost Slave
        {
            get { return _slave; }
        }

        protected override void Init()
        {
            _slave = Beldevo.Workflow.Process.ProcessingExAct.Activate();
            Processing.ResourceBasedV(_slave);

            _slave.Install(new FailSafe());                                 //失效安全模式
            _slave.Install(new Beldevo.Workflow.Process.RIP.Ripping());

            //RIP默认网屏计划
            _slave.Install(new Beldevo.Workflow.Process.RIP.DefaultPageDotPlugin());
            _slave.Install(new Beldevo.Workflow.Process.RIP.PaneReadyEventPlugin());
            _slave.Install(new Beldevo.Workflow.Process.RIP.SaveTIFPlugin());
            _slave.Install(new Beldevo.Workflow.Process.RIP.Dict2TicketPlugin());

            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PISheetDict());     //版概念信息初始化
            _slave.Install(new PIDotVerifyInitial());                       //版概念页面验证位表达式信息初始化
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIReport());        //验证模块打印屏幕报告插件
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIForcedAbort());  //过程控制
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIBmpPolicy());    //初始化图片页面的位图数据【不压缩】
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIBuildTIF());     //生成一个240DPI的TIF数据
            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PIBlankiller());   //背景叠印模式

            //用于计算位图的MD5并进行加密后的校验
            _slave.Install(new PIHashStore());              //用于保存MD5结果
            // HashCollector adds a participant to every RIP this host creates. That participant
            // reports per-colour MD5 hashes as HashResultArgs once the page's dots are complete.
            _slave.Install(new Beldevo.Workflow.Process.RIP.HashCollector());  //网屏监听,和DotVerify绑定，完成后把结果发送出来

            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.PITraceDef());     //跟踪字段定义
            _slave.Install(new PITraceProvider("Brabetra.DotVerify")); //跟踪输出

            //Filter
            FilterChain.InstallFilter<IWrapInputV, Beldevo.Brabetra.JTP.Screen.Plugin.WrapDotParam>(_slave);
            //此过滤器在切分时需要用此标志来包装切分图稿
            FilterChain.InstallFilter<IWrapInputV, WrapDotVerifyParam>(_slave);
            FilterChain.InstallFilter<IWrapInputV, Beldevo.Brabetra.JTP.Screen.Plugin.WrapProgress>(_slave);
            FilterChain.InstallFilter<IWrapInputV, Beldevo.Brabetra.JTP.Screen.Plugin.WIFailPresep>(_slave);

            _slave.Install(new DivideDict());                               //切分属性

            _slave.Install(new PIDivideVerifyJDF());                        //切分JDF

            _slave.Install(new Beldevo.Brabetra.JTP.Screen.Plugin.DividePresep());

            FilterChain.InstallFilter<IWrapInputV, Beldevo.Brabetra.JTP.Screen.Plugin.WrapSheetFace>(_slave);

            // Runs only after every plugin and filter is in place. It announces the finished slave
            // host, together with this JTP's id, to the services registered at the shared
            // extension point.
            ServiceHubExtension.Fire(ExtPoint.Services, this,
                new WriteOutputArgs { JtpID = this.JtpID(), SlaveRIP = _slave });
        }
        
        /// <summary>
        /// Reads the machine's setup directory through a temporary COM exe host and shuts that host
        /// down. It then loads the PDF RIP module found under that directory. A failed load throws
        /// COMException, and nothing is added to the cluster.
        /// </summary>
        protected override void AddSlave(string host)
        {
            this.MachineName = host;
            string recName = "";
            IComHost prHost = COMActivator.CreateExeHost(host);
            IClrHost clrHost = COMActivator.CLRHost(prHost);
            recName = (string)clrHost.HostSvc("GetBrabetraParam", null, "PrinterJtp_SetupDir");
            prHost.Shutdown();

            // For a setup directory of C:\App this yields C:\App\PepRip\bin\PDFRIP.dll.
            string strModuleName = recName + "\\PepRip\\bin\\PDFRIP.dll";
            IResCluster resEC = _slave.Request<IResCluster>();
            RipInstIA riip = new RipInstIA();
            riip.Host = host;
            riip.DongleID = this.DongleID;
            riip.ModuleName = strModuleName;
            riip.ActiveCMS = CMSModule.All;

            if (!riip.Load())
                throw new System.Runtime.InteropServices.COMException();
            // The RIP instance joins the slave host's resource cluster only after it has loaded.
            resEC.Add(riip);
        }


        protected override void Connect(object pIUnk, uint dwJTPID)
        {
            // The slave host is started first, so its plugins are initiated before the base
            // connection is made.
            _slave.Initiate();
            base.Connect(pIUnk, dwJTPID);
        }

        protected override void StopJTP()
        {
            // The host is shut down before its RIP resources are unloaded.
            _slave.Shutdown();
            UnloadResource(_slave);
        }

        #region 卸载资源
        /// <summary>
        /// 卸载资源，进程停止后要完成的任务
        /// </summary>
        /// <param name="site"></param>
        private static void UnloadResource(IProcessHost site)
        {
            IResCluster cluster = site.Find<IResCluster>();
            foreach (IResInst inst in cluster.Items)
            {
                // Each resource is acquired before it is unloaded and released in finally. An
                // unload that throws still releases the lock, and the exception then ends the
                // loop.
                var resluter = SyncAcquire.Acquire(inst.Resource);
                try
                {
                    inst.Unload();
                }
                finally
                {
                    resluter.Release();
                }
            }
        }
        #endregion

        #region 资源监控
        /// <summary>
        /// 资源使用完成后释放资源, 利用获取锁的过程中在代码段末尾发出的通知进行处理
        /// </summary>
        protected override void MonitorLoad()
        {
            IResCluster cluster = Slave.Request<IResCluster>();
            // One shared IdleMonitor is registered on every resource in the cluster. Only
            // resources present when this runs are watched.
            IAcquire monitor = new IdleMonitor(this);
            foreach (IResInst inst in cluster.Items)
            {
                inst.Resource.Register(monitor);
            }
        }
        #endregion

        /// <summary>
        /// 运行过程，由外部触发，通常由基类化JTP操作使用
        /// </summary>
        /// <param name="iOper">JTP操作</param>
        protected override void RunOP(IOper iOper)
        {
            //建立工作流程，并且将JTP图稿的处理插入流程
            IWorkflow workflow = FlowTreeAct.Activate();
            IExecution execution = ExecutionAct.Activate(workflow);
            OperItem item = new OperItem(iOper, JtpID());
            workflow.Add(_slave, null);
            uint procID; iOper.GetProcID(out procID);
            //JP非操作管理已经从这里废弃,映射之外的内容更改处理事件，识别JTP操作
            this.Map(procID, execution);
            try
            {
                //观察界面必需实现的功能
                //报告JTP启动，以便屏幕能显示
                Beldevo.Brabetra.JTP.Screen.ScreenJTP.ReportRunOn(iOper, this.MachineName);
                // Index 0 is the single step added to the workflow, the slave host. It gets an
                // empty Hashtable as its parameter before the item is submitted.
                execution[0].Parameter = new System.Collections.Hashtable();
                //Excute-Item 0
                execution[0].Submit(item);
            }
            catch
            {
                // If reporting or submitting throws, the mapping is undone and the operation
                // completes with Error instead of letting the exception escape.
                this.RemoveMap(procID);

                iOper.Complete(ItemStatus.Error);
                return;
            }
            //当本操作的图稿处理全部完成后，OnComplete被调用，此时报告结果并返回
            execution.OnComplete((o) =>
            {
                this.RemoveMap(procID);
            });
        }
    }
}
