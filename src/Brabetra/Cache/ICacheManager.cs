namespace Brabetra.Cache
{
    /// <summary>
    /// Registry of cache instances looked up by name. Fetch returns the instance as T, which must
    /// implement ICache, while Add accepts any object.
    /// </summary>
    public interface ICacheManager
    {
        /// <summary>
        /// 获取指定名称，指定类型的缓存实例对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cacheName">缓存名称</param>
        /// <returns></returns>
        T Fetch<T>(string cacheName) where T : ICache;

        /// <summary>
        /// 创建一个新的整型主码缓存
        /// </summary>
        /// <param name="cacheName"></param>
        /// <returns></returns>
        IIntKeyCache<TValue> CreateIntKeyCache<TValue>(string cacheName);

        /// <summary>
        /// 添加一个新的缓存实例
        /// </summary>
        /// <param name="cacheName"></param>
        /// <param name="cache"></param>
        void Add(string cacheName, object cache);

        /// <summary>
        /// 删除指定名称的缓存实例
        /// </summary>
        /// <param name="cacheName"></param>
        void Remove(string cacheName);

        /// <summary>
        /// 判断是否存在指定名称的缓存实例
        /// </summary>
        /// <param name="cacheName">缓存名称</param>
        /// <returns></returns>
        bool Constains(string cacheName);
    }
}
