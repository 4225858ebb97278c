namespace Beldevo.Brabetra
{
    /// <summary>
    /// 流程中的编号: 工艺的类型号(同 JTPType 的常量); 作业内的节点编号从 StartNodeID 起(之前的是隐含节点)
    /// </summary>
    public enum ProcessType
    {
        /// <summary>交叉陷印(JTPType.BeldevoTrap)</summary>
        Madt = 17,
        /// <summary>PDF 转 EPS 输出(JTPType.OutputEPS)</summary>
        OutputEps = 43,
        /// <summary>条码(JTPType.BarCode)</summary>
        Barcode = 71,
        /// <summary>出片: 网点输出(JTPType.Print)</summary>
        DotOutput = 160,
        StartNodeID = 193,
        /// <summary>出片: PDF 输出(JTPType.NewPrint)</summary>
        PdfOutput = 241
    }
}
