using System.Collections.Generic;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 备份时收集的恢复动作
    /// </summary>
    public class RestoreActList
    {
        public List<IRestoreAction> Actions { get; set; }
    }
}
