namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源的分类
    /// </summary>
    public static class XPart
    {
        /// <summary>资源类型号(同 ResType)</summary>
        public enum CatalogType
        {
            Surface = 8
        }
    }
}
