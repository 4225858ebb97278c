namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 拼版版面上的标记页面的资源类型. 代码未示其值: 工艺标记(已分色)取拼版 JDF 生成的
    /// 工艺标记页的类型(ResType.JDFCorpID, 162), 其它(客户端加入的定制标记)取 ResTypeCode.CustomMarkPDF(161)
    /// </summary>
    public static class RESPDFType
    {
        /// <summary>工艺标记页(已分色)</summary>
        public const byte PreSeparation = ResType.JDFCorpID;

        /// <summary>定制标记页</summary>
        public const byte Other = 161;
    }
}
