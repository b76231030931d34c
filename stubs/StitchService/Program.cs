/*
 * Stand-in for the remote stitch service that the panorama provider's splice stage calls
 * (004's IStitchService: byte[] GetPanoramaImage(PotoImage[]), namespace
 * http://ValnoLio.Panorama.StitchWcfServiceHost). Nothing in the tree implements that contract, and
 * 002's stitch node serves another one. This one places the photos it is sent side by side (each
 * turned by its CameraRotateFlipType) and returns that one image as JPEG bytes.
 * Usage: StitchStandIn.exe [address]   (default net.tcp://127.0.0.1:9202/StitchService)
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using ValnoLio.Model.Business.Panorama.Commons;
using ValnoLio.Model.Business.Panorama.DataEntity;

namespace ValnoLio.Stubs.StitchService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class StitchStandIn : IStitchService
    {
        public const string DefaultAddress = "net.tcp://127.0.0.1:9202/StitchService";

        /// <summary>Opens the stand-in at the address (NetTcp, no security, photo-sized quotas).</summary>
        public static ServiceHost Open(string address)
        {
            var binding = new NetTcpBinding(SecurityMode.None)
            {
                MaxReceivedMessageSize = 200 * 1024 * 1024,
                MaxBufferSize = 200 * 1024 * 1024,
                // Mono's net.tcp listener looks again for a connection it missed only when this ends.
                ReceiveTimeout = TimeSpan.FromSeconds(5),
            };
            binding.ReaderQuotas.MaxArrayLength = 200 * 1024 * 1024;
            var host = new ServiceHost(new StitchStandIn());
            // One session at a time, as 004's host (see its App.config).
            host.Description.Behaviors.Add(new ServiceThrottlingBehavior { MaxConcurrentSessions = 1 });
            host.AddServiceEndpoint(typeof(IStitchService), binding, address);
            host.Open();
            return host;
        }

        public byte[] GetPanoramaImage(PotoImage[] potos)
        {
            var photos = new Bitmap[potos.Length];
            int width = 0, height = 0;
            for (int i = 0; i < potos.Length; i++)
            {
                photos[i] = new Bitmap(new MemoryStream(potos[i].Image));
                photos[i].RotateFlip(potos[i].CameraRotateFlipType);
                width += photos[i].Width;
                height = Math.Max(height, photos[i].Height);
            }
            using (var pano = new Bitmap(width, height))
            using (var g = Graphics.FromImage(pano))
            using (var output = new MemoryStream())
            {
                int x = 0;
                foreach (Bitmap photo in photos)
                {
                    g.DrawImage(photo, x, 0, photo.Width, photo.Height);
                    x += photo.Width;
                    photo.Dispose();
                }
                pano.Save(output, ImageFormat.Jpeg);
                return output.ToArray();
            }
        }

        private static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : DefaultAddress;
            Open(address);
            Console.WriteLine("Stitch stand-in listening at " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
