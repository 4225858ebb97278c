/*
 * Merge-PDF processor. Init builds its processing host by installing the fail-safe, entry,
 * divided-merge, initial, reporting, work-item and parameter plugins, then two wrap-input filters.
 * RunOP passes each operation to the base class along with this processor's resource strings.
 */
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;

namespace Beldevo.Brabetra.JTP.SimpleJTP.MergePDF {
    public class MergePdfJTP : SimpleJTP {
        protected override void Init() {
            // The host must be activated before any Install call, because every later step targets
            // it.
            this.Slave = ProcessingExAct.Activate();
            Processing.ResourceBasedV(this.Slave);
            this.Slave.Install(new FailSafe());
            this.Slave.Install(new ProcessingEntry());
            this.Slave.Install(new PIDividedMerge());
            this.Slave.Install(new PIProcInitial());
            this.Slave.Install(new PIMsgReporter());
            this.Slave.Install(new PISimpleprocMsg());
            this.Slave.Install(new PIWorkItem());
            this.Slave.Install(new PIProcParam());
            FilterChain.InstallFilter<IWrapInputV, WrapConsumer>(this.Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapProgress>(this.Slave);
        }

        protected override void RunOP(IOper iOper) {
            base.RunOP(iOper, Resource.Running_On, Resource.ProcessorName, Resource.Param_Error);
        }
    }
}
