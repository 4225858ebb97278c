using System;
using System.IO;
using System.Linq;
using System.Text;
using Beldevo.Brabetra;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using BitMiracle.LibTiff.Classic;
using PdfSharp.Pdf;
using Xunit;
using Client = Beldevo.Brabetra.Client;

namespace Brabetra.Tests
{
    // Commits files to a node inside the server as source files (colour data files) or as 1-bit dot
    // files of one page (Colors: the separation of each file), as the client's NodeCommit does
    [Serializable]
    public class CommitFiles : IServerService
    {
        public int NodeID;
        public string[] Files;
        public string[] Colors;

        public object Process()
        {
            var ids = DBTrans.Snapshot().AutoSubmit(db =>
            {
                if (Colors == null)
                    return Files.Select(f => db.LoadOrCreate<SrcFile>(ResType.SourceFile, f)).ToList().Select(o => { db.SubmitChanges(); return o.ID; }).ToArray();
                var page = db.LoadOrCreate<DotFilePage>(StockTypes.DotPage, Files[0] + ".page");
                page.SetInfo(new DotFilePageInfo { Width = 144, Height = 108, ResX = 288, ResY = 288 });
                db.SubmitChanges();
                return Files.Select((f, i) =>
                {
                    var dot = db.LoadOrCreate<DotFile>(ResType.DotFile, DotFile.BuildName(f, Colors[i]));
                    db.SubmitChanges();
                    dot.DotPage = page;
                    dot.SetInfo(new DotFileInfo());
                    db.SubmitChanges();
                    return dot.ID;
                }).ToArray();
            });
            return CommitHelper.Commit(NodeID, ids, new string[0]);
        }
    }

    // Sets a setting of a JTP inside the server (HKLM\SOFTWARE\Beldevo\Brabetra\PJTP-<id>\<key>)
    [Serializable]
    public class SetJTPSetting : IServerService
    {
        public int JTPID;
        public string Key;
        public string Name;
        public string Value;

