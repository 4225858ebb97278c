using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

using Beldevo.Contexting.Persist;
using Beldevo.PlatformServices;
using Beldevo.PlatformServices.Persist;

namespace Beldevo.Ghost.Persist
{
    /// <summary>
    ///     How one persisted object is written inside another: its persist ID and the
    ///     type that activates it. Read back, it becomes that object, loaded through
    ///     the persist manager of the stream (or the platform's).
    /// </summary>
    [Serializable]
    public sealed class PersistSkin : ISerializable, IObjectReference, IPersistProxy
    {
        private object _id;
        private Type _activator;

        public PersistSkin(object id, Type activator)
        {
            _id = id;
            _activator = activator;
        }

        private PersistSkin(SerializationInfo info, StreamingContext context)
        {
            _id = info.GetValue("ID", typeof(object));
            _activator = Type.GetType(info.GetString("Activator"), true);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.SetType(typeof(PersistSkin));
            info.AddValue("ID", _id);
            info.AddValue("Activator", _activator.AssemblyQualifiedName);
        }

        public object GetRealObject(StreamingContext context)
        {
            IPersistMan man = context.Context as IPersistMan ?? Platform.Host.Persist;

            return man.LoadObject(_id, this);
        }

        private const BindingFlags Static = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

        object IPersistProxy.Load(Stream s, IFormatter f)
        {
            MethodInfo activate = _activator.GetMethod("Activate", Static, null, new Type[] { typeof(Stream), typeof(IFormatter) }, null);

            if (activate != null)
                return activate.Invoke(null, new object[] { s, f });
            return Activator.CreateInstance(_activator, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, null, null, new object[] { new LoadIndicator(s, f) });
        }

        object IPersistProxy.NoContentLoad()
        {
            MethodInfo activate = _activator.GetMethod("Activate", Static, null, Type.EmptyTypes, null);

            if (activate != null)
                return activate.Invoke(null, null);
            return Activator.CreateInstance(_activator, true);
        }
    }
}
