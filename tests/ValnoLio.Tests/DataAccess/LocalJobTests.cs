/*
 * Tests the local SQLite database's providers. NHibernate sessions write rows, either directly or
 * through a provider, and the finders must return them while leaving out root, deleted or
 * state-changed rows. One test bypasses NHibernate and runs parameterised SQL through DbOperator
 * over SqliteDB. Databases.NextId supplies parent ids, shoot-work ids and e-mail suffixes, so rows
 * from different tests and runs do not meet.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.Ado;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using ValnoLio.Panorama.DataAccess.PanoEditor;
using ValnoLio.Panorama.DataAccess.TEDataAccess;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;
using Xunit;

namespace ValnoLio.Tests.DataAccess
{
    /// <summary>The local "TE" database (alias sqliteFactory, SQLite through SimpleConnectionProvider).</summary>
    [Collection("DataAccess")]
    public class LocalJobTests
    {
        [Fact]
        public void MapAndPanoPositionsAreReadByParent()
        {
            // A fresh parent id keeps this test's rows apart from rows written by other tests or
            // runs.
            long parent = Databases.NextId();
            using (var session = NHSessionFactory.OpenSession("sqliteFactory"))
            using (var tx = session.BeginTransaction())
            {
                session.Save(new MapPosition { ParentId = parent, Name = "gate", Lon = 120, Lat = 30 });
                // A position with ParentId 0 is a root, and FindAllPanoPosition has to leave it
                // out, as checked below.
                session.Save(new PanoPosition { ParentId = 0, Name = "root" });
                session.Save(new PanoPosition { ParentId = parent, Name = "child", PanoName = "p1" });
                tx.Commit();
            }

            Assert.Equal("gate", MapPositionProvider.GetMapPositionsByParentId(parent).Single().Name);
            Assert.Equal("child", PanoPositionProvider.FindPanoPositionByParentId(parent).Single().Name);
            var all = PanoPositionProvider.FindAllPanoPosition();
            Assert.Contains(all, p => p.Name == "child");
            Assert.DoesNotContain(all, p => p.Name == "root");
        }

        [Fact]
        public void PanoramaInfosAreSavedFoundAndTheirStateChanged()
        {
            var infos = new PanoramaInfoProvider();
            long shootWork = Databases.NextId();
            var first = new PanoPoint { PanoramaNumber = "N" + shootWork, Name = "info-" + shootWork, ShootWorkId = shootWork, Status = 1, ShootTime = DateTime.Now };
            infos.SavePanoramaInfo(first);
            // The second info is flagged IsDelete = 1. GetInfosByShootWorkId still counts it,
            // while FindAllPanoPoint leaves it out.
            infos.SavePanoramaInfos(new[] { new PanoPoint { PanoramaNumber = "M" + shootWork, Name = "other", ShootWorkId = shootWork, Status = 1, IsDelete = 1, ShootTime = DateTime.Now } });

            Assert.Equal(2, infos.GetInfosByShootWorkId(shootWork).Count);
            Assert.Equal(first.PanoramaInfoId, infos.GetPanoramaInfoById(first.PanoramaInfoId).PanoramaInfoId);
            Assert.Equal(first.PanoramaInfoId, infos.GetPanoramaInfoByName(first.Name).PanoramaInfoId);
            Assert.Contains(PanoramaPointProvider.FindAllPanoPoint(), p => p.PanoramaInfoId == first.PanoramaInfoId);
            Assert.DoesNotContain(PanoramaPointProvider.FindAllPanoPoint(), p => p.Name == "other");

            // Setting the state of the info found by PanoramaNumber to 0 hides it from GetAllInfos
            // and from GetPanoramaInfoById.
            infos.UpdatePanormaInfoState(first.PanoramaNumber, 0);
            Assert.DoesNotContain(infos.GetAllInfos(), p => p.PanoramaInfoId == first.PanoramaInfoId);
            Assert.Null(infos.GetPanoramaInfoById(first.PanoramaInfoId));
        }

        [Fact]
        public void VisitorRegistrationsAreSavedFoundAndUpdatedByEmail()
        {
            string email = "v" + Databases.NextId() + "@example.org";
            var regist = new RegistInfo { Name = "visitor", Email = email, Mobile = "1", RegistTime = DateTime.Now };
            RegistInfoProvider.SaveRegistInfo(regist);
            // The update object carries no Id; it is matched by Email, and the stored row's Name,
            // Mobile and Favorite take the new values.
            RegistInfoProvider.UpdateRegistInfo(new RegistInfo { Name = "renamed", Email = email, Mobile = "2", Favorite = "pano", AuthCode = "x" });

            RegistInfo stored = RegistInfoProvider.GetRegistInfoById(regist.Id);
            Assert.Equal(("renamed", "2", "pano"), (stored.Name, stored.Mobile, stored.Favorite));
            Assert.Equal(regist.Id, RegistInfoProvider.GetRegistInfoByEmail(email).Id);
            Assert.Equal(regist.Id, RegistInfoProvider.GetRegistInfoByName("renamed").Id);
            Assert.Contains(RegistInfoProvider.GetAllRegistInfos(), r => r.Id == regist.Id);
        }

        [Fact]
        public void DbOperatorRunsSqlOnTheLocalDatabaseThroughSqliteDB()
        {
            // The connection string comes from the facility's sqlite.factory entry.
            string conn = IocHelper.GetConnectString(Databases.Facility, "sqlite.factory");
            using (var db = new DbOperator(new SqliteDB(conn)))
            {
                db.Open();
                db.IsTransaction = true;
                // The generated name makes the scalar and select checks match only this run's row.
                string name = "ado" + Databases.NextId();
                // ExecuteNonQuery returns the number of affected rows, 1 for one insert; the
                // SQLiteParameter names match the placeholders in the SQL.
                Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO MAPPOSITION (ParentId, Name) VALUES (@p, @n)", new SQLiteParameter("@p", 77L), new SQLiteParameter("@n", name)));
                Assert.Equal(name, db.ExecuteScalar("SELECT Name FROM MAPPOSITION WHERE Name = @n", new SQLiteParameter("@n", name)));
                // Select returns a DataTable, whose rows are cast to DataRow to read the Name
                // column.
                Assert.Contains(name, db.Select("SELECT Name FROM MAPPOSITION").Rows.Cast<DataRow>().Select(row => row["Name"]));
            }
        }
    }
}
