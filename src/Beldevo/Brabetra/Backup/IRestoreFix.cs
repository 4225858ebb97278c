using System;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 恢复的一环(以 hub.Wrap&lt;IRestoreFix&gt; 串起): Init 在恢复动作之前登记映射等服务, Fixup 在全部动作之后修正恢复的数据
    /// </summary>
    public interface IRestoreFix
    {
        void Init(IKeyedFactory<Type, object> ctx);

        void Fixup(IKeyedFactory<Type, object> ctx);
    }
}
