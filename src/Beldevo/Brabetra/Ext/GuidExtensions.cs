using System;
using System.Linq.Expressions;

namespace Beldevo.Brabetra.Ext {
    /// <summary>
    /// Guid扩展
    /// </summary>
    public static class GuidExtensions {

        /// <summary>
        /// 系统默认定义Guid可空值
        /// </summary>
        public readonly static Guid Nullable = Guid.Empty;

        /// <summary>
        /// 指定的Guid是否为可空值
        /// </summary>
        /// <param name="g"></param>
        /// <returns></returns>
        public static Boolean TryIsNullable(this Guid g) {
            // This is true only for Guid.Empty. Nullable is readonly, so ordinary code cannot
            // change the sentinel.
            return GuidExtensions.Nullable == g;
        }
    }
}
