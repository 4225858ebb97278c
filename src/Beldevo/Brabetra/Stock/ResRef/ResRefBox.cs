using System;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Stock.ResRef
{
    /// <summary>
    /// 节点的一项输入(NodeResIn 行): 其次序, 资源, 及节点处理过的版本
    /// </summary>
    public class ResRefBox
    {
        public NodeResIn DBRow { get; set; }

        public int Index
        {
            get { return DBRow.Inx; }
        }

        public DateTime? Stamp
        {
            get { return DBRow.ResStamp; }
            set { DBRow.ResStamp = value; }
        }

        public IResource WrapRes()
        {
            return DBRow.Resource.WrapRes();
        }
    }
}
