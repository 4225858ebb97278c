using System;
using System.Threading;


namespace Beldevo.Threading
{
	[Serializable]
	public sealed class WrapCallback
	{	
		private Delegate _call;
		private Object[] _param;

		private void Callback(Object state)
		{
			// The state argument from the thread pool is ignored; the arguments are fixed when
			// Wrap is called. Exceptions raised by the call arrive wrapped in
			// TargetInvocationException.
			_call.DynamicInvoke(_param);
		}

		private WrapCallback(){}

		/// <summary>
		/// Wrap a delegate call to WaitCallback so it can be used in 
		/// System.Threading.ThreadPool.QueueUserWorkItem has overload
		/// QueueUserWorkItem(WaitCallback) which has only one parameter
		/// provided a generic DynamicInvoke wrapper is harmony.
		/// </summary>
		/// <param name="call">The method to invoke.</param>
		/// <param name="param">A Object Array contains parameters of the method.</param>
		/// <returns></returns>
		public static WaitCallback Wrap(Delegate call,params Object[] param)
		{
			WrapCallback wrap	= new WrapCallback();
			wrap._call			= call;
			// The array is stored by reference, so changes made to it after Wrap are seen by the
			// call.
			wrap._param			= param;
			return new WaitCallback(wrap.Callback);
		}

		/// <summary>
		/// Wrap a delegate call to WaitCallback so it can be used in 
		/// System.Threading.ThreadPool.QueueUserWorkItem has overload
		/// QueueUserWorkItem(WaitCallback) which has only one parameter
		/// provided a generic DynamicInvoke wrapper is harmony.
		/// </summary>
		/// <param name="call">The method to invoke.</param>
		/// <returns></returns>
		public static WaitCallback Wrap(Delegate call)
		{
			WrapCallback wrap	= new WrapCallback();
			wrap._call			= call;
			// _param stays null, so the delegate must take no parameters.
			return new WaitCallback(wrap.Callback);
		}
	}
}
