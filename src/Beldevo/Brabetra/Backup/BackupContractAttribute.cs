using System;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 备份文件中出现的类型(IBackupTypes.KnownTypes 收集)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class BackupContractAttribute : Attribute
    {
    }
}
