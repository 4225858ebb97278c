// Stand-in for InProcHostClass, the in-process COM host coclass of the native Beldevo.Interop COM host
// (IComHost): creates the COM-visible class of this assembly that has the requested CLSID or ProgID.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Beldevo.Interop
{
    public class InProcHostClass : IComHost
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        private readonly Dictionary<string, object> _adopted = new Dictionary<string, object>();

        public object Find(string name)
        {
            object obj;
            return _adopted.TryGetValue(name, out obj) ? obj : null;
        }

        public void Adopt(string name, object newVal)
        {
            _adopted[name] = newVal;
        }

        public uint Exist(string name)
        {
            return _adopted.ContainsKey(name) ? 1u : 0u;
        }

        public object CreateCOM(Guid clsID, uint context)
        {
            Type type = ComClasses().FirstOrDefault(t => t.GUID == clsID);
            if (type == null)
                throw new COMException("Class not registered: " + clsID.ToString("B"), REGDB_E_CLASSNOTREG);
            return Activator.CreateInstance(type);
        }

        public object AdoptCOM(string name, Guid clsID, uint context)
        {
            object obj = CreateCOM(clsID, context);
            Adopt(name, obj);
            return obj;
        }

        public object CreateProg(string progID, uint context)
        {
            Type type = ComClasses().FirstOrDefault(t => string.Equals(ProgId(t), progID, StringComparison.OrdinalIgnoreCase));
            if (type == null)
                throw new COMException("Invalid class string: " + progID, unchecked((int)0x800401F3));
            return Activator.CreateInstance(type);
        }

        public object AdoptProg(string name, string progID, uint context)
        {
            object obj = CreateProg(progID, context);
            Adopt(name, obj);
            return obj;
        }

        public void Shutdown()
        {
            _adopted.Clear();
        }

        public void Probe()
        {
        }

        private static string ProgId(Type type)
        {
            ProgIdAttribute attr = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
            return attr != null ? attr.Value : type.FullName;
        }

        private static bool IsComVisible(Type type)
        {
            ComVisibleAttribute attr = (ComVisibleAttribute)Attribute.GetCustomAttribute(type, typeof(ComVisibleAttribute));
            return attr == null || attr.Value;
        }

        // COM-creatable classes of this assembly: concrete, public, COM-visible, with their own [Guid]
        private static IEnumerable<Type> ComClasses()
        {
            Type[] types;
            try
            {
                types = Assembly.GetExecutingAssembly().GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            return types.Where(t => t != null && t.IsClass && !t.IsAbstract && t.IsPublic
                && t.IsDefined(typeof(GuidAttribute), false) && IsComVisible(t));
        }
    }
}
