/*
 * Builds persist-wrapped divided work items: each factory wraps the item in DividedWork_persist
 * and links the two with ProxyInit.Init, and WrapSave also runs Update on the persist cloak.
 */
using System.IO;
using System.Diagnostics;
using System.Runtime.Serialization;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Beldevo.PlatformServices.Persist;
using Beldevo.Workflow.Process.Cloaks;

namespace Beldevo.Workflow.Process
{
	[DebuggerStepThrough]
	public class DividedWorkAct
	{
		public static IDividedWorkItem Wrapping(IDividedWorkItem ghost)
		{
			IDividedWorkItem wrapped = new DividedWork_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)wrapped);
			return wrapped;
		}

		public static IDividedWorkItem WrapSave(IDividedWorkItem ghost)
		{
			IDividedWorkItem wrapped = new DividedWork_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)wrapped);
			((PersistCloak)((IPersistable)wrapped).Persist).Update();
			return wrapped;
		}

		public static IDividedWorkItem Activate(Stream s, IFormatter f)
		{
			IDividedWorkItem wrapped = new DividedWork_persist(s, f);
			ProxyInit.Init(null, (IProxy)wrapped);
			return wrapped;
		}

		/// <summary>
		/// A new item made from a parent, index and origin goes through WrapSave, so its first
		/// Update runs before it is returned.
		/// </summary>
		public static IDividedWorkItem Activate(IWorkItem parent, object index, object origin)
		{
			IDividedWorkItem ghost = new DividedWork(parent, index, origin);
			return WrapSave(ghost);
		}
	}
}
