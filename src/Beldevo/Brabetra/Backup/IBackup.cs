using System.Collections.Generic;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 把表 T 的行写成恢复动作
    /// </summary>
    public interface IBackup<T>
    {
        void Backup(IList<T> list, RestoreActList acts);
    }
}
