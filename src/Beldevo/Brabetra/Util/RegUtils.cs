using System;
using System.Text.RegularExpressions;

namespace Beldevo.Brabetra.Util
{
    /// <summary>
    /// 命名规则的正则表达式
    /// </summary>
    public static class RegUtils
    {
        /// <summary>
        /// 由命名规则（C;M;Y;K[;专色规则]）生成抽取专色名的正则表达式，第1组为专色名。
        /// 专色规则中的“*”代表专色名（如“_S*”），没有“*”时专色名跟在规则之后；没有专色规则时整串即专色名。
        /// </summary>
        public static string ParseRegex(string[] ruleList)
        {
            if (ruleList == null || ruleList.Length <= 4 || string.IsNullOrEmpty(ruleList[4]))
                return "^(.+)$";
            string rule = ruleList[4];
            int star = rule.IndexOf('*');
            if (star < 0)
                return "^" + Regex.Escape(rule) + "(.+)$";
            return "^" + Regex.Escape(rule.Substring(0, star)) + "(.+)" + Regex.Escape(rule.Substring(star + 1)) + "$";
        }
    }
}
