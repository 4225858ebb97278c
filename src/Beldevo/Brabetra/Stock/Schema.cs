namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源类型的编号
    /// </summary>
    public enum Schema
    {
        /// <summary>处理后的PDF页面</summary>
        PROC_PDF = 2
    }
}
