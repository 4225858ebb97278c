/*
 * Typed lookup and lazy creation of objects held by an IComHost, keyed by a name or by the type's
 * full name.
 */
using System;
using Beldevo.Interop;
using Beldevo.Collections;

namespace Beldevo.Interop
{
    public static class ComHostExtension
    {
        public static T Find<T>(this IComHost obj, string name) { return (T)obj.Find(name); }
        public static T Find<T>(this IComHost obj) { return obj.Find<T>(typeof(T).FullName); }
        public static T FindOrCreate<T>(this IComHost obj, string name, Func<IComHost, T> create)
        {
            T val = obj.Find<T>(name);
            if (val == null) val = create(obj);
            // Adopt runs for any non-null result, including one that Find already returned; a null
            // from create is neither stored nor rejected.
            if (val != null) obj.Adopt(name, val);
            return val;
        }
        public static T FindOrCreate<T>(this IComHost obj, Func<IComHost, T> create)
        {
            return obj.FindOrCreate(typeof(T).FullName, create);
        }
    }
}
