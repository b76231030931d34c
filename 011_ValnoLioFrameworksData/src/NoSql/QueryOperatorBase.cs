/*
 * Holds the state of one query that is built by chained calls: table, condition, sort keys,
 * returned fields, skip and limit. Each setter stores its value and returns the same instance, so
 * calls can be chained in any order before ToList, FirstOrDefault or Count. Subclasses implement
 * those three by reading the protected fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ValnoLio.Frameworks.Data.NoSql
{
    /// <summary>
    /// Find操作类
    /// </summary>
    public abstract class QueryOperatorBase
    {
        /// <summary>
        /// 查询条件
        /// </summary>
        protected IDbQuery dbQuery = null;

        /// <summary>
        /// 排序操作
        /// </summary>
        protected List<DbSortOrder> dbDbSortOrders = new List<DbSortOrder>();

        /// <summary>
        /// 要查询的字段
        /// </summary>
        protected List<string> dbFields = new List<string>();

        /// <summary>
        /// 查询的表名
        /// </summary>
        protected string table;

        /// <summary>
        /// 跳过前面一部分记录
        /// </summary>
        protected int skip;

        /// <summary>
        /// 查询返回最大的记录数限制
        /// </summary>
        protected int limit;

        /// <summary>
        /// 返回结果的总数
        /// </summary>
        /// <returns>long</returns>
        public abstract long Count();

        /// <summary>
        /// Protected, so instances come only from subclasses, which set the table themselves.
        /// </summary>
        protected QueryOperatorBase() { }

        /// <summary>
        /// 设置要查询的表
        /// </summary>
        /// <param name="table">查询的表名</param>
        /// <returns>QueryOperatorBase</returns>
        public QueryOperatorBase SetTable(string table)
        {
            // Replaces the table given when the operator was created.
            this.table = table;
            return this;
        }

        /// <summary>
        /// 设置查询的条件
        /// </summary>
        /// <param name="dbQuery">查询条件</param>
        /// <returns>QueryOperatorBase</returns>
        public QueryOperatorBase SetQuery(IDbQuery dbQuery)
        {
            // Replaces any earlier condition, because only one condition is kept.
            this.dbQuery = dbQuery;
            return this;
        }

        /// <summary>
        /// 设置排序条件
        /// </summary>
        /// <param name="dbSortOrder">排序条件</param>
        /// <returns>QueryOperatorBase</returns>
        public QueryOperatorBase SetSortOrder(DbSortOrder dbSortOrder)
        {
            // Appends rather than replaces, so repeated calls build a sort on several keys that
            // apply in call order, and earlier keys cannot be cleared.
            dbDbSortOrders.Add(dbSortOrder);
            return this;
        }

        /// <summary>
        /// 设置排序条件
        /// </summary>
        /// <param name="dbSortOrders">排序条件</param>
        /// <returns>QueryOperatorBase</returns>
        public QueryOperatorBase SetSortOrder(IEnumerable<DbSortOrder> dbSortOrders)
        {
            // AddRange throws on a null sequence.
            dbDbSortOrders.AddRange(dbSortOrders);
            return this;
        }

        /// <summary>
        /// 设置返回字段集合
        /// </summary>
        /// <param name="fields">返回的字段名集</param>
        /// <returns>QueryOperatorBase</returns>
        public QueryOperatorBase SetFields(params string[] fields)
        {
            // Names accumulate across calls, and duplicates are kept.
            dbFields.AddRange(fields);
            return this;
        }

        /// <summary>
        /// 设置开始索引值
        /// </summary>
        /// <param name="skipCount">要跳过前面记录的条数</param>
        /// <returns>QueryOperatorBase</returns>
        public QueryOperatorBase SetSkip(int skipCount)
        {
            // Defaults to 0, so no records are skipped unless this is set.
            skip = skipCount;
            return this;
        }

        /// <summary>
        /// 设置返回记录最大条数限制
        /// </summary>
        /// <param name="limitCount">返回记录限制条数</param>
        /// <returns>QueryOperatorBase</returns>
        public QueryOperatorBase SetLimit(int limitCount)
        {
            // Defaults to 0, and MongoDB treats a limit of 0 as no limit, so every matching record
            // is returned.
            limit = limitCount;
            return this;
        }

        /// <summary>
        /// 返回一个记录的集合
        /// </summary>
        /// <returns>List&lt;JObject&gt;</returns>
        public abstract List<JObject> ToList();

        /// <summary>
        /// 返回匹配的第一个文档
        /// </summary>
        /// <returns>JObject</returns>
        public abstract JObject FirstOrDefault();
    }
}
