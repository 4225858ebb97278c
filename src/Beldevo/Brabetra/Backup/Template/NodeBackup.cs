using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Backup.Template
{
    /// <summary>
    /// INodeBackup 链上的一环: 默认交给 Next
    /// </summary>
    public class NodeBackup : INodeBackup
    {
        public INodeBackup Next { get; set; }

        public virtual IQueryable<Node> Nodes(DBContext db, int jobID)
        {
            return Next.Nodes(db, jobID);
        }

        public virtual INodeRestore Backup(List<int> nodes, string path)
        {
            return Next == null ? null : Next.Backup(nodes, path);
        }
    }
}
