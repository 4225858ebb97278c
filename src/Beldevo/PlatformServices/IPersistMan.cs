/*
 * Declares persistence management: assigning or generating IDs, finding objects by ID, saving,
 * loading through a proxy, reporting loaded objects, and unloading an object's stream along with
 * its formatter.
 */
#region Using directives

using System.IO;
using System.Runtime.Serialization;
using Beldevo.PlatformServices.Persist;

#endregion

namespace Beldevo.PlatformServices
{
    public interface IPersistMan
    {
        // 独占模式,必须处于某种操作的时候才可调用
        void Assign(object id, IPersist obj);
        void GenerateID(IPersist obj);

        IPersist FindObject(object id);

        void Save(IPersist obj);
        object LoadObject(object id, IPersistProxy proxy);

        void Loaded(IPersist obj);

        Stream Unload(object id, out IFormatter f);
    }
}
