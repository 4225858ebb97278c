using System;

namespace Beldevo.Collections
{
    /// <summary>
    /// 一类(T)原子操作的服务表: 按委托类型注册与查找
    /// </summary>
    public interface IAtomicOP<T> : IKeyedPackager<Type, object>
    {
    }
}
