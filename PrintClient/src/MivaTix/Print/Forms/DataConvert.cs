using System;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// Conversions of data values (DBNull and bad text give the type's empty value)
    /// </summary>
    public class DataConvert
    {
        public static string GetString(object aValue)
        {
            return (aValue == null || aValue == DBNull.Value) ? "" : aValue.ToString();
        }

        public static int GetInt(object aValue)
        {
            int result;
            return int.TryParse(GetString(aValue).Trim(), out result) ? result : 0;
        }

        public static decimal GetDecimal(object aValue)
        {
            decimal result;
            return decimal.TryParse(GetString(aValue).Trim(), out result) ? result : 0m;
        }

        public static bool GetBool(object aValue)
        {
            string value = GetString(aValue).Trim().ToLower();
            return value == "true" || value == "1";
        }
    }
}
