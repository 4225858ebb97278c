namespace Brabetra.Cache
{
    /// <summary>
    /// 封装一个缓存条目
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class CacheItem<TKey,TValue>
    {
        /// <summary>
        /// 条目对于的键值
        /// </summary>
        public TKey Key { get; set; }

        /// <summary>
        /// 条目对应的缓存数据体
        /// </summary>
        public TValue Value { get; set; }
    }
}
