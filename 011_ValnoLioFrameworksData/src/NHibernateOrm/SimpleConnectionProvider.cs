/*
 * NHibernate connection provider that keeps one connection for its whole lifetime. GetConnection
 * creates it on first use from the configured driver and connection string, opens it whenever it
 * is not open, and returns the same object every time. CloseConnection leaves it open; only
 * Dispose closes it (not the finalizer: the connection may be finalized already).
 */
using System;
using System.Data;
using System.Data.SQLite;
using NHibernate.Connection;


namespace ValnoLio.Frameworks.Data.NHibernateOrm
{
    /// <summary>
    /// 自定义的NHibernate连接提供程序。与官方的NHib连接提供程序不同的是
    /// 该连接提供程序不会再每次获取连接后关闭该连接，从而提高数据访问效率。
    /// </summary>
    public class SimpleConnectionProvider : ConnectionProvider
    {
        #region 属性

        /// <summary>
        /// The single shared connection; every Session that uses this provider gets this same
        /// object.
        /// </summary>
        public IDbConnection MySQLiteConn { get; private set; }

        #endregion

        #region ConnectionProvider 成员

        public override void CloseConnection(IDbConnection conn)
        {
            //do nothing
        }

        public override IDbConnection GetConnection()
        {
            if (MySQLiteConn == null)
            {
                MySQLiteConn = Driver.CreateConnection();
                MySQLiteConn.ConnectionString = ConnectionString;
            }

            try
            {

                if (MySQLiteConn.State != ConnectionState.Open)
                {
                    MySQLiteConn.Open();
                }
            }
            catch (Exception)
            {
                // If Open fails, the connection object is disposed and the original exception is
                // rethrown unchanged.
                MySQLiteConn.Dispose();
                MySQLiteConn = null;
                throw;
            }
            return MySQLiteConn;
        }

        #endregion

        #region IDisposable 成员

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && MySQLiteConn != null && MySQLiteConn.State != ConnectionState.Closed)
            {
                MySQLiteConn.Close();
            }
        }

        #endregion
    }
}
