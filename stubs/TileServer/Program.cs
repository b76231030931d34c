/*
 * Stand-in for the map tile server, for the project's runs: serves generated tiles on 127.0.0.1,
 * port from the first argument (default 28480), until the process is killed.
 */
using System;
using System.Threading;

namespace ValnoLio.Stubs.TileServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 28480;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: TileServer.exe [port]");
                return 2;
            }
            new TileServerStandIn(port).Start();
            Console.WriteLine("serving tiles on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
