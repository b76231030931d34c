/*
 * Binds DbTypeBase to an ODBC data source. The constructor creates an OdbcConnection from the
 * connection string and one OdbcCommand attached to it, which DbOperator then reuses for all work.
 */
using System.Data.Common;
using System.Data.Odbc;

namespace ValnoLio.Frameworks.Data.Ado
{
    /// <summary>
    /// ODBC
    /// </summary>
    public class OdbcDB : DbTypeBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connString">连接字符串</param>
        public OdbcDB(string connString)
        {
            this.ConnString = connString;
            this.Connection = new OdbcConnection(connString);

            OdbcCommand thisCommand = new OdbcCommand();
            thisCommand.Connection = (OdbcConnection)this.Connection;
            this.Command = thisCommand;
        }

        /// <summary>
        /// 执行事务
        /// </summary>
        public override DbTransaction GetTransaction()
        {
            // Begins a new transaction on the shared connection on every call, so the connection
            // must already be open.
            return Connection.BeginTransaction();
        }

        /// <summary>
        /// 将查询语句转化为DbDataAdapter
        /// </summary>
        public override System.Data.Common.DbDataAdapter GetDataAdapter(string selectString)
        {

            OdbcDataAdapter adapter = new OdbcDataAdapter(selectString, (OdbcConnection)this.Connection);

            return adapter;
        }
    }
}
