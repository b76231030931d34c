/*
 * Stand-in for the map tile server (Google's khm servers can't be reached here), for the project's
 * tests and runs. An HttpListener on 127.0.0.1 answers any GET carrying x=, y= and z= in its URL
 * with a generated 256×256 PNG tile (image/png): a colour made from the tile's numbers and the text
 * "z/x/y". Requests without them get 404.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading;

namespace ValnoLio.Stubs.TileServer
{
    public class TileServerStandIn : IDisposable
    {
        private static readonly object Drawing = new object();
        private HttpListener listener;

        public TileServerStandIn(int port)
        {
            Port = port;
        }

        public int Port { get; private set; }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", Port));
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "TileServer" }.Start();
        }

        public void Dispose()
        {
            if (listener != null) listener.Close();
            listener = null;
        }

        private void Serve()
        {
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            // Google's form has no '?': /kh/v=109&x=1&y=2&z=3, so the pairs are read from the raw URL.
            var query = new Dictionary<string, string>();
            foreach (string pair in context.Request.RawUrl.Split('/', '?', '&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) query[pair.Substring(0, eq)] = pair.Substring(eq + 1);
            }
            string text;
            int x = 0, y = 0, z = 0;
            if (!query.TryGetValue("x", out text) || !int.TryParse(text, out x) || !query.TryGetValue("y", out text) || !int.TryParse(text, out y)
                || !query.TryGetValue("z", out text) || !int.TryParse(text, out z))
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            byte[] tile = Tile(x, y, z);
            context.Response.ContentType = "image/png";
            context.Response.ContentLength64 = tile.Length;
            context.Response.OutputStream.Write(tile, 0, tile.Length);
            context.Response.Close();
        }

        /// <summary>A generated tile: its colour and label come from z, x and y. One at a time: libgdiplus drawing is not thread-safe.</summary>
        public static byte[] Tile(int x, int y, int z)
        {
            lock (Drawing)
            using (var image = new Bitmap(256, 256))
            using (var g = Graphics.FromImage(image))
            using (var font = new Font(FontFamily.GenericSansSerif, 20))
            using (var stream = new MemoryStream())
            {
                g.Clear(Color.FromArgb(60 + x * 37 % 160, 60 + y * 53 % 160, 60 + z * 71 % 160));
                g.DrawRectangle(Pens.Black, 0, 0, 255, 255);
                g.DrawString(string.Format("{0}/{1}/{2}", z, x, y), font, Brushes.Black, 10, 110);
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
