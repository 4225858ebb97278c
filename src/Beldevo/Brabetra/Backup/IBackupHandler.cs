using System;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 备份的一环(以 hub.Wrap&lt;IBackupHandler&gt; 串起): Init 在 ctx 中登记 IBackup&lt;T&gt; 等服务, Backup 把本环的数据写入 RestoreActList
    /// </summary>
    public interface IBackupHandler
    {
        void Init(IKeyedFactory<Type, object> ctx);

        void Backup(IKeyedFactory<Type, object> ctx);
    }
}
