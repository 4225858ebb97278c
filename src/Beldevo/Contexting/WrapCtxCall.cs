/*
 * Builds WaitCallback delegates that run the wrapped callback through an InContextService when a
 * thread or pool later invokes them. InContextService derives from ContextBoundObject, so a call
 * on it from a different context is routed into the context the service lives in, and the callback
 * body runs there. The overloads differ only in how the service is found (given directly, taken
 * from an IContextProvider, or found through HostHelper for any object) and in whether a plain
 * WaitCallback or an arbitrary delegate with arguments is wrapped.
 */
using System;
using System.Runtime.Remoting.Contexts;
using System.Threading;
using Beldevo.Threading;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting;
namespace Beldevo.Contexting
{
	//我们需要的是在线程启动的时候切换场景，这需要向WaitCallback装饰，所以我们需要再过滤一下。
	//不在同一个场景，自然要切过去
	public sealed class WrapCtxCall 
	{
		InContextService _ctx;
		WaitCallback _call;
		/// <summary>
		/// The returned delegate targets this instance, which keeps _ctx and _call alive as long as
		/// the delegate lives.
		/// </summary>
		private void Waitcall(object state)
		{
			_ctx.Invoke(_call,state);
		}

		#region 私有的构造函数
		private WrapCtxCall()
		{
		}
		#endregion 私有的构造函数

		#region FormatEx方法集合

		public static WaitCallback WrapWaitCall(InContextService ctx,WaitCallback call)
		{
			WrapCtxCall t = new WrapCtxCall();
			t._call = call;
			t._ctx = ctx;
			// The method group binds Waitcall to t; the state given at run time passes through
			// unchanged to the wrapped callback.
			return t.Waitcall;
		}

		public static WaitCallback WrapWaitCall(IContextProvider host, WaitCallback call)
		{
			return WrapWaitCall(host.InContext, call);
		}

		public static WaitCallback WrapWaitCall(object host,WaitCallback call)
		{
			return WrapWaitCall(HostHelper.InContext(host),call);
		}

        public static WaitCallback Wrap(object host, Delegate call, object[] param)
        {
            return Wrap(HostHelper.InContext(host), call, param);
        }

        public static WaitCallback Wrap(InContextService ctx, Delegate call, object[] param)
        {
            // The delegate and its arguments are first turned into a WaitCallback, then wrapped
            // the same way as a plain callback.
            return WrapCtxCall.WrapWaitCall(ctx, WrapCallback.Wrap(call, param));
        }

        /// <summary>
        /// Same as Wrap, but param is declared with params so arguments can be listed inline.
        /// </summary>
        public static WaitCallback WrapEx(object host,Delegate call, params object[] param)
        {
            return Wrap(HostHelper.InContext(host),call,param);
        }


		public static WaitCallback WrapEx(IContextProvider host, Delegate call, params object[] param)
		{
			return Wrap(host.InContext, call, param);
		}

        #endregion FormatEx方法集合
	}

    public sealed class InContextService : ContextBoundObject
    {
        public InContextService()
        {
        }

        public object DynamicInvoke(System.Delegate call, object[] param)
        {
            return call.DynamicInvoke(param);
        }

        public object DynamicInvoke(System.Delegate call)
        {
            // Passing null supplies no arguments, so the delegate must take none or DynamicInvoke
            // throws.
            return call.DynamicInvoke(null);
        }

        public object DynamicInvokeEx(System.Delegate call, params object[] param)
        {
            return call.DynamicInvoke(param);
        }

        public void Invoke(WaitCallback call)
        {
            // The callback receives null as its state.
            call.Invoke(null);
        }

        public void Invoke(WaitCallback call, object state)
        {
            call.Invoke(state);
        }

        public void Entrance()
        {
        }


        /// <summary>
        /// Runs inside the service's context like the other members and picks the constructor that
        /// matches param.
        /// </summary>
        public object Activate(Type type, params object[] param)
        {
            return Activator.CreateInstance(type, param);
        }

    }

}
