namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 页面的彩色模式(PagePDFInfo.ColorMode)
    /// </summary>
    public static class ColorMode
    {
        public const int GRAY = 0;
        public const int CMYK = 1;
        public const int DeviceRGB = 2;
    }
}
