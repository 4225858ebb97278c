using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.Client.PreviewSession;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Stock;
using Xunit;

namespace Brabetra.Tests
{
    // The desktop client's side of 005's client service: requests to the started server over WCF
    public static class ClientService
    {
        private static Binding Binding()
        {
            var encoding = new BinaryMessageEncodingBindingElement();
            encoding.ReaderQuotas.MaxStringContentLength = 16 << 20;
            return new CustomBinding(encoding, new TcpTransportBindingElement { MaxReceivedMessageSize = 16 << 20 });
        }

        public static IElecrocClient Connect(this ServerProcess server)
        {
            return new ChannelFactory<IElecrocClient>(Binding(), new EndpointAddress(server.ClientAddress)).CreateChannel();
        }

        // a request's reply; its fault (see Fault) as an exception with the fault's text
        public static T Send<T>(this IElecrocClient client, ClientRequest req)
            where T : ServerReturn
        {
            try
            {
                return (T)client.Request(req);
            }
            catch (SerializationException)
            {
                string address = ((IClientChannel)client).RemoteAddress.Uri.ToString();
                throw new InvalidOperationException(System.Threading.Tasks.Task.Run(() => RawFault(address, req)).Result.Value);
            }
        }

        // The fault a request gets (null if none): a Mono client can't read a ServerFault subclass, so the
        // request goes as the contract writes it through a session channel and the reply's detail is read
        // (on a pool thread: opening the channel on the test's synchronization context does not return)
        public static XElement Fault(this ServerProcess server, ClientRequest req)
        {
            return System.Threading.Tasks.Task.Run(() => RawFault(server.ClientAddress, req)).Result;
        }

        private static XElement RawFault(string address, ClientRequest req)
        {
            var factory = Binding().BuildChannelFactory<IDuplexSessionChannel>();
            factory.Open();
            var channel = factory.CreateChannel(new EndpointAddress(address));
            channel.Open();
            try
            {
                var msg = Message.CreateMessage(MessageVersion.Soap12WSAddressing10,
                    "http://tempuri.org/IElecrocClient/Request", new RequestBody(req));
                msg.Headers.MessageId = new UniqueId();
                msg.Headers.ReplyTo = new EndpointAddress("http://www.w3.org/2005/08/addressing/anonymous");
                msg.Headers.To = new Uri(address);
                channel.Send(msg);
                var reply = channel.Receive(TimeSpan.FromMinutes(1));
                if (!reply.IsFault)
                    return null;
                var detail = XElement.Parse(reply.ToString()).Descendants()
                    .First(o => o.Name.LocalName == "Detail");
                return (XElement)detail.FirstNode;
            }
            finally
            {
                channel.Close();
                factory.Close();
            }
        }

        private class RequestBody : BodyWriter
        {
            private readonly ClientRequest _req;

            public RequestBody(ClientRequest req)
                : base(true)
            {
                _req = req;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                writer.WriteStartElement("Request", "http://tempuri.org/");
                new DataContractSerializer(typeof(ClientRequest), "req", "http://tempuri.org/", new[] { _req.GetType() })
                    .WriteObject(writer, _req);
                writer.WriteEndElement();
            }
        }
    }

