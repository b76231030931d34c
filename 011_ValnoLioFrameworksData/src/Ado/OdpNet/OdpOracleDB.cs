/*
 * Connects DbTypeBase to Oracle through ODP.NET and adds array binding for bulk inserts.
 * OdpOracleDB keeps its OracleCommand in a typed field, so ArrayBindCount can be set on the same
 * command that DbOperator executes. OdpBatchExecuteNonQuery sets that count, runs one
 * parameterised statement through DbOperator, then resets it.
 */
using System;
using System.Data;
using System.Data.Common;
using Oracle.DataAccess.Client;

namespace ValnoLio.Frameworks.Data.Ado.OdpNet
{
    /// <summary>
    /// Oracle数据库对象
    /// </summary>
    public class OdpOracleDB : DbTypeBase
    {
        /// <summary>
        /// The same object as Command, kept with its provider type because ArrayBindCount exists
        /// only on OracleCommand.
        /// </summary>
        OracleCommand comm = null;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connString">连接字符串</param>
        public OdpOracleDB(string connString)
        {
            this.ConnString = connString;
            this.Connection = new OracleConnection(connString);

            comm = new OracleCommand();
            comm.Connection = (OracleConnection)this.Connection;
            this.Command = comm;
        }

        /// <summary>
        /// 执行事务
        /// </summary>
        public override DbTransaction GetTransaction()
        {
            return Connection.BeginTransaction();
        }

        /// <summary>
        /// 将查询语句转化为DbDataAdapter
        /// </summary>
        public override System.Data.Common.DbDataAdapter GetDataAdapter(string selectString)
        {

            OracleDataAdapter adapter = new OracleDataAdapter(selectString, (OracleConnection)this.Connection);

            return adapter;
        }
        /// <summary>
        /// Number of times a SQL statement should be executed
        /// </summary>
        public int ArrayBindCount
        {
            get
            {
                return comm.ArrayBindCount;
            }
            set
            {
                // While above 0, every execution of the shared command binds each parameter's
                // Value as an array of this many rows. Setting it to 0 returns the command to
                // single execution.
                comm.ArrayBindCount = value;
            }
        }
    }
    /// <summary>
    ///OracleOdp扩展
    /// </summary>
    public static class OracleOdpExtensions
    {
        /// <summary>
        /// 批量执行插入数据
        /// </summary>
        /// <param name="sql">Insert语句</param>
        /// <param name="columnParams">各列的数据，每一列一个OracleParameter,其中的Value都需要赋值为数组。</param>
        /// <returns>执行修改后受影响行数</returns>
        public static int OdpBatchExecuteNonQuery(this DbOperator dbOperator, string sql, params OracleParameter[] columnParams)
        {
            int result = 0;
            var oraDbType = dbOperator.DbType as OdpOracleDB;
            if (oraDbType != null && !string.IsNullOrEmpty(sql) && columnParams!=null && columnParams.Length>0)
            {
                int arrayBindCount = 0;
                // The row count comes from the first column only, so every column array must have
                // the same length. With 500 values in each column, the one statement inserts 500
                // rows.
                Array valuesArray = columnParams[0].Value as Array;
                arrayBindCount=valuesArray.Length ;
                oraDbType.ArrayBindCount = arrayBindCount;
                try
                {
                    result = dbOperator.ExecuteNonQuery(sql,columnParams);
                }
                finally
                {
                    // Reset so that later statements on the shared command run only once again.
                    oraDbType.ArrayBindCount = 0;
                }
            }
            return result;
        }
    }
}
