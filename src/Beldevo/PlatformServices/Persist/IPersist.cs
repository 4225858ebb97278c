/*
 * Describes the handle of a persisted object: its owning host, a settable ID, a loaded flag,
 * on-demand Load, a lock and unlock pair for content, and saving to a stream. IPersist2 adds a
 * remaining-cycle count, a sleeping flag and Dissociate, which returns a bool.
 */
#region Using directives

using System.IO;
using System.Runtime.Serialization;

#endregion

namespace Beldevo.PlatformServices.Persist
{
    public interface IPersist
    {
        // 所有者
        IPersistable    Host       { get; }

        // 持久化ID
        object          PersistID { get; set; }

        // 是否已经被加载好了
        bool            IsLoad { get; }

        // 加载
        void            Load();

        // 禁止对持久化对象Save
        void            LockContent();
        void            UnlockContent();

        // 保存对象
        void            Save(Stream s, IFormatter f);
    }

    // 将对象手动分离，使其从对象池中消失.
    public interface IPersist2 : IPersist
    {
        // 剩余的休眠状态
        int             RemainingCycles { get; }
        // 该特性主要用于描述内容是否已经被检查过
        bool            Sleeping { get; }

        // 将对象从对象池中遣散
        bool            Dissociate();   // 执行遣散过程中不允许更新
    }
}