    public class ClientServiceTests
    {
        [Fact]
        public void NodesAreChainedRenamedAndBrokenAndAMissingNodeIsAFault()
        {
            int other = 0;
            // another machine's JTP of the decrypt type, as its installer registered it
            Action<string> register = dir =>
            {
                using (var db = new Beldevo.Brabetra.DBContext("Data Source=" + Path.Combine(dir, "Elecroc.db")))
                {
                    var row = new Beldevo.Brabetra.DB.JTP { JTPName = "Decrypt2", JTPType = (byte)JtpType.PDFDECRYPT, JTPVersion = "1", MachineName = "other", XMLLoc = "", XMLName = "", UnitDes = "", Users = "", ErrDes = "" };
                    db.Context.JTPs.InsertOnSubmit(row);
                    db.Context.SubmitChanges();
                    other = row.JTPID;
                }
            };
            using (var server = new ServerProcess(register))
            {
                int job = server.Server.CreateJob("Chain", 1, "", "");
                int jtp = JTPRuntimeTests.JTPOf(server, (byte)JtpType.PDFDECRYPT);
                int a = server.Server.JobLock(job).CreateNode(jtp), b = server.Server.JobLock(job).CreateNode(jtp);
                var client = server.Connect();

                client.Send<ServerReturn>(new NodeChain { JobID = job, ParentID = a, ChildID = b, Head = 1, Tail = 2 });
                client.Send<ServerReturn>(new RenameNode { NodeID = b, Alias = "second" });
                var info = client.Send<RetNodeInfo>(new GetNodeInfo { NodeID = b }).Info;
                Assert.Equal(new[] { a }, info.Parents);
                Assert.Equal("second", info.Alias);
                Assert.True(File.Exists(Path.Combine(server.Share, "Jobs", job.ToString("x8"), "LineCondition1_2.xml")));
                // another JTP of the node's type takes the node
                client.Send<ServerReturn>(new SetNodeJTP { NodeID = b, JTPID = other });
                using (var db = server.Database())
                    Assert.Equal(other, db.Context.Nodes.Single(o => o.ID == b).JtpID);

                client.Send<ServerReturn>(new NodeChainBreak { JobID = job, ParentID = a, ChildID = b, Head = 2, Tail = 1 });
                Assert.Empty(client.Send<RetNodeInfo>(new GetNodeInfo { NodeID = b }).Info.Parents);

                int compose = client.Send<RetCreateComposeNode>(new CreateComposeNode { JobID = job }).NodeID;
                int clip = client.Send<RetCreateClipNode>(new CreateClipNode { JobID = job }).NodeID;
                Assert.Equal(new[] { a, b, compose, clip }, client.Send<RetNodeList>(new GetNodeList { JobID = job }).NodeIDs);

                var fault = server.Fault(new GetNodeInfo { NodeID = 9999 });
                Assert.Equal("UnspecifiedFault", fault.Name.LocalName);
                Assert.Contains("Node 9999 not found", fault.Value);
                // a request that no handler takes
                fault = server.Fault(new SetJTPProps());
                Assert.Equal("NoHandlerFoundFault", fault.Name.LocalName);
                Assert.Contains("Beldevo.Brabetra.Client.SetJTPProps", fault.Value);
            }
        }

        // a job with a node of the decrypt JTP (over remoting)
        internal static int DecryptNode(ServerProcess server, out int job, out int jtp)
        {
            job = server.Server.CreateJob("Client", 1, "", "");
            jtp = JTPRuntimeTests.JTPOf(server, (byte)JtpType.PDFDECRYPT);
            return server.Server.JobLock(job).CreateNode(jtp);
        }

        // PDF files as resources, as a hot folder leaves them
        internal static int[] AddPDFs(ServerProcess server, params string[] names)
        {
            using (var db = server.Database())
            {
                var pdfs = names.Select(o => db.LoadOrCreate<PDFFile>(ResType.PDFFile, JTPRuntimeTests.MakePDF(server.Dir, o, 1, null))).ToList();
                db.SubmitChanges();
                return pdfs.Select(o => o.ID).ToArray();
            }
        }

        internal static RetAsyncOP Finish(IElecrocClient client, RetAsyncOP op)
        {
            ServerProcess.Until(() => (op = client.Send<RetAsyncOP>(new PollAsyncOP { ID = op.ID })).Result.HasValue);
            return op;
        }

        [Fact]
        public void ACommittedNodeIsAbortedAndItsJobDestroyedOnlyOnceNothingRuns()
        {
            using (var server = new ServerProcess())
            {
                int job, jtp, node = DecryptNode(server, out job, out jtp);
                var client = server.Connect();
                Assert.Equal(0, client.Send<RetInt>(new Beldevo.Brabetra.Client.ControlJTP { JTPID = jtp, Code = ControlJTPCode.StopJTP }).Value);

                int proc = client.Send<RetNodeCommit>(new NodeCommit { NodeID = node, ResID = AddPDFs(server, "a", "b"), UserID = 1 }).ProcID;
                Assert.Equal(0, JTPRuntimeTests.Process(server, proc).FinishTag);
                Assert.Equal(2, Finish(client, client.Send<RetAsyncOP>(new DestroyJob { JobID = job })).Result);

                client.Send<ServerReturn>(new AbortNode { NodeID = node, nAbortType = AbortType.AbortNotFinished });
                ServerProcess.Until(() => JTPRuntimeTests.Process(server, proc).FinishTag == 1);
                Assert.Equal(1, JTPRuntimeTests.Process(server, proc).CancelTag);

                Assert.Equal(0, Finish(client, client.Send<RetAsyncOP>(new DestroyJob { JobID = job })).Result);
                using (var db = server.Database())
                    Assert.Null(db.JobFromID(job));
            }
        }

