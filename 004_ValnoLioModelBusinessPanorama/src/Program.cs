/*
 * Start program of the panorama provider service (nothing in the tree started it): opens the WCF
 * services listed in this program's config (PanoramaServiceHost) and sets the reclaim timer going
 * (WorkItemMonitor), then runs until the process is ended.
 * Usage: ValnoLio.Model.Business.Panorama.exe [maxHandlerNumber (0 = no limit)] [recoverTime minutes (5)]
 */
using System;
using System.Threading;
using ValnoLio.Model.Business.Panorama.Wcf.ServiceHosts;

namespace ValnoLio.Model.Business.Panorama
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string errorMessage = PanoramaServiceHost.GetInstance.OpenService();
            WorkItemMonitor monitor = WorkItemMonitor.GetInstance;
            monitor.SetMaxHandlerNumber = args.Length > 0 ? int.Parse(args[0]) : 0;
            monitor.SetRecoverTime = args.Length > 1 ? int.Parse(args[1]) : 5;
            monitor.Star();
            Console.WriteLine(string.IsNullOrEmpty(errorMessage) ? "PanoramaServiceHost started" : errorMessage);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
