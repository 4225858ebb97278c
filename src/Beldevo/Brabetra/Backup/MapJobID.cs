using System.Collections.Generic;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 恢复请求给出的作业映射: 备份中的作业ID → 恢复到的作业ID
    /// </summary>
    public class MapJobID
    {
        public Dictionary<int, int> Map { get; set; }
    }
}
