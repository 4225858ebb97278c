/*
 * Each Wrap overload returns a new delegate with the same signature as call. When invoked, it
 * hands call and its arguments to the matching IMethodProxy method instead of calling it directly,
 * so This decides how the call runs. The wrapper is a distinct delegate and does not compare equal
 * to call.
 */
using System;
using System.Threading;

namespace Beldevo.Ghost
{
    public static class DelegateHelper
    {
        public static AsyncCallback Wrap(AsyncCallback call, IMethodProxy This)
        {
            return delegate(IAsyncResult ar)
            {
                This.AsyncProxy(call, ar);
            };
        }

        public static WaitCallback Wrap(WaitCallback call, IMethodProxy This)
        {
            return delegate(object state)
            {
                This.WaitProxy(call, state);
            };
        }

        public static EventHandler Wrap(EventHandler call, IMethodProxy This)
        {
            return delegate(object source, EventArgs arg)
            {
                This.EventProxy(call, source, arg);
            };
        }

        public static EventHandler<T> Wrap<T>(EventHandler<T> call, IMethodProxy This)
            where T : EventArgs
        {
            return delegate(object source, T arg)
            {
                This.EventProxy(call, source, arg);
            };
        }
    }
}
