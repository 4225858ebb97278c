/*
 * Builds a map from keys to instances for an assembly: each type that carries the given attribute
 * is instantiated once and stored under every key its attributes declare.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Beldevo.Reflection
{
    public static class LoadHelper
    {
        /// <summary>
        /// Generic forwarders that take the assembly before the attribute type.
        /// </summary>
        public static Dictionary<K, V> LoadMap<K, V>(Assembly asm, Type attrType, Dictionary<K, V> map)
        {
            return LoadHelper<K, V>.LoadMap(attrType, asm, map);
        }
        public static Dictionary<K, V> LoadMap<K, V>(string assemblyName, Type attrType, Dictionary<K, V> map)
        {
            return LoadHelper<K, V>.LoadMap(attrType, assemblyName, map);
        }
    }
    public static class LoadHelper<K,V>
    {
        
        public static Dictionary<K, V> LoadMap(Type attrType, string assemblyName)
        {
            // Assembly.Load resolves the name; a name that cannot be loaded throws before any
            // scanning starts.
            return LoadMap(attrType, Assembly.Load(assemblyName));
        }
        public static Dictionary<K, V> LoadMap(Type attrType, string assemblyName, Dictionary<K, V> map)
        {
            return LoadMap(attrType, Assembly.Load(assemblyName), map);
        }
        public static Dictionary<K, V> LoadMap(Type attrType, Assembly asm)
        {
            return LoadMap(attrType, asm, new Dictionary<K, V>());
        }
        public static Dictionary<K, V> LoadMap(Type attrType, Assembly asm, Dictionary<K, V> map)
        {
            foreach (var i in asm.GetTypes())
            {
                // inherit is false, so only attributes declared directly on the type count.
                var attrs = i.GetCustomAttributes(attrType, false);
                if (attrs.Length > 0)
                {
                    // The type needs a public parameterless constructor and must be assignable to
                    // V. Otherwise CreateInstance or the cast throws, and the passed map keeps the
                    // entries added so far.
                    var v = (V)Activator.CreateInstance(i);
                    // Each attribute must implement IKeyAttribute<K>. A type with two attributes
                    // keyed 1 and 2 is stored once under both keys, and a key found again on a
                    // later type overwrites the earlier instance.
                    foreach (IKeyAttribute<K> j in attrs)
                        map[j.Key] = v;
                }
            }
            return map;
        }
    }
}
