using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

using Beldevo.Contexting.Persist;
using Beldevo.Ghost.Persist;
using Beldevo.PlatformServices.Persist;

namespace Beldevo.Contexting
{
    /// <summary>
    ///     Base of a persisted context host: an object bound to its own service context,
    ///     whose services (e.g. <c>[Persist]</c>) are installed when it is made. It saves
    ///     and loads its serializable fields; elsewhere it stands as a reference to its
    ///     persisted self.
    /// </summary>
    [Serializable]
    [ServiceContext]
    public abstract class PersistHost : ContextBoundObject, IPersistHost
    {
        [NonSerialized]
        private ServicePool _services;
        [NonSerialized]
        private IPersist _persist;

        public ServicePool Services
        {
            get { return _services; }
        }

        public IPersist Persist
        {
            get { return _persist; }
            set { _persist = value; }
        }

        /// <summary>保存本对象的当前状态</summary>
        protected void Update()
        {
            var persist = Persist as PersistService;
            if (persist != null)
                persist.Update();
        }

        public void Initial(ServicePool pool)
        {
            _services = pool;
        }

        void IContextHost.Activated()
        {
            Activated();
        }

        protected virtual void Activated()
        {
        }

        private MemberInfo[] Members()
        {
            return FormatterServices.GetSerializableMembers(GetType());
        }

        public void Save(Stream s, IFormatter f)
        {
            f.Serialize(s, FormatterServices.GetObjectData(this, Members()));
        }

        public void Load(Stream s, IFormatter f)
        {
            FormatterServices.PopulateObjectMembers(this, Members(), (object[])f.Deserialize(s));
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            new PersistSkin(Persist.PersistID, GetType()).GetObjectData(info, context);
        }
    }
}
