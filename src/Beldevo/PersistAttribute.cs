/*
 * Marker attributes read through reflection: BornSaveAttribute marks classes or constructors and
 * has helpers that test for it, and PersistIrrelevant marks methods.
 */
using System;
using System.Reflection;

using Beldevo.Reflection;

namespace Beldevo
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor, Inherited = true)]    
    public class BornSaveAttribute: Attribute
    {
        public static bool
        IsDefined(Type type)
        {
            // For types the lookup includes attributes inherited from base classes; for other
            // members it does not.
            return Attribute.IsDefined(type, typeof(BornSaveAttribute), true);
        }

        public static bool
        IsDefined(MemberInfo info)
        {
            return Attribute.IsDefined(info, typeof(BornSaveAttribute), false);
        }

        /// <summary>
        /// A constructor counts if it carries the attribute itself; otherwise its reflected type is
        /// checked, inheritance included. Any other member must be a Type, or the cast throws.
        /// </summary>
        public static bool
        Evaluate(MemberInfo info)
        {
            if (info is ConstructorInfo) {
                if (IsDefined(info))
                    return true;
                info = info.ReflectedType;
            }

            return IsDefined((Type)info);
        }
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public class PersistIrrelevant: Attribute
    {
        public static bool
        IsDefined(MethodBase method)
        {
            return method.IsDefined(typeof(PersistIrrelevant), false);
        }
    }
}
