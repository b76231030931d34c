/*
 * Binds DbTypeBase to an OLE DB provider. It creates one OleDbConnection from the connection
 * string and one OleDbCommand attached to it, which DbOperator reuses for all statements.
 */
using System.Data.Common;
using System.Data.OleDb;

namespace ValnoLio.Frameworks.Data.Ado
{
    /// <summary>
    /// OleDB
    /// </summary>
    public class OleDB : DbTypeBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connString">连接字符串</param>
        public OleDB(string connString)
        {
            this.ConnString = connString;
            this.Connection = new OleDbConnection(connString);

            OleDbCommand thisCommand = new OleDbCommand();
            thisCommand.Connection = (OleDbConnection)this.Connection;
            this.Command = thisCommand;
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

            // The adapter's select command runs on the shared connection. Fill opens that
            // connection when it is closed and closes it again afterwards.
            OleDbDataAdapter adapter = new OleDbDataAdapter(selectString, (OleDbConnection)this.Connection);

            return adapter;
        }
    }
}
