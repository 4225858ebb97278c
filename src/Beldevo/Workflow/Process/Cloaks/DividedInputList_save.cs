/*
 * Saving-stage counterpart of DividedInputList_load: every IDividedInput member and Loaded first
 * calls the inherited Enter() and then forwards to _inner. DividedInputList_persist creates it as
 * its Saving object, passing either the wrapped live object or null.
 */
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using System.Collections.Generic;
using Beldevo.PlatformServices.Persist;
using System.Diagnostics;

namespace Beldevo.Workflow.Process.Cloaks
{
	[DebuggerStepThrough]
	public class DividedInputList_save : SavingCloak<IDividedInput>, 
											IDividedInput,
											ILoadNotify<IWorkItem>
	{
		#region Cloak infrastructures

		/// <summary>
		/// next is null when the persist wrapper was built from a stream, and any member that then
		/// reaches _inner throws NullReferenceException.
		/// </summary>
		public DividedInputList_save(IDividedInput next)
		{
			_inner = next;
		}

		#endregion // Cloak infrastructures

		#region Surface cloaking methods


		IList<IDividedWorkItem> IDividedInput.Divided
		{
			get
			{
				Enter();
				return _inner.Divided;
			}
		}

		IWorkItem IDividedInput.Input
		{
			get
			{
				Enter();
				return _inner.Input;
			}
		}

		IProcessHost IDividedInput.Host
		{
			get
			{
				Enter();
				return _inner.Host;
			}
		}
		
		public void StartDivide(IProcessHost host)
		{
			Enter();
			_inner.StartDivide(host);
		}

		public void Loaded(IWorkItem source)
		{
			Enter();
			(_inner as ILoadNotify<IWorkItem>).Loaded(source);
		}
		#endregion // Surface cloaking methods

	}
}
