using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Stock.ResRef;

namespace Beldevo.Brabetra.Process
{
    public class NodeProcess2Def : INodeProcess2, INodeService
    {
        public IEnumerable<ResRefStamp> ResInStamp()
        {
            return DBRow.NodeResIns.Select(o => new ResRefStamp { ResID = o.ResID, Stamp = o.ResStamp }).ToList();
        }

        public void Mark(int resID, DateTime? stamp)
        {
            if (stamp.HasValue)
                DBRow.BoxWrap().MarkResIn(resID, stamp.Value);
        }

        public IEnumerable<ResRefStamp> ResInRef(IEnumerable<int> resID)
        {
            var ids = new HashSet<int>(resID);
            return ResInStamp().Where(o => ids.Contains(o.ResID)).ToList();
        }

        public IEnumerable<ResRefBox> ResRef()
        {
            return DBRow.NodeResIns.OrderBy(o => o.Inx).Select(o => new ResRefBox { DBRow = o }).ToList();
        }

        public Node DBRow { get; set; }
    }
}
