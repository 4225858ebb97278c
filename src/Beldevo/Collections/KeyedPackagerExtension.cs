namespace Beldevo.Collections
{
    public static class KeyedPackagerExtension
    {
        /// <summary>
        /// 以 key 注册单例 val
        /// </summary>
        public static void Register<K, V>(this IKeyedFactory<K, V> obj, K key, V val)
        {
            obj.AddSingleton(key, val);
        }
    }
}
