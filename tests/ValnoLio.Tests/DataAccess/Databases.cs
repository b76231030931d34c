using System;
using System.Collections.Generic;
using System.Threading;
using NHibernate.Tool.hbm2ddl;
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using Xunit;

namespace ValnoLio.Tests.DataAccess
{
    /// <summary>
    /// Builds the container from the test config as a program does (NHSessionFactory's first use) and
    /// exports the schema of both factories from their mappings once: the editor database on MariaDB
    /// (valnolio_test), the local one on SQLite (TE.db beside the test dll).
    /// </summary>
    public class Databases
    {
        /// <summary>Windsor 3 files a facility's configuration under the facility type's full name.</summary>
        public const string Facility = "Castle.Facilities.NHibernateIntegration.NHibernateFacility";

        private static int lastId = Environment.TickCount & 0xFFFFF;

        public Databases()
        {
            NHSessionFactory.OpenSession().Close();
            foreach (string alias in new[] { "nh.facility.default", "sqliteFactory" })
            {
                new SchemaExport(IocHelper.GetNHibernateCFG(Facility, alias)).Create(false, true);
            }
        }

        /// <summary>A number no other test data uses (shoot work ids, campus ids...).</summary>
        public static long NextId()
        {
            return Interlocked.Increment(ref lastId);
        }

        /// <summary>A stored task holding one stored point per (name, lon, lat), in that order.</summary>
        public static PanoramaTask Task(string code, params (string Name, double Lon, double Lat)[] points)
        {
            var task = new PanoramaTask { Code = code, Name = code, CreateTime = DateTime.Now, IShootWorkId = NextId() };
            GenericProvider<PanoramaTask>.Save(task);
            var list = new List<PanoramaPoint>();
            foreach (var p in points)
            {
                list.Add(new PanoramaPoint
                {
                    Name = p.Name, Longitude = p.Lon, Latitude = p.Lat, PanoramaTaskId = task.PanoramaTaskId,
                    IPanoramaInfoId = NextId(), ShootTime = DateTime.Now, Url = p.Name + ".xml"
                });
            }
            GenericProvider<PanoramaPoint>.Save(list);
            task.PanoramaPoints = list;
            return task;
        }
    }

    [CollectionDefinition("DataAccess")]
    public class DataAccessCollection : ICollectionFixture<Databases>
    {
    }
}
