/*
 * Shares one acquired resource among many callers. Register queues a caller while the count is
 * zero or Resource.Hold is true, registering with the resource only for the first queued caller;
 * otherwise it joins the current hold at once. Acquired gives each queued caller its own
 * SharedHold and raises the count by the queue length. The last SharedHold release hands back the
 * real hold.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Workflow.Resource
{
	/// <summary>
	/// Shared resource composition
	/// </summary>
	public sealed class ResShared :
		IResShared, IAcquire
	{
		int _ref;
		LinkedList<Action<IResHold>> _list;

		#region IResHold
		public IResHold Hold { get; private set; }
		
		class SharedHold : IResHold
		{
			public SharedHold(ResShared outer)
			{ Outer = outer; }

			public ResShared Outer { get; private set; }

			public void Release()
			{
				ResShared temp;
				// Clearing Outer under the lock makes a second Release on the same SharedHold do
				// nothing.
				lock (this)
				{ temp = Outer; Outer = null; }

				if (temp != null)
					temp.Release();
			}

			public IResource Hold
			{ get { return Outer.Resource; } }

			public IResourceImp Instance
			{ get { return Outer.Instance; } }
		}

		void Release()
		{
			IResHold hold;
			lock (this)
			{
				// Only the release that brings the count to zero hands back the real hold.
				if (--_ref > 0) return;
				hold = Hold;
				Hold = null;
			}

			hold.Release(); //release end-result
		}
		#endregion

		public ResShared(IResource res)
			: this(res, 0)
		{
		}
		
		public ResShared(IResource res, int prior)
		{
			this.Resource = res;
			if (prior < int.MaxValue - 128)
				this.Priority = prior;
			else
				this.Priority = int.MaxValue - 128;

			_list = new LinkedList<Action<IResHold>>();
		}

		public int Priority { get; private set; }

		public void Compete(ICompeting c)
		{
			lock (this)
			{
				// Competes only while callers are waiting.
				if (_list.Count == 0) return;
			}

			c.Compete(this, Priority, null);
		}

		public void Superseded(int priority, object state)
		{
			//never counted
		}

		public void Acquired(IResHold res, int priority, object state)
		{
			Resource.Unregister(this);

			LinkedList<Action<IResHold>> queue;

			lock (this)
			{ 
				queue = _list;
				Hold = res;
				_ref += queue.Count;
				_list = new LinkedList<Action<IResHold>>();
			}

			// With no waiting callers, the new hold is released at once.
			if (queue.Count == 0)
			{
				res.Release(); //to acknowledge. 
				return;
			}

			foreach (Action<IResHold> item in queue)
			{
				item(new SharedHold(this));
			}
		}

		public IResourceImp Instance
		{
			get { return Resource.Instance; }
		}

		public IResource Resource { get; private set; }

		public void Register(Action<IResHold> call)
		{
			System.Threading.Monitor.Enter(this);
			if (_ref == 0 || Resource.Hold == true) //we can only delay the event, or, real acquired
			{
				int count = _list.Count;
				_list.AddLast(call);

				System.Threading.Monitor.Exit(this);
				// The lock is exited before Resource.Register, so the resource is called outside
				// this lock.
				if (count == 0) //first item
					Resource.Register(this);

				return;
			}
			else
			{ _ref++; }
			System.Threading.Monitor.Exit(this);

			call(new SharedHold(this));
		}
	}
}
