/*
 * Configures the PDF color job processor. Init activates a process and installs its plugins and
 * three input-wrapper filters on it. AddSlave later attaches one ResPDFTools resource per call to
 * that process's resource cluster, so Init must already have created Slave. RunOP forwards each
 * operation to the base runner together with three strings taken from Resource.
 */
using System;
using Beldevo.Workflow.Process;
using System.Xml.Serialization;
using Beldevo.Workflow.Resource.PDFTools;
using Beldevo.Workflow.Resource;
using System.IO;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Brabetra.JTP.SimpleJTP.PDFTools.PDFTools;
using System.Runtime.InteropServices;
using Interop = Beldevo.Interop;
namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFTools
{
    public class PDFToolsJTP : SimpleJTP
    {
        #region 初始化
        /// <summary>
        /// Excluded from binary serialization, so it is null in a deserialized copy.
        /// </summary>
        [NonSerialized]
        public Beldevo.PDFColor.IPDFColorFace _PDFColorFace;
       /// <summary>
       /// 创建进程
       /// </summary>
        protected override void Init()
        {
           

            //创建进程
            Slave = ProcessingExAct.Activate();

            Processing.ResourceBasedV(Slave);

           
            Slave.Install(new FailSafe());//进程容错

            
            Slave.Install(new ProcessingEntry());
            Slave.Install(new PIDividedPDFFile());
            // Puts a PDFProc into each work item's context as the ISimpleProc.
            Slave.Install(new PIProcInitial());//附加进程处理插件
            Slave.Install(new PIMsgReporter());//消息插件
            Slave.Install(new PISimpleprocMsg());//SimpleProc消息插件
            Slave.Install(new PIWorkItem());
            // Builds the PDFParam from the operation, the source file and the color ticket stored
            // by WrapTicket.
            Slave.Install(new PIProcParam());//进程参数插件
            Slave.Install(new PITimeInfo());
            Slave.Install(new PIChainAbortTimer());//进程启动退出
            Slave.Install(new PIResReload());//资源重装载
            Slave.Install(new PIPreviewGen());
            // WrapTicket stores the color ticket that the parameter filter in PIProcParam reads
            // back from the step dictionary.
            FilterChain.InstallFilter<IWrapInputV,WrapTicket>(Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapConsumer>(Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapProgress>(Slave);
            
        }
        /// <summary>
        /// 增加资源
        /// </summary>
        /// <param name="host">主机IP</param>
        protected override void AddSlave(string host)
        {
            MachineName = host;
            var cres = PluginHelper.Request<IResCluster>(Slave);
            var res = new ResPDFTools();
            res.Host = host;
            res.DongleID = DongleID;
         
            res.ModuleName = "fzpc.dll";
            // MachineName is already set even when loading fails. On failure nothing is added to
            // the cluster, and a COMException without a message propagates.
            if (res.Load())
            {
                cres.Add(res);
            }
            else
            {
                 throw new COMException();
            }
        }

        private void SetTempDir(Beldevo.PDFColor.IPDFColorFace face)
        {
            // A fresh GUID on each call gives each run its own subfolder. For example, a TempDir
            // of tmp becomes tmp joined with the 36-character GUID text. Path.Combine throws if
            // TempDir is null.
            Guid g = Guid.NewGuid();
            face.TempDir = Path.Combine(face.TempDir, g.ToString());
        }
        
        #endregion

        #region ISimpleProc 成员
        
        protected override void RunOP(IOper iOper)
        {
            base.RunOP(iOper,
              Resource.Running_On,
              Resource.ProcessorName,
              Resource.Param_Error);
        }
       

        #endregion


        [NonSerialized]
        public Interop.IComHost m_host;
    }
}
