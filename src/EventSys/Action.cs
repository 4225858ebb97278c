/*
 * Defines actions that react to an IEvent; the abstract base keeps only the real-time flag and
 * leaves Trigger to subclasses.
 */
using System;

namespace EventSys {
	public interface IAction {
		/// <summary>
		/// 触发该动作。
		/// </summary>
		/// <param name="e">传入的事件实例。</param>
		void Trigger(IEvent e);

		/// <summary>
		/// 获取或设置该动作是否实施实时触发。
		/// </summary>
		bool RealTime {
			get;set;
		}
	}

	[Serializable]
	public abstract class Action : IAction {
		public abstract void Trigger(IEvent e);

		public bool RealTime {
			get { return _rt; }
			set { _rt=value; }
		}

		private bool _rt=false;
	}
}