        // a one-page PDF as a page resource of the given type (2: a single page, 3: a page in a PDF)
        internal static int AddPage(ServerProcess server, string name, byte type)
        {
            using (var db = server.Database())
            {
                var page = db.LoadOrCreate<PageFile>(type, PageFile.BuildName(JTPRuntimeTests.MakePDF(server.Dir, name, 1, null), 1));
                page.SetInfo(new PagePDFInfo { BBox = new float[] { 0, 0, 595, 842 }, SepColor = new string[0] });
                db.SubmitChanges();
                return page.ID;
            }
        }

        [Fact]
        public void InputsAreListedByNameStoresKeptAndOnlyASinglePageBecomesAMark()
        {
            using (var server = new ServerProcess())
            {
                int job, jtp, node = DecryptNode(server, out job, out jtp);
                var client = server.Connect();
                var pdfs = AddPDFs(server, "b", "c", "a");
                client.Send<ServerReturn>(new SetNodeInput { NodeID = node, Input = pdfs });
                var inputs = client.Send<RetResInfo>(new GetNodeInput { NodeID = node, SortType = ResSortType.Name }).Info;
                Assert.Equal(new[] { pdfs[2], pdfs[0], pdfs[1] }, inputs.Select(o => o.ResID));

                foreach (var name in new[] { "Proofs", "Films" })
                    client.Send<ServerReturn>(new AddStoreReq { JobID = job, Name = name, Creator = "me", Description = "" });
                var stores = client.Send<RetStoreListInfo>(new GetStoreListReq { JobID = job }).Infos;
                Assert.Equal(new[] { "Films", "Proofs" }, stores.Select(o => o.Name).OrderBy(o => o));
                Assert.True(Directory.Exists(Path.Combine(server.Share, "Jobs", job.ToString("x8"), "Stores", "Films")));
                // a page whose file is gone is not stored
                int gone = AddPage(server, "gone", 2), films = stores.Single(o => o.Name == "Films").StoreID;
                using (var db = server.Database())
                {
                    db.AddDepend(pdfs[0], gone, DateTime.Now);
                    db.SubmitChanges();
                }
                File.Delete(Path.Combine(server.Dir, "gone.pdf"));
                Assert.NotNull(server.Fault(new AddStoreRes { JobID = job, StoreID = films, ResID = new[] { gone }, StoredUser = "me" }));
                using (var db = server.Database())
                    Assert.False(db.Context.StoreResources.Any(o => o.StoreID == films));

                int mark = client.Send<RetResID>(new AddMark { ResID = AddPage(server, "logo", 2), MarkName = "logo" }).ResID;
                Assert.Equal(mark, client.Send<RetResID>(new GetMarkID { MarkFileName = "logo.PDF" }).ResID);
                Assert.True(File.Exists(Path.Combine(server.Share, "Marks", "logo.PDF")));
                string ps = Path.Combine(server.Dir, "letter.ps");
                File.WriteAllText(Path.Combine(server.Dir, "letter.doc"), "text");
                Assert.Equal(0, client.Send<RetInt>(new Office2PSInfo { strOfficeFile = Path.Combine(server.Dir, "letter.doc"), strTmpFileName = ps, strPrinterName = "PS" }).Value);
                Assert.StartsWith("%!PS", File.ReadAllText(ps));
                Assert.Contains("InvalidOperationException", server.Fault(new AddMark { ResID = AddPage(server, "part", 3), MarkName = "part" }).Value);

                // a path on this server's share, as the client names it, is local here; another machine's is not
                string unc = @"\\" + Environment.MachineName + @"\Elecroc\Marks\logo.PDF";
                Assert.Equal(Path.Combine(server.Share, "Marks", "logo.PDF"), client.Send<RetPathLocal>(new PathLocal { UncPath = unc }).LocalPath.Replace('\\', '/'));
                Assert.Equal(@"\\other\Elecroc\x.pdf", client.Send<RetPathLocal>(new PathLocal { UncPath = @"\\other\Elecroc\x.pdf" }).LocalPath);
            }
        }

