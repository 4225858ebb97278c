#region Using directives

using System;
using System.Collections;
using System.IO;

#endregion

namespace Beldevo.PlatformServices.Persist
{
    // Persistence Object Management Servant (Subsetquent implementation class
    // leave alone consideration extending IPersistStreamProvider interface).
    // Provide Stream Operation.
    public interface IPersistProvider
    {
        // 得到一个定义的 Persist ID, 该设计是将持久化对象的名字服务功能独立
        // 出来, 只是定义持久化对象的 ID 标识. 其次, 该功能实际上只是为了 Application
        // 通过注册配置数据, 并在 Platform 中设定有个 ID 名字空间(不想把这样的功能写命令
        // 在 Platform 中)，具体使用方法是: Platform 访问 Application 返回配置的信息.

        object FixedID(int index);
        object NextID();

        // 删除项操作已经成为栈顶操作的一部分
        Stream ObjectReader(object id);
        Stream ObjectWriter(object id);

        void Delete(ICollection dead);

        // Snapshot 和 Purge 是成对出现的,用于清除置空的Persist.
        object Snapshot();
        /// <summary>
        /// snapshot must come from Snapshot; alive lists the entries to keep.
        /// </summary>
        void Purge(object snapshot, ICollection alive);
    }

    // 这是一个自动操作接口，例如XML的序列化方式下(并非持久化对象服务的输出流)，必须使持
    // 久化对象落盘，因为这之间存在一个延迟，但在正常操作情况下，持久化对象的栈顶就是对象
    // 持久化的操作结果，不必关心 PersistMan 中是否有代理类的操作机制(过往称为间接层).
    // 最近社区中讨论的“头重脚轻的人”的问题就更加凸现了这个想法.
    public interface IPersistProvider2
    {
        void Commit();
        void Revert();
    }
}
