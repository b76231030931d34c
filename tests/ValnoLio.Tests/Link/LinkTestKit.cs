/*
 * Shared helpers for the Link tests. LinkHost starts the message server once for every test in the
 * "Link" collection and stops it after the last one. Proc runs a child process and keeps each line
 * it writes to standard output, so a test can poll for an expected line. LinkKit compiles a second
 * bus client from the embedded source the first time ClientDir is read, and Take pulls a set
 * number of items from a BlockingCollection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ValnoLio.Model.Business.Link;
using Xunit;

namespace ValnoLio.Tests.Link
{
    /// <summary>The bus host started in the test process the way Program starts it, shared by the Link tests.</summary>
    public sealed class LinkHost : IDisposable
    {
        /// <summary>
        /// xUnit builds this fixture once for the whole "Link" collection, so the server is already
        /// running when the first test in it starts.
        /// </summary>
        public LinkHost() { LinkServer.StartMessageServer(); }
        public void Dispose() { LinkServer.StopMessageServer(); }
    }

    /// <summary>
    /// Test classes share LinkHost only if their [Collection] attribute uses exactly this name.
    /// </summary>
    [CollectionDefinition("Link")]
    public class LinkCollection : ICollectionFixture<LinkHost> { }

    /// <summary>A link message as a server-side caller raises it.</summary>
    [Serializable]
    public class RawMessage : ILinkMessage
    {
        /// <summary>
        /// Because receiver is a params array, a caller that passes no receivers gets an empty
        /// array rather than null.
        /// </summary>
        public RawMessage(string type, MessagePriority priority = MessagePriority.Normal, params string[] receiver)
        {
            MessageContractType = type; Priority = priority; Receiver = receiver;
        }
        public string MessageContractType { get; set; }
        public byte[] MessageContent { get; set; }
        public string subType { get; set; }
        public MessagePriority Priority { get; set; }
        public string Sender { get; set; }
        public string[] Receiver { get; set; }
        public int RetryTimes { get; set; }
    }

    /// <summary>A process whose output lines are kept; disposing kills it if still running.</summary>
    public sealed class Proc : IDisposable
    {
        public readonly Process P;
        private readonly List<string> lines = new List<string>();

        public Proc(string file, string args, string dir = null)
        {
            // Standard input is redirected so a test can send a line, for example to end the "sub"
            // client's ReadLine. Unless a folder is given, the process runs in the test output
            // folder, where the compiled executables are written.
            var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
                WorkingDirectory = dir ?? AppDomain.CurrentDomain.BaseDirectory };
            // MONO_IOMAP=all makes Mono resolve paths case-insensitively and accept backslashes.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            P = Process.Start(info);
            // The handler runs on a pool thread, so it shares the lock with Find. The null Data
            // that marks the end of the stream is skipped. Output is only read after
            // BeginOutputReadLine, so lines written before the handler is attached are still
            // delivered.
            P.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            P.BeginOutputReadLine();
        }

        /// <summary>Index of the first line equal to <paramref name="line"/> after index <paramref name="after"/>, or -1 once ms pass.</summary>
        public int Find(string line, int after = -1, int ms = 20000)
        {
            // Each pass scans all lines after `after` before it checks the clock, so a line that
            // arrives just at the deadline is still found. The real wait can run up to one 50 ms
            // sleep past ms.
            for (var watch = Stopwatch.StartNew(); ; Thread.Sleep(50))
            {
                lock (lines)
                    for (int i = after + 1; i < lines.Count; i++)
                        if (lines[i] == line) return i;
                if (watch.ElapsedMilliseconds > ms) return -1;
            }
        }

        /// <summary>
        /// Uses Find's default 20 s timeout, and on failure the message lists every captured line
        /// joined by " | ".
        /// </summary>
        public int At(string line, int after = -1)
        {
            int i = Find(line, after);
            Assert.True(i >= 0, "no line '" + line + "' in: " + string.Join(" | ", lines));
            return i;
        }

        /// <summary>
        /// Kill throws InvalidOperationException if the process exits between the HasExited check
        /// and the call, and that case is ignored.
        /// </summary>
        public void Dispose() { try { if (!P.HasExited) P.Kill(); } catch (InvalidOperationException) { } }
    }

    public static class LinkKit
    {
        /// <summary>
        /// mcs is given this assembly as a reference so the client can call LinkClient.
        /// </summary>
        public const string HostExe = "ValnoLio.Model.Business.Link.exe";
        /// <summary>
        /// Find compares whole lines exactly, so this text has to match the host's console line
        /// character for character.
        /// </summary>
        public const string Started = "Link message server started; press Enter to stop.";
        public const string ClientExe = "LinkTestClient.exe";

        /// <summary>Another bus client: "pub TAG" publishes TAG and the list [TAG-1, TAG-2]; "sub" prints node states and messages.</summary>
        private const string ClientSource = @"
using System; using System.Collections.Generic; using System.Threading;
using ValnoLio.Model.Business.Link; using ValnoLio.Model.Business.Link.DataEntity;
static class LinkTestClient {
  static void Main(string[] a) {
    if (a[0] == ""pub"") {
      LinkClient.PublishMessage(new UpdateRealDataMessage { subType = a[1] });
      LinkClient.PublishMessage(new List<IMessage> { new UpdateRealDataMessage { subType = a[1] + ""-1"" }, new UpdateRealDataMessage { subType = a[1] + ""-2"" } });
      Thread.Sleep(1500); return;
    }
    LinkClient.SubscribeMessage<NodeStateMessage>((t, m, s) => Console.WriteLine(""state "" + ((NodeStateMessage)m).NodeName + "" "" + ((NodeStateMessage)m).State));
    LinkClient.SubscribeMessage<UpdateRealDataMessage>((t, m, s) => Console.WriteLine(""msg "" + s + "" "" + ((IMessage)m).Sender));
    Console.WriteLine(""ready""); Console.ReadLine();
  }
}";

        /// <summary>
        /// Lazy's default thread-safe mode runs the compile only once, even when tests read
        /// ClientDir at the same moment. If the Assert inside fails, Lazy caches that exception and
        /// every later read of ClientDir throws it again.
        /// </summary>
        private static readonly Lazy<bool> compiled = new Lazy<bool>(() =>
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            File.WriteAllText(Path.Combine(dir, "LinkTestClient.cs"), ClientSource);
            // The build fails if mcs does not exit within 60 s or exits with a nonzero code.
            using (var mcs = new Proc("mcs", "-r:" + HostExe + " -out:" + ClientExe + " LinkTestClient.cs"))
                Assert.True(mcs.P.WaitForExit(60000) && mcs.P.ExitCode == 0, "mcs failed");
            return true;
        });

        /// <summary>Builds the client program beside the tests (once) and returns its folder.</summary>
        public static string ClientDir { get { return compiled.Value ? AppDomain.CurrentDomain.BaseDirectory : null; } }

        /// <summary>
        /// The 10 s timeout applies to each item, not to the whole call, so collecting count items
        /// can take up to count × 10 s. With count 0 it returns an empty list at once, and any
        /// items beyond count stay in the collection.
        /// </summary>
        public static List<T> Take<T>(BlockingCollection<T> items, int count)
        {
            var taken = new List<T>();
            T item;
            while (taken.Count < count)
            {
                Assert.True(items.TryTake(out item, 10000), "only " + taken.Count + " of " + count + " arrived");
                taken.Add(item);
            }
            return taken;
        }
    }
}
