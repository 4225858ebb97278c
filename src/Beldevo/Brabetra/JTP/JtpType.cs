namespace Beldevo.Brabetra.JTP
{
    /// <summary>
    /// JTP 的类型号, 即 JTPs 表的 JTPType (值同 DBSvc.JTPType 的常量); JTP 工厂(068)按之创建 JTP
    /// </summary>
    public enum JtpType
    {
        IMPOSE = 9,
        PREFLIGHT = 16,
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
    /// JTP 的类型号, 以其功能的名称(028 的结果写入按之选择); 值同 DBSvc.JTPType 的常量。
    /// 没有常量的功能(YC_* 等)取 250 以上, 本服务器没有这些类型号的 JTP
    /// </summary>
    public enum JTPType : byte
    {
        预飞 = 16,
        双联输出 = 20,
        合并同Sig小版 = 42,
        色版输出 = 44,
        TIFF转换 = 47,
        PDF分离 = 49,
        PDF规范化 = 100,
        输出报表 = 240,
        PDF合并 = 250,
        PS转换为PDF = 251,
        页面拆分 = 252,
        YC_分版转换 = 253,
        YC_分版点阵化 = 254,
        YC_分版合并 = 255,
    }
}
