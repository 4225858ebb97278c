using System;

using System.Threading;
using Beldevo.Threading;

namespace Beldevo.Workflow.Resource
{
	public sealed class IdleAware
	{
		private IDisposable _timer;

		#region Properties
		/// <summary>
		/// Gets/Sets the specified timespan of an idle resource, 
		/// that after this timespan the resource will be freed.
		/// 获得和设置一个timespan表示空闲资源多久后被释放
		/// </summary>
		public TimeSpan IdleTime { get; set; }
		/// <summary>
		/// Action called when the idle timer expired, 
		/// in default it frees the resource.
		/// 当空闲定时器过期时所调用的这个动作
		/// </summary>
		public Action<IResource> IdleCall { get; set; }
		/// <summary>
		/// Action called when the stub occuppied after an idle stub freed
		/// 如果当IsIdle为true这个动作
		/// </summary>
		public Action<IResource> BusyCall { get; set; }
		/// <summary>
		/// Gets the idle statuts of the resource
		/// 获得资源IsIdle状态
		/// </summary>
		public bool IsIdle { get; private set; }
		#endregion
		#region Attach and Detach
		/// <summary>
		/// Enable the idle aware feature of a resource,
		/// 开始这个资源生存空间
		/// </summary>
		/// <param name="res"></param>
		public void AttachIdle(IResource2 res)
		{
			Attach(res);
		}
		/// <summary>
		/// Enable the idle aware feature of a resource
		/// 开始这个资源生存空间
		/// </summary>
		/// <param name="res"></param>
		public void Attach(IResource2 res)
		{
			if (IdleTime > TimeSpan.Zero)
			{
				res.OnIdle += OnIdle;
				res.Poll();
			}
		}
		/// <summary>
		/// Disable idle aware feature of a resource
		/// 停止这个资源生存空间
		/// </summary>
		/// <param name="res"></param>
		public void Detach(IResource2 res)
		{
			res.OnIdle -= OnIdle;
			res.OnOccupied -= CallBusyOnOccupy;
			lock (this)
			{
				DisposeTimer();
				IsIdle = false;
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Disposes the timer
		/// 销毁定时器
		/// </summary>
		private void DisposeTimer()
		{
			if (_timer != null)
			{
				_timer.Dispose();
				_timer = null;
			}
		}
		/// <summary>
		/// Calls the idle call
		/// </summary>
		private void CallIdle(IResource2 res2)
		{
			IResHold use = res2.Acquire(440);
			if (use == null)
			{
				return;
			}
			try
			{
				lock (this)
				{
					if (IsIdle)
					{
						return;
					}
					IsIdle = true;
				}
				res2.OnIdle -= OnIdle;
				res2.OnOccupied += CallBusyOnOccupy;
				IdleCall(res2);
			}
			finally
			{
				use.Release();
			}
		}
		/// <summary>
		/// Called back by the idle timer.
		/// </summary>
		/// <param name="state"></param>
		private void TimerCall(Object state)
		{
			lock (this)
			{
				if (_timer == null)
				{
					return;
				}
			}
			CallIdle((IResource2)state);
		}

		private void OnIdle(IResource res)
		{
			WaitCallback tcall;
			Platform host;
			IResource2 res2;

			lock (this)
			{
				if (_timer != null)
				{
					return;
				}
				tcall = TimerCall;
				host = Platform.Host;
				if (host != null)
				{
					tcall = Platform.WrapCall(host, tcall);
				}
				_timer = TimerHelper.CallOnce(tcall, res, IdleTime);
			}
			res2 = (IResource2)res;
			res2.OnIdle -= OnIdle;
			res2.OnOccupied += StopTimerOnOccupy;
		}

		private void StopTimerOnOccupy(IResource res)
		{
			IResource2 res2;
			lock (this)
			{
				DisposeTimer();
			}

			res2 = (IResource2)res;
			res2.OnIdle += OnIdle;
			res2.OnOccupied -= StopTimerOnOccupy;
		}

		private void CallBusyOnOccupy(IResource res)
		{
			IResource2 res2 = (IResource2)res;
			res2.OnIdle += OnIdle;
			res2.OnOccupied -= CallBusyOnOccupy;
			try
			{
				BusyCall(res);
			}
			finally
			{
				lock (this)
				{
					IsIdle = false;
				}
			}
		}

		#endregion
	}
}
