using System.Collections.Generic;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 要备份的作业
    /// </summary>
    public class BackupJobs
    {
        public HashSet<int> JobID { get; set; }
    }
}
