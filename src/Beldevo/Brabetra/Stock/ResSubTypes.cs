namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源来源的细分类型
    /// </summary>
    public static class ResSubTypes
    {
        /// <summary>
        /// 产生网点文件的节点类型
        /// </summary>
        public enum ResType
        {
            /// <summary>普通加网(节点类型 162), 输出 _ticket.txt 与 _RipMark.pdf</summary>
            NORMAL_PLATE = 162
        }
    }
}
