/*
 * Binds DbTypeBase to SQLite through System.Data.SQLite. The constructor builds one
 * SQLiteConnection from the connection string and one SQLiteCommand bound to it for DbOperator to
 * reuse.
 */
using System.Data.Common;
using System.Data.SQLite;

namespace ValnoLio.Frameworks.Data.Ado
{
    /// <summary>
    /// Sqlite数据库操作
    /// </summary>
    public class SqliteDB : DbTypeBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connString">连接字符串</param>
        public SqliteDB(string connString)
        {
            this.ConnString = connString;
            this.Connection = new SQLiteConnection(connString);

            SQLiteCommand thisCommand = new SQLiteCommand();
            thisCommand.Connection = (SQLiteConnection)this.Connection;
            this.Command = thisCommand;
        }

        /// <summary>
        /// 执行事务
        /// </summary>
        public override DbTransaction GetTransaction()
        {
            // Begins a new transaction on the shared connection, which must already be open.
            return Connection.BeginTransaction();
        }

        /// <summary>
        /// 将查询语句转化为DbDataAdapter
        /// </summary>
        public override System.Data.Common.DbDataAdapter GetDataAdapter(string selectString)
        {

            // Only builds the adapter. Fill later opens the connection if it is closed.
            SQLiteDataAdapter adapter = new SQLiteDataAdapter(selectString, (SQLiteConnection)this.Connection);

            return adapter;
        }
    }
}
