/*
 * Arbitrates one resource among registered IAcquire requesters. Polling, supplied by subclasses,
 * gathers the requesters and calls Compete, which lets each one bid through a Competing object.
 * The winner receives a Holder, and the resource stays occupied until that holder is released,
 * which clears the flag and polls again. While the instance is unusable, only a bid at Seizing
 * priority or higher is granted. OnIdle and OnOccupied report the outcome of each round.
 */
using System;
using System.Collections.Generic;
using Beldevo.Contexting;
namespace Beldevo.Workflow.Resource
{
	public abstract class ResHold : IResource2
	{
	    public const int Seizing = 0x7FFFFFBF;
        public const int PriorMax = 0x7FFFFF7F;

		protected class Holder : IResHold
		{
		    private ResHold _res;
            public Holder(ResHold res) { _res = res; }

		    public ResHold Assert()
		    {
		        lock (this)
		        {
		            if (_res != null)
                        return _res;
		        }
                throw new ObjectDisposedException("IResHold");
		    }
		    public void Release()
		    {
                ResHold r;
                lock (this)
                {
                    // The reference is cleared under the lock, so only the first Release frees the
                    // resource; afterwards Hold and Instance throw ObjectDisposedException.
                    if (_res == null) return;
                    r = _res;
                    _res = null;
                }
                r.Release();
		    }

		    public IResource Hold { get { return Assert(); } }
		    public IResourceImp Instance { get { return Assert().Instance; } }
		}

        /// <summary>
        /// Gives hold-style access to a resource without any arbitration; releasing it leaves the
        /// resource untouched.
        /// </summary>
        private class FakeHold : IResHold
        {
            private IResource _res;
            public FakeHold(IResource res) { _res = res; }
            public IResourceImp Instance { get { return _res.Instance; } }
            public IResource Hold { get { return _res; } }
            public void Release() 
            { 
                // do nothing 
            }
        }

        public static IResHold Fake(IResource res)
        {
            return new FakeHold(res);
        }

	    private bool _occupied;
	    private IResourceImp _resource;
        private readonly List<IAcquire> _list = new List<IAcquire>(6);
        protected abstract void Polling();
        public ResHold() {}
        public ResHold(IResourceImp resource)
            : this()
        { _resource = resource; }
		#region lock
	    public object SyncRoot { get { return _list; } }
		protected List<IAcquire> Acquires { get { return _list; } }

		protected void IdleCall()
		{
			var onIdle = OnIdle;
			if (onIdle != null)
				onIdle.Invoke(this);
		}
		protected void OccupyCall()
		{
			var onOccupied = OnOccupied;
			if (onOccupied != null)
				onOccupied.Invoke(this);
		}
		#endregion

		#region IResource
		public bool Occupied { get { lock (SyncRoot) return _occupied; } }

		protected void Release()
		{
			lock (SyncRoot) 
                _occupied = false;
            Polling();
		}

        protected void Compete(IAcquire[] l)
        {
            Competing cmpt = new Competing(this);
            foreach (var ac in l)
                ac.Compete(cmpt);
            // No bid means no requester wanted the resource this round, so it is reported idle.
            if (cmpt.Requesting == null)
            {
                IdleCall();
                return;
            }

            // OnOccupied fires as soon as a bid exists, even if the unusable check below then
            // refuses the bid and OnIdle fires as well.
            OccupyCall();
            if (cmpt.Prior < Seizing && Hold)
            {
                IdleCall();
                return;
            }

            lock (SyncRoot) _occupied = true;
            // The occupied flag is set before the holder is handed over, so a poll triggered in
            // the meantime sees the resource as taken.
            cmpt.Acquired(new Holder(this));
        }

	    public IResourceImp Instance { get { lock (this) return _resource; } set { lock (this) _resource = value; } }
		#endregion
		#region volatile
	    public bool Available { get { return !Occupied; } }
		public bool Hold { get { return Instance.Unusable; } }

		public void Poll() { if (!Occupied) Polling(); }
		#endregion
		#region IAcquireable
		public void Register(IAcquire ac)
		{
			lock (SyncRoot)
			{
				if (!_list.Contains(ac))
					_list.Add(ac);
				// A new requester triggers a poll only while the resource is free; otherwise the
				// next Release polls.
				if (_occupied)
					return;
			}
			Polling();
		}
		public void Unregister(IAcquire ac)
		{
            lock (SyncRoot) _list.Remove(ac);
		}
		#endregion
		#region event

		public event Action<IResource> OnIdle;
		public event Action<IResource> OnOccupied;

		#endregion
	}
}
