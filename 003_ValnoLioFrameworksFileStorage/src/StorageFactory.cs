/*
 * Hands out pooled file storages. Each backend keeps a static dictionary from storage name to a
 * single instance, which is built on the first request and returned on every later one. The
 * overloads without a connection string read it from FileStorageConfig. The parameterless ones
 * also take the storage name from the configured database name. The storage name is given to the
 * storage constructor along with the connection string, so it chooses both the pool slot and what
 * that instance connects to. The dictionaries are concurrent, so the unlocked first check and the
 * final lookup are safe while another caller adds under the lock.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

using ValnoLio.Frameworks.FileStorage.MongodbFileStorage;

namespace ValnoLio.Frameworks.FileStorage
{
    /// <summary>
    /// 存储工厂类
    /// </summary>
    public class StorageFactory
    {
        private static ConcurrentDictionary<string, MongodbStorage> mongodbStoragePool = new ConcurrentDictionary<string, MongodbStorage>();
        private static ConcurrentDictionary<string, MongodbOfficialStorage> mongodbOfficialStoragePool = new ConcurrentDictionary<string, MongodbOfficialStorage>();   

        /// <summary>
        /// 建立默认的Mongodb存储实现
        /// </summary>
        public static IFileStorage MongodbStorageCreate()
        {
            return MongodbStorageCreate(Commons.FileStorageConfig.MongoDBConnectString, Commons.FileStorageConfig.MongoDBDataBase);
        }
        /// <summary>
        /// 根据指定的存储实现名建立Mongodb存储实现
        /// </summary>
        public static IFileStorage MongodbStorageCreate(string storageName)
        {
            return MongodbStorageCreate(Commons.FileStorageConfig.MongoDBConnectString, storageName);
        }
        /// <summary>
        /// 建立指定连接字符串和存储实现名的Mongodb存储实现
        /// </summary>
        public static IFileStorage MongodbStorageCreate(string connectionString, string storageName)
        {
            // The key is the storage name alone. A later call with the same name but another
            // connection string gets the instance built with the first string. A null name makes
            // the dictionary throw ArgumentNullException.
            if (!mongodbStoragePool.ContainsKey(storageName))
            {
                lock (mongodbStoragePool)
                {
                    // Checked again under the lock so that two callers who both missed the first
                    // check build only one instance.
                    if (!mongodbStoragePool.ContainsKey(storageName))
                    {
                        MongodbStorage mongodbStorage = new MongodbStorage(connectionString, storageName);
                        // Name is set to storageName in the constructor, so this key matches the
                        // lookup on the return line.
                        mongodbStoragePool.TryAdd(mongodbStorage.Name, mongodbStorage);
                    }
                }
            }
            return mongodbStoragePool[storageName];
        }


        /// <summary>
        /// 建立默认的Mongodb官方驱动存储实现
        /// </summary>
        public static IFileStorage MongodbOfficialStorageCreate()
        {
            return MongodbOfficialStorageCreate(Commons.FileStorageConfig.MongoDBConnectString, Commons.FileStorageConfig.MongoDBDataBase);
        }
        /// <summary>
        /// 根据指定的存储实现名建立Mongodb官方驱动存储实现
        /// </summary>
        public static IFileStorage MongodbOfficialStorageCreate(string storageName)
        {
            return MongodbOfficialStorageCreate(Commons.FileStorageConfig.MongoDBConnectString, storageName);
        }
        /// <summary>
        /// 建立指定连接字符串和存储实现名的Mongodb官方驱动存储实现
        /// </summary>
        public static IFileStorage MongodbOfficialStorageCreate(string connectionString, string storageName)
        {
            // Same pooling as for the chunked backend but in its own dictionary, so one name can
            // have one instance of each kind.
            if (!mongodbOfficialStoragePool.ContainsKey(storageName))
            {
                lock (mongodbOfficialStoragePool)
                {
                    if (!mongodbOfficialStoragePool.ContainsKey(storageName))
                    {
                        MongodbOfficialStorage mongodbOfficialStorage = new MongodbOfficialStorage(connectionString, storageName);
                        mongodbOfficialStoragePool.TryAdd(mongodbOfficialStorage.Name, mongodbOfficialStorage);
                    }
                }
            }
            return mongodbOfficialStoragePool[storageName];
        }
    }
}
