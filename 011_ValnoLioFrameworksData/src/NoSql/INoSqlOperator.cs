/*
 * Contract for a document store that works by table name: it saves single JObject records or many
 * at once, deletes by condition or deletes everything, and starts a chained query through Find.
 * MongoDbOperator implements it, and its Find returns a QueryOperatorBase whose setters run before
 * ToList, FirstOrDefault or Count.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ValnoLio.Frameworks.Data.NoSql
{
    /// <summary>
    /// No member exposes MongoDB driver types.
    /// </summary>
    public interface INoSqlOperator
    {
        /// <summary>
        /// 多Querys查询操作开始
        /// </summary>
        /// <param name="table">查询的表名</param>
        /// <returns>QueryOperatorBase</returns>
        QueryOperatorBase Find(string table);

        /// <summary>
        /// 保存（添加或修改）JObject
        /// </summary>
        /// <param name="table">保存的表名</param>
        /// <param name="jObject">JsonObject</param>
        void Save(string table, JObject jObject);

        /// <summary>
        /// 保存（添加或修改）JObject集
        /// </summary>
        /// <param name="table">保存的表名</param>
        /// <param name="jObjects">JsonObject集</param>
        void Save(string table, IEnumerable<JObject> jObjects);

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="table">查询的表名</param>
        /// <param name="dbQuery">查询对象</param>
        void Delete(string table, IDbQuery dbQuery);

        /// <summary>
        /// 删除所有集合
        /// </summary>
        /// <param name="table">保存的表名</param>
        void DeleteAll(string table);
    }
}
