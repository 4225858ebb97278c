/*
 * Contract for an execution: indexed steps, its IWorkflow Tree and its SubmitTime.
 */
using System;
namespace Beldevo.Workflow.Process {

	public interface IExecution {
		IExecStep this[int inx] {get;}
		IWorkflow Tree {get;}
		DateTime SubmitTime {get;}
	}
}
