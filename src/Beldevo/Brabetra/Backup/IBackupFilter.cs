using System.Collections.Generic;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 备份前筛选表 T 的行
    /// </summary>
    public interface IBackupFilter<T>
    {
        IEnumerable<T> Filter(IEnumerable<T> list);
    }
}
