using System;

namespace ValnoLio.Model.Business.Link
{
    /// <summary>The bus host: starts the message server and runs until Enter (or the end of input).</summary>
    internal static class Program
    {
        private static void Main()
        {
            LinkServer.StartMessageServer();
            Console.WriteLine("Link message server started; press Enter to stop.");
            Console.ReadLine();
            LinkServer.StopMessageServer();
        }
    }
}
