namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源库(Store)的基本定义
    /// </summary>
    public static class StoreBase
    {
        /// <summary>
        /// 存入资源库的状态: 新存入的一行以 Finished 为其存入次数(StoredCount);
        /// 代码未示其值, Finished 取 1(存入一次)
        /// </summary>
        public enum JTState : short
        {
            Finished = 1
        }
    }
}
