namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源类型(与 ResType 的编号相同)
    /// </summary>
    public enum ResTypes
    {
        SrcFile = 1,
        PDFFile = 4,
        DotFilePage = 12,
        DotFile = 13
    }
}
