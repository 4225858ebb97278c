using System;

namespace Beldevo.Workflow.Process
{
	/// <summary>
	/// Trigger with IProcessing.Enqueued.
	/// </summary>
	[Serializable]
	public class EnqueueTrigger : ResourceAllocator
	{
		#region IPlugin Members

		/// <summary>
		/// Observe host's started event.
		/// </summary>
		public override void Initiate(IProcessHost host)
		{
			// Register waits for Started, which fires only after every plug-in has run Initiate,
			// so Request and Cluster are set by then.
			host.Started += Owner_Started;
			base.Initiate(host);
		}
		void Owner_Started(object sender, EventArgs e)
		{
			Register();

			Process.Enqueued += Item_Enqueued;
		}


		/// <summary>
		/// Unobserve IProcessing.Enqueued.
		/// </summary>
		public override void Shutdown(IProcessHost host)
		{
			((IProcessing2)host).Enqueued -= Item_Enqueued;
			base.Shutdown(host);
		}
		#endregion

		/// <summary>
		/// Poll & check resources whether all broken.
		/// </summary>
		private void Item_Enqueued(object sender, EventArgs e)
		{
			// EXCEPTION: Don't care the queue be empty or not !!!
			if (Owner.Activity.Active)
			{
				// An empty cluster also counts as broken, so NoResource is called and no poll is
				// made.
				if (Cluster.Broken)
				{
					NoResource();
					return;
				}

				Poll();
			}
		}
		/// <summary>
		/// 在所有的资源实例都没有响应时，不需要继续轮循。
		/// No resource response.
		/// </summary>
		protected virtual void NoResource() { }


		/// <summary>
		/// The process owned this resource list.
		/// </summary>
		public IProcessing2 Process { get { return (IProcessing2)Owner; } }
	}
}
