/*
 * Wraps one SQLiteConnection per instance, built either from a caller's string or from
 * Data\Cloud.db under the base directory. Every query and command method opens the shared
 * connection itself, runs, and closes it again before returning, so callers need not call Open
 * first. On failure each method closes the connection and rethrows inside a general Exception. The
 * array overloads of ExecuteNonQuery run their statements inside transactions, and every parameter
 * list skips null entries.
 */
using System;
using System.Data;
using System.Data.SQLite;
using ValnoLio.Frameworks.Commons.Utility;
using ValnoLio.Panorama.Business.Base.Commons;

namespace ValnoLio.Panorama.Business.Base.Commons {
    public class DbOperator {
        /// <summary>
        /// Shared by every method; Open replaces it with a fresh object when opening fails.
        /// </summary>
        private SQLiteConnection conn;
        private string connString;
        public DbOperator(string conStr) {
            connString = conStr;
            conn = new SQLiteConnection(conStr);
        }
        public DbOperator() {
            string dataFile = AppDomain.CurrentDomain.BaseDirectory + @"Data\Cloud.db";
            // Pooling=true lets the per-call open and close reuse pooled connections, and
            // FailIfMissing=false has SQLite create the database file when it is absent instead of
            // failing the open.
            connString = "Data Source=" + dataFile + ";Pooling=true;FailIfMissing=false";
            conn = new SQLiteConnection(connString);
        }
        /// <summary>
        /// 析构函数
        /// </summary>
        ~DbOperator() {
            // Errors are swallowed because an exception escaping a finalizer ends the process.
            try {
                this.Close();
            } catch { }
        }
        /// <summary>
        /// 返回连接状态
        /// </summary>
        public ConnectionState ConnectionState {
            get { return conn.State; }
        }
        /// <summary>
        /// 打开连接
        /// </summary>
        public SQLiteConnection Open() {
            try {
                // An already open connection is closed and reopened, so the returned connection is
                // always freshly opened.
                if (conn.State != ConnectionState.Open) {
                    conn.Open();
                } else {
                    conn.Close();
                    conn.Open();
                }
                return conn;
            } catch (Exception ex) {
                // A failed open swaps in a new connection from the saved string before rethrowing,
                // with the original exception kept as the inner one.
                conn = new SQLiteConnection(connString);
                throw new Exception("打开连接时出错：", ex);
            }
        }
        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close() {
            try {
                // Closing only when not already closed makes repeated calls, as from Dispose and
                // then the finalizer, do nothing extra.
                if (conn.State != ConnectionState.Closed) {
                    conn.Close();
                }

            } catch (Exception ex) {
                throw new Exception("关闭连接时出错：", ex);
            }
        }
        /// <summary>
        /// 执行查询返回DataTable
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DataTable Select(string sql) {
            try {
                DataTable dt = new DataTable();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) {
                    // The connection is opened here and closed right after Fill, so nothing stays open
                    // between calls; Fill loads all rows into memory.
                    conn.Open();
                    using (SQLiteDataAdapter adp = new SQLiteDataAdapter(cmd)) {
                        adp.Fill(dt);
                    }
                    conn.Close();
                    return dt;
                }
            } catch (Exception ex) {
                // Closing before rethrowing keeps a failed query from leaving the connection open
                // for the next call.
                conn.Close();
                throw new Exception("执行查询时出错:", ex);
            }
        }
        /// <summary>
        /// 带参数执行查询返回DataTable
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DataTable Select(string sql, params SQLiteParameter[] sqlParams) {
            try {
                DataTable dt = new DataTable();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) {
                    conn.Open();
                    // Null entries are skipped, so callers can pass arrays with unused slots.
                    foreach (SQLiteParameter para in sqlParams) {
                        if (para != null) {
                            cmd.Parameters.Add(para);
                        }
                    }
                    using (SQLiteDataAdapter adp = new SQLiteDataAdapter(cmd)) {
                        adp.Fill(dt);
                    }
                    conn.Close();
                    return dt;
                }
            } catch (Exception ex) {
                conn.Close();
                throw new Exception("执行查询时出错:", ex);
            }
        }
        /// <summary>
        /// 从架构表中创建空表
        /// </summary>
        /// <param name="pSchemaTable">架构表</param>
        /// <returns></returns>
        protected DataTable CreateTableBySchemaTable(DataTable pSchemaTable) {
            // Builds columns only, one per schema row, from its ColumnName and DataType; no data
            // rows are copied, so a schema with rows Id (Int64) and Name (String) yields an empty
            // table with those two typed columns.
            DataTable table = new DataTable();
            DataColumn newItem = null;
            DataRow row = null;
            for (int i = 0; i < pSchemaTable.Rows.Count; i++) {
                row = pSchemaTable.Rows[i];
                newItem = new DataColumn(row["ColumnName"].ToString(), row["DataType"] as Type);
                table.Columns.Add(newItem);
            }
            row = null;
            newItem = null;
            return table;
        }
        /// <summary>
        /// 带参数执行查询返回DataSet
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DataSet SelectDataSet(string sql, params SQLiteParameter[] sqlParams) {
            try {
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) {
                    conn.Open();
                    foreach (SQLiteParameter para in sqlParams) {
                        if (para != null) {
                            cmd.Parameters.Add(para);
                        }
                    }
                    using (SQLiteDataAdapter adp = new SQLiteDataAdapter(cmd)) {
                        adp.Fill(dt);
                    }
                    conn.Close();
                    // The DataSet holds just this one filled table.
                    ds.Tables.Add(dt);
                    return ds;
                }
            } catch (Exception ex) {
                conn.Close();
                throw new Exception("执行查询时出错:", ex);
            }
        }
        /// <summary>
        /// 执行查询返回DataSet
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DataSet SelectDataSet(string sql) {
            try {
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) {
                    conn.Open();
                    using (SQLiteDataAdapter adp = new SQLiteDataAdapter(cmd)) {
                        adp.Fill(dt);
                    }
                    conn.Close();
                    ds.Tables.Add(dt);
                    return ds;
                }
            } catch (Exception ex) {
                conn.Close();
                throw new Exception("执行查询时出错:", ex);
            }
        }
        /// <summary>
        /// 返回增,删,改所影响的行数
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(string sql) {
            int result = 0;
            try {
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) {
                    conn.Open();
                    result = cmd.ExecuteNonQuery();
                    conn.Close();
                }
            } catch (Exception ex) {
                conn.Close();
                // The caught exception's text is concatenated into the message rather than kept as
                // InnerException.
                throw new Exception("执行SQL时出错：" + ex);
            }
            return result;
        }
        /// <summary>
        /// 批量执行SQL语句
        /// </summary>
        /// <param name="sqls"></param>
        public void ExecuteNonQuery(string[] sqls) {
            try {
                conn.Open();
                // All statements share one transaction: if any one throws, Commit is never reached
                // and none of this call's changes are committed.
                using (SQLiteTransaction tx = conn.BeginTransaction()) {
                    foreach (string sql in sqls) {
                        using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) {
                            cmd.Transaction = tx;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                }
                conn.Close();
            } catch (Exception ex) {
                conn.Close();
                throw new Exception("批量执行SQL时出错：" + ex);
            }
        }
        /// <summary>
        /// 批量执行SQL语句
        /// </summary>
        /// <param name="sqls"></param>
        public void ExecuteNonQuery(string[] sqls, SQLiteParameter[,] sqlParams) {
            try {
                // Statements run in batches of 1000, each in its own transaction: 2500 statements
                // give passes q = 0, 1, 2 with 1000, 1000 and 500 statements; when the count is an
                // exact multiple, such as 2000, the last pass has zero statements and commits an
                // empty transaction.
                for (int q = 0; q < 1 + sqls.Length / 1000; q++) {
                    conn.Open();
                    using (SQLiteTransaction tx = conn.BeginTransaction()) {
                        int ii;
                        if (sqls.Length - q * 1000 < 1000) {
                            ii = sqls.Length - q * 1000;
                        } else {
                            ii = 1000;
                        }
                        for (int w = 0; w < ii; w++) {
                            using (SQLiteCommand cmd = new SQLiteCommand(sqls[q * 1000 + w], conn)) {
                                // The second dimension gives the columns per row: 3 statements with a
                                // [3,4] array give 4 parameters per statement.
                                for (int i = 0; i < sqlParams.GetLength(1); i++) {
                                    // Row q * 1000 + w of sqlParams belongs to the statement at the same
                                    // index.
                                    if (sqlParams[q * 1000 + w, i] != null) {
                                        cmd.Parameters.Add(sqlParams[q * 1000 + w, i]);
                                    }
                                }
                                cmd.Transaction = tx;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        // Each batch commits on its own, so a failure in a later batch leaves earlier
                        // batches committed.
                        tx.Commit();
                    }
                    conn.Close();
                }
            } catch (Exception ex) {
                conn.Close();
                throw new Exception("批量执行SQL时出错：" + ex);
            }
        }
        /// <summary>
        /// 执行一个查询,返回查询结果集第一行第一列,忽略其他列和行
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public object ExecuteScalar(string sql) {
            // ExecuteScalar returns the first column of the first row, or null when the query
            // returns no rows, so this initial object is never what callers receive.
            object obj = new object();
            try {
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) {
                    conn.Open();
                    obj = cmd.ExecuteScalar();
                    conn.Close();
                    return obj;
                }
            } catch (Exception ex) {
                conn.Close();
                throw new Exception("执行SQL返回结果集第一行第一列时出错：" + ex);
            }
        }
        /// <summary>
        /// 带参数执行增,删,改所影响的行数
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(string sql, params SQLiteParameter[] sqlParams) {
            int result = 0;
            try {
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) {
                    conn.Open();
                    foreach (SQLiteParameter para in sqlParams) {
                        if (para != null) {
                            cmd.Parameters.Add(para);
                        }
                    }
                    result = cmd.ExecuteNonQuery();
                    conn.Close();
                }
            } catch (Exception ex) {
                conn.Close();
                throw new Exception("带参数执行SQL时出错：" + ex);
            }
            return result;
        }
        /// <summary>
        /// 带参数执行一个查询,返回查询结果集第一行第一列,忽略其他列和行
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public object ExecuteScalar(string sql, params SQLiteParameter[] sqlParams) {
            try {
                object obj = new object();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) {
                    conn.Open();
                    foreach (SQLiteParameter para in sqlParams) {
                        if (para != null) {
                            cmd.Parameters.Add(para);
                        }
                    }
                    obj = cmd.ExecuteScalar();
                    conn.Close();
                    return obj;
                }
            } catch (Exception ex) {
                conn.Close();
                throw new Exception("带参数执行SQL返回结果集第一行第一列时出错：" + ex);
            }
        }
        /// <summary>
        /// 获取指定SQLiteParameter
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public SQLiteParameter GetSQLiteParameter(string name, object value) {
            // The name must match the placeholder used in the SQL text, for example "@id" for
            // "where id = @id".
            SQLiteParameter para = new SQLiteParameter();
            para.ParameterName = name;
            para.Value = value;
            return para;
        }
        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Dispose() {
            // The class declares no IDisposable, so this runs only when called by name; it closes
            // the connection but does not dispose it.
            this.Close();
        }
    }
}
