using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Backup.Template
{
    /// <summary>
    /// 传票模板的节点备份(以 hub.Wrap&lt;INodeBackup&gt; 串起): Nodes 选出作业中要备份的节点,
    /// Backup 把节点的附带数据写到模板目录 path, 返回恢复时的 INodeRestore
    /// </summary>
    public interface INodeBackup
    {
        IQueryable<Node> Nodes(DBContext db, int jobID);

        INodeRestore Backup(List<int> nodes, string path);
    }
}
