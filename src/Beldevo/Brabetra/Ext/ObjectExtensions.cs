using System;

namespace Beldevo.Brabetra.Ext {
    /// <summary>
    /// 对象扩展
    /// </summary>
    public static class ObjectExtensions {

        /// <summary>
        /// 转换为字符串，空对象为空字符串
        /// </summary>
        public static String TryToString(this Object obj) {
            return obj == null ? String.Empty : obj.ToString();
        }

        /// <summary>
        /// 转换为整数，不能转换时为可空值
        /// </summary>
        public static Int32 TryToInt(this Object obj) {
            Int32 i;
            return Int32.TryParse(obj.TryToString(), out i) ? i : Int32Extensions.Nullable;
        }

        /// <summary>
        /// 转换为布尔值，不能转换时为可空值
        /// </summary>
        public static Boolean TryToBool(this Object obj) {
            Boolean b;
            return Boolean.TryParse(obj.TryToString(), out b) ? b : BooleanExtensions.Nullable;
        }

        /// <summary>
        /// 转换为DateTime，不能转换时为可空值
        /// </summary>
        public static DateTime TryToDateTime(this Object obj) {
            if (obj is DateTime)
                return (DateTime)obj;
            DateTime dt;
            return DateTime.TryParse(obj.TryToString(), out dt) ? dt : DateTimeExtenions.Nullable;
        }

        /// <summary>
        /// 添加到原来字符串之后
        /// </summary>
        public static String TryAppend(String str, Object obj) {
            return TryAppendEnd(str, obj);
        }

        /// <summary>
        /// 添加到原来字符串之前
        /// </summary>
        public static String TryAppendStart(String str, Object obj) {
            return obj.TryToString() + str;
        }

        /// <summary>
        /// 添加到原来字符串之后
        /// </summary>
        public static String TryAppendEnd(String str, Object obj) {
            return str + obj.TryToString();
        }
    }

    /// <summary>
    /// 布尔扩展
    /// </summary>
    public static class BooleanExtensions {

        /// <summary>
        /// 系统默认定义布尔可空值
        /// </summary>
        public const Boolean Nullable = false;

        /// <summary>
        /// 指定的布尔值是否为可空值
        /// </summary>
        public static Boolean TryIsNullable(this Boolean b) {
            return Nullable == b;
        }
    }
}
