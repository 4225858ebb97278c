using System;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// IBackupHandler 链上的一环: 默认交给 Next(链尾为 null)
    /// </summary>
    public class BackupHandler : IBackupHandler
    {
        public IBackupHandler Next { get; set; }

        public virtual void Init(IKeyedFactory<Type, object> ctx)
        {
            if (Next != null)
            {
                Next.Init(ctx);
            }
        }

        public virtual void Backup(IKeyedFactory<Type, object> ctx)
        {
            if (Next != null)
            {
                Next.Backup(ctx);
            }
        }
    }
}
