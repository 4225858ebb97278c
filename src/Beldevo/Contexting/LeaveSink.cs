/*
 * A remoting message sink that routes each synchronous message through its ServicePool's leave
 * handling and passes the next sink along with it. Asynchronous messages are not supported.
 */
using System;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
namespace Beldevo.Contexting
{
	internal class LeaveSink:IMessageSink
	{
		private ServicePool _pool;

		private IMessageSink _next;

		public LeaveSink(IMessageSink nextSink,ServicePool pool)
		{
			_pool = pool;
			_next = nextSink;
		}
		#region IMessageSink 成员

		public ServicePool Pool
		{
			get { return _pool; }
		}

		public IMessageSink NextSink
		{
			get { return _next; }
		}

		public System.Runtime.Remoting.Messaging.IMessage SyncProcessMessage(System.Runtime.Remoting.Messaging.IMessage msg)
		{
			return Pool.SyncProcLeaveMsg(msg, _next);
		}

		public System.Runtime.Remoting.Messaging.IMessageCtrl AsyncProcessMessage(System.Runtime.Remoting.Messaging.IMessage msg, System.Runtime.Remoting.Messaging.IMessageSink replySink)
		{
			// Any asynchronous call through this sink fails with a plain Exception.
			throw new System.Exception("Async service not implemented yet!");
		}

		#endregion
	}
}
