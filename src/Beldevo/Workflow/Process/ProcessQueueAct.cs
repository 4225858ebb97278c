/*
 * Static factory for wrapped process queues: each path builds a ProcessQueue_persist, registers it
 * with ProxyInit.Init and returns it. A live queue gets two layers, ProcessQueue_persist over
 * ProcessQueue_miniP over the queue. Activate(Stream, IFormatter) builds the persist wrapper
 * straight from the stream and passes null as the object to ProxyInit.Init.
 */
using System.Diagnostics;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Beldevo.PlatformServices.Persist;
using Beldevo.Workflow.Process.Cloaks;

namespace Beldevo.Workflow.Process
{
	[DebuggerStepThrough]
	public class ProcessQueueAct
	{
		public static IProcessQueue Wrapping(IProcessQueue ghost)
		{
			IProcessQueue wrapped = new ProcessQueue_persist(new ProcessQueue_miniP(ghost));
			ProxyInit.Init(ghost, (IProxy)wrapped);
			return wrapped;
		}

		/// <summary>
		/// Builds the same two layers as Wrapping, then calls Update() on the PersistCloak obtained
		/// through IPersistable.Persist before returning.
		/// </summary>
		public static IProcessQueue WrapSave(IProcessQueue ghost)
		{
			IProcessQueue wrapped = new ProcessQueue_persist(new ProcessQueue_miniP(ghost));
			ProxyInit.Init(ghost, (IProxy)wrapped);
			((PersistCloak)((IPersistable)wrapped).Persist).Update();
			return wrapped;
		}

		public static IProcessQueue Activate(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
		{
			IProcessQueue wrapped = new ProcessQueue_persist(s, f);
			ProxyInit.Init(null, (IProxy)wrapped);
			return wrapped;
		}

		/// <summary>
		/// Creates a new ProcessQueue and wraps it through Wrapping.
		/// </summary>
		public static IProcessQueue Activate()
		{
			IProcessQueue queue = new ProcessQueue();
			return Wrapping(queue);
		}
	}
}
