/*
 * Acquires an array of resources one after another in array order and, once all are held, reports
 * itself to the inner request as a single hold. Each Acquired callback stores the hold,
 * unregisters from that resource and registers with the next one. Release returns every hold taken
 * so far and unregisters from the resource still pending. The state is guarded by lock(this).
 */
using System;

using System.Threading;

namespace Beldevo.Workflow.Resource
{
	public class MultiAcquire : IAcquire, IResHold, IMultiAcquire
	{
		#region Fields

		private IResource _owner;
		private IResource[] _res;
		/// <summary>
		/// 已占用的资源，比如有_res.length == 3,那么可以是{RET1,RET2,0} 或者{RET1,0,0}
		/// </summary>
		private IResHold[] _occupied;
		/// <summary>
		/// 被占用资源指针
		/// </summary>
		private int _index;

		private AcquireWrapper _compete;

		private bool _released;

		#endregion

		#region Methods

		public MultiAcquire(IResource owner, IResource[] res)
		{
			_res = res;
			_owner = owner;
			_occupied = new IResHold[res.Length];
		}

		private void NotifyWinning(AcquireWrapper compete)
		{
			IMultiAware aware = compete.Request as IMultiAware;
			if (aware == null)
				return;
			aware.Winning(this, compete.Priority, compete.CompetingState);
		}

		public void Register(AcquireWrapper compete)
		{
			_compete = compete;
			NotifyWinning(compete);
			_res[0].Register(this);
		}

		/// <summary>
		/// Used when the first resource is already held; the array must then contain at least two
		/// resources, since _res[1] is registered next.
		/// </summary>
		public void Register(AcquireWrapper compete, IResHold first)
		{
			_compete = compete;
			_occupied[0] = first;
			_index = 1;
			NotifyWinning(compete);
			_res[1].Register(this);
		}

		public IAcquire Inner
		{
			get { return _compete.Request; }
		}

		#endregion

		#region IAcquire Members
		/// <summary>
		/// 以不低于2147483519的优先级参与竞争（除非已释放）
		/// </summary>
		/// <param name="c"></param>
		public void Compete(ICompeting c)
		{
			int prior;
			lock (this)
			{
				if (_released)
					return;
			}

			// The bid is the larger of this constant (int.MaxValue minus 128) and the wrapper's
			// priority, so a partial multi-acquisition outbids ordinary requests; a wrapper
			// priority of 5 still bids 2147483519.
			prior = 2147483519;
			if (prior < _compete.Priority)
				prior = _compete.Priority;
			c.Compete(this, prior, _compete.CompetingState);
		}
		/// <summary>
		/// 事实上，MultiAcquire从来没调用Superseded方法，因为不存在这种场景
		/// </summary>
		/// <param name="priority"></param>
		/// <param name="state"></param>
		public void Superseded(int priority, object state)
		{
		}
		/// <summary>
		/// 获得一个资源后继续获取下一个，全部获得后通知请求方
		/// </summary>
		/// <param name="res"></param>
		/// <param name="priority"></param>
		/// <param name="state"></param>
		public void Acquired(IResHold res, int priority, object state)
		{
			res.Hold.Unregister(this);
			Monitor.Enter(this);
			// If Release ran while this resource was being granted, the new hold is handed
			// straight back so it is not kept.
			if (_released)
			{
				Monitor.Exit(this);
				res.Release();
				return;
			}
			_occupied[_index++] = res;
			Monitor.Exit(this);
			// _index is read after the lock is released; the last resource completes the
			// acquisition and any other continues the chain.
			if (_index == _res.Length)
			{
				Inner.Acquired(this, _compete.Priority,
					state);
			}
			else
			{
				_res[_index].Register(this);
			}
		}

		#endregion

		#region IResHold Members

		public bool Released
		{
			get
			{
				lock (this)
				{
					return _released;
				}
			}
		}

		public void AssertValid()
		{
			// After Release, Instance and Hold throw ObjectDisposedException.
			if (Released)
				throw new ObjectDisposedException("IResHold");
		}

		IResourceImp IResHold.Instance
		{
			get
			{
				AssertValid();
				return _owner.Instance;
			}
		}

		IResource IResHold.Hold
		{
			get
			{
				AssertValid();
				return _owner;
			}
		}
		/// <summary>
		/// 释放占用资源
		/// </summary>
		public void Release()
		{
			int index;
			lock (this)
			{
				// The flag makes a second Release do nothing.
				if (_released)
				{
					return;
				}
				_released = true;
			}

			for (index = 0; index < _index; index++)
			{
				_occupied[index].Release();
			}

			// If not all resources were gained, the request still waiting on _res[_index] is
			// withdrawn.
			if (_index < _res.Length)
			{
				_res[_index].Unregister(this);
			}
		}
		/// <summary>
		/// 返回的是里面的资源
		/// </summary>
		public IResource Resource
		{
			get { return _owner; }
		}

		public bool Content
		{
			get
			{
				lock (this)
				{
					return _index == _res.Length;
				}
			}
		}

		public void CancelAcquire()
		{
			Release();
		}

		#endregion
	}
}
