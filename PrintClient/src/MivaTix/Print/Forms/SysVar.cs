/*
 * Static helpers shared across the client: fixed user identifiers, application, temp and documents
 * folders, and date arithmetic for month bounds and elapsed-time text. AppPath and TempPath return
 * computed defaults while their backing fields are empty, and DocumentsPath reads the current
 * user's Documents folder from the registry.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MivaTix.Print.Forms;
using Newtonsoft.Json;

using MivaTix.Print.Forms.Class;
using MivaTix.Print.Services;

namespace MivaTix.Print.Forms
{
    public class SysVar
    {
        public static string UserNum = "JT001";

        public static string UserName = "JTest";

        static string appPath = "";
        /// <summary>
        /// 返回系统路径
        /// </summary>
        public static string AppPath
        {
            get
            {
                // Uses the AppDomain base directory while appPath is empty.
                return (appPath.Length == 0 ? AppDomain.CurrentDomain.BaseDirectory : appPath);
            }
        }

        private static string tempPath = "";
        /// <summary>
        /// 返回系统临时路径
        /// </summary>
        public static string TempPath
        {
            get
            {
                // GetTempPath ends with a separator, so the result is the temp folder plus the
                // zForm2 subfolder, with no trailing separator.
                return (tempPath.Length == 0 ? System.IO.Path.GetTempPath() + "zForm2" : tempPath);
            }
        }

        private static string documentsPath = "";
        /// <summary>
        /// 返回系统文档路径
        /// </summary>
        public static string DocumentsPath
        {
            get
            {
                // Recomputed from the registry on every read, so it can be an empty string.
                return GetDocumentsPathForRegedit();
            }
        }

        public static string GetDocumentsPath()
        {
            // Builds the path from the Personal special folder without a trailing separator,
            // unlike GetDocumentsPathForRegedit.
            string docPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string returned = Path.Combine(docPath, "MivaTix\\zForm2");
            return returned;
        }

        public static string GetDocumentsPathForRegedit()
        {
            //读取文档目录 
            string Key = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
            string returnedStr = "";

            try
            {
                // The Personal value under Shell Folders holds the Documents path; a null result
                // or any exception leaves the string empty.
                returnedStr = RegisterTool.GetRegistryValue(RegisterTool.RegisterKeyType.HKEY_CURRENT_USER, Key, "Personal");

                if (returnedStr == null)
                {
                    returnedStr = "";
                }
            }
            catch (Exception)
            {
            }


            // When no path was found, the result is empty and no subfolder is appended.
            if (returnedStr.Length == 0) return "";

            // The path is trimmed, gets a fixed two-level subfolder, and always ends with a
            // backslash.
            returnedStr = returnedStr.Trim() + @"\ZoomCommerce\zForm2";
            return returnedStr + @"\";
        }

        /// <summary>
        /// 返回系统时间
        /// </summary>
        /// <returns></returns>
        public static DateTime GetDateTime()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// 返回当月首日
        /// </summary>
        /// <param name="rDate"></param>
        /// <returns></returns>
        public static DateTime GetFirstDate(DateTime rDate)
        {
            // Pads the month to two digits: month 3 becomes "03", and month 11 becomes "011" and
            // then "11". The yyyy-MM-01 text is parsed by Convert.ToDateTime under the current
            // culture, and the time of day is dropped.
            string sMonth = "0" + rDate.Month.ToString();
            sMonth = sMonth.Substring(sMonth.Length - 2, 2);
            rDate = Convert.ToDateTime(rDate.Year.ToString() + "-" + sMonth + "-01");
            return rDate;
        }

        /// <summary>
        /// 返回当月最后日
        /// </summary>
        /// <param name="rDate"></param>
        /// <returns></returns>
        public static DateTime GetLastDate(DateTime rDate)
        {
            string sMonth = "0" + rDate.Month.ToString();
            sMonth = sMonth.Substring(sMonth.Length - 2, 2);

            rDate = Convert.ToDateTime(rDate.Year.ToString() + "-" + sMonth + "-01");
            // Takes the first of the next month minus one day, so a February in a leap year gives
            // the 29th.
            return rDate.AddMonths(1).AddDays(-1);
        }

        /// <summary>
        /// 计算时间差
        /// </summary>
        /// <param name="DateTime1"></param>
        /// <param name="DateTime2"></param>
        /// <returns></returns>
        public static string DateDiff(DateTime DateTime1, DateTime DateTime2)
        {
            string dateDiff = null;

            TimeSpan ts1 = new TimeSpan(DateTime1.Ticks);
            TimeSpan ts2 = new TimeSpan(DateTime2.Ticks);
            // Duration makes the difference non-negative, so the argument order does not matter.
            TimeSpan ts = ts1.Subtract(ts2).Duration();

            // Only the hour-and-below parts are printed and whole days are dropped, so a gap of 26
            // h 5 m gives 2Hour5Minute0.000Second. Milliseconds are padded to three digits, so 7
            // ms prints as 007.
            dateDiff = ts.Hours.ToString() + "Hour" + ts.Minutes.ToString() + "Minute" + ts.Seconds.ToString() + "." + ts.Milliseconds.ToString().PadLeft(3, '0') + "Second";

            return dateDiff;
        }
    }
}
