/*
 * Tests the rules the bus jobs depend on: how many times a message is requeued for each priority,
 * that a broadcast is not delivered again where it arrived, which messages are filtered by host,
 * that oversized or unknown TCP messages are skipped, that unknown UDP heartbeats are refused,
 * that the header survives a round trip, that reads fail on a closed socket and that quiet nodes
 * time out. Test peers are registered in NodeCache and removed in finally. The static
 * LinkTcpClient.ErrorMessageCount is read before and after each send. Stray counts
 * deserializations, showing that a refused payload is never built.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using ValnoLio.Frameworks.Commons.Utility;
using ValnoLio.Model.Business.Link;
using ValnoLio.Model.Business.Link.Commons;
using ValnoLio.Model.Business.Link.DataEntity;
using ValnoLio.Model.Business.Link.Component;
using ValnoLio.Model.Business.Link.Ipc;
using ValnoLio.Model.Business.Link.NodeManage;
using ValnoLio.Model.Business.Link.Tcp;
using Xunit;

namespace ValnoLio.Tests.Link
{
    /// <summary>The rules the bus jobs rest on.</summary>
    [Collection("Link")]
    public class LinkRuleTests
    {
        [Fact]
        public void MessagesNoNodeConnectionTakesAreRequeuedUpToTheirPrioritysRetryCount()
        {
            EventServer server = LinkServer.GetRemoteServer();
            var got = new BlockingCollection<string>();
            // Records each delivery as its priority and its retry count.
            EventClient.EventProcessingHandler handler = (name, m) => got.Add(m.Priority + " " + m.RetryTimes);
            // The busy node carries this host's name, so each requeue (addressed to that node alone) is also delivered here.
            var peer = new NodeInfo { NodeName = Dns.GetHostName(), IsConnected = true };
            peer.MessageTypes.Add("retry");
            NodeCache.Instance.RegisteOrActiveNode(peer);
            server.SubscribeEvent("retry", handler);
            try
            {
                long errors = LinkTcpClientErrors();
                foreach (MessagePriority p in new[] { MessagePriority.High, MessagePriority.Normal, MessagePriority.Low })
                    server.RaiseEvent(new RawMessage("retry", p));
                // Each priority delivers once at first and once for every requeue. With a retry
                // count of 2, for example, High gives "High 0", "High 1" and "High 2".
                var expected = Tries(MessagePriority.High, LinkConfig.HighRetryTimes).Concat(Tries(MessagePriority.Normal, LinkConfig.NormalRetryTimes))
                    .Concat(Tries(MessagePriority.Low, LinkConfig.LowRetryTimes)).OrderBy(s => s).ToList();
                Assert.Equal(expected, LinkKit.Take(got, expected.Count).OrderBy(s => s));
                string more;
                // Nothing more may arrive after the last retry.
                Assert.False(got.TryTake(out more, 500), more);
                // The error count rises by 3, one for each raised message and not one for each
                // retry.
                Assert.Equal(errors + 3, LinkTcpClientErrors());
            }
            finally
            {
                server.UnSubscribeEvent("retry", handler);
                NodeCache.Instance.UnregisteNode(Dns.GetHostName());
            }
        }

        [Fact]
        public void ABroadcastRequeuedForABusyNodeIsNotDeliveredAgainWhereItArrived()
        {
            EventServer server = LinkServer.GetRemoteServer();
            var got = new BlockingCollection<string>();
            EventClient.EventProcessingHandler handler = (name, m) => got.Add(m.subType + " " + m.RetryTimes);
            // The peer has a name other than this host, so any requeue addressed to it must not be
            // delivered here.
            var peer = new NodeInfo { NodeName = "busy-peer", IsConnected = true };
            peer.MessageTypes.Add("once");
            NodeCache.Instance.RegisteOrActiveNode(peer);
            server.SubscribeEvent("once", handler);
            try
            {
                long errors = LinkTcpClientErrors();
                server.RaiseEvent(new RawMessage("once", MessagePriority.High) { subType = "all" });
                // Polls for up to 10 s until the error counter moves, then takes a snapshot
                // showing that only the first delivery, with retry count 0, arrived.
                for (int i = 0; i < 100 && LinkTcpClientErrors() == errors; i++) Thread.Sleep(100);
                Assert.Equal(errors + 1, LinkTcpClientErrors());
                Assert.Equal(new[] { "all 0" }, got.ToArray());
            }
            finally
            {
                server.UnSubscribeEvent("once", handler);
                NodeCache.Instance.UnregisteNode("busy-peer");
            }
        }

        private static long LinkTcpClientErrors() { return ValnoLio.Model.Business.Link.Tcp.LinkTcpClient.ErrorMessageCount; }

        private static System.Collections.Generic.IEnumerable<string> Tries(MessagePriority p, int retries)
        {
            // Yields retries + 1 entries numbered from 0 up to retries.
            return Enumerable.Range(0, retries + 1).Select(i => p + " " + i);
        }

        [Fact]
        public void OnlyMessagesForThisHostOrForAllAreDeliveredHere()
        {
            EventServer server = LinkServer.GetRemoteServer();
            var got = new BlockingCollection<string>();
            EventClient.EventProcessingHandler handler = (name, m) => got.Add(m.subType);
            server.SubscribeEvent("filter", handler);
            // The first message names only another host and must not arrive. The second also names
            // this host, and the third names no host, and both must arrive.
            server.RaiseEvent(new RawMessage("filter", MessagePriority.Normal, "elsewhere") { subType = "elsewhere" });
            server.RaiseEvent(new RawMessage("filter", MessagePriority.Normal, "elsewhere", Dns.GetHostName()) { subType = "here" });
            server.RaiseEvent(new RawMessage("filter") { subType = "all" });
            Assert.Equal(new[] { "all", "here" }, LinkKit.Take(got, 2).OrderBy(s => s));
            string more;
            Assert.False(got.TryTake(out more, 500), more);
            server.UnSubscribeEvent("filter", handler);
        }

        [Fact]
        public void AMessageOverTheSizeLimitIsSkippedAndTheNextOneStillArrives()
        {
            EventServer server = LinkServer.GetRemoteServer();
            var got = new BlockingCollection<string>();
            EventClient.EventProcessingHandler handler = (name, m) => got.Add(m.subType);
            var peer = new NodeInfo { NodeName = "big-peer" };
            peer.NodeIP.Add(new NetWorkIP(NetWorkType.A, "127.0.0.1"));
            NodeCache.Instance.RegisteOrActiveNode(peer);
            server.SubscribeEvent("size", handler);
            try
            {
                // Writes framed messages straight to the bus's TCP port without LinkClient. The
                // long send timeout covers the large message.
                using (var tcp = new TcpClient("127.0.0.1", LinkConfig.TcpPort) { SendTimeout = 10000 })
                {
                    // The content alone fills MessageMaxSize, so the framed message, with its
                    // header and serialization overhead, exceeds the limit.
                    var big = new RawMessage("size") { subType = "big", MessageContent = new byte[LinkConfig.MessageMaxSize] };
                    foreach (RawMessage m in new[] { big, new RawMessage("size") { subType = "next" } })
                    {
                        byte[] wire = NetMessageHelper.PopulateNetMessage(m).ToStream();
                        tcp.GetStream().Write(wire, 0, wire.Length);
                    }
                    // The "next" message still arrives, so the receiver skipped the large
                    // message's bytes and stayed in step with the stream.
                    Assert.Equal(new[] { "next" }, LinkKit.Take(got, 1));
                }
            }
            finally
            {
                server.UnSubscribeEvent("size", handler);
                NodeCache.Instance.UnregisteNode("big-peer");
            }
        }

        [Fact]
        public void ATcpMessageOfATypeTheBusDoesNotCarryIsRefusedAndTheNextOneStillArrives()
        {
            EventServer server = LinkServer.GetRemoteServer();
            var got = new BlockingCollection<string>();
            EventClient.EventProcessingHandler handler = (name, m) => got.Add(m.subType);
            var peer = new NodeInfo { NodeName = "stray-peer" };
            peer.NodeIP.Add(new NetWorkIP(NetWorkType.A, "127.0.0.1"));
            NodeCache.Instance.RegisteOrActiveNode(peer);
            server.SubscribeEvent("stray", handler);
            // The counter is static, so it is reset before the payload is sent.
            Stray.Built = 0;
            try
            {
                using (var tcp = new TcpClient("127.0.0.1", LinkConfig.TcpPort))
                {
                    // A correctly framed NormalData message whose body is a Stray, a type the bus
                    // does not carry.
                    var stray = new NetMessage(new NetMessageHeader { DataType = DataTypeEnum.NormalData }, SerializeHelper.SerializeObject(new Stray()));
                    foreach (NetMessage m in new[] { stray, NetMessageHelper.PopulateNetMessage(new RawMessage("stray") { subType = "next" }) })
                    {
                        byte[] wire = m.ToStream();
                        tcp.GetStream().Write(wire, 0, wire.Length);
                    }
                    Assert.Equal(new[] { "next" }, LinkKit.Take(got, 1));
                    // A count of zero shows the body was refused without being deserialized.
                    Assert.Equal(0, Stray.Built);
                }
            }
            finally
            {
                server.UnSubscribeEvent("stray", handler);
                NodeCache.Instance.UnregisteNode("stray-peer");
            }
        }

        [Fact]
        public void AHeartbeatOfATypeTheBusDoesNotCarryIsRefusedAndTheNextOneStillCounts()
        {
            var peer = new NodeInfo { NodeName = "udp-peer" };
            Stray.Built = 0;
            using (var udp = new UdpClient())
            {
                try
                {
                    // A heartbeat with a Stray body is sent first, followed by a real heartbeat
                    // carrying the peer.
                    foreach (NetMessage m in new[] { new NetMessage(new NetMessageHeader { DataType = DataTypeEnum.NodeHeart }, SerializeHelper.SerializeObject(new Stray())),
                        new NetMessage(new NetMessageHeader { DataType = DataTypeEnum.NodeHeart }, peer.ToStream()) })
                        udp.Send(m.ToStream(), m.Length, "127.0.0.1", LinkConfig.UdpPort);
                    // Polls for up to 10 s until the real heartbeat has registered the peer.
                    for (int i = 0; i < 100 && NodeCache.Instance.GetNodeInfo("udp-peer") == null; i++) Thread.Sleep(100);
                    Assert.NotNull(NodeCache.Instance.GetNodeInfo("udp-peer"));
                    Assert.Equal(0, Stray.Built);
                }
                finally
                {
                    // Sends an offline notice and unregisters the peer, so it does not outlive the
                    // test.
                    var offline = new NetMessage(new NetMessageHeader { DataType = DataTypeEnum.NodeOffline }, peer.ToStream());
                    udp.Send(offline.ToStream(), offline.Length, "127.0.0.1", LinkConfig.UdpPort);
                    NodeCache.Instance.UnregisteNode("udp-peer");
                }
            }
        }

        /// <summary>A plain serializable class that no bus message carries; counts how often it is built from bytes.</summary>
        [Serializable]
        public class Stray
        {
            public static int Built;

            /// <summary>
            /// Runs after each binary deserialization of a Stray, so any payload that gets built is
            /// counted.
            /// </summary>
            [OnDeserialized]
            private void Count(StreamingContext context) { Built++; }
        }

        [Fact]
        public void NetMessageHeaderRoundTrips()
        {
            var message = new RawMessage("hdr", MessagePriority.High) { Sender = "nodeA", MessageContent = new byte[] { 1, 2, 3 } };
            byte[] wire = NetMessageHelper.PopulateNetMessage(message).ToStream();
            NetMessageHeader header = NetMessageHelper.ParseMessageHeader(wire, 0);
            Assert.True(NetMessageHelper.ValidateMessageToken(header));
            // The header length plus the body length must equal the whole framed message.
            Assert.Equal(wire.Length, NetMessageHelper.MessageHeaderLength + header.MessageBodyLength);
            // The Sender field is padded with NUL characters, so they are trimmed before
            // comparing.
            Assert.Equal("NormalData High nodeA", header.DataType + " " + header.Priority + " " + header.Sender.TrimEnd('\0'));
            // The body is deserialized from the bytes after the header.
            var back = (ILinkMessage)SerializeHelper.DeserializeBytes(wire, NetMessageHelper.MessageHeaderLength, header.MessageBodyLength, FormatterType.Binary);
            Assert.Equal("hdr 3", back.MessageContractType + " " + back.MessageContent.Length);
            // Corrupting byte 0 must make the token fail to validate.
            wire[0] = (byte)'#';
            Assert.False(NetMessageHelper.ValidateMessageToken(NetMessageHelper.ParseMessageHeader(wire, 0)));
        }

        [Fact]
        public void ReceiveDataFailsWhenThePeerClosesMidMessage()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                // The peer sends 3 bytes and closes, and the listener is stopped, so no more data
                // can come.
                using (Socket peer = listener.AcceptSocket()) peer.Send(new byte[] { 1, 2, 3 });
                listener.Stop();
                var context = new TcpContext(client, 16, "127.0.0.1", NetWorkType.A, TcpContextType.Client);
                // ReceiveData asks for 10 bytes but only 3 can arrive. It must fail instead of
                // waiting, and Wait wraps the failure in an AggregateException.
                Task read = Task.Run(() => NetMessageHelper.ReceiveData(context, 10));
                Assert.Throws<AggregateException>(() => read.Wait(5000));
            }
        }

        [Fact]
        public void QuietNodesTimeOutWhileRefreshedOnesStay()
        {
            // A CheckSpan of 1 is set. Both names are refreshed once, and "busy" is then refreshed
            // every 200 ms for about 3 s.
            var checker = new NodeOnlineChecker { CheckSpan = 1 };
            var timedOut = new BlockingCollection<string>();
            checker.NodeTimeOut += name => timedOut.Add(name);
            checker.RefreshNodeDateTime("quiet");
            checker.RefreshNodeDateTime("busy");
            checker.Start();
            for (int i = 0; i < 15; i++)
            {
                Thread.Sleep(200);
                checker.RefreshNodeDateTime("busy");
            }
            checker.Stop();
            // Only "quiet" may time out, and only once.
            Assert.Equal(new[] { "quiet" }, timedOut.ToArray());
        }
    }
}
