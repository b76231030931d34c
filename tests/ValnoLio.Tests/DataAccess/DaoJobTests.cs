/*
 * Runs in the DataAccess collection, whose fixture builds the container and exports both schemas
 * once. All tests here therefore share the MariaDB editor database and the SQLite local one. The
 * first test walks one generic CloudWork DAO through committed and rolled-back inserts, each query
 * style, paging, update, delete and delete-all. Others check a DAO without cache, settings and
 * stateless sessions found by factory alias, and DbOperator over ODBC with its transaction. Names
 * carry a prefix or a NextId number so rows left by other tests do not match.
 */
using System.Data.Common;
using System.Data.Odbc;
using System.Linq;
using NHibernate.Criterion;
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.Ado;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;
using Xunit;

namespace ValnoLio.Tests.DataAccess
{
    /// <summary>The generic DAO, sessions by alias, the container's database settings, ODBC.</summary>
    [Collection("DataAccess")]
    public class DaoJobTests
    {
        [Fact]
        public void DaoQueriesByCriteriaHqlSqlExampleLinqAndQueryOverWithPagingAndTransactions()
        {
            INHibernateDao<CloudWork> dao = DaoFactory.NHibernateDaoCreate<CloudWork>();
            dao.BeginTransaction();
            // Inserting out of order, 2, 1, 3, makes the ordered queries below prove their
            // sorting.
            foreach (int no in new[] { 2, 1, 3 })
            {
                dao.Insert(new CloudWork { CloudWorkName = "dao-" + no, CloudWorkNo = no, CloudWorkIP = "127.0.0.1" });
            }
            dao.CommitTransaction();
            dao.BeginTransaction();
            // This row's name also matches "dao-%", so its absence below shows the rollback
            // worked.
            dao.Insert(new CloudWork { CloudWorkName = "dao-rolled-back" });
            dao.RollbackTransaction();

            var like = new ICriterion[] { Restrictions.Like("CloudWorkName", "dao-%") };
            // All three committed rows come back, descending by number, with the rolled-back row
            // absent.
            Assert.Equal(new[] { 3, 2, 1 }, dao.FindWithCriteria(like, new[] { Order.Desc("CloudWorkNo") }).Select(w => w.CloudWorkNo));
            // Paging starts at result 1 and takes at most one row of the ascending 1, 2, 3, giving
            // 2.
            Assert.Equal(new[] { 2 }, dao.FindWithCriteria(like, new[] { Order.Asc("CloudWorkNo") }, 1, 1).Select(w => w.CloudWorkNo));
            // HQL paging from offset 2, with up to five rows, leaves only the third row.
            Assert.Equal(new[] { 3 }, dao.FindByQuery("from CloudWork where CloudWorkName like 'dao-%' order by CloudWorkNo", 2, 5).Select(w => w.CloudWorkNo));
            // Raw SQL uses the table name CLOUDWORK and counts the three committed rows.
            Assert.Equal(3, dao.FindBySQLQuery("SELECT * FROM CLOUDWORK WHERE CloudWorkName LIKE 'dao-%'").Count);
            // CloudWorkNo and CloudWorkState are listed so that the probe's default values for
            // them need not match; the name alone finds dao-1.
            Assert.Equal(1, dao.FindUniqueByExample(new CloudWork { CloudWorkName = "dao-1" }, "CloudWorkNo", "CloudWorkState").CloudWorkNo);
            Assert.Equal(2, dao.FindByLinq().Single(w => w.CloudWorkName == "dao-2").CloudWorkNo);
            // QueryOver is reached through the concrete NHibernateDao, since the test calls it
            // only after a cast.
            Assert.Equal(3, ((NHibernateDao<CloudWork>)dao).QueryOver<CloudWork>().Where(w => w.CloudWorkNo == 3).SingleOrDefault().CloudWorkNo);
            // Ascending by number; the prefix filter ignores rows other tests left in the table.
            Assert.Equal(new[] { 1, 2, 3 }, dao.FindAll(true, "CloudWorkNo").Where(w => w.CloudWorkName.StartsWith("dao-")).Select(w => w.CloudWorkNo));

            // The first row by paging is reloaded by id and changed; Commit then makes both the
            // update and the dao-3 delete visible to a second DAO.
            CloudWork one = dao.FindById(dao.FindAll(0, 1).Single().CloudWorkId);
            one.CloudWorkState = true;
            dao.Update(one);
            dao.Delete(dao.FindAll().Where(w => w.CloudWorkName == "dao-3").ToList());
            dao.Commit();
            var fresh = DaoFactory.NHibernateDaoCreate<CloudWork>();
            // A new DAO sees the committed state change, and below, the deletion.
            Assert.True(fresh.LoadById(one.CloudWorkId).CloudWorkState);
            Assert.Equal(new[] { 1, 2 }, fresh.FindAll(true, "CloudWorkNo").Where(w => w.CloudWorkName.StartsWith("dao-")).Select(w => w.CloudWorkNo));
            fresh.DeleteAll();
            fresh.Commit();
            // After DeleteAll, the page query returns null rather than an empty list.
            Assert.Null(fresh.FindAll(0, 10));
        }

