/*
 * Static values read from app.config and the installed printers on first use, with public flags
 * and a CreateDir helper. PrinterName, PrinterDriverName, Debug and DownTimeout keep the first
 * non-empty or non-zero value they read. TempPath rebuilds its path on every read.
 */
using System;
using System.IO;
using System.Configuration ;
using System.Drawing.Printing;


namespace FenneTec
{
    public class SystemVar
    {
        private static string tempPath = "";

        public static string TempPath
        {
            get
            {
                if (tempPath.Length == 0)
                {
                    // Joins the system temp folder, the ECOFilePath setting and a trailing
                    // backslash; the two Replace calls collapse doubled separators, e.g. a setting
                    // ending in a backslash would otherwise give two at the end.
                    string path = System.IO.Path.GetTempPath() + ConfigurationManager.AppSettings["ECOFilePath"].ToString() + "\\";
                    path = path.Replace("\\\\", "\\");

                    return path.Replace("\\\\", "\\");
                }
                return tempPath;
            }
        }

        //创建目录
        public static bool CreateDir(string aPath)
        {
            // Returns true when the folder already exists or was created; a failure is logged and
            // reported as false instead of thrown.
            bool reValue = false;
            if (!Directory.Exists(aPath))
            {
                //创建目录
                try
                {
                    Directory.CreateDirectory(aPath);
                    reValue = true;
                }
                catch (Exception ex)
                {
                    LogOperate.WriteLog(ex.Message);
                    reValue = false;
                }
            }
            else
                reValue = true;
            return reValue;
        }


        private static string printerName = "";

        public static string PrinterName
        {
            get
            {
                if (printerName == "")
                {
                    // A new PrintDocument's settings start on the system default printer, so this
                    // caches that printer's name; an empty name is fetched again next time.
                    PrintDocument pd = new PrintDocument();
                    printerName = pd.PrinterSettings.PrinterName;
                }
                return printerName;
            }
        }




        public static string printerDriverName = "";


        public static string PrinterDriverName
        {
            get
            {
                if (printerDriverName == "")
                {
                    //获取打印机驱动名称
                    printerDriverName = PrinterAPI.GetPrinterDriverName(PrinterName);
                    if (!string.IsNullOrEmpty(printerDriverName))
                    {
                        
                        // Spaces become underscores, e.g. "Model A 100" becomes "Model_A_100"; the
                        // property read here returns the field just set, since it is no longer
                        // empty.
                        printerDriverName = PrinterDriverName.Replace(" ", "_");
                        
                    }
                }
                return printerDriverName;
            }
        }


        public static bool bFirstAddToTable = false;   //处理第一张ECO数据（始终为不打印）

        public  static bool bPrintTreadIsStop = false; //是否关闭打印线程

        public static bool bCheckBillFirst = false;    //第一次检测是否有打印信息

        private static string debug = "";
        public static string Debug
        {
            get
            {
                if (debug == "")
                {
                    debug = ConfigurationManager.AppSettings["Debug"].ToString();
                }

                return debug;
            }
        }

        private static int downTimeout = 0;
        /// <summary>
        /// 返回下单超时时间
        /// </summary>
        public static int DownTimeout
        {
            get
            {
                if (0 == downTimeout)
                {
                    // Convert.ToInt32 gives 0 for a missing key, and a 0 result is read again on
                    // the next call; non-numeric text throws FormatException.
                    downTimeout = Convert.ToInt32(ConfigurationManager.AppSettings["DownTimeout"]);
                }
                return downTimeout;
            }
        }
    }
}
