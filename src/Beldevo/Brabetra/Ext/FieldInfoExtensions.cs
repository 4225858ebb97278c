using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Beldevo.Brabetra.Ext {
    /// <summary>
    ///  FieldInfo扩展
    /// </summary>
    public static class FieldInfoExtensions {

        /// <summary>
        /// 从字段块中取得指定自定义属性
        /// </summary>
        /// <typeparam name="TAttribute"></typeparam>
        /// <param name="fi"></param>
        /// <returns></returns>
        public static TAttribute TryGetAttribute<TAttribute>(this FieldInfo fi) {
            if (fi == null) {
                return default(TAttribute);
            }
            // Passing false means attributes inherited from base declarations are not searched.
            object[] attrs = fi.GetCustomAttributes(typeof(TAttribute), false);
            // Returns default when no attribute matches, and also when more than one matches.
            if (attrs.Length != 1) {
                return default(TAttribute);
            }
            return (TAttribute)attrs[0];
        }

        /// <summary>
        /// 从字段块中根据字段名称取得指定的FieldInfo
        /// </summary>
        /// <param name="fis"></param>
        /// <param name="fieldName">字段名称</param>
        /// <returns></returns>
        public static FieldInfo TryGetField(this FieldInfo[] fis, String fieldName) {
            // The result is null unless exactly one field's name passes TryEquals. See the
            // predicate overload.
            return fis.TryGetField(p => fieldName.TryEquals(p.Name));
        }

        /// <summary>
        /// 从字段块中根据字段名称取得指定的FieldInfo
        /// </summary>
        /// <param name="fis"></param>
        /// <param name="predicate">条件</param>
        /// <returns></returns>
        public static FieldInfo TryGetField(this FieldInfo[] fis, Func<FieldInfo, Boolean> predicate) {
            if (fis == null || fis.Length < 1) {
                return null;
            }
            // A null predicate returns the first field rather than null.
            if (predicate == null) {
                return fis[0];
            }
            // Single throws when no field or several fields match, or when the predicate itself
            // throws. Each case returns null, so null cannot tell "missing" from "ambiguous".
            try {
                return fis.Single(predicate);
            } catch {
                return null;
            }
        }

        /// <summary>
        /// 根据实体获取该FieldInfo的整数类型值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fi"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Int32 TryGetInt<T>(this FieldInfo fi, T t) {
            // A null value from TryGetValue is passed on to the conversion unchanged.
            object value = fi.TryGetValue(t);
            return value.TryToInt();
        }

        /// <summary>
        /// 根据实体获取该FieldInfo的布尔类型值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fi"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Boolean TryGetBool<T>(this FieldInfo fi, T t) {
            object value = fi.TryGetValue(t);
            return value.TryToBool();
        }

        /// <summary>
        /// 根据实体获取该FieldInfo的字符串类型值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fi"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static String TryGetString<T>(this FieldInfo fi, T t) {
            object value = fi.TryGetValue(t);
            return value.TryToString();
        }

        /// <summary>
        /// 根据实体获取该FieldInfo的DateTime类型值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fi"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static DateTime TryGetDateTime<T>(this FieldInfo fi, T t) {
            object value = fi.TryGetValue(t);
            return value.TryToDateTime();
        }

        /// <summary>
        /// 根据实体获取该FieldInfo的Object类型值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fi"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static object TryGetValue<T>(this FieldInfo fi, T t) {
            // A null instance returns null even for static fields. For a value-type T, this check
            // never fires.
            if (fi == null || t == null) {
                return null;
            }
            // GetValue throws when t is not of the field's declaring type. That and any other
            // failure become null.
            try {
                return fi.GetValue(t);
            } catch {
                return null;
            }
        }

        /// <summary>
        /// 从字段块中取得筛选后的FieldInfo块
        /// </summary>
        /// <param name="fis"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static FieldInfo[] TryGetFields(this FieldInfo[] fis, Func<FieldInfo, Boolean> predicate) {
            // Empty input returns null, not an empty array.
            if (fis == null || fis.Length < 1) {
                return null;
            }
            // A null predicate returns the same array instance, not a copy.
            if (predicate == null) {
                return fis;
            }
            // Where is lazy. ToArray runs the predicate inside the try, so a throwing predicate
            // yields null.
            try {
                return fis.Where(predicate).ToArray();
            } catch {
                return null;
            }
        }
    }
}
