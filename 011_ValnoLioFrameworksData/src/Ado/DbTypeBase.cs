/*
 * Base for the per-engine types. Each subclass creates, in its constructor, one provider
 * connection and one command bound to it, and exposes them through these properties; DbOperator
 * runs every operation through that pair. Subclasses also define how a transaction is begun and
 * how a data adapter is built for a select statement.
 */
using System;
using System.Data;
using System.Data.Common;

namespace ValnoLio.Frameworks.Data.Ado
{
    /// <summary>
    /// 数据库操作类型基类
    /// </summary>
    public abstract class DbTypeBase : IDisposable
    {
        #region Private Variable
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        private string keyConnString;

        /// <summary>
        /// 数据库连接对象
        /// </summary>
        private DbConnection keyConnection;

        /// <summary>
        /// DbCommand
        /// </summary>
        private DbCommand keyCommand;
        #endregion

        #region Protected Constructors and Destructor
        /// <summary>
        /// 默认构造
        /// </summary>
        protected DbTypeBase()
        {
        }
        #endregion

        #region Public Virtual Property
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public virtual string ConnString
        {
            get { return this.keyConnString; }
            // The setters are protected, so only a subclass can set the connection string,
            // connection and command.
            protected set { this.keyConnString = value; }
        }

        /// <summary>
        /// 数据库连接对象
        /// </summary>
        public virtual DbConnection Connection
        {
            get { return this.keyConnection; }
            protected set { this.keyConnection = value; }
        }

        /// <summary>
        /// DbCommand
        /// </summary>
        public virtual DbCommand Command
        {
            get { return this.keyCommand; }
            protected set { this.keyCommand = value; }
        }
        #endregion

        #region Public Virtual Function
        /// <summary>
        /// 执行事务
        /// </summary>
        public abstract System.Data.Common.DbTransaction GetTransaction();

        /// <summary>
        /// 将查询语句转化为DbDataAdapter
        /// </summary>
        public abstract System.Data.Common.DbDataAdapter GetDataAdapter(string selectString);

        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose()
        {
            try
            {
                // Any existing connection, whatever its state, is closed, disposed and cleared here.
                if (this.Connection != null)
                {
                    this.Connection.Close();
                    this.Connection.Dispose();
                    this.Connection = null;
                }
                if (this.Command != null)
                {
                    this.Command.Dispose();
                    // Setting the reference to null makes later use of Command fail with a
                    // NullReferenceException instead of reaching a disposed object.
                    this.Command = null;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("释放时出错：" + ex);
            }
        }
        #endregion
    }
}
