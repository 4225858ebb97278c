/*
 * Implements each method-proxy shape by invoking the delegate directly on the calling thread with
 * the given arguments, so a null delegate throws NullReferenceException.
 */
#region Using directives

using System;

#endregion

namespace Beldevo.Ghost.MiniCloak
{
    // 此类中的方法会被 PathCloak 自动搭载.
    // 方法名和参数必须和对应的接口 IMethodProxy 中声明的一致.
    public static class MethodProxyImp
    {
        public static void AsyncProxy(AsyncCallback call, IAsyncResult ar) {
            call.Invoke(ar);
        }

        public static void WaitProxy(System.Threading.WaitCallback call, object state) {
            call.Invoke(state);
        }

        public static void EventProxy(EventHandler call, object source, EventArgs arg) {
            call.Invoke(source, arg);
        }

        public static void EventProxy<T>(EventHandler<T> call, object source, T arg) where T : EventArgs {
            call.Invoke(source, arg);
        }

        /// <summary>
        /// DynamicInvoke binds the arguments at run time and wraps exceptions thrown by the target
        /// in TargetInvocationException.
        /// </summary>
        public static object DynamicProxy(Delegate call, params object[] param) {
            return call.DynamicInvoke(param);
        }
    }
}
