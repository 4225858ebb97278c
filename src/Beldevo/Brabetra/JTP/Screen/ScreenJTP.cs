using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Collections;
using Beldevo.Interop;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.RIP;

namespace Beldevo.Brabetra.JTP.Screen
{
    /// <summary>
    /// 加网 JTP(162): 以 RIP 把工艺的版面逐面加网, 生成点文件; 插件由扩展(JTPInitArgs)补全
    /// </summary>
    [ComVisible(true)]
    [Guid("5B3C7E21-84A6-4F0D-9E2B-6C1D8A7F3E90")]
    public class ScreenJTP : PlatformedJTP
    {
        IProcessHost _slave;

        /// <summary>
        /// 处理引擎
        /// </summary>
        public IProcessHost Slave
        {
            get { return _slave; }
        }

        /// <summary>
        /// 报告工艺运行于哪台机器
        /// </summary>
        public static void ReportRunOn(IOper iOper, string machineName)
        {
            iOper.ReportOpInfo("Screen", string.Format("Running on {0}", machineName), 0);
        }

        /// <summary>
        /// 新的 RIP 资源: 由 config 设定后加载
        /// </summary>
        protected IResInst NewSlave(Action<RipInstIA> config)
        {
            var rip = new RipInstIA();
            config(rip);
            if (!rip.Load())
            {
                throw new COMException();
            }
            return rip;
        }

        /// <summary>
        /// 初始化处理引擎: 同 VerifyGenJTP, 参数为加网参数; 然后通知扩展(JTPInitArgs)
        /// </summary>
        protected override void Init()
        {
            _slave = ProcessingExAct.Activate();
            Processing.ResourceBasedV(_slave);
            _slave.Install(new FailSafe());

            _slave.Install(new Beldevo.Workflow.Process.RIP.Ripping());
            _slave.Install(new Beldevo.Workflow.Process.RIP.DefaultPageDotPlugin());
            _slave.Install(new Beldevo.Workflow.Process.RIP.PaneReadyEventPlugin());
            _slave.Install(new Beldevo.Workflow.Process.RIP.SaveTIFPlugin());
            _slave.Install(new Beldevo.Workflow.Process.RIP.Dict2TicketPlugin());
            _slave.Install(new PISheetDict());
            _slave.Install(new PIRipInitial());
            _slave.Install(new PIReport());
            _slave.Install(new PIForcedAbort());
            _slave.Install(new PIBmpPolicy());
            _slave.Install(new PIBuildTIF());
            _slave.Install(new PIBlankiller());
            _slave.Install(new PITraceDef());
            _slave.Install(new PITraceProvider("Elecroc.Screen"));

            FilterChain.InstallFilter<IWrapInputV, WrapDotParam>(_slave);
            FilterChain.InstallFilter<IWrapInputV, WrapScreenParam>(_slave);
            FilterChain.InstallFilter<IWrapInputV, PISpotPolicy>(_slave);
            FilterChain.InstallFilter<IWrapInputV, WrapProgress>(_slave);
            FilterChain.InstallFilter<IWrapInputV, WIFailPresep>(_slave);
            _slave.Install(new PIDivideOperJDF());
            _slave.Install(new PIDivideLayout());
            _slave.Install(new PIDeleteOnFail());
            FilterChain.InstallFilter<IWrapInputV, WrapHiFi>(_slave);
            _slave.Install(new DividePresep());
            FilterChain.InstallFilter<IWrapInputV, WrapSheetFace>(_slave);

            ExtPoint.Services.Fire(this, new JTPInitArgs { JtpID = JtpID(), SlaveRIP = _slave });
        }

        /// <summary>
        /// 添加 RIP(安装目录下 Rip\bin\PDFRIP.dll)
        /// </summary>
        protected override void AddSlave(string host)
        {
            MachineName = host;
            IComHost ripHost = COMActivator.CreateExeHost(host);
            string dir = (string)COMActivator.CLRHost(ripHost).HostSvc("GetBrabetraParam", null, "PrinterJtp_SetupDir");
            ripHost.Shutdown();

            var cluster = PluginHelper.Request<IResCluster>(Slave);
            cluster.Add(NewSlave(res =>
            {
                res.Host = host;
                res.DongleID = DongleID;
                res.ModuleName = dir + "\\Rip\\bin\\PDFRIP.dll";
                res.ActiveCMS = CMSModule.All;
            }));
        }

