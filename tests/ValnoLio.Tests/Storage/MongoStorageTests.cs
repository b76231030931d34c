/*
 * Runs the MongoDB-backed file storages and the NoSQL operator against one in-process Mongo server
 * on port 27117. MongoStandInFixture starts that server lazily, once per process. It writes a
 * FileStorage.xml naming the server's connection string and points the static FileStorageConfig
 * path at it. StorageFactory then reads that file. The file-storage tests insert, save, update,
 * find, list and delete by name in the official and GridFS backends, and check what happens with
 * absent ids and empty updates. The operator tests use their own database names on the shared
 * server, so their records do not mix.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using ValnoLio.Frameworks.Data.NoSql;
using ValnoLio.Frameworks.Data.NoSql.MongoDb;
using ValnoLio.Frameworks.FileStorage;
using ValnoLio.Frameworks.FileStorage.Commons;
using ValnoLio.Stubs.MongoStandIn;
using Xunit;

namespace ValnoLio.Tests.Storage
{
    /// <summary>
    /// The MongoDB stand-in started in-process, and a FileStorage.xml pointing at it. Tests that read
    /// FileStorageConfig join this collection, so they don't run beside each other. One server serves
    /// the whole run on the port of the tests' MongoDBConnectString: StorageFactory pools by name.
    /// </summary>
    public class MongoStandInFixture : IDisposable
    {
        /// <summary>
        /// Lazy runs this factory only once, so every fixture instance shares one started server on
        /// the port that the tests' connection string uses. The server is never stopped.
        /// </summary>
        private static readonly Lazy<MongoServerStandIn> shared = new Lazy<MongoServerStandIn>(() =>
        {
            var server = new MongoServerStandIn(27117);
            server.Start();
            return server;
        });

        public static MongoServerStandIn Shared => shared.Value;

        /// <summary>
        /// Field initializers run before the constructor body, so Server is already set when the
        /// constructor reads Server.Port.
        /// </summary>
        public MongoServerStandIn Server = Shared;
        private readonly string path;

        public MongoStandInFixture()
        {
            path = Path.Combine(Path.GetTempPath(), "FileStorage-" + Server.Port + ".xml");
            File.WriteAllText(path, "<root><Item Key=\"MongoDBConnectString\" Value=\"" + ConnectString + "\"/>"
                + "<Item Key=\"MongoDBDataBase\" Value=\"ValnoLioFiles\"/><Item Key=\"GoogleTileDataBase\" Value=\"GoogleTiles\"/></root>");
            // Static setting read by the storage code. Any other test reading it must be in the
            // same collection so that it does not run alongside these tests.
            FileStorageConfig.ConfigurationFilePath = path;
        }

        public string ConnectString => "mongodb://127.0.0.1:" + Server.Port;

        public void Dispose()
        {
            // Removes only the configuration file. The shared server keeps running for the rest of
            // the process.
            File.Delete(path);
        }
    }

    [CollectionDefinition("Mongo")]
    public class MongoCollection : ICollectionFixture<MongoStandInFixture>
    {
    }

    [Collection("Mongo")]
    public class MongoStorageTests
    {
        private readonly MongoStandInFixture mongo;
        public MongoStorageTests(MongoStandInFixture mongo) { this.mongo = mongo; }

        private static byte[] Bytes(string s) => Encoding.UTF8.GetBytes(s);

        [Fact]
        public void OfficialStorage_SaveFindUpdateListDelete()
        {
            IFileStorage storage = StorageFactory.MongodbOfficialStorageCreate();
            storage.Insert("a.jpg", Bytes("first"));
            storage.Save("b.jpg", Bytes("second"));
            // Inserting without a name returns a generated id, which is later used to look the
            // content up.
            string id = storage.Insert(Bytes("third"));
            storage.Update("a.jpg", Bytes("first v2"));
            storage.Save("b.jpg", Bytes("second v2"));

            Assert.Equal("first v2", Encoding.UTF8.GetString(storage.FindById("a.jpg")));
            Assert.Equal("second v2", Encoding.UTF8.GetString(storage.FindById("b.jpg")));
            Assert.Equal("third", Encoding.UTF8.GetString(storage.FindById(id)));
            // Sorting by n == id puts the generated id last (false before true). Names then sort
            // alphabetically, so the expected order is a.jpg, b.jpg, id.
            Assert.Equal(new[] { "a.jpg", "b.jpg", id }, storage.FindAllFileNames("MongoImage").OrderBy(n => n == id).ThenBy(n => n));
            // Inserting a name that already exists throws, while Save on an existing name replaces
            // it.
            Assert.Throws<Exception>(() => storage.Insert("a.jpg", Bytes("again")));

            storage.DeleteById("a.jpg");
            Assert.Null(storage.FindById("a.jpg"));
            // After deleting a.jpg, only b.jpg and the generated id remain.
            Assert.Equal(2, storage.FindAllFileNames("MongoImage").Count);
        }

        [Fact]
        public void GridFsStorage_SaveFindUpdateDelete()
        {
            IFileStorage storage = StorageFactory.MongodbStorageCreate();
            // Seed 1 makes the 600 KiB of content identical on every run.
            var big = new byte[600 * 1024];
            new Random(1).NextBytes(big);
            storage.Insert("tile.png", big);
            storage.Save("b.png", Bytes("second"));
            string id = storage.Insert(Bytes("third"));
            storage.Update("b.png", Bytes("second v2"));
            storage.Save("tile.png", Bytes("tile v2"));

            Assert.Equal("tile v2", Encoding.UTF8.GetString(storage.FindById("tile.png")));
            Assert.Equal("second v2", Encoding.UTF8.GetString(storage.FindById("b.png")));
            Assert.Equal("third", Encoding.UTF8.GetString(storage.FindById(id)));
            Assert.Throws<Exception>(() => storage.Insert("b.png", Bytes("again")));

            storage.InsertByTable("tiles", big);
            storage.Insert("tiles", "big", big);
            // A file inserted under a table name is found with that table and name.
            Assert.Equal(big, storage.FindById("tiles", "big"));
            // The same name looked up without its table gives null, so table files are separate
            // from the default files.
            Assert.Null(storage.FindById("big"));

            storage.DeleteById("b.png");
            Assert.Null(storage.FindById("b.png"));
        }

        /// <summary>An update without content is refused and the stored file stays.</summary>
        [Fact]
        public void GridFsStorage_UpdateWithoutContentKeepsTheFile()
        {
            IFileStorage storage = StorageFactory.MongodbStorageCreate();
            storage.Save("kept.png", Bytes("kept"));
            // Null content throws, and the stored file must stay readable afterwards.
            Assert.Throws<Exception>(() => storage.Update("kept.png", null));
            Assert.Equal("kept", Encoding.UTF8.GetString(storage.FindById("kept.png")));
        }

        [Fact]
        public void NoSqlOperator_SaveQuerySortFieldsPageDelete()
        {
            var op = new MongoDbOperator("NoSqlJobs", mongo.ConnectString);
            // Saves p1 to p5 with Xh equal to 1 to 5. Kind is "odd" for p1, p3 and p5 and "even"
            // for p2 and p4.
            op.Save("points", Enumerable.Range(1, 5).Select(i => JObject.FromObject(new { Name = "p" + i, Kind = i % 2 == 0 ? "even" : "odd", Xh = i })));

            // The odd records sorted by Xh descending are p5, p3, p1. Skipping one and taking one
            // leaves p3.
            var names = op.Find("points").SetQuery(new EqualQuery("Kind", "odd")).SetSortOrder(new DbSortOrder("Xh", SortOrderType.DESC))
                .SetFields("Name").SetSkip(1).SetLimit(1).ToList();
            Assert.Equal("p3", (string)names.Single()["Name"]);
            // Only Name was requested, so Xh is absent from the returned record.
            Assert.Null(names.Single()["Xh"]);
            Assert.Equal(3, op.Find("points").SetQuery(DbQuery.Equal("Kind", new JValue("odd"))).Count());
            Assert.Equal("p1", (string)op.Find("points").SetSortOrder(new DbSortOrder("Xh", SortOrderType.ASC)).FirstOrDefault()["Name"]);
            Assert.Null(op.Find("points").SetQuery(new EqualQuery("Kind", "none")).FirstOrDefault());

            op.Delete("points", new EqualQuery("Kind", "even"));
            // Deleting the two even records leaves three.
            Assert.Equal(3, op.Find("points").Count());
        }

        /// <summary>A record read back carries its ObjectId as text the operator saves again as the same _id.</summary>
        [Fact]
        public void NoSqlOperator_SavingAReadRecordReplacesIt()
        {
            var op = new MongoDbOperator("NoSqlIds", mongo.ConnectString);
            op.Save("points", JObject.FromObject(new { Name = "p1" }));
            JObject read = op.Find("points").FirstOrDefault();
            read["Name"] = "p1 renamed";
            // The record read back carries its _id, so saving it replaces the stored record and
            // does not add a second one.
            op.Save("points", read);

            Assert.Equal(1, op.Find("points").Count());
            Assert.Equal("p1 renamed", (string)op.Find("points").FirstOrDefault()["Name"]);
            Assert.Equal(read["_id"].ToString(), op.Find("points").FirstOrDefault()["_id"].ToString());
        }

        /// <summary>A number is found and deleted as the number it was saved as.</summary>
        [Fact]
        public void NoSqlOperator_QueryAndDeleteByANumber()
        {
            var op = new MongoDbOperator("NoSqlNumbers", mongo.ConnectString);
            op.Save("points", JObject.FromObject(new { Name = "p5", Xh = 5 }));

            // The query value is the integer 5, the same type that was saved, and it matches the
            // stored record.
            Assert.Equal(1, op.Find("points").SetQuery(DbQuery.Equal("Xh", new JValue(5))).Count());
            op.Delete("points", DbQuery.Equal("Xh", new JValue(5)));
            Assert.Equal(0, op.Find("points").Count());
        }

        /// <summary>An absent id: find gives null, update throws, delete does nothing, in both backends.</summary>
        [Fact]
        public void AbsentIds()
        {
            foreach (IFileStorage storage in new[] { StorageFactory.MongodbOfficialStorageCreate("AbsentIds"), StorageFactory.MongodbStorageCreate("AbsentIds") })
            {
                Assert.Null(storage.FindById("none"));
                // The exact message text is compared, so changing the message in either backend
                // breaks this test.
                Assert.Equal("要更新的文件未找到！", Assert.Throws<Exception>(() => storage.Update("none", Bytes("x"))).Message);
                // Passes as long as deleting an absent id does not throw.
                storage.DeleteById("none");
            }
        }
    }
}
