using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 整体处理的节点(如拼版): 流入的资源并入输入后, 以节点的全部输入提交
    /// </summary>
    public class NodeProcessWhole : NodeProcessDef
    {
        public override int FlowIn(IEnumerable<IResource> res, int prior)
        {
            var whole = Input.ToList();
            var list = res.ToList();
            whole.AddRange(list.Where(o => !whole.Any(e => e.ID == o.ID)));
            Merge(list);
            if (Hold)
            {
                return -1;
            }
            return Commit(whole, prior);
        }
    }
}
