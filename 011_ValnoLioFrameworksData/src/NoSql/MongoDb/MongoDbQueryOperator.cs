/*
 * Runs queries built through QueryOperatorBase against one MongoDB database and returns the
 * matches as JObject values. Count and ToList both call AddWhere to get the collection and to turn
 * the stored condition and sort list into Mongo forms. They then add fields, skip and limit to a
 * cursor. FirstOrDefault reuses ToList, and GetJObjects turns each BSON document back into JSON.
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
    /// Find操作类
    /// </summary>
    public class MongoDbQueryOperator : QueryOperatorBase
    {
        /// <summary>
        /// The database handle comes from MongoDbOperator, and if that opened without a database
        /// name it is null and every query call fails in GetCollection.
        /// </summary>
        public MongoDbQueryOperator(MongoDatabase mongoDatabase, string table)
        {
            MongoDatabase = mongoDatabase;
            this.table = table;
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
        /// 查询结果集数据总数
        /// </summary>
        public override long Count()
        {
            MongoCollection collection;
            MongoCursor<BsonDocument> result;
            IMongoQuery query;
            SortByDocument by;
            AddWhere(out collection, out result, out query, out by);

            long count = collection.FindAs<BsonDocument>(query).SetSortOrder(by).SetFields(dbFields.ToArray())
                .SetSkip(skip).SetLimit(limit).Count();

            return count;
        }

        /// <summary>
        /// 返回匹配出来的数据集
        /// </summary>
        public override List<JObject> ToList()
        {
            MongoCollection collection;
            MongoCursor<BsonDocument> result;
            IMongoQuery query;
            SortByDocument by;
            AddWhere(out collection, out result, out query, out by);

            // The cursor is lazy, so the query runs when GetJObjects enumerates it.
            result = collection.FindAs<BsonDocument>(query).SetSortOrder(by).SetFields(dbFields.ToArray()).
                SetSkip(skip).SetLimit(limit);

            return GetJObjects(result);
        }

        /// <summary>
        /// 加查询条件
        /// </summary>
        /// <param name="mongoCollection">mongoCollection</param>
        /// <param name="bsonDocuments">bsonDocument</param>
        /// <param name="query">query</param>
        /// <param name="s">排序</param>
        private void AddWhere(out MongoCollection mongoCollection, out MongoCursor<BsonDocument> bsonDocuments, out IMongoQuery query, out SortByDocument s)
        {
            mongoCollection = GetCollection(table);
            // The cursor output is always null here, and callers build their own cursor.
            bsonDocuments = null;

            query = null;
            // As in MongoDbOperator.Delete, only EqualQuery becomes a filter (a number or boolean
            // compared by its BSON value, any other value as a string), and anything else leaves
            // query null.
            EqualQuery equalQuery = dbQuery as EqualQuery;
            if (equalQuery != null)
            {
                BsonValue bsonValue;
                JTokenType type = equalQuery.Value.Type;
                query = Query.EQ(equalQuery.Field, (type == JTokenType.Integer || type == JTokenType.Float || type == JTokenType.Boolean)
                    && BsonTypeMapper.TryMapToBsonValue(equalQuery.Value.Value, out bsonValue) ? bsonValue : equalQuery.Value.ToString());
            }

            s = new SortByDocument();
            // Keys are added in list order with 1 or -1 from SortOrderType; for [Name ASC, Age
            // DESC] the document is { Name: 1, Age: -1 }, which sorts by Name first.
            if (dbDbSortOrders.Count > 0)
            {
                foreach (DbSortOrder dbSortOrder in dbDbSortOrders)
                {
                    s.Add(dbSortOrder.SortOrderField, (int)dbSortOrder.SortOrderType);
                }
            }
        }

        /// <summary>
        /// 返回匹配的第一个文档
        /// </summary>
        public override JObject FirstOrDefault()
        {
            // Reads the whole result under the current skip and limit and then takes the first
            // item, so setting a limit of 1 beforehand loads only one record. An empty result
            // gives null.
            List<JObject> objects = ToList();
            if (objects != null && objects.Count > 0)
            {
                return objects[0];
            }

            return null;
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
            // Reads on an unknown table also create an empty collection.
            return MongoDatabase.GetCollection<BsonDocument>(tableName);
        }

        /// <summary>
        /// 获取Jobject对象集
        /// </summary>
        /// <param name="result">查询游标</param>
        /// <returns>JObject集</returns>
        private List<JObject> GetJObjects(MongoCursor<BsonDocument> result)
        {
            List<JObject> objects = new List<JObject>();
            // A null cursor gives an empty list, never null.
            if (result != null)
            {
                foreach (BsonDocument document in result)
                {
                    // Reverses the rewrite in MongoDbOperator.Save: the BSON text writes
                    // ObjectId(...), which is turned into the 'new ObjectId(' constructor form
                    // that JObject.Parse reads, so ids survive a load and a later save.
                    objects.Add(JObject.Parse(document.ToString().Replace(": ObjectId(", ": new ObjectId(")));
                }
            }
            return objects;
        }
    }
}
