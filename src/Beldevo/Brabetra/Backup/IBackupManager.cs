using System;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 作业的备份与恢复: Backup 把 ctx 中 BackupJobs 的作业写成一个文件, Restore 把文件恢复到 ctx 的映射(MapRowID&lt;Job&gt;)
    /// </summary>
    public interface IBackupManager
    {
        void Backup(IKeyedFactory<Type, object> ctx, string pathName);

        void Restore(IKeyedFactory<Type, object> ctx, string pathName);
    }
}
