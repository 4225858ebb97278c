using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.JTP;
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

        public static T Send<T>(this IElecrocClient client, ClientRequest req)
            where T : ServerReturn
        {
            return (T)client.Request(req);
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
            using (var server = new ServerProcess())
            {
                int job = server.Server.CreateJob("Chain", 1, "", "");
                int jtp = JTPRuntimeTests.JTPOf(server, (byte)JtpType.PDFDECRYPT);
                int a = server.Server.JobLock(job).CreateNode(jtp), b = server.Server.JobLock(job).CreateNode(jtp);
                var client = server.Connect();

                client.Request(new NodeChain { JobID = job, ParentID = a, ChildID = b, Head = 1, Tail = 2 });
                client.Request(new RenameNode { NodeID = b, Alias = "second" });
                var info = client.Send<RetNodeInfo>(new GetNodeInfo { NodeID = b }).Info;
                Assert.Equal(new[] { a }, info.Parents);
                Assert.Equal("second", info.Alias);
                Assert.True(File.Exists(Path.Combine(server.Share, "Jobs", job.ToString("x8"), "LineCondition1_2.xml")));

                client.Request(new NodeChainBreak { JobID = job, ParentID = a, ChildID = b, Head = 2, Tail = 1 });
                Assert.Empty(client.Send<RetNodeInfo>(new GetNodeInfo { NodeID = b }).Info.Parents);

                var fault = server.Fault(new GetNodeInfo { NodeID = 9999 });
                Assert.Equal("UnspecifiedFault", fault.Name.LocalName);
                Assert.Contains("Node 9999 not found", fault.Value);
            }
        }
    }
}
