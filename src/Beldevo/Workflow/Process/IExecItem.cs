/*
 * Extends IWorkItem with a read-only Step returning an IExecStep.
 */
namespace Beldevo.Workflow.Process {
	public interface IExecItem : IWorkItem {
		IExecStep Step {get;}
	}
}
