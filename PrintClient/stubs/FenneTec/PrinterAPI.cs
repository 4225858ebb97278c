// Stand-in for the Windows spooler (winspool.drv) as the client reaches it through PrinterAPI: printers are
// the CUPS queues Mono lists, their drivers the "Printer Driver" values under
// HKLM\System\CurrentControlSet\Control\Print\Printers\<queue> in Mono's registry; each printer's jobs are
// files in <temp>/MivaTixSpool/<queue>/, named after the job's document.
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using Microsoft.Win32;
using PdfSharp.Pdf;

namespace FenneTec
{
    public class PrinterAPI
    {
        private static readonly object _lock = new object();
        private static string _defaultPrinter;
        private static int _jobNo;

        /// <summary>
        /// Folder of the printers' spools
        /// </summary>
        public static string SpoolPath
        {
            get { return Path.Combine(Path.GetTempPath(), "MivaTixSpool"); }
        }

        /// <summary>
        /// The default printer: as set here, else the system's
        /// </summary>
        public static string DefaultPrinter
        {
            get { return _defaultPrinter ?? new PrinterSettings().PrinterName; }
        }

        public static bool SetDefaultPrinter(string aPrinterName)
        {
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                if (printer == aPrinterName)
                {
                    _defaultPrinter = aPrinterName;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The printer's driver in aDriverName; "" when read, else why not
        /// </summary>
        public static string GetPrinterDriverName(string aPrinterName, ref string aDriverName)
        {
            string driver = GetPrinterDriverName(aPrinterName);
            if (driver.Length == 0)
            {
                return "读取打印机驱动程序失败：" + aPrinterName;
            }
            aDriverName = driver;
            return "";
        }

        public static string GetPrinterDriverName(string aPrinterName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Control\Print\Printers\" + aPrinterName))
            {
                object value = key == null ? null : key.GetValue("Printer Driver");
                return value == null ? "" : value.ToString();
            }
        }

        /// <summary>
        /// 1 when a job of document aDocName is in the printer's spool, else 0
        /// </summary>
        public static int CheckDocInPrintJob(string aPrinterName, string aDocName)
        {
            string dir = Path.Combine(SpoolPath, aPrinterName ?? "");
            if (!Directory.Exists(dir))
            {
                return 0;
            }
            return Directory.GetFiles(dir, "*_" + JobName(aDocName) + ".*").Length > 0 ? 1 : 0;
        }

        /// <summary>
        /// Status of the printer of the device number
        /// </summary>
        public static string GetPrinterStatus(string aDevice)
        {
            return PrinterSettings.InstalledPrinters.Count > 0 ? "就绪" : "未安装打印机";
        }

        internal static void SpoolText(string aPrinterName, string aDocName, IEnumerable<string> aLines)
        {
            File.WriteAllLines(NewJob(aPrinterName, aDocName, ".txt"), aLines);
        }

        internal static void SpoolPdf(string aPrinterName, string aDocName, PdfDocument aSource, IList<int> aPages)
        {
            PdfDocument job = new PdfDocument();
            foreach (int page in aPages)
            {
                job.AddPage(aSource.Pages[page - 1]);
            }
            job.Info.Title = aDocName ?? "";
            job.Save(NewJob(aPrinterName, aDocName, ".pdf"));
        }

        private static string NewJob(string aPrinterName, string aDocName, string aExtension)
        {
            if (string.IsNullOrEmpty(aPrinterName))
            {
                throw new InvalidPrinterException(new PrinterSettings { PrinterName = "" });
            }
            lock (_lock)
            {
                string dir = Path.Combine(SpoolPath, aPrinterName);
                Directory.CreateDirectory(dir);
                _jobNo++;
                return Path.Combine(dir, string.Format("{0:yyyyMMddHHmmssfff}{1:D3}_{2}{3}", DateTime.Now, _jobNo, JobName(aDocName), aExtension));
            }
        }

        private static string JobName(string aDocName)
        {
            string name = string.IsNullOrEmpty(aDocName) ? "Document" : aDocName;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return name.Replace('\\', '_');
        }
    }
}
