/*
 * Binds DbTypeBase to SQL Server through SqlClient. It creates one SqlConnection from the
 * connection string and one SqlCommand bound to it, which DbOperator reuses for every statement.
 */
using System.Data.Common;
using System.Data.SqlClient;

namespace ValnoLio.Frameworks.Data.Ado
{
    /// <summary>
    /// SqlServer数据库
    /// </summary>
    public class SqlServerDB : DbTypeBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connString">连接字符串</param>
        public SqlServerDB(string connString)
        {
            this.ConnString = connString;
            this.Connection = new SqlConnection(connString);

            SqlCommand thisCommand = new SqlCommand();
            thisCommand.Connection = (SqlConnection)this.Connection;
            this.Command = thisCommand;
        }

        /// <summary>
        /// 执行事务
        /// </summary>
        public override DbTransaction GetTransaction()
        {
            // Begins a new local transaction on the shared connection. SqlClient then requires
            // every command on that connection to carry it, which DbOperator arranges before
            // executing.
            return Connection.BeginTransaction();
        }

        /// <summary>
        /// 将查询语句转化为DbDataAdapter
        /// </summary>
        public override System.Data.Common.DbDataAdapter GetDataAdapter(string selectString)
        {

            SqlDataAdapter adapter = new SqlDataAdapter(selectString, (SqlConnection)this.Connection);

            return adapter;
        }
    }
}
