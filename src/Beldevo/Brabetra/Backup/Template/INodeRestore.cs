using System.Collections.Generic;

namespace Beldevo.Brabetra.Backup.Template
{
    /// <summary>
    /// 传票模板中节点附带数据的恢复: nodeMap 为模板中的节点行号 → 新节点行号, path 为模板目录
    /// </summary>
    public interface INodeRestore
    {
        void Restore(Dictionary<int, int> nodeMap, string path);
    }
}
