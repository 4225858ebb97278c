using System;
using System.Collections.Generic;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 备份文件(DataContractSerializer)的已知类型: 标有 [BackupContract] 的类
    /// </summary>
    public interface IBackupTypes
    {
        IEnumerable<Type> KnownTypes();
    }
}
