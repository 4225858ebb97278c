namespace Beldevo.Brabetra.Stock
{
    public static class PageInfoExtension
    {
        /// <summary>
        /// 页面 pageNo 的信息(彩色模式未知, 记为 0)
        /// </summary>
        public static PagePDFInfo ConvertInfo(this PageInfoClass pageInfo, int pageNo)
        {
            return PageFileExtension.ConvertInfo(pageInfo, pageNo, 0);
        }

        /// <summary>
        /// 页面 pageNo 的信息, 彩色模式 colorMode
        /// </summary>
        public static PagePDFInfo ConvertInfo(this PageInfoClass pageInfo, int pageNo, int colorMode)
        {
            return PageFileExtension.ConvertInfo(pageInfo, pageNo, colorMode);
        }
    }
}
