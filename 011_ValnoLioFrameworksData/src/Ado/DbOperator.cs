/*
 * Runs SQL text, parameterised statements, stored procedures and multi-statement batches through a
 * single DbTypeBase, which supplies one connection and one command that every method reuses. Each
 * call overwrites the command's text and clears its parameter list, which calls that take
 * parameters then refill, so calls must not overlap on one instance. The caller opens the
 * connection with Open before executing and closes it with Close or Dispose. Select fills through
 * a data adapter, which does not need the connection opened first. Single statements run in their
 * own new transaction when IsTransaction is set, while the array overloads always run all
 * statements in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace ValnoLio.Frameworks.Data.Ado
{
    /// <summary>
    /// 数据库操作类
    /// </summary>
    public class DbOperator : IDbOperator, IDisposable
    {
        #region Private Variable
        /// <summary>
        /// 数据库类型对象
        /// </summary>
        private DbTypeBase keyDbType;

        /// <summary>
        /// 是否使用事务提交
        /// </summary>
        private bool isTransaction;

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        private string connString;
        #endregion

        #region Constructors and Destructor
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public DbOperator(DbTypeBase dbType)
        {
            // The dbType reference is stored as given, so its connection and command are shared
            // with any other DbOperator built on the same object.
            this.keyDbType = dbType;
        }

        /// <summary>
        /// 默认析构函数
        /// </summary>
        ~DbOperator()
        {
            // Exceptions are swallowed because an exception escaping a finalizer would terminate
            // the process.
            try
            {
                this.Close();
            }
            catch
            {
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// 数据库类型对象
        /// </summary>
        public DbTypeBase DbType
        {
            get { return this.keyDbType; }
        }

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public string ConnString
        {
            get
            {
                // Read from the DbTypeBase rather than a field of this class, so it always matches
                // the connection actually used.
                return this.keyDbType.ConnString;
            }
        }

        /// <summary>
        /// 连接状态
        /// </summary>
        public ConnectionState ConnectionState
        {
            get
            {
                // Reads the live state of the shared connection. Once DbTypeBase.Dispose has set
                // Connection to null, this throws a NullReferenceException.
                return this.keyDbType.Connection.State;
            }
        }

        /// <summary>
        /// 是否使用事务提交
        /// </summary>
        public bool IsTransaction
        {
            get { return this.isTransaction; }
            // Checked at the start of each single-statement ExecuteNonQuery. The array overloads
            // and RunProcedure do not read it.
            set { this.isTransaction = value; }
        }

        /// <summary>
        /// 当前事务
        /// </summary>
        public DbTransaction CurrentTransaction
        {
            // Returns the transaction the shared command carries while it is in progress. Only when
            // the command carries none, or one already committed or rolled back (its Connection is
            // then null), is a new one begun and given to the command.
            get
            {
                if (this.keyDbType.Command.Transaction == null || this.keyDbType.Command.Transaction.Connection == null)
                    this.keyDbType.Command.Transaction = this.keyDbType.GetTransaction();
                return this.keyDbType.Command.Transaction;
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 打开连接
        /// </summary>
        public DbConnection Open()
        {
            try
            {
                if (this.keyDbType != null && this.keyDbType.Connection != null)
                {
                    // A connection that is already open is closed and opened again, because
                    // calling Open on an open ADO.NET connection throws.
                    if (this.keyDbType.Connection.State != ConnectionState.Open)
                        this.keyDbType.Connection.Open();
                    else
                    {
                        this.keyDbType.Connection.Close();
                        this.keyDbType.Connection.Open();
                    }
                }
                return this.keyDbType.Connection;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a general Exception, with the provider's exception
                // kept as InnerException.
                throw new Exception("打开连接时出错：", ex);
            }
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            try
            {
                // Closing is skipped when the connection is already Closed, so Close may be called
                // repeatedly, as Dispose and the finalizer do.
                if (this.keyDbType != null && this.keyDbType.Connection != null && this.keyDbType.Connection.State != ConnectionState.Closed)
                {
                    this.keyDbType.Connection.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("关闭连接时出错：", ex);
            }
        }

        /// <summary>
        /// 查询语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        public DataTable Select(string sql)
        {
            DataTable dt = new DataTable();

            DbDataAdapter adapter = this.keyDbType.GetDataAdapter(sql);
            // DbDataAdapter.Fill opens a closed connection itself and closes it again afterwards,
            // so Select works whether or not Open was called. A connection that is already open is
            // left open.
            adapter.Fill(dt);

            return dt;
        }

        /// <summary>
        /// 查询语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        public DbDataAdapter SelectToDataAdapter(string sql)
        {
            DbDataAdapter adapter = null;
            try
            {
                // The adapter is only built here, not filled. The caller runs Fill or Update on it
                // against the shared connection.
                adapter = this.keyDbType.GetDataAdapter(sql);
            }
            catch (Exception ex)
            {
                throw new Exception("执行查询时出错:", ex);
            }

            return adapter;
        }

        /// <summary>
        /// 执行增删改操作 
        /// </summary>
        /// <param name="sql">sql语句</param>
        public int ExecuteNonQuery(string sql)
        {
            // Stays 0 when sql is null, because then neither branch executes anything.
            int result = 0;

            if (this.isTransaction)
            {
                if (sql != null)
                {
                    DbTransaction tran = null;
                    try
                    {
                        // A new transaction is begun for this one statement and committed right
                        // after it, so each call is atomic on its own but not together with other
                        // calls.
                        tran = this.keyDbType.GetTransaction();

                        this.keyDbType.Command.CommandText = sql;
                        // The command must carry the transaction explicitly. ADO.NET providers
                        // such as SqlClient reject a command run on a connection with a pending
                        // transaction that is not assigned to it.
                        this.keyDbType.Command.Transaction = tran;
                        this.keyDbType.Command.Parameters.Clear();

                        result = this.keyDbType.Command.ExecuteNonQuery();

                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (tran != null)
                            tran.Rollback();
                        // The caught exception's text, stack trace included, is concatenated into
                        // the new message rather than kept as InnerException.
                        throw new Exception("执行时出错：" + ex);
                    }
                }
            }
            else
            {
                try
                {
                    if (sql != null)
                    {
                        // Without IsTransaction the statement is executed directly, and no
                        // transaction is begun here.
                        this.keyDbType.Command.CommandText = sql;
                        this.keyDbType.Command.Parameters.Clear();

                        result = this.keyDbType.Command.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("执行时出错：" + ex);
                }
            }

            return result;
        }

        /// <summary>
        /// DataReader
        /// </summary>
        /// <param name="sql">sql</param>
        public DbDataReader ExecuteReader(string sql)
        {
            DbDataReader dr = null;
            try
            {
                if (sql != null)
                {
                    this.keyDbType.Command.CommandText = sql;
                    this.keyDbType.Command.Parameters.Clear();
                    // The reader is returned still open, and the caller must close it. The
                    // connection must already be open, because ExecuteReader does not open it.
                    dr = this.keyDbType.Command.ExecuteReader();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("执行时出错：" + ex);
            }

            return dr;
        }

        /// <summary>
        /// DataReader
        /// </summary>
        /// <param name="sql">sql</param>
        public DbDataReader ExecuteReader(CommandBehavior behavior, string sql)
        {
            DbDataReader dr = null;
            try
            {
                if (sql != null)
                {
                    this.keyDbType.Command.CommandText = sql;
                    this.keyDbType.Command.Parameters.Clear();
                    // With CommandBehavior.CloseConnection, closing the returned reader also
                    // closes the shared connection, so a later call needs Open again.
                    dr = this.keyDbType.Command.ExecuteReader(behavior);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("执行时出错：" + ex);
            }

            return dr;
        }

        /// <summary>
        /// ExecuteScalar
        /// </summary>
        /// <param name="sql">SQL</param>
        public object ExecuteScalar(string sql)
        {
            this.keyDbType.Command.CommandText = sql;
            this.keyDbType.Command.Parameters.Clear();

            // Returns the first column of the first row, or null when the result set is empty. A
            // database NULL comes back as DBNull.Value.
            return this.keyDbType.Command.ExecuteScalar();
        }

        /// <summary>
        /// 执行增删改操作 
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="sqlParams">参数数组</param>
        public int ExecuteNonQuery(string sql, params DbParameter[] sqlParams)
        {
            int result = 0;

            if (this.IsTransaction)
            {
                DbTransaction tran = null;
                try
                {
                    tran = this.keyDbType.GetTransaction();

                    this.keyDbType.Command.CommandText = sql;
                    this.keyDbType.Command.Transaction = tran;
                    // Parameters from the previous call are cleared first, because every method
                    // reuses the same command object.
                    this.keyDbType.Command.Parameters.Clear();
                    // An explicitly null sqlParams array throws here. An empty array runs the
                    // statement with no parameters.
                    foreach (DbParameter sqlParam in sqlParams)
                    {
                        this.keyDbType.Command.Parameters.Add(sqlParam);
                    }

                    // When called from OdpBatchExecuteNonQuery, this single execution runs once
                    // per array element, and the count returned covers all of them.
                    result = this.keyDbType.Command.ExecuteNonQuery();

                    tran.Commit();
                }
                catch (Exception ex)
                {
                    if (tran != null)
                        tran.Rollback();
                    throw new Exception("执行时出错：" + ex);
                }
            }
            else
            {
                try
                {
                    this.keyDbType.Command.CommandText = sql;
                    this.keyDbType.Command.Parameters.Clear();
                    foreach (DbParameter sqlParam in sqlParams)
                    {
                        this.keyDbType.Command.Parameters.Add(sqlParam);
                    }

                    result = this.keyDbType.Command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    throw new Exception("执行时出错：" + ex);
                }
            }

            return result;
        }


        /// <summary>
        /// DataReader
        /// </summary>
        /// <param name="sql">sql</param>
        /// <param name="sqlParams">参数数组</param>
        public DbDataReader ExecuteReader(string sql, params DbParameter[] sqlParams)
        {
            DbDataReader dr = null;
            try
            {
                if (sql != null)
                {
                    this.keyDbType.Command.CommandText = sql;
                    this.keyDbType.Command.Parameters.Clear();
                    foreach (DbParameter sqlParam in sqlParams)
                    {
                        this.keyDbType.Command.Parameters.Add(sqlParam);
                    }
                    dr = this.keyDbType.Command.ExecuteReader();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("执行时出错：" + ex);
            }

            return dr;
        }


        /// <summary>
        /// DataReader
        /// </summary>
        /// <param name="sql">sql</param>
        /// <param name="sqlParams">参数数组</param>
        public DbDataReader ExecuteReader(CommandBehavior behavior, string sql, params DbParameter[] sqlParams)
        {
            DbDataReader dr = null;
            try
            {
                if (sql != null)
                {
                    this.keyDbType.Command.CommandText = sql;
                    this.keyDbType.Command.Parameters.Clear();
                    foreach (DbParameter sqlParam in sqlParams)
                    {
                        this.keyDbType.Command.Parameters.Add(sqlParam);
                    }
                    dr = this.keyDbType.Command.ExecuteReader(behavior);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("执行时出错：" + ex);
            }

            return dr;
        }

        /// <summary>
        /// ExecuteScalar
        /// </summary>
        /// <param name="sql">SQL</param>
        /// <param name="sqlParams">参数数组</param>
        public object ExecuteScalar(string sql, params DbParameter[] sqlParams)
        {
            this.keyDbType.Command.CommandText = sql;
            this.keyDbType.Command.Parameters.Clear();
            foreach (DbParameter sqlParam in sqlParams)
            {
                this.keyDbType.Command.Parameters.Add(sqlParam);
            }

            // This overload replaces the whole parameter list before executing.
            return this.keyDbType.Command.ExecuteScalar();
        }

        /// <summary>
        /// 执行有返回值的存储过程
        /// </summary>
        /// <param name="procedureName">存储过程名称</param>
        /// <param name="procedureParams">存储过程参数</param>
        public Dictionary<string, object> RunProcedure(string procedureName, params DbParameter[] procedureParams)
        {
            // The shared command is switched to stored-procedure mode only for this call. The
            // finally block below restores Text so the next call runs plain SQL.
            this.keyDbType.Command.CommandType = CommandType.StoredProcedure;
            this.keyDbType.Command.CommandText = procedureName;
            this.keyDbType.Command.Parameters.Clear();
            foreach (DbParameter procedureParam in procedureParams)
            {
                this.keyDbType.Command.Parameters.Add(procedureParam);
            }

            int result;
            try
            {
                result = this.keyDbType.Command.ExecuteNonQuery();
            }
            finally
            {
                this.keyDbType.Command.CommandType = CommandType.Text;
            }

            // Assign the return value
            Dictionary<string, object> resultDict = new Dictionary<string, object>();
            foreach (DbParameter procedureParam in procedureParams)
            {
                // Only parameters whose Direction is exactly Output are collected; InputOutput and
                // ReturnValue parameters are left out. For example, an Input @id and an Output
                // @total give a dictionary with the single key @total holding its value after
                // execution. Two Output parameters with the same name would make Add throw.
                if (procedureParam.Direction == ParameterDirection.Output)
                    resultDict.Add(procedureParam.ParameterName, procedureParam.Value);
            }

            return resultDict;
        }

        /// <summary>
        /// 批处理
        /// </summary>
        /// <param name="sqls">要处理的SQL语句的数组</param>
        public void ExecuteNonQuery(string[] sqls)
        {
            DbTransaction tran = null;
            // The transaction is begun before the try block. If beginning it fails, that exception
            // propagates unwrapped and no rollback is attempted.
            tran = this.keyDbType.GetTransaction();
            try
            {
                // All statements share one transaction. The first failing statement stops the loop
                // and Rollback undoes every earlier one, so the batch is all-or-nothing. An empty
                // array commits an empty transaction.
                foreach (string sql in sqls)
                {
                    this.keyDbType.Command.CommandText = sql;
                    this.keyDbType.Command.Transaction = tran;
                    this.keyDbType.Command.Parameters.Clear();
                    this.keyDbType.Command.ExecuteNonQuery();
                }

                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                throw new Exception("执行时出错：" + ex);
            }
        }

        /// <summary>
        /// 批处理
        /// </summary>
        /// <param name="sqls">要处理的SQL语句的数组</param>
        /// <param name="sqlParams">参数数组</param>
        public void ExecuteNonQuery(string[] sqls, DbParameter[,] sqlParams)
        {
            DbTransaction tran = null;

            tran =this.keyDbType.GetTransaction();
            try
            {
                for (int i = 0; i < sqls.Length; i++)
                {
                    this.keyDbType.Command.CommandText = sqls[i];
                    this.keyDbType.Command.Transaction = tran;
                    this.keyDbType.Command.Parameters.Clear();
                    // Row i of sqlParams holds the parameters of sqls[i], and the number of
                    // columns is the array's second dimension. For a [3,4] array this gives 4
                    // slots per statement. Null slots are skipped, so a statement can take fewer
                    // than 4 parameters.
                    for (int j = 0; j < sqlParams.GetLength(1); j++)
                    {
                        if (sqlParams[i, j] != null)
                        {
                            this.keyDbType.Command.Parameters.Add(sqlParams[i, j]);
                        }
                    }
                    this.keyDbType.Command.ExecuteNonQuery();
                }

                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                throw new Exception("执行时出错：" + ex);
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Only closes the connection. The DbTypeBase and its connection and command are not
            // disposed, so Open can be called again afterwards.
            this.Close();
        }
        #endregion
    }
}
