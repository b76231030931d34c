/*
 * Start program of the panorama sync service (nothing in the tree started it): opens the WCF
 * services listed in this program's config (PanoSyncServiceHost), then runs until the process is
 * ended. Usage: ValnoLio.Panorama.Business.PanoSync.exe
 */
using System;
using System.Threading;
using ValnoLio.Panorama.Business.PanoSync.WCF.ServiceHosts;

namespace ValnoLio.Panorama.Business.PanoSync
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string errorMessage = PanoSyncServiceHost.GetInstance.OpenService();
            Console.WriteLine(string.IsNullOrEmpty(errorMessage) ? "PanoSyncServiceHost started" : errorMessage);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