        [Fact]
        public void AnUncachedDaoKeepsItsSessionForItsTransaction()
        {
            string name = "uncached-" + Databases.NextId();
            INHibernateDao<CloudWork> dao = DaoFactory.NHibernateDaoCreate<CloudWork>();
            // With caching off, the insert and the rollback must still share one session; a null
            // search below shows the insert was undone.
            dao.CacheEnabled = false;
            dao.BeginTransaction();
            dao.Insert(new CloudWork { CloudWorkName = name });
            dao.RollbackTransaction();

            // A search with no match returns null, not an empty list.
            Assert.Null(dao.FindWithCriteria(new ICriterion[] { Restrictions.Eq("CloudWorkName", name) }));
        }

        [Fact]
        public void SessionsAndContainerSettingsAreFoundByAlias()
        {
            // Settings are found by the facility's full type name plus a factory alias; the editor
            // factory points at valnolio_test.
            Assert.Contains("Database=valnolio_test", IocHelper.GetConnectString(Databases.Facility, "nh.factory"));
            Assert.Contains("TE.db", IocHelper.GetNHibernateCFG(Databases.Facility, "sqliteFactory").Properties["connection.connection_string"]);
            // A null alias gives the default factory's configuration, which maps PanoramaPoint.
            Assert.Contains(IocHelper.GetNHibernateCFG(Databases.Facility, null).ClassMappings, m => m.MappedClass == typeof(PanoramaPoint));

            // A stateless session runs each insert at once without a flush, so the query in the
            // same session already sees the row.
            using (var local = NHSessionFactory.OpenStatelessSession("sqliteFactory"))
            {
                local.Insert(new PanoPosition { ParentId = 99, Name = "stateless" });
                Assert.Equal("stateless", local.QueryOver<PanoPosition>().Where(p => p.ParentId == 99).SingleOrDefault().Name);
            }
            // Without an alias, the default editor factory is used, and a normal session then
            // finds the row written statelessly.
            using (var editor = NHSessionFactory.OpenStatelessSession())
            {
                editor.Insert(new CloudWork { CloudWorkName = "stateless" });
            }
            using (var editor = NHSessionFactory.OpenSession())
            {
                Assert.NotNull(editor.QueryOver<CloudWork>().Where(w => w.CloudWorkName == "stateless").SingleOrDefault());
            }
        }

        [Fact]
        public void DbOperatorRunsSqlOnTheEditorDatabaseThroughOdbc()
        {
            const string conn = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=valnolio_test;User=valnolio;Password=valnolio";
            using (var db = new DbOperator(new OdbcDB(conn)))
            {
                db.Open();
                // One statement with one parameter row of two values; ODBC binds "?" by position,
                // so the names "name" and "no" play no part.
                db.ExecuteNonQuery(new[] { "INSERT INTO CLOUDWORK (CloudWorkName, CloudWorkNo) VALUES (?, ?)" }, new DbParameter[,] { { new OdbcParameter("name", "odbc"), new OdbcParameter("no", 8) } });
                // The equality compares boxed values, so it holds only if the driver returns the
                // column as an int.
                Assert.Equal(8, db.ExecuteScalar("SELECT CloudWorkNo FROM CLOUDWORK WHERE CloudWorkName = ?", new OdbcParameter("name", "odbc")));
            }
        }

        [Fact]
        public void DbOperatorCurrentTransactionIsTheOneInProgressAndRollsBackItsWork()
        {
            const string conn = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=valnolio_test;User=valnolio;Password=valnolio";
            string name = "undone" + Databases.NextId();
            using (var db = new DbOperator(new OdbcDB(conn)))
            {
                db.Open();
                // Taken before any statement runs, the transaction must be the same object the
                // insert then uses.
                DbTransaction tran = db.CurrentTransaction;
                db.ExecuteNonQuery("INSERT INTO CLOUDWORK (CloudWorkName, CloudWorkNo) VALUES (?, ?)", new OdbcParameter("name", name), new OdbcParameter("no", 9));
                Assert.Same(tran, db.CurrentTransaction);
                // Rolling back on the exposed transaction undoes the insert, so the count is 0;
                // Convert.ToInt64 accepts whatever integer type the driver returns.
                db.CurrentTransaction.Rollback();
                Assert.Equal(0L, System.Convert.ToInt64(db.ExecuteScalar("SELECT COUNT(*) FROM CLOUDWORK WHERE CloudWorkName = ?", new OdbcParameter("name", name))));
            }
        }
    }
}