        /// <summary>
        /// 复制处理引擎的 RIP: 按本 JTP 的 Center\Amount 设置, 在同一机器上共有这么多个 RIP
        /// </summary>
        public static void CopySlave(IProcessHost slave, uint jtpID)
        {
            var cluster = PluginHelper.Request<IResCluster>(slave);
            var first = cluster.Items.Cast<RipInstIA>().First();
            int amount = (int)COMActivator.CLRHost(first.Inner.COMHost).HostSvc("CenterAmount", jtpID);
            for (int i = 1; i < amount; i++)
            {
                var rip = new RipInstIA
                {
                    Host = first.Host, DongleID = first.DongleID, ModuleName = first.ModuleName,
                    ActiveCMS = first.ActiveCMS, IdleTime = first.IdleTime,
                };
                if (!rip.Load())
                {
                    throw new COMException();
                }
                cluster.Add(rip);
            }
        }

        protected override void Connect(object pIUnk, uint dwJTPID)
        {
            _slave.Initiate();
            base.Connect(pIUnk, dwJTPID);
        }

        protected override void StopJTP()
        {
            _slave.Shutdown();
            _slave.UnloadResource();
        }

        protected override void MonitorLoad()
        {
            var idle = new IdleMonitor(this);
            foreach (IResInst inst in PluginHelper.Request<IResCluster>(Slave).Items)
            {
                inst.Resource.Register(idle);
            }
        }

        protected override void RunOP(IOper iOper)
        {
            var flow = FlowTreeAct.Activate();
            var exec = ExecutionAct.Activate(flow);
            var item = new OperItem(iOper, JtpID());
            flow.Add(_slave, null);
            Map(item.ProcID, exec);
            try
            {
                ReportRunOn(iOper, MachineName);
                exec[0].Parameter = new Hashtable();
                exec[0].Submit(item);
            }
            catch
            {
                RemoveMap(item.ProcID);
                iOper.Complete(ItemStatus.Faulted);
                return;
            }
            exec.OnComplete(o => RemoveMap(item.ProcID));
        }
    }

    /// <summary>
    /// 一个版面(印张的一面): 其上的页面与专色; 作为文档项的数据, 类型为 ISheetFace
    /// </summary>
    [Serializable]
    public class SheetFace : ISheetFace, IDocData
    {
        public string FaceName { get; set; }
        public string SideName { get; set; }
        public int OppositeSide { get; set; } = -1;
        public float[] BBox { get; set; }
        public SheetPage[] Pages { get; set; }
        public SpotItem[] SpotList { get; set; } = new SpotItem[0];

        public Type DataType
        {
            get { return typeof(ISheetFace); }
        }

        public void Destroy()
        {
        }

        public bool Invalid
        {
            get { return false; }
        }

        public bool Outdated
        {
            get { return false; }
        }

        public object Stamp
        {
            get { return this; }
        }
    }

    /// <summary>
    /// 按 RIP 参数切分的序号: 页码(从 1 起)与该页第几套参数(从 1 起)
    /// </summary>
    [Serializable]
    public class RIPDictIndex
    {
        public int PageIndex { get; set; }
        public int ParamIndex { get; set; }

        public override string ToString()
        {
            return string.Format("{0}.{1}", PageIndex, ParamIndex);
        }
    }

    public static class ScreenExtension
    {
        /// <summary>
        /// 工艺的 RIP 参数(StepParam 中的 RipDict)
        /// </summary>
        public static RipDict RipParam(this IExecItem item)
        {
            return new RipDict((IDictionary)item.StepParam()[typeof(RipDict)]);
        }

        public static RipDict RipParam(this IWorkItem item)
        {
            return new RipDict((IDictionary)item.StepParam()[typeof(RipDict)]);
        }

        /// <summary>
        /// 专色表的全部专色
        /// </summary>
        public static SpotItem[] GetSpots(this ISpotList list)
        {
            list.reset();
            return Enumerable.Range(0, list.count).Select(i =>
            {
                var spot = new SpotItem();
                float angle;
                bool output;
                list.get_next(out spot.SpotName, out spot.C, out spot.M, out spot.Y, out spot.K, out angle, out output);
                return spot;
            }).ToArray();
        }
    }
}
