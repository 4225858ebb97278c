/*
 * Runs the parameter stage of one RIP job through a host-supplied filter chain. RipParam gets an
 * IRipFilter from the host and a participant from it. The participant gets a fresh context that
 * also holds the RipHold, and it fills a new RipItem. The participant and the context are kept in
 * NonSerialized fields, so PostRip works only after RipParam has set them. Broken also covers the
 * case where they were never set. Last, the item's callback is wrapped so the RIP can look objects
 * up by interface ID.
 */
using System;
using System.Collections.Generic;

using Beldevo.RIP;
using Beldevo.Workflow.Resource.RIP;

using Beldevo.Workflow.Process.RIP;

namespace Beldevo.Workflow.Process.RIP
{
	[Serializable]
	public class FilterSink: IGenericRIPSink
	{
		[NonSerialized]
		private IRipParticipant _par;
		[NonSerialized]
		ContextDict _ctx;
		
		/// <summary>
		/// Wraps only when the callback lacks IRipFindCB and the context yields a find map. A null
		/// callback is replaced by GenericRIP.FakeCB.Fake, so the wrapper has something to forward
		/// to.
		/// </summary>
		void FixCB(ref RipItem param)
		{
			if (! (param.callBack is IRipFindCB))
			{
				Dictionary<Guid, Object> map = RipCtxFindCB.FindMapCB(_ctx);
				if (map != null)
				{
					IRipCallback call = param.callBack ?? GenericRIP.FakeCB.Fake;
					param.callBack = new FindCBEnabled(call, map);
				}
			}
		}
		
		/// <summary>
		/// 生成RIP参数加入到本次RIP的全局参数集中
		/// </summary>
		/// <param name="rip"></param>
		/// <param name="item"></param> 
		/// <param name="param"></param>
		public void RipParam(RipHold rip, IWorkItem item, out RipItem param)
		{
			IRipFilter filter = PluginHelper.RequestFilter<IRipFilter>(rip.Host);
			// 上下文容器存储器
			_ctx = new ContextDict(6);
			_par = filter.Init(rip, item, _ctx);
			_ctx[typeof(RipHold)] = rip;
			_par.BuildContext(_ctx);
			
			param = new RipItem();
			_par.RipParam(_ctx, ref param);
			FixCB(ref param);
		}
		
		/// <param name="rip">RIP主体</param>
		/// <param name="item">作业项</param>
		public void Broken(RipHold rip, IWorkItem item, Exception e)
		{
			// A null participant means RipParam never got as far as filter.Init. The work item is
			// then marked broken here, and a FilterFailArgs broadcast goes to the host.
			if (_par != null)
			{
				_par.Broken(_ctx, e);
			}
			else
			{
				item.Complete(ItemStatus.Broken);
				BroadcastHelper.Fire(rip.Host, new FilterFailArgs());
			}
		}
		
		public void PostRip(RipHold rip, IWorkItem item, int result)
		{
			_par.PostRip(_ctx, result);
		}
		
		private class FindCBEnabled: Beldevo.RIP.IRipCallback, Beldevo.RIP.IRipFindCB
		{
			Beldevo.RIP.IRipCallback _cb;
			Dictionary<Guid, Object> _map;
			
			public FindCBEnabled(Beldevo.RIP.IRipCallback cb, Dictionary<Guid, Object> map)
			{
				_cb = cb;
				_map = map;
			}
			
			#region IRipFindCB Members
			
			public object Find(ref Guid iid)
			{
				Object ret;
				_map.TryGetValue(iid, out ret);
				return ret;
			}
			
			#endregion
			
			#region IRipCallback Members
			
			public int AutoRotate(float width, float height)
			{
				return _cb.AutoRotate(width, height);
			}
			
			public void DefineSpot(string spot, float c, float m, float y, float k)
			{
				_cb.DefineSpot(spot, c, m, y, k);
			}
			
			public void ReportMsg(uint code, string param)
			{
				_cb.ReportMsg(code, param);
			}
			
			#endregion
		}
	}
}
