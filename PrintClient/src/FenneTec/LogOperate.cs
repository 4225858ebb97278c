using System;
using System.IO;
using DownloadXml;

namespace FenneTec
{
    public class LogOperate
    {
        private static string eCOTempPath = "";
        /// <summary>
        /// eCO临时目录
        /// </summary>
        public static string ECOTempPath
        {
            get { return eCOTempPath.Length == 0 ? System.IO.Path.GetTempPath() + System.Configuration.ConfigurationManager.AppSettings["ECOFilePath"].ToString() + "\\" : eCOTempPath; }            
        }

        private static object lockObjectSuccess = new object();
        /// <summary>
        /// 记录正常日志
        /// </summary>
        /// <param name="pValue"></param>
        public static void WriteLog(string pValue)
        {
            if (pValue.Length == 0)
                return;

            string pLogPath = ECOTempPath + "\\Log\\";
            if (!Directory.Exists(pLogPath))
            {
                if (!FileOperate.CreateDir(pLogPath)) return;
            }
            string pFile, pText,oldFilePath;
            try
            {
                pFile = pLogPath + "eCO" + DateTime.Now.ToString("yyyy-MM-dd-HH") + ".log";                
                pText = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] ";

                lock (lockObjectSuccess)
                {
                    TxtFile.CreateOrAppendText(pFile, pText + pValue);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }

            oldFilePath = pLogPath + "eCO" + DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd-HH") + ".log";
            if (File.Exists(oldFilePath))
            {
                File.Delete(oldFilePath);
            }
        }

        /// <summary>
        /// 记录调试日志
        /// </summary>
        /// <param name="pValue"></param>
        public static void WriteDebug(string pValue)
        {

            if (pValue.Length == 0) return;
            string pLogPath = ECOTempPath + "\\Log\\";
            if (!Directory.Exists(pLogPath))
            {
                if (!FileOperate.CreateDir(pLogPath)) return;
            }

            try
            {
                string pFile = pLogPath + "eCO" + DateTime.Now.ToString("yyyy-MM-dd-HH") + ".log";                
                string pText = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] ";
                lock (lockObjectSuccess)
                {
                    TxtFile.CreateOrAppendText(pFile, pText + pValue);
                }
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message);
            }
        }
    }
}
