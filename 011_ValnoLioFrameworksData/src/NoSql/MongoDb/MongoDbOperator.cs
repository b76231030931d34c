/*
 * Stores and removes JSON records in a MongoDB database, with one collection per table name, and
 * hands out MongoDbQueryOperator instances for reads. The constructor assigns the database name
 * and connection string and then connects, so the server and database handles are ready before any
 * other call. Every write finds its collection through GetCollection, which creates a missing
 * collection first. JObject values travel to and from BSON as text, and Save rewrites ObjectId one
 * way while the query operator's reader rewrites it back.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using Newtonsoft.Json.Linq;

namespace ValnoLio.Frameworks.Data.NoSql.MongoDb
{
    /// <summary>
    /// MongoDb的操作类
    /// </summary>
    public class MongoDbOperator : INoSqlOperator
    {
        public MongoDbOperator(string dbName, string connectionString)
        {
            DbName = dbName;
            ConnectionString = connectionString;

            // Both properties must be assigned before this call, because OpenDB reads them to
            // connect and to pick the database.
            OpenDB();
        }

        private string _DbName;
        /// <summary>
        /// Get或Set数据库名
        /// </summary>
        public string DbName
        {
            get
            {
                return _DbName;
            }
            set
            {
                _DbName = value;
            }
        }

        private string _ConnectionString;
        /// <summary>
        /// Get或Set连接字符串
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return _ConnectionString;
            }
            set
            {
                _ConnectionString = value;
            }
        }


        private MongoServer _CurrentMongo;
        /// <summary>
        /// 当前连接了的Mongo服务器
        /// </summary>
        private MongoServer CurrentMongo
        {
            get
            {
                return _CurrentMongo;
            }
            set
            {
                _CurrentMongo = value;
            }
        }

        private MongoDatabase _MongoDatabase;
        /// <summary>
        /// 当前连接了的Mongo数据库
        /// </summary>
        private MongoDatabase MongoDatabase
        {
            get
            {
                return _MongoDatabase;
            }
            set
            {
                _MongoDatabase = value;
            }
        }

        /// <summary>
        /// 多Query查询操作开始
        /// </summary>
        /// <param name="table">查询的表名</param>
        /// <returns>QueryOperator</returns>
        public QueryOperatorBase Find(string table)
        {
            return new MongoDbQueryOperator(MongoDatabase, table);
        }

        /// <summary>
        /// 打开数据库连接
        /// </summary>
        public void OpenDB()
        {
            // Reopening drops any earlier server handle first, and errors while disconnecting are
            // ignored so a broken old link does not stop the new connection.
            if (CurrentMongo != null)
            {
                try
                {
                    CurrentMongo.Disconnect();
                }
                catch { }
            }
            CurrentMongo = MongoServer.Create(ConnectionString);
            CurrentMongo.Connect();

            // With an empty name the database handle keeps its previous value, which is null on
            // the first open, and Find and every write depend on that handle.
            if (!string.IsNullOrEmpty(DbName))
            {
                MongoDatabase = CurrentMongo.GetDatabase(DbName);
            }
        }

        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        public void CloseDB()
        {
            // Only the server handle is cleared here; the database handle is kept, and OpenDB
            // rebuilds both.
            if (CurrentMongo != null)
            {
                CurrentMongo.Disconnect();
                CurrentMongo = null;
            }
        }

        /// <summary>
        /// 保存（添加或修改）JObject
        /// </summary>
        /// <param name="table">保存的表名</param>
        /// <param name="jObject">JObject</param>
        public void Save(string table, JObject jObject)
        {
            MongoCollection collection = GetCollection(table);
            // JObject text writes ObjectId values in constructor form as ': new ObjectId(', and
            // rewriting that to the shell form ': ObjectId(' lets BsonDocument.Parse read them as
            // ObjectId values; the match relies on the colon and space that JObject.ToString
            // writes after a property name.
            BsonDocument document = BsonDocument.Parse(jObject.ToString().Replace(": new ObjectId(", ": ObjectId("));
            // The driver's Save inserts a document that has no _id and otherwise replaces the
            // stored document with the same _id.
            collection.Save(document);
        }

        /// <summary>
        /// 保存（添加或修改）JObject集
        /// </summary>
        /// <param name="table">保存的表名</param>
        /// <param name="jObjects">JObject集</param>
        public void Save(string table, IEnumerable<JObject> jObjects)
        {
            // Records are saved one at a time, so an exception stops the loop and leaves the
            // earlier records saved.
            foreach (var jObject in jObjects)
            {
                Save(table, jObject);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="table">保存的表名</param>
        /// <param name="dbQuery">查询对象</param>
        public void Delete(string table, IDbQuery dbQuery)
        {
            MongoCollection collection = GetCollection(table);

            IMongoQuery query = null;

            // Only EqualQuery is translated; any other IDbQuery, or null, leaves query null and
            // nothing is removed. A number or boolean keeps its BSON type, as Save stores it, so a
            // Value of 5 matches the number 5; other values are matched by their string form.
            EqualQuery equalQuery = dbQuery as EqualQuery;
            if (equalQuery != null)
            {
                BsonValue value;
                JTokenType type = equalQuery.Value.Type;
                if ((type != JTokenType.Integer && type != JTokenType.Float && type != JTokenType.Boolean)
                    || !BsonTypeMapper.TryMapToBsonValue(equalQuery.Value.Value, out value))
                    value = equalQuery.Value.ToString();
                query = Query.EQ(equalQuery.Field, value);
            }

            if (query != null)
                collection.Remove(query);
        }

        /// <summary>
        /// 删除所有集合
        /// </summary>
        /// <param name="table">保存的表名</param>
        public void DeleteAll(string table)
        {
            MongoCollection collection = GetCollection(table);

            // Removes every document but keeps the collection itself.
            collection.RemoveAll();
        }

        /// <summary>
        /// 获取指定表名的集合，不存在则创建
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns>MongoCollection</returns>
        private MongoCollection GetCollection(string tableName)
        {
            //C#连接操作MongoDB数据库返回的MongoCollection类型与MongoDB数据库的collection极为相似，我们可以将之理解为 table(表)。 
            if (!string.IsNullOrEmpty(tableName))
            {
                //检查是否有该表，如果没有则创建表，这样可以不用事先创建表了
                if (!MongoDatabase.CollectionExists(tableName))  //判断当前表是否存在
                {
                    MongoDatabase.CreateCollection(tableName); //创建一个当前名称的表
                }
            }
            else
            {
                throw new Exception("要存储的表不可以为空必须有表名！");
            }
            // Because collections are created on demand, Delete and DeleteAll on an unknown table
            // leave an empty collection behind.
            return MongoDatabase.GetCollection<BsonDocument>(tableName);
        }
    }
}
