using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Xml;
using Beldevo.Brabetra;
using Beldevo.Brabetra.DB;
using EventSys;
using Xunit;

// Mono's ConfigurationManager is not thread-safe on first use (DataContractSerializer reads its section):
// test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brabetra.Tests
{
    // The built server (Brabetra.Server.exe) run under Mono in a folder of its own, as the README starts it.
    public sealed class ServerProcess : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "brabetra-" + Guid.NewGuid().ToString("N"));
        private readonly System.Diagnostics.Process _proc;

        static ServerProcess()
        {
            ChannelServices.RegisterChannel(new TcpClientChannel(), false);
        }

        public ServerProcess(Action<string> prepare = null)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in Directory.GetFiles(bin, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".db")))
            {
                string dst = Path.Combine(Dir, file.Substring(bin.Length).TrimStart('/'));
                Directory.CreateDirectory(Path.GetDirectoryName(dst));
                File.Copy(file, dst);
            }
            // the client service (WCF) on a free port of its own, as the README says to move it
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            ClientAddress = string.Format("net.tcp://localhost:{0}/ElecrocService", ((System.Net.IPEndPoint)free.LocalEndpoint).Port);
            free.Stop();
            string config = Path.Combine(Dir, "Brabetra.Server.exe.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("net.tcp://localhost:9190/ElecrocService", ClientAddress));
            if (prepare != null)
                prepare(Dir);
            var start = new ProcessStartInfo("mono", "Brabetra.Server.exe")
            {
                WorkingDirectory = Dir,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Dir, "registry");
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            _proc = System.Diagnostics.Process.Start(start);
            var started = new ManualResetEvent(false);
            string url = null;
            new Thread(() =>
            {
                string line;
                while ((line = _proc.StandardOutput.ReadLine()) != null)
                {
                    lock (Output)
                        Output.Add(line);
                    if (line.StartsWith("Brabetra server started on "))
                    {
                        url = line.Substring("Brabetra server started on ".Length);
                        started.Set();
                    }
                }
                started.Set();
            }) { IsBackground = true }.Start();
            Assert.True(started.WaitOne(60000) && url != null, "the server did not start");
            // this server, not another one on the ports its clients look at
            Server = (Beldevo.Brabetra.SolvoVio)System.Runtime.Remoting.RemotingServices.Connect(typeof(Beldevo.Brabetra.SolvoVio), url);
        }

        // the lines the server wrote
        public readonly System.Collections.Generic.List<string> Output = new System.Collections.Generic.List<string>();

        // waits until the condition holds (polling), at most a minute
        public static void Until(Func<bool> condition)
        {
            var end = DateTime.Now.AddMinutes(1);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(200);
            }
        }

        public Beldevo.Brabetra.SolvoVio Server { get; private set; }

        // the address of the server's client service (005 ElecrocService)
        public string ClientAddress { get; private set; }

        public string Share
        {
            get { return Path.Combine(Dir, "Elecroc"); }
        }

        public DBContext Database()
        {
            return new DBContext("Data Source=" + Path.Combine(Dir, "Elecroc.db"));
        }

        // ends standard input, as the README's start stops; returns the exit code
        public int Stop()
        {
            _proc.StandardInput.Close();
            Assert.True(_proc.WaitForExit(30000));
            return _proc.ExitCode;
        }

        public void Dispose()
        {
            if (!_proc.HasExited)
                Stop();
            Directory.Delete(Dir, true);
        }
    }

    [Serializable]
    public class ServerEvent : Event
    {
    }

    public class ServerStartTests
    {
        [Fact]
        public void StartsLoadsExtensionsAnswersAndStopsSavingTheEventLog()
        {
            using (var server = new ServerProcess())
            {
                Assert.Equal(9090, server.Server.ProbeServer());

                // ServerStartupArgs: the start adds the FounderShare path to SysData\config.cfg
                string cfg = Path.Combine(server.Share, "SysData", "config.cfg");
                for (int i = 0; i < 100 && !File.ReadAllText(cfg).Contains("FounderShare"); i++)
                    Thread.Sleep(100);
                Assert.Contains("FounderShare", File.ReadAllText(cfg));

                Assert.Empty(server.Server.FetchEvents(0));
                Assert.Equal(0, server.Stop());
                Assert.True(File.Exists(Path.Combine(server.Share, "SysData", "EventLog.sys")));
            }
        }

        [Fact]
        public void FetchEventsReturnsTheEventsQueuedSinceAnId()
        {
            Action<string> log = dir =>
            {
                var queue = new EventQueue();
                queue.Push(new ServerEvent());
                queue.Push(new ServerEvent());
                Directory.CreateDirectory(Path.Combine(dir, "Elecroc", "SysData"));
                using (var file = File.Create(Path.Combine(dir, "Elecroc", "SysData", "EventLog.sys")))
                    new BinaryFormatter().Serialize(file, queue);
            };
            using (var server = new ServerProcess(log))
            {
                var events = server.Server.FetchEvents(1);
                Assert.Equal(new[] { 1 }, events.Select(e => e.EventID));
                Assert.IsType<ServerEvent>(events[0].Event);
            }
        }
    }

    public class ServerJobTests
    {
        // a JTP in the JTPs table, with its parameter file
        private static void NormJTP(string dir)
        {
            File.WriteAllText(Path.Combine(dir, "Norm.xml"), "<JDF Type=\"Norm\" />");
            using (var db = new DBContext("Data Source=" + Path.Combine(dir, "Elecroc.db")))
            {
                db.Context.JTPs.InsertOnSubmit(new JTP
                {
                    JTPName = "Norm", JTPType = 100, JTPVersion = "1", MachineName = Environment.MachineName,
                    XMLLoc = dir + "/", XMLName = "Norm.xml", UnitDes = "", Users = "", ErrDes = "",
                });
                db.Context.SubmitChanges();
            }
        }

        [Fact]
        public void JobsAreCreatedPrioritisedAbortedAndDeletedWithTheirNodes()
        {
            using (var server = new ServerProcess(NormJTP))
            {
                var s = server.Server;
                int job = s.CreateJob("Daily", 1, "", "");
                int node = s.JobLock(job).CreateNode(1);
                string jdf = Path.Combine(server.Dir, "proc.jdf");
                File.WriteAllText(jdf, "<JDF />");
                int proc = s.CommitProcess(job, jdf, 10, "", 1);

                Assert.Equal(0, s.ChangePriority(proc, 60));
                Assert.Equal(0, s.AbortProcess(proc));
                using (var db = server.Database())
                {
                    Assert.Equal("Daily", db.Context.Jobs.Single(o => o.JobID == job).JobName);
                    var p = db.Context.Processes.Single(o => o.ProcessID == proc);
                    Assert.Equal(new byte[] { 60, 1 }, new[] { p.Priority, p.CancelTag });
                }
                string param = Directory.GetFiles(server.Share, "Node*.xml", SearchOption.AllDirectories).Single();

                Assert.Equal(0, s.DeleteJob(job));
                using (var db = server.Database())
                    Assert.False(db.Context.Jobs.Any(o => o.JobID == job) || db.Context.Nodes.Any(o => o.ID == node));
                Assert.False(File.Exists(param));
                var e = Assert.ThrowsAny<Exception>(() => s.DeleteJob(job));
                Assert.Equal(unchecked((int)COORDINATORLib.CoordinatorError.NotFound).ToString(), e.Message);
            }
        }

        [Fact]
        public void TicketNodesAreWrittenForAJTPFromTheJTPsTableAndForAHotFolder()
        {
            using (var server = new ServerProcess(NormJTP))
            {
                var ticket = server.Server.JobLock(server.Server.CreateJob("Nodes", 1, "", ""));
                int jtpNode = ticket.CreateNode(1);
                int hotFolder = ticket.CreateHotFolder();

                using (var db = server.Database())
                {
                    var n = db.Context.Nodes.Single(o => o.ID == jtpNode);
                    Assert.Equal(new int?[] { 100, 1 }, new int?[] { n.NodeType, n.JtpID });
                    Assert.Equal(-1, db.Context.Nodes.Single(o => o.ID == hotFolder).NodeType);
                }
                Assert.Equal(new[] { jtpNode, hotFolder }.OrderBy(o => o), ticket.NodeID().OrderBy(o => o));
            }
        }

        [Fact]
        public void ATicketSavedFromOneJobLoadsIntoAnother()
        {
            using (var server = new ServerProcess(NormJTP))
            {
                var from = server.Server.JobLock(server.Server.CreateJob("From", 1, "", ""));
                from.CreateNode(1);
                from.CreateHotFolder();
                var to = server.Server.JobLock(server.Server.CreateJob("To", 1, "", ""));

                from.SaveTicket("daily", "tester", "2026-12-10");
                to.LoadTicket("daily", 0, 0);

                using (var db = server.Database())
                {
                    var types = db.Context.Nodes.Where(o => o.JobID == to.JobID).Select(o => o.NodeType);
                    Assert.Equal(new[] { -1, 100 }, types.OrderBy(o => o));
                }
            }
        }
    }
}
