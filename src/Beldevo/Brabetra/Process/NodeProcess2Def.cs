using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Stock.ResRef;

namespace Beldevo.Brabetra.Process
{
    public class NodeProcess2Def : INodeProcess2, INodeService
    {
        public IEnumerable<ResRefStamp> ResInRef(IEnumerable<int> resID)
        {
            var ids = new HashSet<int>(resID);
            return DBRow.NodeResIns.Where(o => ids.Contains(o.ResID))
                .Select(o => new ResRefStamp { ResID = o.ResID, Stamp = o.ResStamp }).ToList();
        }

        public void MarkLatest(IEnumerable<IResource> res)
        {
            var node = DBRow.BoxWrap();
            foreach (var r in res)
            {
                node.MarkResIn(r.ID, r.Stamp());
            }
        }

        public Node DBRow { get; set; }
    }
}
