using System;

namespace Beldevo.Brabetra.Stock.ResRef
{
    /// <summary>
    /// 节点的一项输入: 资源及节点处理过的版本
    /// </summary>
    public class ResRefStamp
    {
        public int ResID { get; set; }

        public DateTime? Stamp { get; set; }
    }
}
