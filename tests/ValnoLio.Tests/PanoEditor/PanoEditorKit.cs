using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataAccess.PanoEditor;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Stubs.MongoStandIn;
using ValnoLio.Tests.DataAccess;
using ValnoLio.Tests.PanoramaProvider;
using Xunit;

namespace ValnoLio.Tests.PanoEditor
{
    /// <summary>
    /// The MongoDB stand-in on the port the tests' App.config names (MongoDBConnectString), for the map tile job.
    /// </summary>
    public class TileStore
    {
        public readonly MongoServerStandIn Server = Storage.MongoStandInFixture.Shared;
    }

    /// <summary>
    /// 013 needs the editor database (DataAccess's fixture) and the provider host (PanoramaProvider's) at once: this
    /// collection runs after the parallel ones, so its own instances of both start when theirs are gone.
    /// </summary>
    [CollectionDefinition("PanoEditor", DisableParallelization = true)]
    public class PanoEditorCollection : ICollectionFixture<Databases>, ICollectionFixture<ProviderHost>, ICollectionFixture<TileStore>
    {
    }

    /// <summary>A tour as the web editor keeps it: a browse, its task, points and their files under BaseDirectory\Panos.</summary>
    public static class Tour
    {
        public static readonly string Panos = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Panos");

        /// <summary>
        /// Stored browse + task + one point per (name, lon, lat, yaw), Xh in that order, each with
        /// Panos\{folder}\{name}\{name}.xml (an include, an image, a go-to-pano and a text hotspot) and
        /// sourceFile\{name}.JPG (64x32). Names are prefixed with the folder, which is new each call.
        /// </summary>
        public static PanoramaTask Make(params (string Name, double Lon, double Lat, double Yaw)[] points)
        {
            string folder = "t" + Databases.NextId();
            var browse = new PanoramaBrowse { ProjectName = folder, CreateTime = DateTime.Now };
            PanoramaBrowseProvider.SaveBrowse(browse);
            var task = new PanoramaTask { Code = folder, Name = folder, CreateTime = DateTime.Now, IShootWorkId = Databases.NextId(), BrowseId = browse.Id };
            GenericProvider<PanoramaTask>.Save(task);
            var list = new List<PanoramaPoint>();
            foreach (var p in points)
            {
                string name = folder + p.Name;
                list.Add(new PanoramaPoint
                {
                    Name = name, Longitude = p.Lon, Latitude = p.Lat, Yaw = p.Yaw, Xh = list.Count + 1, PanoramaTaskId = task.PanoramaTaskId,
                    IPanoramaInfoId = Databases.NextId(), ShootTime = DateTime.Now,
                    Url = string.Format(@"\{0}\{1}\{1}.xml", folder, name), EditerUrl = string.Format(@"\{0}\{1}\Editer{1}", folder, name)
                });
                string dir = Path.Combine(Panos, folder, name);
                Directory.CreateDirectory(Path.Combine(dir, "sourceFile"));
                File.WriteAllText(Path.Combine(dir, name + ".xml"), "<krpano version=\"1.0.8\"><include url=\"old.xml\" /><image type=\"CUBE\" />"
                    + "<hotspot name=\"old\" style=\"streetview_gotopano\" /><hotspot name=\"note\" style=\"text\" /></krpano>");
                Jpeg(Path.Combine(dir, "sourceFile", name + ".JPG"), 64, 32);
            }
            GenericProvider<PanoramaPoint>.Save(list);
            task.PanoramaPoints = list;
            task.PanoramaBrowse = browse;
            list.ForEach(p => p.PanoramaTask = task);
            return task;
        }

        public static string Dir(PanoramaPoint point)
        {
            return Path.Combine(Panos, point.Url.Split('\\')[1], point.Name);
        }

        /// <summary>The point's editor XML, Editer{name}.xml beside its source XML.</summary>
        public static string Editor(PanoramaPoint point)
        {
            return Path.Combine(Dir(point), "Editer" + point.Name + ".xml");
        }

        public static void Jpeg(string path, int width, int height)
        {
            using (var bmp = new Bitmap(width, height))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.SteelBlue);
                bmp.Save(path, ImageFormat.Jpeg);
            }
        }
    }
}
