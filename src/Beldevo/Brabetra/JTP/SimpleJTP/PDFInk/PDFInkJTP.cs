using System.Runtime.InteropServices;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.PDFColor;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFInk
{
    /// <summary>
    /// PDF 油墨(节墨)JTP: 逐个 PDF 文件经 PDFColor 引擎(fzpc.dll)按节墨票据输出
    /// </summary>
    public class PDFInkJTP : SimpleJTP
    {
        protected override void Init()
        {
            Slave = ProcessingExAct.Activate();
            Processing.ResourceBasedV(Slave);
            Slave.Install(new FailSafe());
            Slave.Install(new ProcessingEntry());
            Slave.Install(new PIDividedPDFFile());
            Slave.Install(new PIProcInitial<PDFProc>());
            Slave.Install(new PIMsgReporter());
            Slave.Install(new PISimpleprocMsg());
            Slave.Install(new PIWorkItem());
            Slave.Install(new PIProcParam());
            Slave.Install(new PITimeInfo());
            Slave.Install(new PIChainAbortTimer());
            Slave.Install(new PIResReload());
            Slave.Install(new PIPreviewGen());
            FilterChain.InstallFilter<IWrapInputV, WrapTicket>(Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapConsumer>(Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapProgress>(Slave);
        }

        protected override void AddSlave(string host)
        {
            MachineName = host;
            IResCluster res = PluginHelper.Request<IResCluster>(Slave);
            ResPDFColor rc = new ResPDFColor();
            rc.Host = host;
            rc.DongleID = DongleID;
            rc.ModuleName = "fzpc.dll";
            if (!rc.Load())
                throw new COMException();
            res.Add(rc);
        }

        protected override void RunOP(IOper iOper)
        {
            base.RunOP(iOper, Resource.Running_On, Resource.PDFInk, Resource.Param_Error);
        }
    }
}
