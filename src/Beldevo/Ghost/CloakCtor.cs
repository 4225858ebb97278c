/*
 * Declares three small contracts: a ghost callback that receives its proxy initializer, a slot map
 * with add, get, set, try-find and bulk data access, and the method-proxy signatures for async,
 * wait, dynamic and event callbacks, whose static bodies are in MethodProxyImp.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;

#endregion

namespace Beldevo.Ghost
{
    public interface IGhostInit
    {
        void Initialized(IProxyInit skin);
    }

    // 简单的数组对象
    public interface IMapLike
    {
        void AddSlot(object key, object val);
        object GetSlot(object key);

        void SetSlot(object key, object val);
        bool FindSlot(object key, out object val);

        ICollection Data();
    }

    public interface IMethodProxy
    {
        // 分别对应生成的代理方法模板中的实现
        void AsyncProxy(AsyncCallback call, IAsyncResult ar);
        void WaitProxy(System.Threading.WaitCallback call, object state);

        object DynamicProxy(Delegate call, params object[] args);

        void EventProxy(EventHandler call, object source, EventArgs arg);
        
        void EventProxy<TEventArg>(EventHandler<TEventArg> call,
            object src, TEventArg arg) where TEventArg : EventArgs;
    }
}
