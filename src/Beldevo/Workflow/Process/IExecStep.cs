/*
 * Contract for a step, implemented here by the ExecStep_persist, ExecStep_load and ExecStep_save
 * wrappers.
 */
namespace Beldevo.Workflow.Process {
	public interface IExecStep 
  {
		IExecution Parent {get;}
		int NodeID {get;}
		IProcessHost Slave {get;}
		object Parameter {get;set;}
    IExecItem[] Item {get;}
    bool IsAbort{get;}
    void Abort();
		IExecItem Submit(object input);
	}
}
