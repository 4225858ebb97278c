/*
 * A remoting server-side message sink that routes each synchronous message through its
 * ServicePool's processing and passes the next sink along with it. Asynchronous messages are
 * rejected.
 */
using System;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting;
namespace Beldevo.Contexting
{	
	internal class ServerSink : IMessageSink
	{
		private ServicePool _pool;

		private IMessageSink _next;

		public ServerSink(IMessageSink nextSink,ServicePool pool)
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

		public IMessage SyncProcessMessage(IMessage msg)
		{
			return Pool.SyncProcessMsg(msg,_next);
		}

		public System.Runtime.Remoting.Messaging.IMessageCtrl AsyncProcessMessage(System.Runtime.Remoting.Messaging.IMessage msg, System.Runtime.Remoting.Messaging.IMessageSink replySink)
		{
			// Any asynchronous call through this sink fails with a plain Exception.
			throw new System.Exception("Async service not implemented yet!");
		}
		#endregion
	}

}
