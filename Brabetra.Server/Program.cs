using System;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using COORDINATORLib;
using Microsoft.Win32;

namespace Brabetra.Server
{
    /// <summary>
    ///     The server's start, in the native server's place: it publishes the managed server
    ///     (SolvoVio) on the .NET Remoting TCP channel where its clients look, with the
    ///     coordinator as its lord, runs until Ctrl+C or the end of standard input, then shuts
    ///     it down.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            DefaultSettings();
            ChannelServices.RegisterChannel(new TcpChannel(9090), false);
            Beldevo.Brabetra.SolvoVio.PublishServer(new SequEventClass());
            Console.WriteLine("Brabetra server started on tcp://localhost:9090/SolvoVio");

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
        ///     The settings the server reads (HKLM\SOFTWARE\Beldevo\Elecroc), where they are
        ///     missing: this machine, and the share "Elecroc" beside the server.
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
            }
        }

        private static void Default(RegistryKey key, string name, object value)
        {
            if (key.GetValue(name) == null)
                key.SetValue(name, value);
        }
    }
}
