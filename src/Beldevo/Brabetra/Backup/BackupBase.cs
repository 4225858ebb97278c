using System.Collections.Generic;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// IBackup&lt;T&gt; 链上的一环: 默认交给 Next
    /// </summary>
    public class BackupBase<T> : IBackup<T>
    {
        public IBackup<T> Next { get; set; }

        public virtual void Backup(IList<T> list, RestoreActList acts)
        {
            if (Next != null)
            {
                Next.Backup(list, acts);
            }
        }
    }
}
