using System;
using System.Linq.Expressions;

namespace Beldevo.Brabetra.Ext {
    /// <summary>
    /// 整数扩展
    /// </summary>
    public static class Int32Extensions {

        /// <summary>
        /// 系统默认定义整数可空值
        /// </summary>
        public const Int32 Nullable = -1;

        /// <summary>
        /// 指定的整数是否为可空值
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static Boolean TryIsNullable(this Int32 i) {
            return Nullable == i;
        }

        /// <summary>
        /// 指定的值是否在范围(默认包括相等)
        /// </summary>
        /// <param name="i"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static Int32 TryRange(this Int32 i, Int32 min, Int32 max) {
            return i.TryRange(min, max, true);
        }

        /// <summary>
        /// 指定的值是否在范围，ignoreEquals表示是否允许相等
        /// </summary>
        /// <param name="i"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="ignoreEquals"></param>
        /// <returns></returns>
        public static Int32 TryRange(this Int32 i, Int32 min, Int32 max, Boolean ignoreEquals) {
            Int32 tryMin = i.TryMin(min, ignoreEquals);
            Boolean isMin = false;
            Boolean isMax = false;
            if (tryMin == min) {
                isMin = true;
            }
            tryMin = i.TryMax(max, ignoreEquals);
            if (tryMin == max) {
                isMax = true;
            }
            if (isMin) {
                if (isMax) {
                    return Random(min, max);
                }
            }
            if (isMin && !isMax) {
                return min;
            }
            if (!isMin) {
                if (isMax) {
                    return max;
                }
            }
            return i;
        }

        /// <summary>
        /// 指定的值不小于比较值(默认包括相等)
        /// </summary>
        /// <param name="i"></param>
        /// <param name="compare"></param>
        /// <returns></returns>
        public static Int32 TryMin(this Int32 i, Int32 compare) {
            return i.TryMin(compare, true);
        }

        /// <summary>
        /// 指定的值小于比较值时取比较值
        /// </summary>
        /// <param name="i"></param>
        /// <param name="compare"></param>
        /// <param name="ignoreEquals"></param>
        /// <returns></returns>
        public static Int32 TryMin(this Int32 i, Int32 compare, Boolean ignoreEquals) {
            bool result = ignoreEquals ? i < compare : i <= compare;
            if (result) {
                return compare;
            }
            return i;
        }

        /// <summary>
        /// 指定的值不大于比较值(默认包括相等)
        /// </summary>
        /// <param name="i"></param>
        /// <param name="compare"></param>
        /// <returns></returns>
        public static Int32 TryMax(this Int32 i, Int32 compare) {
            return i.TryMax(compare, true);
        }

        /// <summary>
        /// 指定的值大于比较值时取比较值
        /// </summary>
        /// <param name="i"></param>
        /// <param name="compare"></param>
        /// <param name="ignoreEquals"></param>
        /// <returns></returns>
        public static Int32 TryMax(this Int32 i, Int32 compare, Boolean ignoreEquals) {
            bool result = ignoreEquals ? i > compare : i >= compare;
            if (result) {
                return compare;
            }
            return i;
        }

        /// <summary>
        /// 比较输入值是否小于输出值
        /// </summary>
        /// <param name="i"></param>
        /// <param name="compareValue"></param>
        /// <returns></returns>
        public static Boolean TryLessThan(this Int32 i, Int32 compareValue) {
            return i.TryCompare(compareValue, IntCompare.LessThan);
        }

        /// <summary>
        /// 比较输入值是否小等于输出值
        /// </summary>
        /// <param name="i"></param>
        /// <param name="compareValue"></param>
        /// <returns></returns>
        public static Boolean TryLessAndEquals(this Int32 i, Int32 compareValue) {
            return i.TryCompare(compareValue, IntCompare.LessAndEquals);
        }

        /// <summary>
        /// 比较输入值是否等于输出值
        /// </summary>
        /// <param name="i"></param>
        /// <param name="compareValue"></param>
        /// <returns></returns>
        public static Boolean TryEquals(this Int32 i, Int32 compareValue) {
            return i.TryCompare(compareValue, IntCompare.EqualTo);
        }

        /// <summary>
        /// 比较输入值是否大于输出值
        /// </summary>
        /// <param name="i"></param>
        /// <param name="compareValue"></param>
        /// <returns></returns>
        public static Boolean TryMoreThan(this Int32 i, Int32 compareValue) {
            return i.TryCompare(compareValue, IntCompare.MoreThan);
        }

