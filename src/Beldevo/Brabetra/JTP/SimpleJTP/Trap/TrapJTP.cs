/*
 * Trapping job processor. Init builds the slave process host and installs its plugins and input
 * wrap filters. AddSlave loads a PDFTrapping trap resource on a named machine and adds it to the
 * cluster. RunOP runs operations with the trap resource strings.
 */
using System.Runtime.Remoting;

using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.Trap;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.SimpleJTP;
using Beldevo.Brabetra.JTP.SimpleJTP.Trap;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;

using Beldevo.Workflow.Process;
using Beldevo.Contexting;



namespace Beldevo.Brabetra.JTP.SimpleJTP.Trap
{
    public class TrapJTP : SimpleJTP
    {
		protected override void Init()
		{
			
			Slave = ProcessingExAct.Activate();
			Processing.ResourceBasedV(Slave);
			Slave.Install(new FailSafe() );
			Slave.Install( new ProcessingEntry() );
			Slave.Install(new PIDividedPDFFile());
			Slave.Install( new PIProcInitial());
			Slave.Install( new PIMsgReporter() );
			Slave.Install( new PISimpleprocMsg() );
			Slave.Install(new PIWorkItem());
			Slave.Install(new PIProcParam() );
			Slave.Install(new PITimeInfo() );
			Slave.Install(new PIChainAbortTimer());
			Slave.Install(new PIChainTimeout() );
			Slave.Install(new PIResReload() );
			Slave.Install(new PIPreviewGen());
			Slave.InstallFilter<IWrapInputV, WrapTicket>();
			Slave.InstallFilter<IWrapInputV, WrapConsumer>();
			Slave.InstallFilter<IWrapInputV, WrapProgress>();
		}

		protected override void AddSlave(string host)
		{
			MachineName = host;
			// The cluster service is requested from Slave, so Init must have run first.
			var cluster = PluginHelper.Request<IResCluster>(Slave);
			var res = new ResTrap();
			res.Host = host;
			res.DongleID = DongleID;
			res.ModuleName = "PDFTrapping.dll";
			// A module that fails to load is reported as a COMException and is not added to the
			// cluster; ResTrap has already recorded the failure code itself.
			if (!res.Load())
			{
				throw new System.Runtime.InteropServices.COMException();
			}
			
			cluster.Add(res);
		}

		protected override void RunOP(IOper iOper)
		{
			base.RunOP(iOper, Resource.Running_On, Resource.Trap, Resource.Param_Error);
		}
    }
}
