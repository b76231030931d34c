/*
 * Stand-in for a MongoDB server, for the project's tests and runs (no MongoDB server is packaged
 * here). Starts MongoServerStandIn on 127.0.0.1, port from the first argument (default 27017), and
 * serves until the process is killed. Data lives in memory only.
 */
using System;
using System.Threading;

namespace ValnoLio.Stubs.MongoStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new MongoServerStandIn(args.Length > 0 ? int.Parse(args[0]) : 27017);
            server.Start();
            Console.WriteLine("listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
