/*
 * Presents several resources as one composite resource. Acquirers register on the wrapper's own
 * list, and the wrapper registers itself as an acquirer of the first resource. When the first
 * resource runs a competition, Compete lets each registered acquirer bid through an
 * AcquireWrapper. If the wrapper wins, Acquired starts a MultiAcquire that keeps the first hold
 * and goes on to claim the remaining resources.
 */
using System;

using System.Collections.Generic;


namespace Beldevo.Workflow.Resource
{
	public class ResourceWrapper : IResource, IAcquire
	{
		private IResource[] _res;

		private IResourceImp _inst;
		private List<IAcquire> _list = new List<IAcquire>(6);

		public ResourceWrapper(IResource[] res, IResourceImp instance)
		{
			_res = res;
			_inst = instance;
		}

		/// <summary>
		/// 用自身对象去竞争第一个资源
		/// </summary>
		public void RegisterFirst()
		{
			First.Register(this);
		}

		/// <summary>
		/// 创建包装对象并让它竞争第一个资源
		/// </summary>
		/// <param name="res"></param>
		/// <param name="instance"></param>
		/// <returns></returns>
		public static ResourceWrapper Activate(IResource[] res, IResourceImp instance)
		{
			ResourceWrapper a = new ResourceWrapper(res, instance);
			a.RegisterFirst();
			return a;
		}

		#region IResource Members

		public IResource First
		{
			// The array must not be empty.
			get { return _res[0]; }
		}

		public object SyncRoot
		{
			get { return ((System.Collections.ICollection)_list).SyncRoot; }
		}

		public IAcquire[] Snapshot()
		{
			lock (SyncRoot)
			{
				return _list.ToArray();
			}
		}

		public IResourceImp Instance
		{
			get { return _inst; }
		}

		public bool Available
		{
			get
			{
				// True only when every underlying resource is available.
				foreach (IResource hold in _res)
				{
					if (!hold.Available)
					{
						return false;
					}
				}

				return true;
			}
		}

		#endregion

		#region IAcquire Members

		public bool Hold
		{
			get { return Instance.Unusable; }
		}
		/// <summary>
		/// 通过第一个资源（First.Poll）进行轮询
		/// </summary>
		public void Poll()
		{
			First.Poll();
		}

		/// <summary>
		/// 放入当前获取队列_list
		/// </summary>
		/// <param name="hold"></param>
		public void Register(IAcquire hold)
		{
			lock (SyncRoot)
			{
				// Duplicates are ignored; each new registration polls the first resource.
				if (_list.Contains(hold))
				{
					return;
				}
				_list.Add(hold);
			}
			Poll();
		}

		/// <summary>
		/// 从当前获取队列_list中移除
		/// </summary>
		/// <param name="hold"></param>
		public void Unregister(IAcquire hold)
		{
			lock (SyncRoot)
			{
				_list.Remove(hold);
			}
		}
		/// <summary>
		/// 竞争
		/// </summary>
		/// <param name="c">竞争方，由它发起竞争</param>
		public void Compete(ICompeting c)
		{
			// Works on a copy so the bids run outside the list lock.
			IAcquire[] lists = Snapshot();

			foreach (IAcquire item in lists)
			{
				item.Compete(new AcquireWrapper(c, this));
			}
		}

		public void Superseded(int priority, object state)
		{
			// The state is the AcquireWrapper that Compete passed as competing state; the original
			// request and its state are taken from it.
			AcquireWrapper w = (AcquireWrapper)state;
			w.Request.Superseded(priority, w.CompetingState);
		}

		public void Acquired(IResHold res, int priority, object state)
		{
			MultiAcquire mAcq = new MultiAcquire(this, _res);
			// The state is the winning AcquireWrapper, which carries the real request, priority
			// and state on to the MultiAcquire.
			mAcq.Register((AcquireWrapper)state, res);
		}

		#endregion
	}
}
