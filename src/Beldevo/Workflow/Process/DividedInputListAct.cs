/*
 * Static factory for wrapped IDividedInput objects. Each path builds a DividedInputList_persist
 * and registers it with ProxyInit.Init, passing the wrapped object, or null after a stream load.
 * DividedInputList_persist names this class as its activator type.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Beldevo.PlatformServices.Persist;
using Beldevo.Workflow.Process.Cloaks;

namespace Beldevo.Workflow.Process
{
	[DebuggerStepThrough]
	public class DividedInputListAct
	{
		public static IDividedInput Wrapping(IDividedInput ghost)
		{
			IDividedInput wrapped = new DividedInputList_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)wrapped);
			return wrapped;
		}

		/// <summary>
		/// Same as Wrapping, then reaches the PersistCloak through IPersistable.Persist and calls
		/// Update() on it before returning.
		/// </summary>
		public static IDividedInput WrapSave(IDividedInput ghost)
		{
			IDividedInput wrapped = new DividedInputList_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)wrapped);
			((PersistCloak)((IPersistable)wrapped).Persist).Update();
			return wrapped;
		}

		public static IDividedInput Activate(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
		{
			IDividedInput wrapped = new DividedInputList_persist(s, f);
			ProxyInit.Init(null, (IProxy)wrapped);
			return wrapped;
		}

		/// <summary>
		/// Builds a new DividedInputList from the item and its divided parts, then wraps it through
		/// Wrapping.
		/// </summary>
		public static IDividedInput Activate(IWorkItem item, IList<IDividedWorkItem> divided)
		{
			IDividedInput input = new DividedInputList(item, divided);
			return Wrapping(input);
		}
	}
}