        public object Process()
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(string.Format(@"SOFTWARE\Beldevo\Brabetra\PJTP-{0:x4}\{1}", JTPID, Key)))
                key.SetValue(Name, Value);
            return 0;
        }
    }

    public class ProofTests
    {
        // a PDF of pages (width x 150 points) filled with one CMYK tint, and a spot on the last where asked
        internal static string MakeCMYKPDF(string dir, string name, int pages, int width, bool spot = false)
        {
            string path = Path.Combine(dir, name + ".pdf");
            using (var doc = new PdfDocument())
            {
                for (int i = 0; i < pages; i++)
                {
                    var page = doc.AddPage();
                    page.Width = PdfSharp.Drawing.XUnit.FromPoint(width);
                    page.Height = PdfSharp.Drawing.XUnit.FromPoint(150);
                    string content = "0.2 0.4 0.6 0.8 k 10 10 " + (width - 20) + " 100 re f";
                    if (spot && i == pages - 1)
                    {
                        var tint = new PdfDictionary(doc);
                        tint.Elements["/FunctionType"] = new PdfInteger(2);
                        tint.Elements["/Domain"] = new PdfArray(doc, new PdfReal(0), new PdfReal(1));
                        tint.Elements["/C0"] = new PdfArray(doc, new PdfReal(0), new PdfReal(0), new PdfReal(0), new PdfReal(0));
                        tint.Elements["/C1"] = new PdfArray(doc, new PdfReal(0), new PdfReal(0.91), new PdfReal(0.76), new PdfReal(0));
                        tint.Elements["/N"] = new PdfReal(1);
                        var spaces = new PdfDictionary(doc);
                        spaces.Elements["/CS0"] = new PdfArray(doc, new PdfName("/Separation"), new PdfName("/" + RipTests.Spot), new PdfName("/DeviceCMYK"), tint);
                        page.Resources.Elements["/ColorSpace"] = spaces;
                        content += " /CS0 cs 0.8 scn 20 20 40 40 re f";
                    }
                    page.Contents.AppendContent().CreateStream(Encoding.ASCII.GetBytes(content));
                }
                doc.Save(path);
            }
            return path;
        }

        // a 1-bit TIFF (144 x 108 at 288 dpi) with a block of dots
        internal static string MakeDotTIFF(string dir, string name)
        {
            string path = Path.Combine(dir, name + ".tif");
            using (var tiff = Tiff.Open(path, "w"))
            {
                tiff.SetField(TiffTag.IMAGEWIDTH, 144);
                tiff.SetField(TiffTag.IMAGELENGTH, 108);
                tiff.SetField(TiffTag.BITSPERSAMPLE, 1);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                tiff.SetField(TiffTag.XRESOLUTION, 288f);
                tiff.SetField(TiffTag.YRESOLUTION, 288f);
                tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                var row = new byte[18];
                for (int y = 0; y < 108; y++)
                {
                    for (int x = 0; x < row.Length; x++)
                        row[x] = (byte)(y < 54 && x < 9 ? 0xFF : 0);
                    tiff.WriteScanline(row, y);
                }
            }
            return path;
        }

        // the files printed on a device of the print manager
        internal static string[] Printed(ServerProcess server, string device = "Beldevo IJP A4")
        {
            string dir = Path.Combine(server.Dir, "Printed", device);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(o => o).ToArray() : new string[0];
        }

        internal static int TiffField(ServerProcess server, string file, TiffTag tag)
        {
            using (var tiff = Tiff.Open(Path.Combine(server.Dir, "Printed", "Beldevo IJP A4", file), "r"))
                return tiff.GetField(tag)[0].ToInt();
        }

        // a print JTP whose DeviceName setting names a device the print manager lacks fails the operation
        internal static void FailsOnUnknownDevice(ServerProcess server, int node, byte type)
        {
            int printed = Printed(server).Length;
            server.Server.ProcessService(new SetJTPSetting { JTPID = JTPRuntimeTests.JTPOf(server, type), Key = @"Center\Device", Name = "DeviceName", Value = "Beldevo IJP Z9" });
            var proc = RipTests.Run(server, node, MakeCMYKPDF(server.Dir, "lost", 1, 200));
            Assert.Equal(COORDINATORLib.OperStatus.Failed, JTPRuntimeTests.Oper(server, proc.ProcessID).Status);
            Assert.True(Reported(server, proc.ProcessID, "取打印机参数失败"));
            Assert.Equal(printed, Printed(server).Length);
        }

        internal static bool Reported(ServerProcess server, int proc, string text)
        {
            lock (server.Output)
                return server.Output.Any(o => o.Contains("proc " + proc + " ") && o.Contains(text));
        }

        internal static Beldevo.Brabetra.DB.Process Run(ServerProcess server, IServerService commit)
        {
            int proc = (int)server.Server.ProcessService(commit);
            ServerProcess.Until(() => JTPRuntimeTests.Process(server, proc).FinishTag == 1);
            return JTPRuntimeTests.Process(server, proc);
        }

        [Fact]
        public void RIPProofRipsEachPageAndPrintsItsSeparationsAndRefusesNoColourSolution()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Proof", 1, "", "");
                int node = RipTests.Node(server, job, 164);
                var proc = RipTests.Run(server, node, MakeCMYKPDF(server.Dir, "cmyk", 2, 200));

                Assert.Equal(0, proc.ErrorTag);
                Assert.Equal(new[] { "Black", "Cyan", "Magenta", "Yellow" }.SelectMany(o => new[] { "0001_cmyk_" + o + ".tif", "0002_cmyk_" + o + ".tif" }).OrderBy(o => o), Printed(server));

                server.Server.ProcessService(new SetNodeParam { NodeID = node, Attributes = new[] { ".//Proof2_ColorSetting", "FZ_ColorCorrection", "None" } });
                proc = RipTests.Run(server, node, MakeCMYKPDF(server.Dir, "none", 1, 200));
                Assert.Equal(COORDINATORLib.OperStatus.Failed, JTPRuntimeTests.Oper(server, proc.ProcessID).Status);
                Assert.True(Reported(server, proc.ProcessID, "没有选择色彩校正方案"));
                Assert.Equal(8, Printed(server).Length);
            }
        }

        [Fact]
        public void RIPProofPrintsEachColourDataFileAsItIsAndFailsOneThatIsNotThere()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Proof", 1, "", "");
                int node = RipTests.Node(server, job, 164);
                var files = new[] { "a", "b" }.Select(o => Path.Combine(server.Dir, o + ".mcf")).ToArray();
                foreach (var file in files)
                    File.WriteAllText(file, "colour data " + file);
                var proc = Run(server, new CommitFiles { NodeID = node, Files = files });

                Assert.Equal(0, proc.ErrorTag);
                Assert.Equal(new[] { "a.mcf", "b.mcf" }, Printed(server).Select(o => o.Substring(5)).OrderBy(o => o));

                string gone = Path.Combine(server.Dir, "gone.mcf");
                proc = Run(server, new CommitFiles { NodeID = node, Files = new[] { files[0], gone } });
                Assert.Equal(1, proc.ErrorTag);
                Assert.Equal(3, Printed(server).Length);
            }
        }

        [Fact]
        public void RDTProofTurnsTheDotPlatesOfAPageToToneAndPrintsThemAndStopsWithoutColourSolution()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("RDT", 1, "", "");
                int node = RipTests.Node(server, job, 165);
                var commit = new CommitFiles
                {
                    NodeID = node, Colors = new[] { "Cyan", "Black" },
                    Files = new[] { MakeDotTIFF(server.Dir, "page_C"), MakeDotTIFF(server.Dir, "page_K") },
                };
                var proc = Run(server, commit);

                Assert.Equal(0, proc.ErrorTag);
                var printed = Printed(server);
                Assert.Equal(new[] { "_Black.tif", "_Cyan.tif" }, printed.Select(o => o.Substring(o.LastIndexOf('_'))));
                Assert.Equal(8, TiffField(server, printed[1], TiffTag.BITSPERSAMPLE));

                server.Server.ProcessService(new SetNodeParam { NodeID = node, Attributes = new[] { ".//Proof2_ColorSetting", "FZ_ColorCorrection", "None" } });
                proc = Run(server, commit);
                Assert.Equal(COORDINATORLib.OperStatus.Aborted, JTPRuntimeTests.Oper(server, proc.ProcessID).Status);
                Assert.True(Reported(server, proc.ProcessID, "没有选择色彩校正方案"));
                Assert.Equal(2, Printed(server).Length);
            }
        }

        [Fact]
        public void AnOutputHotFolderGroupsThePlatesDroppedByPageAndTheRDTProofItFlowsToPrintsThem()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("HF2", 1, "", "");
                int hf = server.Server.JobLock(job).CreateOutputHotFolder(), node = RipTests.Node(server, job, 165);
                string dir = Directory.CreateDirectory(Path.Combine(server.Dir, "plates")).FullName;
                var client = server.Connect();
                client.Send<Client.ServerReturn>(new Client.NodeChain { JobID = job, ParentID = hf, ChildID = node, Head = 1, Tail = 2 });
                client.Send<Client.ServerReturn>(new Client.SetJTPParam
                {
                    NodeID = hf,
                    Content = new[] { "[HotFolder2]", "FZ_Path=" + dir, "FZ_Filter=", "FZ_SubDir=false", "FZ_ExternNames=BasicRule", "FZ_AutoDelete=true",
                        "FZ_OverTimeSub=false", "FZ_TimeValue=0", "FZ_PlateSub=true", "FZ_PlateValue=2" },
                });
                client.Send<Client.ServerReturn>(new Client.NodeHold { NodeID = hf, Hold = false });
                foreach (string plate in new[] { "p1_C", "p1_K", "p2_M", "p2_K" })
                    File.Move(MakeDotTIFF(server.Dir, plate), Path.Combine(dir, plate + ".tif"));

                ServerProcess.Until(() => Printed(server).Length == 4);
                using (var db = server.Database())
                {
                    var pages = db.Context.Resources.Where(o => o.Type == StockTypes.DotPage).ToList();
                    Assert.Equal(new[] { "p1", "p2" }, pages.Select(o => Path.GetFileName(o.Name)).OrderBy(o => o));
                    var dots = db.Context.Resources.Where(o => o.Type == StockTypes.DotChannelFile).Select(o => o.Name).ToList();
                    Assert.Equal(new[] { "p1_C.tif\nCyan", "p1_K.tif\nBlack", "p2_K.tif\nBlack", "p2_M.tif\nMagenta" }, dots.Select(Path.GetFileName).OrderBy(o => o));
                }
                Assert.Equal(new[] { "p1_K_Black.tif", "p1_K_Cyan.tif", "p2_K_Black.tif", "p2_K_Magenta.tif" }, Printed(server).Select(o => o.Substring(5)).OrderBy(o => o));
            }
        }

        [Fact]
        public void GrayPrintPrintsEachCopyOfEachPageAndFailsOnADeviceTheManagerLacks()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Gray", 1, "", "");
                int node = RipTests.Node(server, job, 241);
                server.Server.ProcessService(new SetNodeParam { NodeID = node, Attributes = new[] { ".//ImageSetterParams", "FZ_Copies", "2" } });
                var proc = RipTests.Run(server, node, MakeCMYKPDF(server.Dir, "gray", 2, 200));

                Assert.Equal(0, proc.ErrorTag);
                Assert.Equal(4, Printed(server).Count(o => o.EndsWith("_Black.tif")));
                Assert.Equal(4, Printed(server).Length);
                FailsOnUnknownDevice(server, node, 241);
            }
        }

        [Fact]
        public void ColorPrintPrintsTheSpotTooTilesAPageWiderThanTheMediaAndFailsOnADeviceTheManagerLacks()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Color", 1, "", "");
                int node = RipTests.Node(server, job, 242);
                var proc = RipTests.Run(server, node, MakeCMYKPDF(server.Dir, "spot", 1, 200, true));

                Assert.Equal(0, proc.ErrorTag);
                Assert.Equal(new[] { "Black", "Cyan", "Magenta", RipTests.Spot, "Yellow" }.Select(o => "0001_page_" + o + ".tif"), Printed(server));

                server.Server.ProcessService(new SetNodeParam { NodeID = node, Attributes = new[] { ".//ImageSetterParams", "FZ_EnableSplit", "true" } });
                proc = RipTests.Run(server, node, MakeCMYKPDF(server.Dir, "wide", 1, 700));
                Assert.Equal(0, proc.ErrorTag);
                // 700 points at 144 dpi on 210 mm: two tiles across, each of the media's width at most
                var widths = new[] { "0002_page_Cyan.tif", "0003_page_Cyan.tif" }.Select(o => TiffField(server, o, TiffTag.IMAGEWIDTH)).ToArray();
                Assert.Equal(1400, widths.Sum());
                Assert.All(widths, o => Assert.True(o < 210 / 25.4 * 144 + 32));
                Assert.Equal(13, Printed(server).Length);
                // where the media may be exceeded too, the split still tiles it
                server.Server.ProcessService(new SetNodeParam { NodeID = node, Attributes = new[] { ".//ImageSetterParams", "EnableExceedMedia", "true" } });
                Assert.Equal(0, RipTests.Run(server, node, MakeCMYKPDF(server.Dir, "wider", 1, 700)).ErrorTag);
                Assert.Equal(1400, new[] { "0004_page_Cyan.tif", "0005_page_Cyan.tif" }.Sum(o => TiffField(server, o, TiffTag.IMAGEWIDTH)));
                FailsOnUnknownDevice(server, node, 242);
            }
        }
    }
}
