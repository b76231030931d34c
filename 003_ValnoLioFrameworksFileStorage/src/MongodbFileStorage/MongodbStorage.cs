/*
 * Stores files through the chunked GridFS backend. Each public method takes the instance lock and
 * calls one or two static helpers of MongoGridFsOperator, passing the MongoDBManagement built in
 * the constructor. The table name chooses the GridFS root, and the overloads without one pass
 * null. Insert, Update and Save first read the file by id to learn whether it exists, then write.
 * Failures from the helpers are wrapped with a short message, and the original is kept as the
 * inner exception.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Frameworks.FileStorage.Commons;

namespace ValnoLio.Frameworks.FileStorage.MongodbFileStorage
{
    public class MongodbStorage : IFileStorage
    {
        public MongodbStorage(string mongoDBConnectString, string storageName)
        {
            // The storage name serves as this instance's pool key and is also passed to
            // MongoDBManagement together with the connection string.
            Name = storageName;
            MongoDBManagement mdbm = new MongoDBManagement(mongoDBConnectString, storageName);
            MongoDBManagement = mdbm;
        }

        /// <summary>
        /// Runs Dispose when the object is collected without an explicit call to it.
        /// </summary>
        ~MongodbStorage()
        {
            if (!IsDisposable)
            {
                Dispose();
            }
        }
        private string name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private bool isDisposable = false;
        /// <summary>
        /// 是否已释放
        /// </summary>
        public bool IsDisposable
        {
            get { return isDisposable; }
            set { isDisposable = value; }
        }
        private string mongoDBCollectionName;
        /// <summary>
        /// MongoDB集合名
        /// </summary>
        public string MongoDBCollectionName
        {
            get { return mongoDBCollectionName; }
            set { mongoDBCollectionName = value; }
        }
        private MongoDBManagement mongoDBManagement;
        public MongoDBManagement MongoDBManagement
        {
            get { return mongoDBManagement; }
            set { mongoDBManagement = value; }
        }
    
        /// <summary>
        /// A per-instance lock that keeps each read-then-write sequence from interleaving with
        /// other calls on this object; the factory returns one instance per name, so all callers of
        /// a pooled name share this lock.
        /// </summary>
        private object lockHelper = new object();

        public void Insert(string tableName, string fileId, byte[] file)
        {
            lock (lockHelper)
            {
                // GridFsRead returns null when no file has this name and the whole content
                // otherwise.
                byte[] saveFile = MongoGridFsOperator.GridFsRead(tableName, fileId, MongoDBManagement);
                // A stored file with zero bytes counts as absent here.
                if (saveFile != null && saveFile.Length > 0)
                {
                    throw new Exception("数据库中已存在相同名称的文件！");
                }
                else
                {
                    try
                    {
                        MongoGridFsOperator.GridFsSave(tableName, file, MongoDBManagement, fileId);
                    }
                    catch (Exception er)
                    {
                        throw new Exception("保存文件时产生错误", er);
                    }
                }
            }
        }
        public string InsertByTable(string tableName, byte[] file)
        {
            lock (lockHelper)
            {
                string newfield = "";
                try
                {
                    // GridFsSave names the file with a new Guid string and returns it, and that
                    // string becomes the id the caller uses later.
                    newfield = MongoGridFsOperator.GridFsSave(tableName, file, MongoDBManagement);
                }
                catch (Exception er)
                {
                    // The byte count of the file is appended to the error message.
                    throw new Exception("保存文件时产生错误" + file.Length, er);
                }
                return newfield;
            }
        }
        public void Update(string tableName, string fileId, byte[] file)
        {
            lock (lockHelper)
            {
                byte[] updataFile = MongoGridFsOperator.GridFsRead(tableName, fileId, MongoDBManagement);
                // Update requires an existing non-empty file and throws rather than creating a new
                // one.
                if (updataFile != null && updataFile.Length > 0)
                {
                    try
                    {
                        MongoGridFsOperator.GridFsUpdata(tableName, file, MongoDBManagement, fileId);
                    }
                    catch (Exception er)
                    {
                        throw new Exception("更新文件时产生错误", er);
                    }
                }
                else
                {
                    throw new Exception("要更新的文件未找到！");
                }
            }
        }

        public void Save(string tableName, string fileId, byte[] file)
        {
            lock (lockHelper)
            {
                byte[] saveFile = MongoGridFsOperator.GridFsRead(tableName, fileId, MongoDBManagement);

                // Save takes the update path whenever a file record is found, even one with zero
                // bytes, and creates a file only when the read returned null.
                if (saveFile != null)
                {
                    try
                    {
                        MongoGridFsOperator.GridFsUpdata(tableName, file, MongoDBManagement, fileId);
                    }
                    catch (Exception er)
                    {
                        throw new Exception("更新文件时产生错误", er);
                    }
                }
                else
                {
                    try
                    {
                        MongoGridFsOperator.GridFsSave(tableName, file, MongoDBManagement, fileId);
                    }
                    catch (Exception er)
                    {
                        throw new Exception("保存文件时产生错误", er);
                    }
                }
            }
        }

        public byte[] FindById(string tableName, string fileId)
        {
            lock (lockHelper)
            {
                try
                {
                    // Null means no file has this name; errors from the read, such as an empty
                    // fileId, are wrapped.
                    byte[] file = MongoGridFsOperator.GridFsRead(tableName, fileId, MongoDBManagement);
                    return file;
                }
                catch (Exception er)
                {
                    throw new Exception("查找文件错误，", er);
                }
            }

        }

        public void DeleteById(string tableName, string fileId)
        {
            lock (lockHelper)
            {
                try
                {
                    MongoGridFsOperator.GridFsDelete(tableName, fileId, MongoDBManagement);
                }
                catch (Exception er)
                {
                    throw new Exception("删除文件错误，", er);
                }
            }
        }


        #region IDisposable 成员
        /// <summary>
        /// 释放非托管资源
        /// </summary>
        public void Dispose()
        {
            // Checked again under the lock so that concurrent callers set the flag only once;
            // nothing except the flag changes.
            if (!IsDisposable)
            {
                lock (lockHelper)
                {
                    if (!IsDisposable)
                    {
                        IsDisposable = true;
                    }
                }
            }
        }
        #endregion

        #region IFileStorage (无表名版) 成员

        public string Insert(byte[] file)
        {
           // A null table name selects the driver's default GridFS root; the returned id is the
           // generated Guid name.
           return InsertByTable(null,file);
        }

        public void Update(string fileId, byte[] file)
        {
             Update(null, fileId, file);
        }

        public void Save(string fileId, byte[] file)
        {
             Save(null, fileId, file);
        }

        public byte[] FindById(string fileId)
        {
            return FindById(null, fileId);
        }

        public void DeleteById(string fileId)
        {
            DeleteById(null, fileId);
        }

        public void Insert(string fileId, byte[] file)
        {
            Insert(null, fileId, file);
        }

        public List<string> FindAllFileNames(string tableName)
        {
            // Listing file names is not offered by the GridFS backend, and this method always
            // throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}
