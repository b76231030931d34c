/*
 * Runs two bus hosts in separate network namespaces joined by a veth pair. A subscriber on B must
 * see A come online, receive A's published messages, see A time out while A is frozen, see A
 * return when it continues, and see A go offline when it exits. The constructor builds the
 * namespaces, copies the binaries and config into each node's folder and rewrites Link.xml there,
 * and Dispose stops every process and removes the namespaces and the folder. Each position
 * returned by At is passed as the start of the next search, so the states must appear in that
 * order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace ValnoLio.Tests.Link
{
    /// <summary>
    /// Job 3: two bus hosts, each in a network namespace of its own (linkA 10.77.0.1, linkB 10.77.0.2 over a
    /// veth pair that the test makes and removes; needs root and iproute2), each with its own host name (UTS
    /// namespace) and IPC folder (TMPDIR).
    /// </summary>
    public class LinkNodesTests : IDisposable
    {
        /// <summary>
        /// A fresh folder for each test instance, so runs never share files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "linkns-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        private readonly List<Proc> procs = new List<Proc>();

        public LinkNodesTests()
        {
            // Removes namespaces left behind by a run that did not clean up, and failures are
            // ignored.
            Sh("ip netns del lkA; ip netns del lkB", false);
            // The steps are chained with &&, and the loop exits with 1 on any failed link up, so
            // the asserted exit code 0 means every step worked.
            Sh("ip netns add lkA && ip netns add lkB && ip link add lkA0 type veth peer name lkB0 && ip link set lkA0 netns lkA"
                + " && ip link set lkB0 netns lkB && ip -n lkA addr add 10.77.0.1/24 dev lkA0 && ip -n lkB addr add 10.77.0.2/24 dev lkB0"
                + " && for n in A B; do ip -n lk$n link set lk${n}0 up && ip -n lk$n link set lo up || exit 1; done", true);
            string from = LinkKit.ClientDir;
            foreach (string node in new[] { "A", "B" })
            {
                string dir = Path.Combine(root, node);
                Directory.CreateDirectory(Path.Combine(dir, "tmp"));
                Directory.CreateDirectory(Path.Combine(dir, "Config", "Link"));
                // Files keep their relative paths, which is why Config/Link is created first.
                foreach (string file in new[] { LinkKit.HostExe, LinkKit.ClientExe, "ValnoLio.Frameworks.dll", "Config/Link/LinkKnownTypes.xml", "Config/Link/LinkPluginConfig.xml" })
                    File.Copy(Path.Combine(from, file), Path.Combine(dir, file));
                // Heartbeats to the subnet's broadcast address, twice a second; a node is timed out after 2 s.
                string xml = File.ReadAllText(Path.Combine(from, "Config/Link/Link.xml"));
                // Each Replace sets the Value of the named setting whatever it was before. A
                // setting missing from the file is left as it is, with no error.
                xml = Regex.Replace(xml, "\"ANet\" Value=\"[^\"]*\"", "\"ANet\" Value=\"10.77.0.255\"");
                xml = Regex.Replace(xml, "\"OnlineTimeOut\" Value=\"[^\"]*\"", "\"OnlineTimeOut\" Value=\"2\"");
                xml = Regex.Replace(xml, "\"UdpHeartInterval\" Value=\"[^\"]*\"", "\"UdpHeartInterval\" Value=\"500\"");
                File.WriteAllText(Path.Combine(dir, "Config/Link/Link.xml"), xml);
            }
        }

        private Proc Node(string node, string program)
        {
            // unshare --uts keeps the hostname change inside this process, so the peer sees the
            // node as link{node}. TMPDIR gives each node its own IPC folder, and exec lets mono
            // replace the shell. The working directory is the node's folder.
            var proc = new Proc("ip", string.Format("netns exec lk{0} unshare --uts sh -c \"hostname link{0}; TMPDIR={1}/{0}/tmp exec mono {2}\"",
                node, root, program), Path.Combine(root, node));
            // Kept so that Dispose can stop the process.
            procs.Add(proc);
            return proc;
        }

        private static void Sh(string command, bool check)
        {
            // When check is false, stderr is redirected and never read, so the errors are not
            // shown.
            using (var sh = Process.Start(new ProcessStartInfo("bash", "-c \"" + command + "\"") { UseShellExecute = false, RedirectStandardError = !check }))
            {
                sh.WaitForExit();
                Assert.True(!check || sh.ExitCode == 0, command);
            }
        }

        [Fact]
        public void NodesFindEachOtherOverUdpAndCarryMessagesOverTcp()
        {
            // Host B must be up before B's subscriber starts, and the subscriber must be ready
            // before host A appears.
            Node("B", LinkKit.HostExe).At(LinkKit.Started);
            Proc sub = Node("B", LinkKit.ClientExe + " sub");
            sub.At("ready");
            Proc hostA = Node("A", LinkKit.HostExe);
            // The position where B first sees A online.
            int online = sub.At("state linkA True");
            // Publishing is tried up to 10 times, each waiting up to 1000 for the message to show,
            // because an early publish may be lost before the route between the nodes is in place.
            for (int i = 0; i < 10 && sub.Find("msg one linkA", -1, 1000) < 0; i++)
                Node("A", LinkKit.ClientExe + " pub one").P.WaitForExit(30000);
            sub.At("msg one linkA");
            sub.At("msg one-1 linkA");
            sub.At("msg one-2 linkA");

            // SIGSTOP freezes host A, so its heartbeats stop and B reports A as False after the 2
            // s timeout. SIGCONT brings A back.
            Sh("kill -STOP " + hostA.P.Id, true);
            int timedOut = sub.At("state linkA False", online);
            Sh("kill -CONT " + hostA.P.Id, true);
            int back = sub.At("state linkA True", timedOut);
            // A line on A's stdin ends host A, which B must report as False, and A must exit
            // within 20 s.
            hostA.P.StandardInput.WriteLine();
            sub.At("state linkA False", back);
            Assert.True(hostA.P.WaitForExit(20000));
        }

        public void Dispose()
        {
            procs.ForEach(p => p.Dispose());
            Sh("ip netns del lkA; ip netns del lkB", false);
            Directory.Delete(root, true);
        }
    }
}
