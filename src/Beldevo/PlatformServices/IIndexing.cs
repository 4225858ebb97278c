/*
 * Declares a registry of service objects keyed by Type, with an existence check, lookup, addition
 * and removal, plus a collection of all registered services.
 */
#region Using directives

using System;
using System.Collections;

#endregion

namespace Beldevo.PlatformServices
{
    public interface IIndexing
    {
        // 所有注册的服务
        ICollection Services { get; }

        // 判断指定的服务类型是否已经存在
        bool    IsDefined(Type svcType);

        object  Find(Type svcType);
        void    Add(Type svcType, object svc);

        // 删除指定服务类型，如果删除的不是自己，自己的服务类型不会被删除(一般如此)
        void    Remove(Type svcType);
    }
}
