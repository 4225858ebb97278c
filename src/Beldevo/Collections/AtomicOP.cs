using System;

namespace Beldevo.Collections
{
    public class AtomicOP<T> : KeyedPackager<Type, object>, IAtomicOP<T>
    {
    }
}
