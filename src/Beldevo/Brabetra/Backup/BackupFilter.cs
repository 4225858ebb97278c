using System.Collections.Generic;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// IBackupFilter&lt;T&gt; 链上的一环: 默认交给 Next, 链尾不筛选
    /// </summary>
    public class BackupFilter<T> : IBackupFilter<T>
    {
        public IBackupFilter<T> Next { get; set; }

        public virtual IEnumerable<T> Filter(IEnumerable<T> list)
        {
            return Next == null ? list : Next.Filter(list);
        }
    }
}
