/*
 * Appends timestamped lines to hourly log files in a Log folder under a temp-based path. WriteLog
 * writes to a Download file and WriteDebug to an eCO file. Both create the folder first and share
 * one lock around each append. WriteLog also deletes the previous hour's eCO file.
 */
using System;
using System.IO;
using FenneTec;

namespace DownloadXml
{
    /// <summary>
    /// 日志操作类
    /// </summary>
    public class LogOperate
    {
        private static string eCOTempPath = "";
        public static string ECOTempPath
        {
            get
            {
                // An empty field falls back to the system temp folder plus a fixed subpath.
                if (eCOTempPath.Length == 0)
                    return Path.GetTempPath() + "\\FenneTec\\ZCoPrint\\";
                else
                    return eCOTempPath;
            }
        }

        /// <summary>
        /// 写日志文件
        /// </summary>
        /// <param name="pValue"></param>
        public static void WriteLog(string pValue)
        {
            // Empty text writes nothing; pValue must not be null, since Length is read directly.
            if (pValue.Length == 0) return;

            string pPath = ECOTempPath + "\\Log\\";
            if (!Directory.Exists(pPath))
            {
                // If the folder cannot be created, the message is dropped without any notice.
                if (!FileOperate.CreateDir(pPath)) return;
            }

            string pFileName, pText;
            try
            {
                // One file per hour: a call at 14:05 writes to the file whose name ends in
                // -14.log.
                pFileName = pPath + "Download" + DateTime.Now.ToString("yyyy-MM-dd-HH") + ".log";
                pText = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] ";
                // The same lock as in WriteDebug, so appends from both methods run one at a time.
                lock (lockObjectSuccess)
                {
                    TxtFile.CreateOrAppendText(pFileName, pText + pValue);
                }
            }
            catch (Exception ex)
            {
                MsgBoxError.frmMsg pfrmMsg = new MsgBoxError.frmMsg();
                pfrmMsg.Msg = ex.StackTrace;
                pfrmMsg.Show();
            }


            // For example, a call at 14:05 removes the eCO file for hour 13. An earlier hour's
            // file stays unless a call happens in the hour after it.
            string fileName = pPath + "eCO" + DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd-HH") + ".log";
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }
        static object lockObjectSuccess = new object();

        /// <summary>
        /// 写Debug日志文件
        /// </summary>
        /// <param name="pValue"></param>
        public static void WriteDebug(string pValue)
        {
            if (pValue.Length == 0) return;

            string pPath = ECOTempPath + "\\Log\\";
            if (!Directory.Exists(pPath))
            {
                if (!FileOperate.CreateDir(pPath)) return;
            }

            string pFileName, pText;
            try
            {
                pFileName = pPath + "eCO" + DateTime.Now.ToString("yyyy-MM-dd-HH") + ".log";
                pText = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] ";
                lock (lockObjectSuccess)
                {
                    TxtFile.CreateOrAppendText(pFileName, pText + pValue);
                }
            }
            catch (Exception ex)
            {
                MsgBoxError.frmMsg pfrmMsg = new MsgBoxError.frmMsg();
                pfrmMsg.Msg = ex.StackTrace;
                pfrmMsg.Show();
            }
        }
    }
}
