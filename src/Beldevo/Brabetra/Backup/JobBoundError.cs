using System;
using System.Collections.Generic;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 备份的资源绑定了不在备份中的作业
    /// </summary>
    public class JobBoundError : ApplicationException
    {
        public JobBoundError()
            : base("Resources are bound to jobs not in the backup.")
        {
        }

        public IEnumerable<int> JobNeeded { get; set; }
    }
}
