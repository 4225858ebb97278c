using System;
using System.Collections;
using System.IO;
using System.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Interop;
using Beldevo.RIP;
using Beldevo.RIP.Local;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.RIP;
using Xunit;

namespace Brabetra.Tests
{
    // Runs 064's HostSvc on a CLR host inside the server: the name for a.pdf beside a.pdf, the JTPs'
    // setup folder setting, a copy into a missing folder
    [Serializable]
    public class RunHostSvc : IServerService
    {
        public string Dir;

        public object Process()
        {
            IClrHost clr = COMActivator.CreateInprocHost().CLRHost();
            File.WriteAllText(Path.Combine(Dir, "a.pdf"), "a");
            return new[]
            {
                clr.HostSvc<string>("FormatDstFile", Dir, "a.pdf", false),
                clr.HostSvc<string>("GetBrabetraParam", null, "PrinterJtp_SetupDir"),
                clr.HostSvc<string>("CopyFile", Path.Combine(Dir, "new"), Path.Combine(Dir, "a.pdf"), "b.pdf", false),
            };
        }
    }

    public class RipPolicyTests
    {
        // the page dot policy and the ticket of a rip, set in its context; the work ends with the RIP
        class PolicyFilter : RipFilter
        {
            public IPageDotPolicy Policy;
            public IDictionary Ticket;
            public string File;

            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
            {
                context[typeof(RipDict)] = Ticket;
                context[typeof(IPageDotPolicy)] = Policy;
                return FilterChain.Chain(base.Init(rip, item, context), (IRipParticipant)new Participant { Item = item, File = File });
            }

            class Participant : RipParticipant
            {
                public IWorkItem Item;
                public string File;

                public override int Ordinal
                {
                    get { return 1; }
                }

                public override void RipParam(ContextDict context, ref RipItem item)
                {
                    item.file = File;
                    base.RipParam(context, ref item);
                }

                public override void PostRip(ContextDict context, int result)
                {
                    base.PostRip(context, result);
                    RipHelper.Complete(Item, result);
                }
            }
        }

        // page 1 of two.pdf ripped at 144 dpi (bits per pixel) through a process host with a RIP resource
        static void Rip(string pdf, int bits, IPageDotPolicy policy)
        {
            var platform = new Beldevo.Platform();
            platform.InitPersistMan(new Beldevo.PlatformServices.FakePersist());
            object token = platform.Enter();
            try
            {
                IProcessHost host = ProcessingExAct.Activate();
                Processing.ResourceBasedV(host);
                host.Install(new Ripping());
                host.Install(new DefaultPageDotPlugin());
                host.Install(new Dict2TicketPlugin());
                var device = new Hashtable { { RipDictKey.HWResolution, new float[] { 144, 144 } }, { RipDictKey.BitsPerPixel, bits } };
                host.InstallFilter<IRipFilter>(new PolicyFilter
                {
                    Policy = policy, File = pdf,
                    Ticket = new Hashtable { { RipDictKey.Device, device }, { RipDictKey.PageNumber, 1 } },
                });
                var rip = new RipInstIA { Host = Environment.MachineName, ModuleName = "PDFRIP.dll" };
                Assert.True(rip.Load());
                host.Request<IResCluster>().Add(rip);
                host.Initiate();
                var item = new WorkItemV(pdf) { Input = new GenericRIP(new FilterSink()) };
                host.Request<IEnqueue>().Enqueue(item);
                ServerProcess.Until(item.IsCompleted);
                Assert.Equal(ItemStatus.Complete, item.Status & ItemStatus.CompleteMask);
                host.Shutdown();
            }
            finally
            {
                platform.Leave(token);
            }
        }

        static ImageAccessClass Tiff(string path)
        {
            var image = new ImageAccessClass();
            image.LoadTiff(path);
            Assert.Equal(1, image.IsValid);
            return image;
        }

        static bool Dot(ImageAccessClass image, int x, int y)
        {
            return (((byte[][])image.ReadDot())[y][x >> 3] & (0x80 >> (x & 7))) != 0;
        }

        [Fact]
        public void DotPoliciesWriteTheDotFilesTheirNamesAndFormatsSay()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rip-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                string pdf = RipTests.MakeTwoPDF(dir), p = Path.Combine(dir, "p"), m = Path.Combine(dir, "m");
                Rip(pdf, 1, new SaveTIFPolicy(p));
                Assert.Equal(new[] { "p.0001.00", "p.0001.01", "p.0001.02", "p.0001.03" }, Directory.GetFiles(dir, "p.*").Select(Path.GetFileName).OrderBy(o => o));

                // mirrored: the black of x 30 (the page's rectangle from 20) is at the other side
                Rip(pdf, 1, new ChangeTIFSavePolicy(null, m, true, false));
                var plain = Tiff(p + ".0001.03");
                var mirrored = Tiff(m + ".0001.03");
                int width = (int)plain.DotInfo2().Width, y = 100;
                Assert.True(Dot(plain, 30, y) && !Dot(plain, width - 31, y));
                Assert.True(Dot(mirrored, width - 31, y) && !Dot(mirrored, 30, y));

                // the 1-bit preview: 8-bit gray at 72 dpi beside the policy after it
                Rip(pdf, 1, new PreviewPolicy(new SaveTIFPolicy(Path.Combine(dir, "n")), Path.Combine(dir, "v")));
                var preview = Tiff(Path.Combine(dir, "v.1.0")).DotInfo2();
                Assert.Equal(new[] { 8f, 72f, 150f }, new[] { preview.BitPC, preview.fResX, preview.Height });
                Assert.True(File.Exists(Path.Combine(dir, "n.0001.00")));

                Rip(pdf, 1, new TiffFilePolicy(dir, "{0}_{1}.tif"));
                Assert.True(new[] { "Cyan", "Magenta", "Yellow", "Black" }.All(o => File.Exists(Path.Combine(dir, "1_" + o + ".tif"))));

                Rip(pdf, 1, new Beldevo.Brabetra.JTP.Screen.FmpPolicy(Path.Combine(dir, "f")) { PackFormat = 2 });
                Assert.Equal(1, Tiff(Path.Combine(dir, "f.1.3.fmp")).IsValid);
                Assert.Equal(8u, Tiff(Path.Combine(dir, "f.1.3.fmp.tif")).DotInfo2().BitPC);

                // at 8 bits the preview policy adds no preview
                Rip(pdf, 8, new PreviewPolicy(new SaveTIFPolicy(Path.Combine(dir, "e")), Path.Combine(dir, "w")));
                Assert.True(File.Exists(Path.Combine(dir, "e.0001.00")));
                Assert.Empty(Directory.GetFiles(dir, "w.*"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void HostSvcNamesAFreeFileReadsTheSettingAndCopiesIntoAMissingFolder()
        {
            using (var server = new ServerProcess())
            {
                var result = (string[])server.Server.ProcessService(new RunHostSvc { Dir = server.Dir });
                Assert.Equal(Path.Combine(server.Dir, "a_0001.pdf"), result[0]);
                Assert.Equal(server.Dir, result[1].TrimEnd('/'));
                Assert.True(File.Exists(Path.Combine(server.Dir, "new", "b.pdf")));
            }
        }
    }
}
