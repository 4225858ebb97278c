/*
 * Buffers pushed events in a locked list, numbering each by the head offset plus its index. Clear
 * drops the list but advances the head, so IDs keep rising, and Peek returns every event from a
 * given ID onward.
 */
using System;
using System.Collections;
using System.Xml;
using System.Runtime.CompilerServices;

using IXmlPersist=Persist.IXmlPersist;
using XmlLoader=Persist.XmlLoader;

namespace EventSys {
	[Serializable]
	public class EventPushArgs : EventArgs {
		private IEvent _event;
		public IEvent Event {
			get { return _event;}
		}
		public EventPushArgs(IEvent e) {
			_event=e;
		}
	}

	[Serializable]
	public struct QueuedEvent {
		public int EventID;
		public IEvent Event;

		public void Save(XmlElement node) {
			XmlLoader.SaveProp(node, "id", XmlConvert.ToString(EventID));
			XmlLoader.Save(node, (IXmlPersist)Event);
		}

		public QueuedEvent(int id, IEvent e) {
			Event=e;
			EventID=id;
		}
	}

	[Serializable]
	public sealed class EventQueue {
		public object SyncRoot {
			get {return _list.SyncRoot;}
		}

		public int HeadID {
			get { return _head; }
			set { _head=value; }
		}

		public void Push(IEvent e) {
			lock(SyncRoot) {
				_list.Add(e);
			}
			// Handlers run after the lock is released.
			if(OnPush!=null)
				OnPush(this, new EventPushArgs(e));
		}

		public QueuedEvent[] Peek(int fromID) {
			lock(SyncRoot) {
				// With head 10 and three events, fromID 11 gives start 1 and IDs 11 and 12; IDs
				// below head start at 0.
				int start=Math.Max(fromID-_head, 0);
				QueuedEvent[] peek=new QueuedEvent[Math.Max(_list.Count-start, 0)];
				for(int i=0; i<peek.Length; i++)
					peek[i]=new QueuedEvent(_head+start+i, (IEvent)_list[start+i]);
				return peek;
			}
		}

		public void Clear() {
			lock(SyncRoot) {
				_head+=_list.Count;
				_list.Clear();
			}
		}

		private ArrayList _list=new ArrayList(384);
		private int _head=0;
		public event EventHandler OnPush;
	}
}
