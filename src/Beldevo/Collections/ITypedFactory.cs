/*
 * Declares the type-keyed counterpart of the keyed factory: each creator is registered under its
 * result type T and receives an ITypedPackager. The packager adds ordered wrappers that get the
 * packager and the inner creator, and ITypedFind resolves a creator from a given packager.
 */
#region Using directives

using System;
using System.Collections.Generic;

#endregion

namespace Beldevo.Collections
{
    public interface ITypedFactory
    {
        IEnumerable<Type> Keys { get; }

        Func<ITypedPackager, T> Find<T>();

        void Remove<T>();
        void Add<T>(Func<ITypedPackager, T> func);

        // 无条件设置或更改关联
        void Set<T>(Func<ITypedPackager, T> func);
    }

    public interface ITypedFind
    {
        Func<ITypedPackager, T>  Find<T>(ITypedPackager factory);
    }

    public interface ITypedPackager : ITypedFactory
    {
        void Wrap<T>(int order, Func<ITypedPackager, Func<ITypedPackager, T>, T> func);

        void RemoveWrap<T>(Func<ITypedPackager, Func<ITypedPackager, T>, T> func);
        void RemoveAfter<T>(Func<ITypedPackager, Func<ITypedPackager, T>, T> func);
        void RemoveAll<T>();
    }
}