        /// <summary>
        /// 比较输入值是否大等于输出值
        /// </summary>
        /// <param name="i"></param>
        /// <param name="compareValue"></param>
        /// <returns></returns>
        public static Boolean TryMoreAndEquals(this Int32 i, Int32 compareValue) {
            return i.TryCompare(compareValue, IntCompare.MoreAndEquals);
        }

        /// <summary>
        /// 比较输入值是否输出值的倍数
        /// </summary>
        /// <param name="i"></param>
        /// <param name="compareValue"></param>
        /// <returns></returns>
        public static Boolean TryMultiple(this Int32 i, Int32 compareValue) {
            return i.TryCompare(compareValue, IntCompare.Multiple);
        }

        /// <summary>
        /// 对输入值和输出值进行比较(目标值与输出值根据比较规则)
        /// </summary>
        /// <param name="i"></param>
        /// <param name="compareValue"></param>
        /// <param name="compare"></param>
        /// <returns></returns>
        public static Boolean TryCompare(this Int32 i, Int32 compareValue, IntCompare compare) {
            switch (compare) {
                case IntCompare.LessThan:
                    return i < compareValue;
                case IntCompare.LessAndEquals:
                    return i <= compareValue;
                case IntCompare.EqualTo:
                    return i == compareValue;
                case IntCompare.MoreThan:
                    return i > compareValue;
                case IntCompare.MoreAndEquals:
                    return i >= compareValue;
                case IntCompare.Multiple:
                    return i == 0 || i % compareValue == 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 产生一个指定了最小值的随机整数(最大值为100)
        /// </summary>
        /// <param name="minValue"></param>
        /// <returns></returns>
        public static Int32 TryRandomMax(this Int32 minValue) {
            return minValue.TryRandomMax(100);
        }

        /// <summary>
        /// 产生一个指定了最大值的随机整数
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public static Int32 TryRandomMax(this Int32 minValue, Int32 maxValue) {
            return Random(minValue, maxValue);
        }

        /// <summary>
        /// 产生一个指定了最大值的随机整数(最小值为0)
        /// </summary>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public static Int32 TryRandomMin(this Int32 maxValue) {
            return maxValue.TryRandomMin(0);
        }

        /// <summary>
        /// 产生一个指定了最小值的随机整数
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public static Int32 TryRandomMin(this Int32 maxValue, Int32 minValue) {
            return Random(minValue, maxValue);
        }

        private static readonly System.Random rd = new System.Random();

        private static Int32 Random(Int32 minValue, Int32 maxValue) {
            lock (rd) {
                return rd.Next(minValue, maxValue);
            }
        }

        /// <summary>
        /// 根据指定长度格式化前边补0生成字符串
        /// </summary>
        /// <param name="i"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static String TryFormat(this Int32 i, Int32 length) {
            return i.TryFormat(length, true);
        }

        /// <summary>
        /// 根据指定长度格式化生成字符串
        /// </summary>
        /// <param name="i"></param>
        /// <param name="length"></param>
        /// <param name="isBefore"></param>
        /// <returns></returns>
        public static String TryFormat(this Int32 i, Int32 length, Boolean isBefore) {
            return i.TryFormat(length, '0', isBefore);
        }

        /// <summary>
        /// 根据指定长度格式化生成字符串
        /// </summary>
        /// <param name="i"></param>
        /// <param name="length"></param>
        /// <param name="placeholder">占位符号</param>
        /// <param name="isBefore">是否前置补齐</param>
        /// <returns></returns>
        public static String TryFormat(this Int32 i, Int32 length, Char placeholder, Boolean isBefore) {
            String result = i.ToString();
            if (length < 1 || length <= result.Length) {
                return result;
            }
            String temp = string.Empty;
            if (result.Length < length) {
                for (int k = 0; k < length - result.Length; k++) {
                    temp += placeholder;
                }
            }
            if (isBefore) {
                result = "{0}{1}".FormatWith(temp, result);
            } else {
                result = "{0}{1}".FormatWith(result, temp);
            }
            return result;
        }

        /// <summary>
        /// 获取相应个数的&nbsp;
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static String TryFormatSpace(this Int32 i) {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int k = 0; k < i; k++) {
                sb.Append("&nbsp;");
            }
            return sb.ToString();
        }
    }
}
