using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    public class NodeResListDef : INodeResList, INodeService
    {
        public IEnumerable<IResource> Output
        {
            get { return DBRow.Resources.OrderBy(o => o.Inx).Select(o => o.WrapRes()); }
        }

        public void Merge(IEnumerable<IResource> res)
        {
            DBRow.BoxWrap().UpdateOutput(res.ToArray());
        }

        public Node DBRow { get; set; }
    }
}
