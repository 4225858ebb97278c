namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源类型(Resources.Type, 与 ResType 的编号相同)
    /// </summary>
    public enum ResourceType
    {
        Pdl = 1,
        Page = 2,
        PagePDF = 3,
        RESTYPE_PDF = 4,
        Dot = 13,
        RESTYPE_PRIFlIGHT = 14,
    }
}
