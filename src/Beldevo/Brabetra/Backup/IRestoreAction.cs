using System;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 备份文件中的一个恢复动作: 所依赖的行(ctx 中的 MapRowID&lt;T&gt;)都已恢复时执行并返回 true, 否则返回 false 等下一轮
    /// </summary>
    public interface IRestoreAction
    {
        bool Restore(IKeyedFactory<Type, object> ctx);
    }
}
