/*
 * Wraps one connection of the official MongoDB driver. The constructor stores the connection
 * string and an optional database name, then OpenMogoDB creates and connects a MongoServer and
 * binds the named database. CurrentDb and GetCollection read the bound database and throw until
 * one is set, either by a name given to the constructor or by UseDb. OpenMogoDB can be called
 * again to replace a broken connection. Dispose disconnects and drops the server object.
 */
using System;
using MongoDB.Driver;

namespace ValnoLio.Frameworks.FileStorage.Commons
{
    /// <summary>
    /// mongodb 官方驱动管理器
    /// </summary>
    public class MongoDBOfficialDiverManager:IDisposable
    {
        private MongoServer currentMongo;
        private string connectString;
        private string dbName;
        private MongoDatabase mongoDataBase;
        
        #region 构造函数
        /// <summary>
        /// mogondb管理器
        /// </summary>
        /// <param name="connectString">MongoDB的连接字符串</param>
        /// <param name="dbName">数据库名</param>
        public MongoDBOfficialDiverManager(string connectString, string dbName)
        {
            // Only the connection string is required; a null or empty dbName is accepted and
            // leaves no database bound.
            if (string.IsNullOrEmpty(connectString))
            {
                throw new ArgumentNullException("connectionString");
            }
            ConnectString = connectString;
            DbName = dbName;
            // Connects at once, so a bad connection string or an unreachable server makes the
            // constructor throw.
            OpenMogoDB();
        }
        /// <summary>
        /// 获取当前数据库
        /// </summary>
        public MongoDatabase CurrentDb
        {
            get
            {
                // Still null when no database name was given and UseDb has not been called yet.
                if (mongoDataBase == null)
                    throw new Exception("当前连接没有指定任何数据库。请在构造函数中指定数据库名或者调用UseDb()方法切换数据库。");
                return mongoDataBase;
            }
        }
        /// <summary>
        /// 当前的mongodb实例
        /// </summary>
        private MongoServer CurrentMongo
        {
            get { return currentMongo; }
            set { currentMongo = value; }
        }
        /// <summary>
        /// 连接mongodb的字符串
        /// </summary>
        private string ConnectString
        {
            get { return connectString; }
            set { connectString = value; }
        }
        /// <summary>
        /// 当前的数据库名
        /// </summary>
        private string DbName
        {
            get { return dbName; }
            set { dbName = value; }
        }
        #endregion

        #region 数据库类服务代码
        /// <summary>
        /// 设置（切换）当前的数据库
        /// </summary>
        /// <param name="dbName">数据库名</param>
        public MongoDatabase UseDb(string dbName)
        {
            if (string.IsNullOrEmpty(dbName)) throw new ArgumentNullException("dbName");
            // UseDb changes only the bound database, not DbName, so a later OpenMogoDB rebinds the
            // constructor's name if one was given.
            mongoDataBase = CurrentMongo.GetDatabase(dbName);
            return mongoDataBase;
        }
        public MongoCollection<T> GetCollection<T>(string collectionName) where T : class
        {
            return CurrentDb.GetCollection<T>(collectionName);
        }
        /// <summary>
        /// 切换至系统管理员库名
        /// </summary>
        public MongoDatabase GetAdminDataBase()
        {
            // The admin database is handed out only while the server reports the Connected state.
            if (CurrentMongo.State == MongoServerState.Connected)
            {
                return CurrentMongo.GetDatabase("admin");
            }
            else
            {
                throw new Exception("未连接到数据库无法获取当前数据库服务的管理员库");
            }
        }
        #endregion

        #region 类的基础服务方法
        /// <summary>
        /// 打开mongodb
        /// </summary>
        public void OpenMogoDB()
        {
            // Errors while closing the old connection are swallowed so that a broken connection
            // can still be replaced by a new one.
            if (CurrentMongo != null)
            {
                try
                {
                    //关闭mogondb目前连接
                    CurrentMongo.Disconnect();
                }
                catch (Exception)
                {
                }
            }
            CurrentMongo = MongoServer.Create(ConnectString);
            CurrentMongo.Connect();
            // When DbName is empty, mongoDataBase keeps whatever it held before.
            if (!string.IsNullOrEmpty(DbName))
            {
                mongoDataBase = CurrentMongo.GetDatabase(DbName);
            }
        }
        public void Dispose()
        {
            // Setting the server to null makes a second Dispose do nothing.
            if (CurrentMongo != null)
            {
                //关闭mogondb目前连接
                this.CurrentMongo.Disconnect();
                this.CurrentMongo = null;
            }
        }
        #endregion
    }
}
