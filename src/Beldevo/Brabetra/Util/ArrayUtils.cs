using System;

namespace Beldevo.Brabetra.Util
{
    /// <summary>
    /// 数组工具
    /// </summary>
    public static class ArrayUtils
    {
        /// <summary>
        /// 字符串数组中是否有给定的字符串
        /// </summary>
        public static bool ContainsString(string[] array, string value)
        {
            return array != null && Array.IndexOf(array, value) >= 0;
        }
    }
}
