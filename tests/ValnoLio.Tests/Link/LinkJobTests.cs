/*
 * Exercises the message bus through LinkClient, LinkServer and TestLinkClient against the bus host
 * in this process. The checks cover publishing from a separate client process, unsubscribing, the
 * IPC client channel, server-side subscriptions, a server restart and the reply to a node call.
 * Each handler pushes a string into a BlockingCollection, and LinkKit.Take reads the expected
 * number back. Results are sorted before comparing, because the order of arrival is not fixed. The
 * "Link" collection keeps these tests from running in parallel with the other tests on the same
 * bus host.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.Remoting.Channels;
using ValnoLio.Model.Business.Link;
using ValnoLio.Model.Business.Link.DataEntity;
using ValnoLio.Model.Business.Link.Ipc;
using ValnoLio.Model.Business.Link.NodeManage;
using ValnoLio.Model.Business.Link.Commons;
using Xunit;

namespace ValnoLio.Tests.Link
{
    /// <summary>Jobs 1, 2, 4, 5 against the bus host started in this process.</summary>
    [Collection("Link")]
    public class LinkJobTests
    {
        /// <summary>
        /// Messages published from this machine carry the host name as their Sender.
        /// </summary>
        private static readonly string Host = Dns.GetHostName();

        [Fact]
        public void ClientGetsWhatAnotherClientPublishesUntilItUnsubscribes()
        {
            var got = new BlockingCollection<string>();
            // Records each message as its subtype followed by its sender.
            MessageAvailableHandler handler = (type, m, sub) => got.Add(sub + " " + ((IMessage)m).Sender);
            LinkClient.SubscribeMessage<UpdateRealDataMessage>(handler);
            // Runs the client program under mono to publish "one", waiting up to 30 s. The
            // expected result shows three messages: one, one-1 and one-2.
            using (var pub = new Proc("mono", LinkKit.ClientExe + " pub one", LinkKit.ClientDir)) pub.P.WaitForExit(30000);
            Assert.Equal(new[] { "one ", "one-1 ", "one-2 " }.Select(s => s + Host), LinkKit.Take(got, 3).OrderBy(s => s));

            LinkClient.UnSubscribeMessage<UpdateRealDataMessage>(handler);
            using (var pub = new Proc("mono", LinkKit.ClientExe + " pub two", LinkKit.ClientDir)) pub.P.WaitForExit(30000);
            string late;
            // After unsubscribing, nothing may arrive within 1 s, and any late message is shown as
            // the failure text.
            Assert.False(got.TryTake(out late, 1000), late);

            // The IPC client channel is named after this process id, and it must be registered at
            // this point.
            string channel = "ipcclient" + Process.GetCurrentProcess().Id;
            Assert.Contains(ChannelServices.RegisteredChannels, c => c.ChannelName == channel);
            LinkClient.UnRegisterIpcClientChannel();
            Assert.DoesNotContain(ChannelServices.RegisteredChannels, c => c.ChannelName == channel);
        }

        [Fact]
        public void ClientChannelIsRegisteredAgainOnUseAfterItWasUnregistered()
        {
            string channel = "ipcclient" + Process.GetCurrentProcess().Id;
            MessageAvailableHandler handler = (type, m, sub) => { };
            LinkClient.UnSubscribeMessage<TestMessage>(handler);
            LinkClient.UnRegisterIpcClientChannel();
            // Unsubscribing a handler that was never subscribed still registers the channel again.
            LinkClient.UnSubscribeMessage<TestMessage>(handler);
            Assert.Contains(ChannelServices.RegisteredChannels, c => c.ChannelName == channel);
        }

        [Fact]
        public void ServerSideSubscriberGetsRaisedMessages()
        {
            // GetRemoteServer gives the EventServer itself, so events are subscribed and raised by
            // message type name with no IPC in between.
            EventServer server = LinkServer.GetRemoteServer();
            var got = new BlockingCollection<string>();
            EventClient.EventProcessingHandler handler = (name, m) => got.Add(name + " " + m.subType);
            server.SubscribeEvent("job2", handler);
            server.RaiseEvent(new RawMessage("job2") { subType = "one" });
            // A list of a High and a Low message is raised in a single call.
            server.RaiseEvent(new List<ILinkMessage> { new RawMessage("job2", MessagePriority.High) { subType = "l1" }, new RawMessage("job2", MessagePriority.Low) { subType = "l2" } });
            Assert.Equal(new[] { "job2 l1", "job2 l2", "job2 one" }, LinkKit.Take(got, 3).OrderBy(s => s));
            server.UnSubscribeEvent("job2", handler);
            // Once all three messages are delivered, the High, Normal and Low queues must all be
            // empty.
            Assert.Equal(0, server.HighMessageCount + server.NormalMessageCout + server.LowMessageCount);
        }

        [Fact]
        public void ServerSideSubscriberGetsRaisedMessagesAfterARestart()
        {
            // Stops and starts the message server, then fetches the server again after the
            // restart.
            LinkServer.StopMessageServer();
            LinkServer.StartMessageServer();
            EventServer server = LinkServer.GetRemoteServer();
            var got = new BlockingCollection<string>();
            EventClient.EventProcessingHandler handler = (name, m) => got.Add(m.subType);
            server.SubscribeEvent("restart", handler);
            server.RaiseEvent(new RawMessage("restart") { subType = "again" });
            Assert.Equal(new[] { "again" }, LinkKit.Take(got, 1));
            server.UnSubscribeEvent("restart", handler);
        }

        [Fact]
        public void CallNodesIsAnsweredWithTheNodeList()
        {
            var got = new BlockingCollection<RefreshNodeMessage>();
            MessageAvailableHandler handler = (type, m, sub) => got.Add((RefreshNodeMessage)m);
            var peer = new NodeInfo { NodeName = "peer" };
            peer.NodeIP.Add(new NetWorkIP(NetWorkType.A, "127.0.0.2"));
            // A peer registered in NodeCache with one address must appear in the reply to
            // CallNodesMessage.
            NodeCache.Instance.RegisteOrActiveNode(peer);
            try
            {
                LinkClient.SubscribeMessage<RefreshNodeMessage>(handler);
                LinkClient.PublishMessage(new CallNodesMessage { Priority = MessagePriority.High });
                RefreshNodeMessage refresh = LinkKit.Take(got, 1)[0];
                // Exactly one node is expected, and it is the peer.
                Assert.Equal(1, refresh.NodeCount);
                Assert.Equal("peer 127.0.0.2", refresh.NodeEntitys.Select(n => n.NodeName + " " + n.NodeIP[0].Address).Single());
                LinkClient.UnSubscribeMessage<RefreshNodeMessage>(handler);
            }
            finally
            {
                // Unregistering in finally keeps the peer out of later tests even when an assert
                // fails.
                NodeCache.Instance.UnregisteNode("peer");
            }
        }

        [Fact]
        public void TestLinkClientPublishesOneMessageAndAList()
        {
            var got = new BlockingCollection<string>();
            MessageAvailableHandler handler = (type, m, sub) => got.Add(sub + " " + ((IMessage)m).Sender);
            LinkClient.SubscribeMessage<TestMessage>(handler);
            // One message and a list of two are published, and all three must come back with this
            // host as sender.
            TestLinkClient.PublishMessage(new TestMessage("t") { subType = "t" });
            TestLinkClient.PublishMessage(new List<IMessage> { new TestMessage("t") { subType = "t-1" }, new TestMessage("t") { subType = "t-2" } });
            Assert.Equal(new[] { "t ", "t-1 ", "t-2 " }.Select(s => s + Host), LinkKit.Take(got, 3).OrderBy(s => s));
            LinkClient.UnSubscribeMessage<TestMessage>(handler);
        }
    }
}
