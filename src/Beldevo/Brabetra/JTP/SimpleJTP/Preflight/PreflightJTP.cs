/*
 * Configures the preflight job processor. Init activates the slave processing object, installs the
 * fixed set of workflow plugins and then the three input-wrap filters, WrapTicket among them,
 * which put the parsed ticket into step parameters. AddSlave registers one preflight resource per
 * host in the resource cluster. RunOP delegates to the base runner with this processor's resource
 * strings.
 */
using System.Runtime.InteropServices;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource;
using Beldevo.Brabetra.JTP.SimpleJTP.Preflight;
using Beldevo.Workflow.Resource.Preflight;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Preflight
{
    public class PreflightJTP : SimpleJTP
    {

        protected override void Init()
        {
            // Slave must be activated here, because the later AddSlave calls request the cluster
            // from it.
            Slave = ProcessingExAct.Activate();
            Processing.ResourceBasedV(Slave);

            //Basic plugin
            Slave.Install(new FailSafe());
            Slave.Install(new ProcessingEntry());
            Slave.Install(new PIDividedPDFFile());
            Slave.Install(new PIProcInitial());
            Slave.Install(new PIMsgReporter());
            Slave.Install(new PISimpleprocMsg());
            Slave.Install(new PIWorkItem());
            Slave.Install(new PIProcParam());
            Slave.Install(new PITimeInfo());
            Slave.Install(new PIChainAbortTimer());
            FilterChain.InstallFilter<IWrapInputV, WrapTicket>(Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapConsumer>(Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapProgress>(Slave);
        }

        protected override void AddSlave(string host)
        {
            this.MachineName = host;

            IResCluster cluster = PluginHelper.Request<IResCluster>(Slave);
            ResPreflight rp = new ResPreflight();
            rp.Host = host;
            rp.DongleID = DongleID;
            rp.ModuleName = "PDFPreflight.dll";
            // The resource joins the cluster only when its module loads. Otherwise a COMException
            // aborts adding that host.
            if (rp.Load())
            {
                cluster.Add(rp);
            }
            else
            {
                throw new COMException();
            }
        }

        protected override void RunOP(IOper iOper)
        {
            // Supplies the running-on, processor-name and parameter-error texts the base runner
            // reports.
            base.RunOP(iOper, Resource.Running_On, Resource.ProcessorName,Resource.Param_Error);
        }
    }
}
