/*
 * Combines context hosting, a persistable handle and custom serialization into one host contract,
 * with Save and Load working on a stream and an IFormatter; LoadingService calls Load and then
 * checks the host for ILoadFixup.
 */
#region Using directives

using System.Runtime.Serialization;
using Beldevo.Contexting;

#endregion

namespace Beldevo.Contexting.Persist
{
    // 持久化对象的宿主机的公共部分.
    public interface IPersistHost : IContextHost,
        PlatformServices.Persist.IPersistable, ISerializable
    {
        void Save(System.IO.Stream s, IFormatter f);

        // 随着“冬雪计划”的演进，加载的机制逐渐进行了调整.我们主要做了下述改变:
        // 1. Host始终参予对Service的加载过程.Host本身是不作持久化的.
        // 2. Service的加载是可以跨域的.这样做的原因主要是为了考虑接下来要把Platform放
        // 在基础类中，而且调用权限越高的服务放在模型中加载的越早.因此，Host的Service是
        // 和workload直接绑定的，大多数Service都是服务类型在后面重载(之所以保留放在Host
        // 中做构造，主要是为了和其他的Service做映射(参与到Service.Map中去)).
        // 4. 过往的版本中，一旦某个Persist加入，就会立刻做构造(可能会放在线程池中进行).这
        // 给流程带来了变数。现在已经禁止构造发生了.
        void Load(System.IO.Stream s, IFormatter f);
    }
}
