using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Xml.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.DB;
using COORDINATORLib;
using Microsoft.Win32;

namespace Brabetra.Server
{
    /// <summary>
    ///     The server's start, in the native server's place: it publishes the managed server
    ///     (SolvoVio) on the .NET Remoting TCP channel where its clients look, with the
    ///     coordinator as its lord, has the coordinator start the JTPs of this machine, runs
    ///     until Ctrl+C or the end of standard input, then shuts it down.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            DefaultSettings();
            // the JTPs' own files go under the all-users profile (Pdf2Eps' working names): beside the server where unset
            if (Environment.GetEnvironmentVariable("ALLUSERSPROFILE") == null)
                Environment.SetEnvironmentVariable("ALLUSERSPROFILE", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProgramData"));
            DefaultJTPs();
            DefaultJTPSettings();
            int port = RegisterChannel();
            var lord = new SequEventClass();
            Beldevo.Brabetra.SolvoVio.PublishServer(lord);
            lord.StartJTPs();
            Console.WriteLine("Brabetra server started on tcp://localhost:{0}/SolvoVio", port);

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (o, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            new Thread(() =>
            {
                while (Console.In.ReadLine() != null)
                {
                }
                stop.Set();
            }) { IsBackground = true }.Start();

            stop.WaitOne();
            Beldevo.Brabetra.SolvoVio.Instance.Shutdown();
            Console.WriteLine("Brabetra server stopped");
            return 0;
        }

        /// <summary>
        ///     The server's channel: the first free port of 9090 to 9099, where its clients look for it.
        /// </summary>
        private static int RegisterChannel()
        {
            for (int port = 9090; ; port++)
            {
                try
                {
                    ChannelServices.RegisterChannel(new TcpChannel(port), false);
                    return port;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    if (port == 9099)
                        throw;
                }
            }
        }

        /// <summary>
        ///     The settings the server reads (HKLM\SOFTWARE\Beldevo\Elecroc), where they are
        ///     missing: this machine, and the share "Elecroc" beside the server (with its folders
        ///     of jobs, of the client's marks and of the proofs' tone curves).
        /// </summary>
        private static void DefaultSettings()
        {
            string share = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Elecroc");

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Beldevo\Elecroc"))
            {
                Default(key, "Server", Environment.MachineName);
                Default(key, "NetShare", share);
                Default(key, "JobPath", Path.Combine(share, "Jobs"));
                Default(key, "JobAliasPath", Path.Combine(share, "JobAlias"));
                Default(key, "Server_SetupDir", AppDomain.CurrentDomain.BaseDirectory);
                Default(key, "HFInterval", 10);
                key.Flush();
                Directory.CreateDirectory((string)key.GetValue("JobPath"));
                Directory.CreateDirectory(Path.Combine((string)key.GetValue("NetShare"), "Marks"));
                Directory.CreateDirectory(Path.Combine((string)key.GetValue("NetShare"), "Resources", "Proof2", "ToneCurve", "CMYK"));
            }
        }

        /// <summary>
        ///     The JTPs of this server (Elecroc/JTPs/JTPs.xml beside the server, the rows its installer
        ///     wrote): a JTPs row on this machine for each that has none, its parameter file in that folder
        ///     and beside it the folder of its parameter templates (&lt;name&gt;.tpls).
        /// </summary>
        private static void DefaultJTPs()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Elecroc", "JTPs");
            using (var db = DBContext.Default())
            {
                foreach (var jtp in XDocument.Load(Path.Combine(dir, "JTPs.xml")).Root.Elements("JTP"))
                {
                    byte type = byte.Parse(jtp.Attribute("Type").Value);
                    Directory.CreateDirectory(Path.Combine(dir, Path.GetFileNameWithoutExtension(jtp.Attribute("XMLName").Value) + ".tpls"));
                    if (db.Context.JTPs.Any(o => o.JTPType == type && o.MachineName == Environment.MachineName))
                        continue;
                    db.Context.JTPs.InsertOnSubmit(new JTP
                    {
                        JTPName = jtp.Attribute("Name").Value, JTPType = type, JTPVersion = "1",
                        MachineName = Environment.MachineName, XMLLoc = dir + Path.DirectorySeparatorChar,
                        XMLName = jtp.Attribute("XMLName").Value, UnitDes = "", Users = "", ErrDes = "",
                    });
                }
                db.Context.SubmitChanges();
            }
        }

        /// <summary>
        ///     The settings the JTPs read (HKLM\SOFTWARE\Beldevo\Brabetra), where they are missing: the
        ///     setup folder of the JTPs (this server's), the server (this machine, as under Elecroc; the colour
        ///     tickets name the profiles on its share) and each JTP's dot-file folder (PJTP-{id:x4}\BmpPath,
        ///     Elecroc/Dots/{id:x4} beside the server); for the inkjet JTPs their printer (Center\Device:
        ///     DeviceName, a device of the print manager, and Printer, the printer's name) and how many
        ///     engines of a kind they run (Center\Amount).
        /// </summary>
        private static void DefaultJTPSettings()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Beldevo\Brabetra"))
            using (var db = DBContext.Default())
            {
                Default(key, "PrinterJtp_SetupDir", AppDomain.CurrentDomain.BaseDirectory);
                Default(key, "Server", Environment.MachineName);
                foreach (var row in db.Context.JTPs.Where(o => o.MachineName == Environment.MachineName).Select(o => new { o.JTPID, o.JTPType }).ToList())
                {
                    int id = row.JTPID;
                    using (RegistryKey jtp = key.CreateSubKey(string.Format("PJTP-{0:x4}", id)))
                        Default(jtp, "BmpPath", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Elecroc", "Dots", id.ToString("x4")));
                    if (!PrinterJTPs.Contains(row.JTPType))
                        continue;
                    using (RegistryKey center = key.CreateSubKey(string.Format(@"PJTP-{0:x4}\Center", id)))
                        Default(center, "Amount", 1);
                    using (RegistryKey device = key.CreateSubKey(string.Format(@"PJTP-{0:x4}\Center\Device", id)))
                    {
                        Default(device, "DeviceName", "Beldevo IJP A4");
                        Default(device, "Printer", "Proofer 1");
                    }
                }
                key.Flush();
            }
        }

        /// <summary>The JTPs that print on inkjet printers: RIPProof, RDTProof, GrayPrint, ColorPrint.</summary>
        private static readonly byte[] PrinterJTPs = { 164, 165, 241, 242 };

        private static void Default(RegistryKey key, string name, object value)
        {
            if (key.GetValue(name) == null)
                key.SetValue(name, value);
        }
    }
}
