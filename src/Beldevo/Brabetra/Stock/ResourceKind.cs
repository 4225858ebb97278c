namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源写入 JDF 的处理器(IKeyedPackager&lt;int, IResourceJDFHandler&gt;)按资源类型号登记, 这里是其键
    /// </summary>
    public static class ResourceKind
    {
        /// <summary>单页的印刷文件(页面)</summary>
        public const int PrintFile = 2;
        /// <summary>PDF 的页面: 拼版的输入(BreakFilePDF 把提交的 PDF 文件拆成页面), 同 PrintFile</summary>
        public const int PDF = 2;
        /// <summary>Inx 文件</summary>
        public const int INX = 7;
        /// <summary>Inx 文件, 同 INX</summary>
        public const int InxFile = 7;
        /// <summary>拼版的印张, 以其标记输出</summary>
        public const int MarkFile = 8;
        /// <summary>定制标记(客户端加入的标记 PDF)</summary>
        public const int InsPlugScene = 161;
    }
}
