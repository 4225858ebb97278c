/*
 * Runs operations on a JTP through one embedded process host, the Slave. Connect announces the JTP
 * through ExtPoint.Services and initiates the slave. AddSlave loads a COM host resource into the
 * slave's cluster and records the machine name. RunOP submits each operation as an OperItem in its
 * own execution, keeping its ProcID mapped until completion or failure.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Brabetra;
using Beldevo.Workflow.Resource;
using System.Runtime.InteropServices;
using System.Collections;
using Beldevo.Collections;
using Beldevo.Interop;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>
    /// Event data raised from Connect, carrying the connecting JTP and its ID.
    /// </summary>
    public class SimpleJTPInitArgs : EventArgs
    {
        private int jtpID;
        private SimpleJTP jtp;

        public int JTPID
        {
            get { return jtpID; }
            set { jtpID = value; }
        }

        public SimpleJTP JTP
        {
            get { return jtp; }
            set { jtp = value; }
        }


    }
    
    
    public abstract class SimpleJTP: PlatformedJTP
    {

        private IProcessHost slave;
        /// <summary>
        /// 当前jtp里的简单过程节点
        /// </summary>
        public IProcessHost Slave           //内嵌节点 代表简单过程 一个JTP一个内嵌节点 目前每个节点只发送一个任务
        {
            get { return slave; }
            protected set { slave = value; }
        }
        

        /// <summary>
        /// Set by AddSlave and read by RunOP for the run-on report; it is null until a host is
        /// added.
        /// </summary>
        private string machineName;
        public string MachineName
        {
            get { return machineName; }
            protected set { machineName = value; }
        }
        /// <summary>
        /// 设置工作流 并提交作业 抛出异常 ;流程 注入简单过程上下文 执行简单过程
        /// attention:为每一个项目设置一个继续
        /// </summary>
        /// <param name="iOper"></param>
        protected void RunOP(IOper iOper, string runningon, string processorName, string paramError)
        {
           
            // Each call builds a new workflow and execution, so every operation runs in its own
            // execution while sharing the same Slave.
            IWorkflow flow = FlowTreeAct.Activate();
            IExecution e = ExecutionAct.Activate(flow);//创建一个流程，及执行实例
            OperItem item = new OperItem(iOper, JtpID());//创建一个作业操作项 实际是一个操作象
            int workItemId = flow.Add(Slave, null);
            // The ProcID mapping is removed on both exits: in the catch when setup or submission
            // throws, and in the completion handler otherwise.
            Map(item.ProcID, e);//把作业操作项的id和 执行实例相关联
            try
            {
                ReportRunOn(iOper, runningon, processorName, MachineName);

                //注入简单过程所需的上下文
                ContextDict ctx = new ContextDict(
                    new Hashtable() { { typeof(OperItem), item } }
                    );
                // The context dictionary holds the OperItem keyed by typeof(OperItem).
                e[workItemId].Parameter = ctx.Dict;// 把item 通过m_handler（简单字典） 从v_handler传到V_callback 调用callback的简单过程 
                e[workItemId].Submit(item);//开始执行
            }
            catch
            {
                // Any exception from reporting, building the context or submitting ends up here.
                // The mapping is dropped, paramError is reported as an error and the operation is
                // completed as Exception. The method then returns without registering the
                // completion handler.
                RemoveMap(item.ProcID);
                iOper.ReportOpInfo( processorName, paramError, (byte)(MessageType.Error));
                Extension.Complete(iOper, ItemStatus.Exception);
                return;
            }

            // This handler is reached only after Submit has returned without throwing.
            ExecutionHelper.OnComplete(e, delegate(IExecution o)//任务完成之后启动 严重意义不大 因为COM可能会终止所有作业操作
            {
                RemoveMap(item.ProcID);
                Extension.Complete(item.Oper, o);
            }
            );
        }
        protected override void AddSlave(string host)
        {
            // Each call overwrites MachineName, so with several hosts the last one added is
            // reported.
            MachineName = host;//设置机器名，供运行中报告是使用
            IResCluster cluster = PluginHelper.Request<IResCluster>(Slave);
            ResCOMHost res = new ResCOMHost();
            res.Host = host;
            // A failed Load throws before the resource joins the cluster, but MachineName already
            // holds the new host.
            if (!res.Load()) throw new COMException();
            cluster.Add(res);
        }

        protected override void Connect(object pIUnk, uint dwJTPID)
        {
            //把自己（本地内容）发送给ExtPointService ,因为ExtPointService有一个简单过程执行的服务话过程
            ExtPoint.Services.Fire<SimpleJTPInitArgs>(new SimpleJTPInitArgs() { JTP = this,JTPID=(int)dwJTPID});  
            // The JTP is announced before the slave is initiated and before base.Connect runs.
            Slave.Initiate();
            base.Connect(pIUnk, dwJTPID);
        }

        protected override void StopJTP()
        {
            Slave.Shutdown();
            Extension.UnloadResource(Slave);
        }

        protected override void MonitorLoad()
        {
            IResCluster cluster = PluginHelper.Request<IResCluster>(Slave);
            // A single IdleMonitor instance is registered with every resource in the cluster.
            IAcquire idle = new IdleMonitor(this);
            foreach (IResInst i in cluster.Items)
                i.Resource.Register(idle);
        }
        /// <summary>
        /// 标准的报告在什么机器上运行
        /// </summary>
        /// <param name="iOper"></param>
        /// <param name="processorName"></param>
        /// <param name="machineName">在MachineName内设置的时MachineName</param>
        public static void ReportRunOn(IOper iOper, string runningon, string processorName, string machineName)
        {
            // runningon is a format string whose {0} receives the machine name; for example, "on
            // {0}" with "PC1" gives "on PC1".
            string report = string.Format(runningon, machineName);
            iOper.ReportOpInfo(processorName, report, (byte)MessageType.Normal);
        }
    }
}
