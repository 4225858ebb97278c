using System.Collections.Generic;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 恢复请求给出的节点 JTP 映射: 备份中节点的 JTP ID → 恢复后节点所用的 JTP ID
    /// </summary>
    public class NodeJTPMap
    {
        public Dictionary<int, int> Map { get; set; }
    }
}
