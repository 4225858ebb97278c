namespace Beldevo.Brabetra.JTP
{
    /// <summary>
    /// JTP 的类型号, 即 JTPs 表的 JTPType (值同 DBSvc.JTPType 的常量); JTP 工厂(068)按之创建 JTP
    /// </summary>
    public enum JtpType
    {
        IMPOSE = 9,
        PREFLIGHT = 15,
        TRAP = 18,
        PDFTOOLS = 19,
        DOUBLEBURN = 20,
        PDFMODIFY = 22,
        GENINK = 28,
        GENCIP = 29,
        PDFINK = 34,
        PDFEXPORT = 41,
        MergePDF = 42,
        PDF2EPS = 43,
        DOTEXPORT = 44,
        VERIFYGEN = 45,
        DOTVERIFY = 46,
        PDFDECRYPT = 49,
        PDFCOLOR = 54,
        LOW_RESOLUTION_PDF = 64,
        PDFXMLIJP = 164,
        PDFXMLIJP_RDT = 165,
        SAVEINK = 240,
    }

    /// <summary>
    /// JTP 的类型号, 以其功能的名称(028 的结果写入按之选择), 值为 JTPs 表的 JTPType。
    /// 功能名称与类型号的对照不在代码中: 双联输出、合并同Sig小版、色版输出、输出报表取 DBSvc.JTPType
    /// 中同名功能的类型号, 预飞取 BeldevoPreflight(051 的预飞, 读 BeldevoPreflightParams); 写 PDF
    /// 结果的一组(ResultPDFExt 的 WritePDF)依次取本服务器逐个 PDF 出一个 PDF
    /// 的 JTP: PDFDecrypt、PDFColor、PDFInk、PDFModify、DropResolution、PDFTools, 及 Normalizer;
    /// 余下的取 250 以上, 本服务器没有这些类型号的 JTP
    /// </summary>
    public enum JTPType : byte
    {
        预飞 = 15,
        双联输出 = 20,
        合并同Sig小版 = 42,
        色版输出 = 44,
        输出报表 = 240,
        PDF分离 = 49,
        PDF合并 = 54,
        PS转换为PDF = 34,
        页面拆分 = 22,
        TIFF转换 = 64,
        YC_分版转换 = 19,
        PDF规范化 = 100,
        YC_分版点阵化 = 250,
        YC_分版合并 = 251,
        /// <summary>数码样张(同 DBSvc.JTPType.Proof)</summary>
        LAYOUT_PROOF_FORM = 164,
        /// <summary>第二版数码样张(同 DBSvc.JTPType.Proof2)</summary>
        NEW_PROOF_FORM = 165,
    }
}
