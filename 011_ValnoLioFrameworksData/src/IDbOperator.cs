using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;

namespace ValnoLio.Frameworks.Data
{
    /// <summary>
    /// 数据访问接口连接
    /// </summary>
    [ComVisible(false)]
    public interface IDbOperator : IDisposable
    {
        #region 属性

        /// <summary>
        /// 获取数据库连接状态
        /// </summary>
        ConnectionState ConnectionState { get; }

        /// <summary>
        /// 获取.设置是否启用Transaction
        /// </summary>
        Boolean IsTransaction { get; set; }

        /// <summary>
        /// 获取当前Transaction 为null则表示没有启用
        /// </summary>
        DbTransaction CurrentTransaction { get; }

        #endregion 属性

        #region 基础

        /// <summary>
        /// 打开数据库连接
        /// </summary>
        DbConnection Open();

        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        void Close();

        /// <summary>
        /// 从数据库执行一个Sql语句的查询
        /// </summary>
        /// <param name="sql">语句</param>
        /// <returns>DataTable</returns>
        DataTable Select(string sql);

        /// <summary>
        /// 从数据库执行一个Sql语句的查询
        /// </summary>
        /// <param name="sql">语句</param>
        /// <returns>DbDataAdapter</returns>
        DbDataAdapter SelectToDataAdapter(string sql);

        /// <summary>
        /// 从数据库执行一个查询
        /// </summary>
        /// <param name="sql">语句</param>
        /// <returns>影响的行数</returns>
        int ExecuteNonQuery(string sql);

        /// <summary>
        /// Executes the query against database connection
        /// </summary>
        /// <param name="sql">语句</param>
        /// <returns>DbDataReader</returns>
        DbDataReader ExecuteReader(string sql);

        /// <summary>
        /// Executes the query against database connection with behavior provided
        /// </summary>
        /// <param name="behavior">执行方式行为</param>
        /// <param name="sql">语句</param>
        /// <returns>DbDataReader</returns>
        DbDataReader ExecuteReader(CommandBehavior behavior, string sql);

        /// <summary>
        /// Executes the query and returns the first column of the first row 
        /// </summary>
        /// <param name="sql">语句</param>
        /// <returns>返回查询结果，或者是返回查询到的第一行的第一列</returns>
        object ExecuteScalar(string sql);


        /// <summary>
        /// 从数据库执行一个查询
        /// </summary>
        /// <param name="sql">语句</param>
        /// <returns>影响的行数</returns>
        int ExecuteNonQuery(string sql, params DbParameter[] sqlParams);

        /// <summary>
        /// Executes the query against database connection
        /// </summary>
        /// <param name="sql">语句</param>
        /// <returns>DbDataReader</returns>
        DbDataReader ExecuteReader(string sql, params DbParameter[] sqlParams);

        /// <summary>
        /// Executes the query against database connection with behavior provided
        /// </summary>
        /// <param name="behavior">执行方式行为</param>
        /// <param name="sql">语句</param>
        /// <returns>DbDataReader</returns>
        DbDataReader ExecuteReader(CommandBehavior behavior, string sql, params DbParameter[] sqlParams);

        /// <summary>
        /// Executes the query and returns the first column of the first row 
        /// </summary>
        /// <param name="sql">语句</param>
        /// <returns>返回查询结果，或者是返回查询到的第一行的第一列</returns>
        object ExecuteScalar(string sql, params DbParameter[] sqlParams);

        /// <summary>
        /// 从数据库运行一个存储过程
        /// </summary>
        /// <param name="procedureName">存储过程名称</param>
        /// <returns>返回到一个指定的sql语句，如果没有返回值，这个方法将返回null.</returns>
        Dictionary<string, object> RunProcedure(string procedureName, params DbParameter[] procedureParams);

        #endregion 基础
    }
}
