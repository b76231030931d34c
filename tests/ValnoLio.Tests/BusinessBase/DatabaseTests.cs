/*
 * Checks the SQLite DbOperator end to end by creating, filling and reading a probe table in
 * Cloud.db. It also confirms that a failing batch rolls back as a whole. A second test checks that
 * AdoConnection reports the configured database host. The Data folder is created first because the
 * database file lives there.
 */
using System;
using System.Data.SQLite;
using System.IO;
using ValnoLio.Panorama.Business.Base.Commons;
using Xunit;

namespace ValnoLio.Tests.BusinessBase
{
    /// <summary>
    /// 012's DbOperator on Data\Cloud.db and AdoConnection on Config\database.config, both beside the
    /// program (BaseDirectory + relative path).
    /// </summary>
    public class DatabaseTests
    {
        [Fact]
        public void DbOperatorKeepsRowsInCloudDb()
        {
            Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Data");
            var db = new DbOperator();
            // Dropping the table first lets reruns start empty, so the final count of 1 holds.
            db.ExecuteNonQuery(new[] { "drop table if exists CloudProbe", "create table CloudProbe (Id integer primary key, Name text)" });
            db.ExecuteNonQuery("insert into CloudProbe (Name) values (@name)", db.GetSQLiteParameter("@name", "点1"));
            string name = (string)db.Select("select Name from CloudProbe where Id = @id", db.GetSQLiteParameter("@id", 1)).Rows[0]["Name"];
            // A batch that fails part way commits none of its statements.
            var pars = new SQLiteParameter[2, 1] { { db.GetSQLiteParameter("@name", "点2") }, { null } };
            bool failed = false;
            try
            {
                // pars has one row per statement: row 0 binds @name for the first insert, and the
                // null row leaves the second statement without parameters.
                db.ExecuteNonQuery(new[] { "insert into CloudProbe (Name) values (@name)", "insert into Nowhere values (1)" }, pars);
            }
            catch (Exception ex)
            {
                // Only an exception carrying the helper's batch-error prefix counts, so any other
                // failure fails the assertion.
                failed = ex.Message.StartsWith("批量执行SQL时出错");
            }
            // A count of 1 shows the failed batch's first insert was undone; SQLite returns
            // count(*) as a long, hence 1L.
            Assert.Equal(new object[] { "点1", true, 1L }, new object[] { name, failed, db.ExecuteScalar("select count(*) from CloudProbe") });
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Cloud.db")));
        }

        [Fact]
        public void AdoConnectionReadsTheDatabaseHost()
        {
            Assert.Equal("127.0.0.1", AdoConnection.GetConnectionIP());
        }
    }
}
