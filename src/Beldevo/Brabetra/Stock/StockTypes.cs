namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 点文件资源的类型号(同 ResTypes)
    /// </summary>
    public static class StockTypes
    {
        /// <summary>点文件的页面(DotFilePage)</summary>
        public const byte DotPage = 12;

        /// <summary>点文件的一个色版(DotFile)</summary>
        public const byte DotChannelFile = 13;
    }
}
