using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 整体的输出(如拼版): 一次处理的结果取代节点原有的全部输出, 原有而不在其中的资源删除;
    /// 没有结果(处理失败)时保留原有的输出
    /// </summary>
    public class NodeResListWhole : INodeResList, INodeService
    {
        public IEnumerable<IResource> Output
        {
            get { return DBRow.Resources.OrderBy(o => o.Inx).Select(o => o.WrapRes()); }
        }

        public void Merge(IEnumerable<IResource> res)
        {
            var list = res.ToList();
            if (list.Count == 0)
            {
                return;
            }
            var keep = new HashSet<Resource>(list.Select(o => o.DBRow));
            foreach (var old in DBRow.Resources.Where(o => !keep.Contains(o)).ToList())
            {
                old.DeleteRow();
            }
            DBRow.BoxWrap().UpdateOutput(list.ToArray());
        }

        public Node DBRow { get; set; }
    }
}
