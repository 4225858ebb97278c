using System;
using System.Collections.Generic;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点资源列表的原子操作, 注册在 AtomicDB 与各解析器的 Services 上
    /// </summary>
    public static class BatchNode
    {
        /// <summary>节点的输出资源</summary>
        public delegate IEnumerable<ResBox> OutList(DBContext db, int nodeID);

        /// <summary>节点的输入资源</summary>
        public delegate IEnumerable<ResBox> InList(DBContext db, int nodeID);

        public class ResBox
        {
            public int ParentID { get; set; }

            /// <summary>输入: 节点处理过的版本</summary>
            public DateTime? RefStamp { get; set; }

            public IResource Res { get; set; }
        }
    }
}
