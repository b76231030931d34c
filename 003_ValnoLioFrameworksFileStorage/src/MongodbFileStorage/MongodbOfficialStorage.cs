/*
 * Stores each file as a binary document through the official driver. It uses
 * MongoOfficialBsonOperator with a MongoDBOfficialDiverManager, which the constructor connects to
 * the database named by the storage name. Every overload without a table name uses the fixed
 * collection name MongoImage. Insert, Update and Save read the file by id first and choose their
 * write from the result, all under an instance lock, and they wrap helper failures with the
 * original kept as the inner exception. FindAllFileNames runs without the lock.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Frameworks.FileStorage.Commons;

namespace ValnoLio.Frameworks.FileStorage.MongodbFileStorage
{
    public class MongodbOfficialStorage : IFileStorage
    {
        public MongodbOfficialStorage(string mongoDBConnectString, string storageName)
        {
            Name = storageName;
            // The storage name is also the database name, so the manager binds that database
            // immediately, and construction throws if the server cannot be reached.
            MongoDBOfficialDiverManager mdbm = new MongoDBOfficialDiverManager(mongoDBConnectString, storageName);
            MongoDBManagement = mdbm;
        }

        /// <summary>
        /// Runs Dispose when the object is collected without an explicit call to it.
        /// </summary>
        ~MongodbOfficialStorage()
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
        private MongoDBOfficialDiverManager mongoDBManagement;
        public MongoDBOfficialDiverManager MongoDBManagement
        {
            get { return mongoDBManagement; }
            set { mongoDBManagement = value; }
        }
    
        /// <summary>
        /// Serializes each find-then-write sequence on this instance; the factory shares one
        /// instance per storage name.
        /// </summary>
        private object lockHelper = new object();
        
        #region IFileStorage 成员

        public void Insert(string fileId, byte[] file)
        {
            Insert("MongoImage", fileId, file);
        }

        public void Insert(string tableName, string fileId, byte[] file)
        {
            lock (lockHelper)
            {
                byte[] saveFile = MongoOfficialBsonOperator.FindBsonImage(tableName, fileId, MongoDBManagement);
                // A non-empty result means a file with this id already exists; null or an empty
                // array is taken as absent.
                if (saveFile != null && saveFile.Length > 0)
                {
                    throw new Exception("数据库中已存在相同名称的文件！");
                }
                else
                {
                    try
                    {
                        // The id here comes from the caller, unlike the three-argument
                        // SaveBsonImage used by InsertByTable.
                        MongoOfficialBsonOperator.SaveBsonImage(fileId, tableName, file, MongoDBManagement);
                    }
                    catch (Exception er)
                    {
                        throw new Exception("保存文件时产生错误", er);
                    }
                }
            }
        }
        public string Insert( byte[] file)
        {
            return InsertByTable("MongoImage", file);
        }
        public string InsertByTable(string tableName, byte[] file)
        {
            lock (lockHelper)
            {
                string newfield = "";
                try
                {
                    // The string returned by the operator is passed back to the caller as the new
                    // file's id.
                    newfield = MongoOfficialBsonOperator.SaveBsonImage(tableName, file, MongoDBManagement);
                }
                catch (Exception er)
                {
                    throw new Exception("保存文件时产生错误" + file.Length, er);
                }
                return newfield;
            }
        }
        public void Update(string fileId, byte[] file)
        {
            Update("MongoImage", fileId, file);
        }
        public void Update(string tableName, string fileId, byte[] file)
        {
            lock (lockHelper)
            {
                byte[] updataFile = MongoOfficialBsonOperator.FindBsonImage(tableName, fileId, MongoDBManagement);
                // Update only replaces an existing non-empty file and throws otherwise.
                if (updataFile != null && updataFile.Length > 0)
                {
                    try
                    {
                        MongoOfficialBsonOperator.UpdateBsonImage(tableName, fileId, file, MongoDBManagement);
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

        public void Save(string fileId, byte[] file)
        {
            Save("MongoImage", fileId, file);
        }

        public void Save(string tableName, string fileId, byte[] file)
        {
            lock (lockHelper)
            {
                byte[] saveFile = MongoOfficialBsonOperator.FindBsonImage(tableName, fileId, MongoDBManagement);

                // Save treats both a null and an empty result as absent and then inserts under the
                // given id.
                if (saveFile != null && saveFile.Length > 0)
                {
                    try
                    {
                        MongoOfficialBsonOperator.UpdateBsonImage( tableName, fileId, file, MongoDBManagement);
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
                        MongoOfficialBsonOperator.SaveBsonImage(fileId, tableName, file, MongoDBManagement);
                    }
                    catch (Exception er)
                    {
                        throw new Exception("保存文件时产生错误", er);
                    }
                }
            }
        }

        public byte[] FindById(string fileId)
        {
            return FindById("MongoImage", fileId);
        }
        public byte[] FindById(string tableName, string fileId)
        {
            lock (lockHelper)
            {
                try
                {
                    // The found content goes back to the caller unchanged; errors are wrapped with
                    // the original kept as the inner exception.
                    byte[] file = MongoOfficialBsonOperator.FindBsonImage(tableName, fileId, MongoDBManagement);
                    return file;
                }
                catch (Exception er)
                {
                    throw new Exception("查找文件错误，", er);
                }
            }

        }
        public List<string> FindAllFileNames(string tableName)
        {
            // Not locked and not wrapped, so exceptions from the operator reach the caller
            // unchanged.
            return MongoOfficialBsonOperator.FindAllFileNames(tableName,MongoDBManagement);
        }
        public void DeleteById(string fileId)
        {
            DeleteById("MongoImage", fileId);
        }
        public void DeleteById(string tableName, string fileId)
        {
            lock (lockHelper)
            {
                try
                {
                    MongoOfficialBsonOperator.DeleteBsonImage(tableName, fileId, MongoDBManagement);
                }
                catch (Exception er)
                {
                    throw new Exception("删除文件错误，", er);
                }
            }
        }
        #endregion

        #region IDisposable 成员
        /// <summary>
        /// 释放非托管资源
        /// </summary>
        public void Dispose()
        {
            // Sets only IsDisposable, checking again under the lock so that it is set once.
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
    }
}