        [Fact]
        public void SourcesTheClientAddsAreKeptWithTheirIDsAndBecomeTheInputOfANormNode()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Sources", 1, "", ""), node = RipTests.Node(server, job, 100);
                var files = new[] { "c2x", "c2y" }.Select(o => JTPRuntimeTests.MakePDF(server.Dir, o, 1, null)).ToArray();
                var client = server.Connect();
                var ids = client.Send<RetResInfo>(new AddSrcFile { PathName = files }).Info.Select(o => o.ResID).ToArray();
                using (var db = server.Database())
                    Assert.Equal(files, ids.Select(id => db.Context.Resources.Single(o => o.ID == id && o.Type == ResType.SourceFile).Name));

                client.Send<ServerReturn>(new SetNodeInput { NodeID = node, Input = ids });
                Assert.Equal(ids, client.Send<RetResInfo>(new GetNodeInput { NodeID = node }).Info.Select(o => o.ResID));

                // a listed file that is gone is left out; an index file without entries is kept
                var listed = client.Send<RetListFileItems>(new ListFileItems { PathName = new[] { files[0], Path.Combine(server.Dir, "gone.pdf") } }).FileInfos;
                Assert.Equal(new[] { "c2x.pdf" }, listed.Select(o => o.FileName));
                string inx = Directory.CreateDirectory(Path.Combine(server.Share, "Jobs", job.ToString("x8"), "INX")).FullName;
                File.WriteAllText(Path.Combine(inx, "empty.inx"), "<Inx><FileAttribute Num=\"0\" TotalPages=\"0\" TimeStamp=\"1\" /></Inx>");
                Assert.True(client.Send<RetInt>(new AddInxFile { jobID = job, path = "", name = "empty.inx" }).Value > 0);
            }
        }

        [Fact]
        public void PropertiesOfAnImposeNodeAreSetAndReadBack()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Props", 1, "", ""), node = RipTests.Node(server, job, 9);
                var client = server.Connect();
                client.Send<ServerReturn>(new SetNodeProp { NodeID = node, Name = "Sheet", Value = "A3" });
                client.Send<ServerReturn>(new SetNodeProp { NodeID = node, Name = "Sides", Value = "2" });
                Assert.Equal("A3", client.Send<RetString>(new GetNodeProp { NodeID = node, Name = "Sheet" }).Value);
                Assert.Equal("2", client.Send<RetString>(new GetNodeProp { NodeID = node, Name = "Sides" }).Value);

                // the marks of a screening, proofing or printing node's parameters are read back as the client set them
                foreach (byte type in new byte[] { 162, 164, 241, 242 })
                {
                    int output = RipTests.Node(server, job, type);
                    var param = client.Send<RetJTPParam>(new GetJTPParam { NodeID = output }).Content.Where(o => o.Length > 0).ToList();
                    foreach (var mark in new[] { "StandardMark0=crop,1", "CustomMark0=logo,2" })
                    {
                        int section = param.IndexOf("[" + mark.Substring(0, mark.IndexOf('0')) + "]");
                        param[section + 1] = "Number=1";
                        param.Insert(section + 2, mark);
                    }
                    client.Send<ServerReturn>(new SetJTPParam { NodeID = output, Content = param.ToArray() });
                    param = client.Send<RetJTPParam>(new GetJTPParam { NodeID = output }).Content.Where(o => o.Length > 0).ToList();
                    Assert.Equal(new[] { "[StandardMark]", "Number=1", "StandardMark0=crop,1", "[CustomMark]", "Number=1", "CustomMark0=logo,2" },
                        param.Skip(param.IndexOf("[StandardMark]")).Take(6));
                }
            }
        }

        [Fact]
        public void PartTypeAndCreepOfPagesAreSetAndReadBackAndAPageWithoutSourceIsNotMerged()
        {
            using (var server = new ServerProcess())
            {
                var client = server.Connect();
                var pages = new[] { AddPage(server, "p1", 2), AddPage(server, "p2", 2) };
                client.Send<ServerReturn>(new SetPart { PageResID = pages, PartName = "A" });
                client.Send<ServerReturn>(new SetPageType { PageResID = pages, TypeCode = 3, StartPageNo = 5 });
                client.Send<ServerReturn>(new ChangeCreep { ResID = pages, Creep = 2 });

                var details = client.Send<RetResDetail>(new GetResDetail { ResID = pages }).Info.Cast<PagePDFDetail>().ToList();
                Assert.Equal(new[] { "A", "A" }, details.Select(o => o.PartName));
                Assert.Equal(new[] { 3, 3 }, details.Select(o => o.TypeCode));
                Assert.Equal(new[] { 5, 6 }, details.Select(o => o.TypePageNo));
                Assert.Equal(new[] { 2, 2 }, details.Select(o => o.Creep));

                var merge = new MergeSepPDF { PageResID = pages[0], DstFile = "m", Head = 1, Tail = 4, Step = 1, Group = 4, SepList = "C,M,Y,K" };
                Assert.Contains("InvalidOperationException", server.Fault(merge).Value);
            }
        }

        [Fact]
        public void ParameterTemplatesAreSavedListedReadAndDeletedAndAMissingOneIsAFault()
        {
            using (var server = new ServerProcess())
            {
                var client = server.Connect();
                int jtp = JTPRuntimeTests.JTPOf(server, (byte)JtpType.PDFDECRYPT);
                foreach (var name in new[] { "A", "B" })
                    client.Send<ServerReturn>(new SaveJTPParamTpl { JTPID = jtp, TplName = name, Content = new[] { "[PDFDecrypt]", "FZ_Password=" + name } });

                Assert.Equal(new[] { "default", "initial", "A", "B" }, client.Send<RetParamTplList>(new GetParamTplList { JTPID = jtp }).TplNameList.OrderBy(o => o.Length > 1 ? "" : o));
                Assert.Contains("FZ_Password=B", client.Send<RetJTPParam>(new GetJTPParamTpl { JTPID = jtp, TplName = "B" }).Content);
                client.Send<ServerReturn>(new DeleteJTPParamTpl { JTPID = jtp, TplName = "A" });
                Assert.DoesNotContain("A", client.Send<RetParamTplList>(new GetParamTplList { JTPID = jtp }).TplNameList);

                Assert.Contains("Parameter file invalid", server.Fault(new GetJTPParamTpl { JTPID = jtp, TplName = "A" }).Value);
            }
        }

        [Fact]
        public void TheScreenAndProofPropertySheetsListWhatTheServerOffersAndAnUpdateReadsTheShareAgain()
        {
            using (var server = new ServerProcess())
            {
                var client = server.Connect();
                string screen = client.Send<RetJTPProps>(new LoadJTPProps { JTPID = JTPRuntimeTests.JTPOf(server, 162) }).Props.Replace("\r", "");
                Assert.Contains("[ProcessColorModel]\nNumber=1\nProcessColorModel0=DeviceCMYK\n", screen);
                Assert.Contains("[ScreeningFamily]\nNumber=2\nScreeningFamily0=Round\n", screen);

                int proof = JTPRuntimeTests.JTPOf(server, 164);
                string props = client.Send<RetJTPProps>(new LoadJTPProps { JTPID = proof }).Props.Replace("\r", "");
                Assert.StartsWith("[Parameters]\nDevice=Beldevo IJP A4\n", props);
                Assert.Contains("[Media]\nNumber=2\nMedia0=A4/Paper/595.28 841.89\nMedia1=A3/Paper/841.89 1190.55\n", props);
                Assert.Contains("[OutputColor]\nNumber=1\nOutputColor0=4/CMYK\n[InkMode]\nNumber=0\n", props);
                File.WriteAllText(Path.Combine(server.Share, "Resources", "Proof2", "ToneCurve", "CMYK", "Soft.pcrv"), "<Curves />");
                props = client.Send<RetJTPProps>(new LoadJTPProps { JTPID = proof, isUpdate = true }).Props.Replace("\r", "");
                Assert.StartsWith("[ToneCurve]\nToneCurve0=Soft\nNumber=1\n", props);
                Assert.Contains("SpotColorTable0=Default", props);
            }
        }

        [Fact]
        public void TwoChainedNodesAreBackedUpAndRestoredIntoANewJobButNotFromAMissingFile()
        {
            using (var server = new ServerProcess())
            {
                int job, jtp, a = DecryptNode(server, out job, out jtp), b = server.Server.JobLock(job).CreateNode(jtp);
                var client = server.Connect();
                client.Send<ServerReturn>(new NodeChain { JobID = job, ParentID = a, ChildID = b, Head = 1, Tail = 2 });

                string dir = server.Dir + Path.DirectorySeparatorChar;
                var backup = client.Send<BackupRet>(new BackupingJob { JobID = job, saveDir = dir });
                int target = server.Server.CreateJob("Restored", 1, "", "");
                // the client puts the job's files (the nodes' parameters) in place before it restores the rows
                string from = Path.Combine(server.Share, "Jobs", job.ToString("x8")), to = Path.Combine(server.Share, "Jobs", target.ToString("x8"));
                Directory.CreateDirectory(to);
                foreach (var file in Directory.GetFiles(from))
                    File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
                var restore = new RestoringJob { OldJObID = job, JobID = target, ResFilePath = dir + new string(backup.FileName), NodeJTPMap = new List<int[]>() };
                Assert.True(client.Send<RestoreRet>(restore).Successed);

                var nodes = client.Send<RetNodeList>(new GetNodeList { JobID = target }).NodeIDs;
                Assert.Equal(2, nodes.Length);
                Assert.Equal(new[] { nodes.Min() }, client.Send<RetNodeInfo>(new GetNodeInfo { NodeID = nodes.Max() }).Info.Parents);

                restore.ResFilePath = dir + "missing.xml";
                Assert.False(client.Send<RestoreRet>(restore).Successed);
            }
        }

        // the IncludeJDF the zip left for the client's waiting submit
        private static string IncludeJDF(ServerProcess server)
        {
            return XElement.Load(Path.Combine(server.Share, "Jobs", "clientZipStatus.xml")).Element("Client").Attribute("IncludeJDF").Value;
        }

        [Fact]
        public void AProcessIsZippedWithItsRunInfoJDFAndInputsAndAnUnknownOneWithoutJDF()
        {
            using (var server = new ServerProcess())
            {
                int job, jtp, node = DecryptNode(server, out job, out jtp);
                var client = server.Connect();
                int proc = client.Send<RetNodeCommit>(new NodeCommit { NodeID = node, ResID = AddPDFs(server, "a", "b"), UserID = 1 }).ProcID;
                ServerProcess.Until(() => JTPRuntimeTests.Process(server, proc).FinishTag == 1);

                string zip = Path.Combine(server.Dir, "support.zip");
                Assert.True(client.Send<RetZipRequest>(new ZipRequest { ProcID = proc, ResIn = 1, PathName = zip }).ZipOk);
                using (var file = new ICSharpCode.SharpZipLib.Zip.ZipFile(zip))
                {
                    var entries = file.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().OrderBy(o => Path.GetFileName(o.Name)).ToList();
                    Assert.Equal(new[] { proc.ToString("x8") + ".jdf", "a.pdf", "b.pdf", "RunInfo.xml" }, entries.Select(o => Path.GetFileName(o.Name)));
                    // the run record the coordinator kept of the process
                    var run = XElement.Load(file.GetInputStream(entries[3])).Elements().Single();
                    Assert.Equal(new[] { proc.ToString(), Environment.MachineName, "finished" }, new[] { "ProcessID", "MachineName", "Info" }.Select(o => (string)run.Element(o)));
                    Assert.True((DateTime)run.Element("EndTime") >= (DateTime)run.Element("StartTime"));
                }
                Assert.Equal("True", IncludeJDF(server));

                Assert.True(client.Send<RetZipRequest>(new ZipRequest { ProcID = 999, ResIn = 1, PathName = zip }).ZipOk);
                Assert.Equal("False", IncludeJDF(server));
            }
        }

        [Fact]
        public void APortalIsListedConnectedIntoAnotherJobAndDeletedAndNothingChainsUnderIt()
        {
            using (var server = new ServerProcess())
            {
                int job, jtp, real = DecryptNode(server, out job, out jtp), other = server.Server.JobLock(job).CreateNode(jtp);
                var client = server.Connect();
                int portal = client.Send<RetInt>(new AddPortal { NodeID = real }).Value;
                Assert.Equal(portal, client.Send<RetInt>(new AddPortal { NodeID = real, Lookup = true }).Value);
                var list = client.Send<RetListPortal>(new ListPortal());
                Assert.Equal(new[] { portal }, list.Portal);
                Assert.Equal(new[] { real }, list.RealNode);

                int second = server.Server.CreateJob("Second", 1, "", "");
                int connect = client.Send<RetInt>(new ConnectPortal { PortalID = portal, JobID = second }).Value;
                Assert.Equal(new[] { connect }, client.Send<RetNodeList>(new GetNodeList { JobID = second }).NodeIDs);
                Assert.Equal(portal, client.Send<RetInt>(new GetConnectPortalID { ConnectNodeID = connect }).Value);
                // the node services of a connection serve the real node
                client.Send<ServerReturn>(new NodeHold { NodeID = connect, Hold = true });
                Assert.True(client.Send<RetNodeInfo>(new GetNodeInfo { NodeID = real }).Info.Hold);

                var chain = new NodeChain { JobID = job, ParentID = portal, ChildID = other, Head = 3, Tail = 2 };
                Assert.Contains("invalid for portal", server.Fault(chain).Value);

                client.Send<ServerReturn>(new DelPortal { NodeID = real });
                Assert.Empty(client.Send<RetListPortal>(new ListPortal()).Portal);
                Assert.Empty(client.Send<RetNodeList>(new GetNodeList { JobID = second }).NodeIDs);
                Assert.Equal(real, client.Send<RetNodeInfo>(new GetNodeInfo { NodeID = real }).Info.NodeID);
            }
        }

        // the widths of a PDF's pages
        private static double[] Widths(string pdf)
        {
            using (var doc = PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                return doc.Pages.Cast<PdfSharp.Pdf.PdfPage>().Select(o => Math.Round(o.Width.Point)).ToArray();
        }

        [Fact]
        public void TwoPagesOfAPDFAreSwappedForSinglePagesWithALogAndEmptyListsChangeNothing()
        {
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Swap", 1, "", "");
                string book = JTPRuntimeTests.MakePDF(server.Dir, "book", 3, null);
                int[] olds, news = { AddPage(server, "new1", 2), AddPage(server, "new2", 2) };
                using (var db = server.Database())
                {
                    var pdf = db.LoadOrCreate<PDFFile>(ResType.PDFFile, book);
                    var pages = Enumerable.Range(1, 3).Select(no =>
                    {
                        var page = db.LoadOrCreate<PageFile>(ResType.PageInPDF, PageFile.BuildName(book, no));
                        page.SetInfo(new PagePDFInfo { BBox = new float[] { 0, 0, 595, 842 }, SepColor = new string[0] });
                        page.SetPDFFile(pdf, no);
                        return page;
                    }).ToList();
                    foreach (var res in db.Context.Resources.Where(o => news.Contains(o.ID)))
                        res.JobID = job;
                    db.SubmitChanges();
                    olds = new[] { pages[0].ID, pages[2].ID };
                }
                foreach (var file in new[] { "new1", "new2" })
                {
                    using (var doc = PdfSharp.Pdf.IO.PdfReader.Open(Path.Combine(server.Dir, file + ".pdf")))
                    {
                        doc.Pages[0].Width = PdfSharp.Drawing.XUnit.FromPoint(file == "new1" ? 300 : 400);
                        doc.Save(Path.Combine(server.Dir, file + ".pdf"));
                    }
                }
                var client = server.Connect();

                var swap = new PageSubstituteRequest { JobID = job, User = "me", strOldList = olds.Select(o => o.ToString()).ToArray(), strNewList = news.Select(o => o.ToString()).ToArray() };
                client.Send<ServerReturn>(swap);
                Assert.Equal(new double[] { 300, 595, 400 }, Widths(book));
                var log = client.Send<RetPageSubstituteLog>(new GetPageSubstituteLog { JobID = job }).Log;
                Assert.Equal(new[] { olds[0] + "|" + news[0], olds[1] + "|" + news[1] }, log.Select(o => string.Join("|", o.Split('|').Skip(1).Take(2))));

                client.Send<ServerReturn>(new PageSubstituteRequest { JobID = job, User = "me", strOldList = new string[0], strNewList = new string[0] });
                Assert.Equal(new double[] { 300, 595, 400 }, Widths(book));
                Assert.Equal(2, client.Send<RetPageSubstituteLog>(new GetPageSubstituteLog { JobID = job }).Log.Length);
            }
        }

        // the C and K plates of a 64 x 64 page at 72 dpi, as a RIP with EMP dot files leaves them through the
        // FMP utilities: 1-bit <page>_<colour>.emp (Cyan inks the left half, Black the top half), their
        // DotFile rows and the page's
        internal static unsafe int AddPlates(ServerProcess server, string page)
        {
            var colors = new[] { "Cyan", "Black" };
            foreach (var color in colors)
            {
                var pack = new Beldevo.RIP.Local.PackParam { pathName = page + "_" + color + ".emp" };
                var plate = (Beldevo.RIP.Local.IRipDotSave)new Beldevo.RIP.Local.FMPUtilsClass().SaveFile(ref pack);
                var info = new Beldevo.RIP.Local.DotInfo { Width = 64, Height = 64, ActualWidth = 64, ActualHeight = 64, BitPC = 1, ResX = 72, ResY = 72, ColorName = color };
                plate.Init(ref info);
                for (int y = 0; y < 64; y++)
                {
                    var row = new byte[8];
                    for (int x = 0; x < 8; x++)
                        row[x] = (byte)((color == "Cyan" ? x < 4 : y < 32) ? 0xFF : 0);
                    fixed (byte* p = row)
                        plate.Write(p, 1);
                }
                plate.Close();
            }
            using (var db = server.Database())
            {
                var res = db.LoadOrCreate<DotFilePage>(StockTypes.DotPage, page);
                res.SetInfo(new DotFilePageInfo { Width = 64, Height = 64, ResX = 72, ResY = 72 });
                var dots = colors.Select(c => db.LoadOrCreate<DotFile>(ResType.DotFile, DotFile.BuildName(page + "_" + c + ".emp", c))).ToList();
                db.SubmitChanges();
                foreach (var dot in dots)
                {
                    dot.SetInfo(new DotFileInfo());
                    dot.DotPage = res;
                }
                db.SubmitChanges();
                return res.ID;
            }
        }

        [Fact]
        public void AThumbnailOfTheChosenEMPPlatesIsAJPEGEachTimeAndAnotherChannelHasNoSuchSession()
        {
            using (var server = new ServerProcess())
            {
                // EMP dot files, as the server starts
                AddPlates(server, Path.Combine(server.Dir, "sheet"));
                var client = server.Connect();

                int session = client.Send<RetInt>(new NewSession { TiffPath = server.Dir, TiffName = "sheet" }).Value;
                // two plates, then one (its gray image written again)
                foreach (var colors in new[] { new[] { "Cyan", "Black" }, new[] { "Cyan" } })
                {
                    client.Send<ServerReturn>(new SelectColors { SessionID = session, Colors = colors });
                    string jpeg = client.Send<RetString>(new CreateThumbImage { SessionID = session, ResXY = 36, Rect = new int[4] }).Value.Replace('\\', '/');
                    using (var thumb = new System.Drawing.Bitmap(jpeg))
                    {
                        Assert.Equal(new[] { 32, 32 }, new[] { thumb.Width, thumb.Height });
                        var top = thumb.GetPixel(24, 8);
                        var cyan = thumb.GetPixel(8, 24);
                        var paper = thumb.GetPixel(24, 24);
                        Assert.True(colors.Length == 2 ? top.R < 40 && top.G < 40 && top.B < 40 : top.R > 200 && top.G > 200 && top.B > 200, top.ToString());
                        Assert.True(cyan.R < 60 && cyan.G > 200 && cyan.B > 200, cyan.ToString());
                        Assert.True(paper.R > 200 && paper.G > 200 && paper.B > 200, paper.ToString());
                    }
                }

                var fault = server.Fault(new SelectColors { SessionID = session, Colors = new[] { "Cyan" } });
                Assert.Equal("UnspecifiedFault", fault.Name.LocalName);
            }
        }

        [Fact]
        public void WithoutADongleTheLicenceRequestsAreRefused()
        {
            using (var server = new ServerProcess())
            {
                var client = server.Connect();
                string today = DateTime.Now.ToString("MM/dd/yyyy", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                Assert.Equal(0, client.Send<RetDongleID>(new DongleIDMsg()).dongleID);
                Assert.Equal(today + "|1", client.Send<RetDongleLimit>(new DongleLimitMsg()).strDate);
                Assert.Equal(today + "|1", client.Send<RetDongleVerify>(new DongleVerifyMsg()).strDate);
                Assert.Equal(0, client.Send<RetComposeDongleCheck>(new ComposeDongleCheck()).Result);
                Assert.Contains("CheckJoitAndPageCut.dll", server.Fault(new CheckEncryptRequest()).Value);
            }
        }
    }
}
