namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源类型(Resources.Type, 与 ResType 的编号相同)
    /// </summary>
    public enum ResourceType
    {
        Pdl = 1,
        Page = 2,
        PageFile = 2,
        PagePDF = 3,
        RESTYPE_PDF = 4,
        PDFFile = 4,
        Surface = 8,
        Dot = 13,
        RESTYPE_PRIFlIGHT = 14,
    }

    public static class ResourceTypeExtension
    {
        /// <summary>类型号(Resources.Type)</summary>
        public static int ToInt(this ResourceType type)
        {
            return (int)type;
        }
    }
}
