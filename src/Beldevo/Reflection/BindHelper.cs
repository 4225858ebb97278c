/*
 * Resolves the MethodInfo carried by a remoting method message to the method that actually runs on
 * a given target type. BindMethod chooses a strategy from the reflected side. Matching types
 * return the method unchanged, and interface methods go through the interface map. Overridable
 * virtual methods are matched by name and base definition, and anything else is returned as is.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;

namespace Beldevo.Reflection
{
    public sealed class BindHelper
    {
        public static MethodInfo BindMethod(IMethodMessage msg, Type targetType)
        {
            MethodInfo mi = (MethodInfo)msg.MethodBase;
            Type callbackType = mi.ReflectedType;

            if (callbackType == targetType)
            {
                return mi;
            }
            if (callbackType.IsInterface)
            {
                return BindInterfaceMethod(mi, targetType);
            }

            if (mi.IsVirtual && !mi.IsFinal)
            {
                return BindOverrideMethod(mi, targetType);
            }

            return mi;
        }

        public static MethodInfo BindInterfaceMethod(MethodInfo method, Type targetType)
        {
            InterfaceMapping map = targetType.GetInterfaceMap(method.ReflectedType);

            // IndexOf returns -1 when the method is not in the map, which makes the next line
            // throw IndexOutOfRangeException.
            int i = Array.IndexOf(map.InterfaceMethods, method);

            return map.TargetMethods[i];
        }

        public static MethodInfo BindOverrideMethod(MethodInfo method, Type targetType)
        {
            // Lookup visibility follows the source method, so a protected virtual is searched
            // among non-public members.
            BindingFlags flags = BindingFlags.Instance;
            if (method.IsPublic)
            {
                flags |= BindingFlags.Public;
            }
            else
            {
                flags |= BindingFlags.NonPublic;
            }

            MemberInfo[] members = targetType.GetMember(method.Name, MemberTypes.Method, flags);

            // A member matched always A method in expect. Returning this frozen because performance.
            if (members.Length == 1)
            {
                return (MethodInfo)members[0];
            }

            // With overloads such as Run(int) and Run(string) both matching by name, only the
            // candidate whose base definition equals the source method's belongs to the same
            // virtual slot.
            MethodInfo baseDef = method.GetBaseDefinition();

            foreach (MemberInfo member in members)
            {
                MethodInfo mi = (MethodInfo)member;
                if (mi.IsVirtual && mi.GetBaseDefinition() == baseDef)
                {
                    return mi;
                }
            }

            // Reached only when no candidate shares the source method's base definition.
            throw new ApplicationException("It's impossible !");
        }
    }
}
