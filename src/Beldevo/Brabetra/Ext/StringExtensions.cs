using System;
using System.Text.RegularExpressions;

namespace Beldevo.Brabetra.Ext {
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtensions {

        /// <summary>
        /// 指定一个字符串是否为空值
        /// </summary>
        /// <param name="value">需要判断的字符串</param>
        /// <returns></returns>
        public static Boolean TryIsNullOrEmpty(this String value) {
            return String.IsNullOrEmpty(value);
        }

        /// <summary>
        /// 字符转换为int类型是否为可空
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryIsIntNullable(this String s) {
            if (string.IsNullOrEmpty(s)) {
                return false;
            }
            try {
                return (int.Parse(s)).TryIsNullable();
            } catch {
                return false;
            }
        }

        /// <summary>
        /// 字符转换为bool类型是否为可空
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryIsBoolNullable(this String s) {
            if (string.IsNullOrEmpty(s)) {
                return false;
            }
            try {
                return (bool.Parse(s)).TryIsNullable();
            } catch {
                return false;
            }
        }

        /// <summary>
        /// 字符转换为Guid类型是否为可空
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryIsGuidNullable(this String s) {
            if (string.IsNullOrEmpty(s)) {
                return false;
            }
            try {
                return new Guid(s).TryIsNullable();
            } catch {
                return false;
            }
        }

        /// <summary>
        /// 字符转换为DateTime类型是否为可空
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Boolean TryIsDateTimeNullable(this String s) {
            if (string.IsNullOrEmpty(s)) {
                return false;
            }
            try {
                return (DateTime.Parse(s)).TryIsNullable();
            } catch {
                return false;
            }
        }

        #region TryEquals

        /// <summary>
        /// 指定String实例是否与指定的String对象有相同的值
        /// </summary>
        /// <param name="s"></param>
        /// <param name="s1"></param>
        /// <returns></returns>
        public static Boolean TryEqualsForSql(this String s, String s1) {
            return s == s1;
        }

        /// <summary>
        /// 指定的字符串是否相等
        /// </summary>
        /// <param name="s"></param>
        /// <param name="s1"></param>
        /// <returns></returns>
        public static Boolean TryEquals(this String s, String s1) {
            return TryEquals(s, s1, DefaultComparison);
        }

        /// <summary>
        /// 指定的字符串是否相等
        /// </summary>
        /// <param name="s"></param>
        /// <param name="s1"></param>
        /// <param name="comparison"></param>
        /// <returns></returns>
        public static Boolean TryEquals(this String s, String s1, StringComparison comparison) {
            return String.Equals(s, s1, comparison);
        }

        #endregion

        #region TryIsGuid

        /// <summary>
        /// 指定的字符是否为Guid类型
        /// </summary>
        /// <param name="g"></param>
        /// <returns></returns>
        public static Boolean TryIsGuid(this String g) {
            Boolean isGuid;
            TryToGuid(g, GuidExtensions.Nullable, out isGuid);
            return isGuid;
        }

        #endregion

        #region TryToGuid

        /// <summary>
        /// TryToGuid
        /// </summary>
        /// <param name="g"></param>
        /// <returns></returns>
        public static Guid TryToGuid(this String g) {
            return TryToGuid(g, GuidExtensions.Nullable);
        }

        /// <summary>
        /// 返回类型为Guid的string
        /// </summary>
        /// <param name="g"></param>
        /// <param name="defaultGuid"></param>
        /// <returns></returns>
        public static Guid TryToGuid(this String g, Guid defaultGuid) {
            Boolean isGuid;
            return TryToGuid(g, defaultGuid, out isGuid);
        }

        /// <summary>
        /// 返回类型为Guid的string
        /// </summary>
        /// <param name="g"></param>
        /// <param name="defaultGuid"></param>
        /// <param name="isGuid"></param>
        /// <returns></returns>
        public static Guid TryToGuid(this String g, Guid defaultGuid, out Boolean isGuid) {
            if (string.IsNullOrEmpty(g)) {
                isGuid = false;
                return defaultGuid;
            }
            try {
                Guid result = new Guid(g);
                isGuid = true;
                return result;
            } catch {
                isGuid = false;
                return defaultGuid;
            }
        }

        #endregion

        #region TryStartsWith

        /// <summary>
        /// 是否是以start开始
        /// </summary>
        /// <param name="str"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        public static Boolean TryStartsWith(this String str, Object start) {
            return TryStartsWith(str, start.TryToString());
        }

