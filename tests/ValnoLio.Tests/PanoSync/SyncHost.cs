using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Transactions;
using System.Xml.Linq;
using NHibernate;
using NHibernate.Tool.hbm2ddl;
using ValnoLio.Frameworks.IO.Zip;
using ValnoLio.Panorama.Business.PanoSync.Proxy;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Stubs.GisEngine;
using Xunit;

namespace ValnoLio.Tests.PanoSync
{
    /// <summary>
    /// Runs the sync host's program (ValnoLio.Panorama.Business.PanoSync.exe; its config with zipUrl moved
    /// beside the tests) in a domain of the test process, so the GIS engine stand-in's features can be read;
    /// the tables come from its config and mappings. Tasks and browses are written to the host's database
    /// directly, outside the transaction that Mono's WCF client leaves current on the calling thread.
    /// </summary>
    public class SyncHost : IDisposable
    {
        public static readonly string Dir = Path.GetDirectoryName(typeof(SyncHost).Assembly.Location);
        public readonly ISessionFactory Sessions;
        private readonly AppDomain domain;

        public SyncHost()
        {
            string exe = Path.Combine(Dir, "ValnoLio.Panorama.Business.PanoSync.exe");
            XElement factory = XDocument.Load(exe + ".config").Descendants("factory").First();
            var cfg = new NHibernate.Cfg.Configuration();
            cfg.AddProperties(factory.Element("settings").Elements("item").ToDictionary(i => (string)i.Attribute("key"), i => i.Value));
            cfg.AddAssembly(typeof(PanoramaPoint).Assembly);
            new SchemaUpdate(cfg).Execute(false, true);
            Sessions = cfg.BuildSessionFactory();

            // Its config with zipUrl at Panos beside the tests.
            XDocument config = XDocument.Load(exe + ".config");
            config.Descendants("add").Single(a => (string)a.Attribute("key") == "zipUrl").SetAttributeValue("value", Path.Combine(Dir, "Panos"));
            config.Save(Path.Combine(Dir, "PanoSync.tests.config"));
            domain = AppDomain.CreateDomain("PanoSync", null, new AppDomainSetup { ApplicationBase = Dir + "/", ConfigurationFile = Path.Combine(Dir, "PanoSync.tests.config") });
            new Thread(() => domain.ExecuteAssembly(exe)) { IsBackground = true }.Start();
            for (int i = 0; ; i++)
            {
                try
                {
                    Assert.True(new PanoSyncProxy().GetConnectState());
                    break;
                }
                catch (Exception) when (i < 100)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public T Save<T>(T entity)
        {
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (ISession session = Sessions.OpenSession())
            using (ITransaction tx = session.BeginTransaction())
            {
                session.Save(entity);
                tx.Commit();
                return entity;
            }
        }

        /// <summary>A stored task, on a browse of that map type when one is given.</summary>
        public PanoramaTask Task(string name, string mapType)
        {
            long? browseId = mapType == null ? (long?)null : Save(new PanoramaBrowse { ProjectName = name, MapType = mapType, CreateTime = DateTime.Now }).Id;
            return Save(new PanoramaTask { Code = name, Name = name, CreateTime = DateTime.Now, BrowseId = browseId });
        }

        /// <summary>The point of that name saved last.</summary>
        public PanoramaPoint Point(string name)
        {
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (ISession session = Sessions.OpenSession())
            {
                return session.QueryOver<PanoramaPoint>().Where(p => p.Name == name).OrderBy(p => p.PanoramaPointId).Desc.Take(1).SingleOrDefault();
            }
        }

        /// <summary>
        /// The stitch node's package: &lt;name&gt;.xml, &lt;name&gt;.tiles\ and &lt;name&gt;.html made by the krpano
        /// droplet stand-in from a 1024×512 panorama, which then moves into sourceFile\, zipped.
        /// </summary>
        public static byte[] Package(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.Combine(dir, "sourceFile"));
            string image = Path.Combine(dir, name + ".JPG");
            using (var bmp = new Bitmap(1024, 512))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.SteelBlue);
                bmp.Save(image, ImageFormat.Jpeg);
            }
            var droplet = Process.Start(new ProcessStartInfo("sh", "\"" + Path.Combine(Dir, "Stitch/KrpanoTools/MAKE PANO (MULTIRES) droplet.bat") + "\" \"" + image + "\"") { UseShellExecute = false });
            droplet.WaitForExit();
            File.Move(image, Path.Combine(dir, "sourceFile", name + ".JPG"));
            Assert.True(ZipClass.ZipFileMain(dir, dir + ".zip"));
            return File.ReadAllBytes(dir + ".zip");
        }

        /// <summary>The MI_PRINX of the features the engine stand-in holds in the host's PanoramaPoint layer.</summary>
        public long[] DrawnPoints()
        {
            domain.DoCallBack(ReadDrawnPoints);
            return (long[])domain.GetData("drawn");
        }

        private static void ReadDrawnPoints()
        {
            AppDomain.CurrentDomain.SetData("drawn", GisEngineStandIn.Layer("PanoramaPoint").Select(f => Convert.ToInt64(f.Fields["MI_PRINX"])).ToArray());
        }

        public void Dispose()
        {
            Sessions.Dispose();
        }
    }

    /// <summary>Run apart from the other collections: under their load Mono's net.tcp connections to the host were reset.</summary>
    [CollectionDefinition("PanoSync", DisableParallelization = true)]
    public class PanoSyncCollection : ICollectionFixture<SyncHost>
    {
    }
}
