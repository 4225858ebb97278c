/*
 * Loading-stage wrapper for an IDividedInput, marked DebuggerStepThrough so the debugger steps
 * over its members: each property read, StartDivide and Loaded first calls the inherited Enter()
 * and then forwards unchanged to _inner. DividedInputList_persist builds it from a stream and
 * makes it its inner object.
 */
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using System.Collections.Generic;
using Beldevo.PlatformServices.Persist;
using System.Diagnostics;

namespace Beldevo.Workflow.Process.Cloaks
{
	[DebuggerStepThrough]
	public class DividedInputList_load : LoadingCloak<IDividedInput>, 
											IDividedInput,
											ILoadNotify<IWorkItem>
	{
		#region Cloak infrastructures

		public DividedInputList_load(IDividedInput next)
		{
			_inner = next;
		}
			
		
		/// <summary>
		/// DividedInputList_persist's stream constructor passes itself as outer. All setup from the
		/// stream and formatter is left to the LoadingCloak base, and no field is assigned here.
		/// </summary>
		public DividedInputList_load(PersistCloak<IDividedInput> outer, System.IO.Stream s, System.Runtime.Serialization.IFormatter f) 
			: base(outer, s,f)
		{}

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

		/// <summary>
		/// _inner is cast with as, so an inner object without ILoadNotify&lt;IWorkItem&gt; gives
		/// null and the call throws NullReferenceException.
		/// </summary>
		public void Loaded(IWorkItem source)
		{
			Enter();
			(_inner as ILoadNotify<IWorkItem>).Loaded(source);
		}
		#endregion // Surface cloaking methods

	}
}