        /// <summary>
        /// 是否是以start开始
        /// </summary>
        /// <param name="str"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        public static Boolean TryStartsWith(this String str, String start) {
            return TryStartsWith(str, start, DefaultComparison);
        }

        /// <summary>
        /// 是否是以start开始
        /// </summary>
        /// <param name="str"></param>
        /// <param name="start"></param>
        /// <param name="comparison"></param>
        /// <returns></returns>
        public static Boolean TryStartsWith(this String str, String start, StringComparison comparison) {
            if (String.IsNullOrEmpty(str) || String.IsNullOrEmpty(start)) {
                return false;
            }
            return str.StartsWith(start, comparison);
        }

        #endregion

        #region TryEndsWith

        /// <summary>
        /// 是否是以end结束
        /// </summary>
        /// <param name="str"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static Boolean TryEndsWith(this String str, Object end) {
            return TryEndsWith(str, end.TryToString());
        }

        /// <summary>
        /// 是否是以end结束
        /// </summary>
        /// <param name="str"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static Boolean TryEndsWith(this String str, String end) {
            return TryEndsWith(str, end, DefaultComparison);
        }

        /// <summary>
        /// 是否是以end结束
        /// </summary>
        /// <param name="str"></param>
        /// <param name="end"></param>
        /// <param name="comparison"></param>
        /// <returns></returns>
        public static Boolean TryEndsWith(this String str, String end, StringComparison comparison) {
            if (String.IsNullOrEmpty(str) || String.IsNullOrEmpty(end)) {
                return false;
            }
            return str.EndsWith(end, comparison);
        }

        #endregion

        #region TryTrim

        /// <summary>
        /// 从该String的开头和末尾移除所有的trimChars字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="trim"></param>
        /// <returns></returns>
        public static String TryTrim(this String str, Object trim) {
            return TryTrim(str, trim.TryToString());
        }

        /// <summary>
        /// 从该String的开头和末尾移除所有的trimChars字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="trim"></param>
        /// <returns></returns>
        public static String TryTrim(this String str, String trim) {
            return TryTrim(str, trim, DefaultComparison);
        }

        /// <summary>
        /// 从该String的开头和末尾移除所有的trimChars字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="trim"></param>
        /// <param name="comparison"></param>
        /// <returns></returns>
        public static String TryTrim(this String str, String trim, StringComparison comparison) {
            str = str.TryTrimStart(trim, comparison);
            return str.TryTrimEnd(trim, comparison);
        }

        /// <summary>
        /// 从该String的开头移除所有的trimChars字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="trim"></param>
        /// <returns></returns>
        public static String TryTrimStart(this String str, Object trim) {
            return TryTrimStart(str, trim.TryToString());
        }

        /// <summary>
        /// 从该String的开头移除所有的trimChars字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="trim"></param>
        /// <returns></returns>
        public static String TryTrimStart(this String str, String trim) {
            return TryTrimStart(str, trim, DefaultComparison);
        }

        /// <summary>
        /// 从该String的开头移除所有的trimChars字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="trim"></param>
        /// <param name="comparison"></param>
        /// <returns></returns>
        public static String TryTrimStart(this String str, String trim, StringComparison comparison) {
            if (string.IsNullOrEmpty(str)) {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(trim)) {
                return str;
            }
            if (str.StartsWith(trim, comparison)) {
                str = str.Substring(trim.Length);
                str = str.TryTrimStart(trim, comparison);
            }
            return str;
        }

        /// <summary>
        /// 从该String的末尾移除所有的trimChars字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="trim"></param>
        /// <returns></returns>
        public static String TryTrimEnd(this String str, Object trim) {
            return TryTrimEnd(str, trim.TryToString());
        }

        /// <summary>
        /// 从该String的末尾移除所有的trimChars字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="trim"></param>
        /// <returns></returns>
        public static String TryTrimEnd(this String str, String trim) {
            return TryTrimEnd(str, trim, DefaultComparison);
        }

        /// <summary>
        /// 从该String的末尾移除所有的trimChars字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="trim"></param>
        /// <param name="comparison"></param>
        /// <returns></returns>
        public static String TryTrimEnd(this String str, String trim, StringComparison comparison) {
            if (str.TryIsNullOrEmpty()) {
                return string.Empty;
            }
            if (trim.TryIsNullOrEmpty()) {
                return str;
            }
            if (str.EndsWith(trim, comparison)) {
                str = str.Substring(0, str.Length - trim.Length);
                str = str.TryTrimEnd(trim, comparison);
            }
            return str;
        }

        #endregion

        #region 追加功能

        /// <summary>
        /// 添加到原来字符串之后
        /// </summary>
        /// <param name="str"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static String TryAppend(this String str, Object obj) {
            return ObjectExtensions.TryAppend(str, obj);
        }

        /// <summary>
        /// 添加到原来字符串之前
        /// </summary>
        /// <param name="str"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static String TryAppendStart(this String str, Object obj) {
            return ObjectExtensions.TryAppendStart(str, obj);
        }

        /// <summary>
        /// 添加到原来字符串之后
        /// </summary>
        /// <param name="str"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static String TryAppendEnd(this String str, Object obj) {
            return ObjectExtensions.TryAppendEnd(str, obj);
        }

        #endregion

        #region TrySplit

        /// <summary>
        /// 分割字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static string[] TrySplit(this string str, string separator) {
            return TrySplit(str, separator, RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// 分割字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="separator"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static string[] TrySplit(this string str, string separator, RegexOptions option) {
            if (str.TryIsNullOrEmpty() || separator.TryIsNullOrEmpty()) {
                return null;
            }
            str = str.TryTrim(separator);
            if (!Regex.IsMatch(str, Regex.Escape(separator), option)) {
                return new string[] { str };
            }
            return Regex.Split(str, Regex.Escape(separator), option);
        }

        /// <summary>
        /// 根据分隔符取得字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static String[] TrySplitIndexOf(this String str, Object separator) {
            return TrySplitIndexOf(str, separator.TryToString());
        }

        /// <summary>
        /// 根据分隔符取得字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static String[] TrySplitIndexOf(this String str, String separator) {
            return TrySplitIndexOf(str, separator, DefaultComparison);
        }

        /// <summary>
        /// 根据分隔符取得字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="separator"></param>
        /// <param name="comparison"></param>
        /// <returns></returns>
        public static String[] TrySplitIndexOf(this String str, String separator, StringComparison comparison) {
            if (string.IsNullOrEmpty(str)) {
                return null;
            }
            if (string.IsNullOrEmpty(separator)) {
                return new String[] { str };
            }

            Int32 index = str.IndexOf(separator, comparison);

            if (index <= 0 || index == (str.Length - 1)) {
                return new String[] { str };
            }

            String[] strs = new String[2];
            strs[0] = str.Substring(0, index);
            strs[1] = str.Substring(index + separator.Length);
            return strs;
        }

        /// <summary>
        /// 根据最后一个分隔符取得字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static String[] TrySplitLastIndexOf(this String str, Object separator) {
            return TrySplitLastIndexOf(str, separator.TryToString());
        }

        /// <summary>
        /// 根据最后一个分隔符取得字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static String[] TrySplitLastIndexOf(this String str, String separator) {
            return TrySplitLastIndexOf(str, separator, DefaultComparison);
        }

        /// <summary>
        /// 根据最后一个分隔符取得字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="separator"></param>
        /// <param name="comparison"></param>
        /// <returns></returns>
        public static String[] TrySplitLastIndexOf(this String str, String separator, StringComparison comparison) {
            if (string.IsNullOrEmpty(str)) {
                return null;
            }
            if (string.IsNullOrEmpty(separator)) {
                return new String[] { str };
            }

            Int32 index = str.LastIndexOf(separator, comparison);

            if (index <= 0 || index == (str.Length - 1)) {
                return new String[] { str };
            }

            String[] strs = new String[2];
            strs[0] = str.Substring(0, index);
            strs[1] = str.Substring(index + separator.Length);
            return strs;
        }

        #endregion

        #region string.Format

        /// <summary>
        /// 字符串格式化
        /// </summary>
        /// <param name="string"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static String FormatWith(this String @string, params Object[] args) {
            return string.Format(@string, args);
        }

        /// <summary>
        /// 从右侧截取指定长度
        /// </summary>
        /// <param name="string"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static String Right(this String @string, Int32 length) {
            if (length <= 0 || @string.Length == 0) {
                return string.Empty;
            }
            if (@string.Length <= length) {
                return @string;
            }
            return @string.Substring(@string.Length - length, length);
        }

        /// <summary>
        /// 从左侧截取指定长度
        /// </summary>
        /// <param name="string"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static String Left(this String @string, Int32 length) {
            if (length <= 0 || @string.Length == 0) {
                return string.Empty;
            }
            if (@string.Length <= length) {
                return @string;
            }
            return @string.Substring(0, length);
        }

        #endregion

        public static readonly StringComparison DefaultComparison = StringComparison.OrdinalIgnoreCase;
    }
}
