using System;

namespace Beldevo.Brabetra.Backup.Template
{
    /// <summary>
    /// 作业传票模板的备份/恢复，按 RestoreEnum 注册在 IKeyedPackager&lt;RestoreEnum, ITicketBackup&gt; 中
    /// </summary>
    public interface ITicketBackup
    {
        void Backup(int jobID, string path, string Creator, string CreateTime);

        void Restore(int jobID, string path, int xOffset, int yOffset, params object[] obj);
    }
}
