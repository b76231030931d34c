/*
 * Binds DbTypeBase to Oracle through the System.Data.OracleClient provider, creating one
 * OracleConnection and one OracleCommand attached to it. Unlike OdpOracleDB, it offers no array
 * binding.
 */
using System.Data.Common;
using System.Data.OracleClient;

namespace ValnoLio.Frameworks.Data.Ado
{
    /// <summary>
    /// Oracle数据库对象
    /// </summary>
    public class OracleDB : DbTypeBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connString">连接字符串</param>
        public OracleDB(string connString)
        {
            this.ConnString = connString;
            this.Connection = new OracleConnection(connString);

            OracleCommand thisCommand = new OracleCommand();
            thisCommand.Connection = (OracleConnection)this.Connection;
            this.Command = thisCommand;
        }

        /// <summary>
        /// 执行事务
        /// </summary>
        public override DbTransaction GetTransaction()
        {
            // Each call begins a new transaction on the shared connection, which must already be
            // open.
            return Connection.BeginTransaction();
        }

        /// <summary>
        /// 将查询语句转化为DbDataAdapter
        /// </summary>
        public override System.Data.Common.DbDataAdapter GetDataAdapter(string selectString)
        {

            // Builds an unfilled adapter whose select command uses the shared connection.
            OracleDataAdapter adapter = new OracleDataAdapter(selectString, (OracleConnection)this.Connection);

            return adapter;
        }
    }
}
