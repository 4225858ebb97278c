/*
 * Models a timestamped event: the base stores one DateTime, derives Date and Time from it, and
 * saves it as a "time" child so subclasses can extend SaveXml.
 */
using System;
using System.Xml;

using IXmlPersist=Persist.IXmlPersist;
using XmlLoader=Persist.XmlLoader;

namespace EventSys {
	public interface IEvent {
		/// <summary>获取或设置事件触发的确切时间。</summary>
		DateTime ExactTime {
			get;set;
		}

		/// <summary>获取事件触发的日期。</summary>
		DateTime Date {
			get;
		}

		/// <summary>获取事件触发的时间。</summary>
		TimeSpan Time {
			get;
		}
	}

	[Serializable]
	public abstract class Event : IEvent, IXmlPersist {
		/// <summary>获取或设置事件触发的确切时间。</summary>
		public virtual DateTime ExactTime {
			get { return _time; }
			set { _time=value; }
		}

		/// <summary>获取事件触发的日期。</summary>
		public DateTime Date {
			get { return _time.Date; }
		}

		/// <summary>获取事件触发的时间。</summary>
		public TimeSpan Time {
			get { return _time.TimeOfDay; }
		}

		public virtual void SaveXml(XmlElement node) {
			// Only whole seconds are written; fractions of a second are dropped.
			XmlLoader.SaveProp(node, "time", ExactTime.ToString("yyyy-MM-dd HH:mm:ss"));
		}

		/// <summary>
		/// New events carry their local creation time until ExactTime is set.
		/// </summary>
		private DateTime _time=DateTime.Now;
	}
}
