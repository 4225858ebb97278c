namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源库中的资源类型(与 ResType 的编号相同)
    /// </summary>
    public enum StockType
    {
        PDL = 1,
        PageFile = 2,
        PDFPage = 3,
        PDF = 4,
        Surface = 8,
        CPF = 11,
        PreflightReport = 14,
        SurfacePDF = 15
    }
}
