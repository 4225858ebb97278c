/*
 * Sets up the processing host for PDF color jobs. Init activates the host and installs its plugins
 * and input filters. AddSlave attaches one loaded engine resource per machine to the host's
 * resource cluster. RunOP hands each operation to the base runner together with this feature's
 * resource strings.
 */
using System.Runtime.InteropServices;

using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;

using Beldevo.PDFColor;
using Beldevo.Collections;

using Beldevo.Interop;
using Beldevo.Workflow;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Process;


namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFColor
{
    /// <summary>
    /// 承载于ProcessingEntry服务中，用于转换PDF文件的工作机制。
    /// </summary>
    public class PDFColorJTP : SimpleJTP
    {
        protected override void Init()
        {
            // Slave must exist before anything is installed, because every install call below
            // targets this instance.
            Slave = ProcessingExAct.Activate();

            //注入资源调度和实例化组件。
            Processing.ResourceBasedV(this.Slave);
            //添加故障安全组件
            Slave.Install(new FailSafe());
            //添加执行入口组件
            Slave.Install(new ProcessingEntry());
            //添加PDF文件分割组件
            Slave.Install(new PIDividedPDFFile());
            //添加处理流Extension属性初始化组件
            Slave.Install(new PIProcInitial());
            //添加消息分发组件
            Slave.Install(new PIMsgReporter());
            //添加消息格式化组件
            Slave.Install(new PISimpleprocMsg());
            //添加工作项扫描组件
            Slave.Install(new PIWorkItem());
            //添加参数插件组件
            Slave.Install(new PIProcParam());
            //添加时间信息过滤器
            Slave.Install(new PITimeInfo());

            Slave.Install(new PIChainAbortTimer());

            //添加资源过滤器
            Slave.Install(new PIResReload());
            //添加预览生成组件
            Slave.Install(new PIPreviewGen());

            // Chains three filters onto the IWrapInputV input of the same host, after all the
            // plugins are installed.
            FilterChain.InstallFilter<IWrapInputV, WrapTicket>(this.Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapConsumer>(this.Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapProgress>(this.Slave);
        }

        /// <summary>
        /// Builds a ResPDFColor for the given machine, loads it and adds it to the IResCluster
        /// requested from Slave, which Init creates.
        /// </summary>
        protected override void AddSlave(string host)
        {
            MachineName = host;

            IResCluster res = (IResCluster)PluginHelper.Request<IResCluster>(Slave);			

            Beldevo.Workflow.Resource.PDFColor.ResPDFColor rc = new Beldevo.Workflow.Resource.PDFColor.ResPDFColor();
            rc.Host = host;
            rc.DongleID =  this.DongleID;
			 
            rc.ModuleName = "fzpc.dll";

            // Only an engine that loaded joins the cluster. A failed Load has already recorded
            // FailLoad, and the caller sees it as a bare COMException.
            if (rc.Load())
            {
                res.Add(rc as IResInst);
            }
            else
            {
                throw new COMException();
            }

        }

        /// <summary>
        ///  启动PDF Color功能进行PDF文件的转换。
        /// </summary>
        protected override void RunOP(IOper iOper)
        {

            // Supplies the running, feature-name and parameter-error resource strings to the base
            // runner.
            base.RunOP(iOper, Resource.Running_On, Resource.PDFColor, Resource.Param_Error);
        }
    }

}
