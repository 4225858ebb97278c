using System;

namespace Beldevo.Brabetra.DBSvc
{
    /// <summary>
    /// 数据库取值工具
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// 数据库字段的字符串值，DBNull为空串
        /// </summary>
        public static string DBString(object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : value.ToString();
        }
    }
}
