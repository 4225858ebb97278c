using System;

namespace Beldevo.Brabetra.Ext {
    /// <summary>
    /// DateTime扩展
    /// </summary>
    public static class DateTimeExtenions {

        /// <summary>
        /// 系统默认定义DateTime可空值
        /// </summary>
        public readonly static DateTime Nullable;

        /// <summary>
        /// 指定的DateTime是否为可空值
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static Boolean TryIsNullable(this DateTime dt) {
            // Nullable is never assigned, so it holds default(DateTime), which is
            // DateTime.MinValue. The == comparison checks ticks only and ignores Kind.
            return Nullable == dt;
        }
    }
}
