extern alias PrintClient;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using PrintClient::MivaTix.Print.Services;
using PrintClient::MivaTix.Print.Services.ZForm2ServiceReference;
using Xunit;

namespace Brabetra.Tests
{
    /// <summary>
    /// What the print-client tests share: the stand-in web services on a free port of this machine, the CUPS
    /// queues with their drivers in Mono's registry, and the client's programs run as child processes
    /// </summary>
    internal static class PrintClientHelpers
    {
        public const string WhitelistedQueue = "MivaTix_M251";
        public const string WhitelistedDriver = "HP LaserJet 200 color M251 PCL 6";
        public const string OtherQueue = "MivaTix_Office";
        public const string OtherDriver = "Generic Office Laser PCL 5";
        public const string SamsungQueue = "MivaTix_C1810";
        public const string SamsungDriver = "Samsung C1810 Series";

        public static string BinDir
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'); }
        }

        public static ServiceStandIn StartStandIn()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return new ServiceStandIn(port);
        }

        /// <summary>
        /// The printers: CUPS queues (lpadmin) and their drivers in the registry
        /// </summary>
        public static void EnsureQueues()
        {
            foreach (string[] queue in new[] { new[] { WhitelistedQueue, WhitelistedDriver }, new[] { OtherQueue, OtherDriver }, new[] { SamsungQueue, SamsungDriver } })
            {
                Run("lpadmin", "-p " + queue[0] + " -E -v socket://127.0.0.1:9", null, 20000);
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"System\CurrentControlSet\Control\Print\Printers\" + queue[0]))
                {
                    key.SetValue("Printer Driver", queue[1]);
                }
            }
        }

        /// <summary>
        /// PS.xml (the client's printers) in the programs' folder
        /// </summary>
        public static void WritePrinters(string coPrinter, string ecoPrinter, string ecoDriver)
        {
            File.WriteAllText(Path.Combine(BinDir, "PS.xml"), string.Format(
                "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?><PSConfig><Default PN=\"\" PD=\"\" /><CO PN=\"{0}\" PD=\"\" /><ECO PN=\"{1}\" PD=\"{2}\" /></PSConfig>",
                coPrinter, ecoPrinter, ecoDriver));
        }

        private static readonly string _tempRoot = CleanTempRoot();

        /// <summary>
        /// A temp folder of a test's own, under one root that the next run empties
        /// </summary>
        public static string NewTempDir()
        {
            string dir = Path.Combine(_tempRoot, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string CleanTempRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "printclient-tests");
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
            return root;
        }

        /// <summary>
        /// The spooled jobs of a printer under a temp folder
        /// </summary>
        public static string[] Jobs(string tempDir, string printer)
        {
            string dir = Path.Combine(tempDir, "MivaTixSpool", printer);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f).ToArray() : new string[0];
        }

        /// <summary>
        /// Starts one of the client's programs in the programs' folder, as the README does (MONO_IOMAP=all,
        /// the display of this process), with its own temp folder
        /// </summary>
        public static Process StartProgram(string exe, string tempDir, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(BinDir, exe) + "\" " + string.Join(" ", args.Select(Quote)));
            info.WorkingDirectory = BinDir;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["TMPDIR"] = tempDir;
            return Process.Start(info);
        }

        /// <summary>
        /// Waits until the condition holds (true) or the time is out (false)
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(200);
            }
            return condition();
        }

        public static string Run(string file, string args, string workDir, int milliseconds)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            if (workDir != null)
            {
                info.WorkingDirectory = workDir;
            }
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                if (!process.WaitForExit(milliseconds))
                {
                    process.Kill();
                }
                return output;
            }
        }

        /// <summary>
        /// The zForm client's print commands for one document, as the web page passes them
        /// </summary>
        public static string Commands(ServiceStandIn service, string dataType, string ver, string docId, bool eco)
        {
            return "[{\"DataType\":\"" + dataType + "\",\"Ver\":\"" + ver + "\",\"DocID\":\"" + docId
                + "\",\"Host\":\"" + service.BaseUrl + "document?type=" + dataType + "&docId=" + docId + (eco ? "&isEco=1" : "")
                + "\",\"PrintType\":\"zcoas_print\",\"DoAntiSrv\":\"" + service.AntiPdfUrl + "\",\"PrintSrv\":\"" + service.ZForm2Url
                + "\",\"ECO\":\"" + (eco ? "1" : "0") + "\",\"CompanyID\":\"C1\",\"UserID\":\"U1\",\"CompAddPrint\":\"0\"}]";
        }

        /// <summary>
        /// Runs the zForm client under the test driver (tests/PrintDriver): the lines of what its windows showed
        /// </summary>
        public static string Drive(string tempDir, string commands, string actions, string answer)
        {
            using (Process driver = StartProgram("PrintDriver.exe", tempDir, commands, "4242", actions, answer))
            {
                string output = driver.StandardOutput.ReadToEnd();
                driver.WaitForExit(120000);
                Assert.True(driver.HasExited && driver.ExitCode == 0, output + driver.StandardError.ReadToEnd());
                return output;
            }
        }

        /// <summary>
        /// The eCO files as the zForm client's eCOPrint leaves them in %TEMP%\eCOPrint: the bills (the answer of
        /// GetBill2) in temp_bp_*.xml and the day's list EcoId&lt;yyyyMMdd&gt;.xml naming that file
        /// </summary>
        public static void WriteEcoBills(string tempDir, XmlDocument bills)
        {
            string dir = Path.Combine(tempDir, "eCOPrint");
            Directory.CreateDirectory(dir);
            string billFile = Path.Combine(dir, "temp_bp_" + DateTime.Now.ToString("yyyyMMddHHmmssfffffff") + ".xml");
            bills.Save(billFile);
            File.WriteAllText(Path.Combine(dir, "EcoId" + DateTime.Now.ToString("yyyyMMdd") + ".xml"),
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?> \n<EcoDoc> <EcoList> <EcoItem> \n<Path>" + billFile + "</Path><IsPrinted>false</IsPrinted> \n<DownloadDateTime>"
                + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "</DownloadDateTime></EcoItem></EcoList> </EcoDoc>");
        }

        /// <summary>
        /// A bill issued by the stand-in (GetBill2, as eCOPrint asks for it)
        /// </summary>
        public static XmlDocument IssueBill(ServiceStandIn service, string docId)
        {
            using (ZForm2Service zform = new ZForm2Service { Url = service.ZForm2Url })
            {
                XmlDocument bills = new XmlDocument();
                bills.LoadXml(zform.GetBill2(docId, "C1", "U1", "FX", "0"));
                return bills;
            }
        }

        /// <summary>
        /// Runs the eCO program on the bills until the condition holds, then ends it
        /// </summary>
        public static void RunEco(string tempDir, Func<bool> until)
        {
            using (Process eco = StartProgram("MivaTix.Print.ECO.exe", tempDir, "True", "PDFC", "0"))
            {
                try
                {
                    Assert.True(WaitFor(until, 120000), "eCO did not finish");
                }
                finally
                {
                    eco.Kill();
                    eco.WaitForExit(10000);
                }
            }
        }

        private static string Quote(string arg)
        {
            return "\"" + arg.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
