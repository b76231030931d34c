/*
 * Exposes the file storage settings, read from an XML file whose path defaults to
 * Config\FileStorage\FileStorage.xml under the application base directory and can be replaced at
 * run time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValnoLio.Frameworks.Configuration;

namespace ValnoLio.Frameworks.FileStorage.Commons
{
    public class FileStorageConfig
    {

        private static string configurationFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Config\FileStorage\FileStorage.xml");
        /// <summary>
        /// 获取或设置配置文件路径
        /// </summary>
        public static string ConfigurationFilePath
        {
            get { return FileStorageConfig.configurationFilePath; }
            set { FileStorageConfig.configurationFilePath = value; }
        }

        /// <summary>
        /// 获取配置的MongoDB连接字符串，对应配置文件中的"MongoDBConnectString"项
        /// </summary>
        public static string MongoDBConnectString
        {
            get
            {
                // Each getter calls GetConfigItems with the current path, so assigning
                // ConfigurationFilePath changes what later reads return; a missing key makes the
                // dictionary indexer throw KeyNotFoundException.
                return SimpleConfigOperator.GetConfigItems(ConfigurationFilePath)["MongoDBConnectString"];
            }
        }


        /// <summary>
        /// 获取配置的MongoDB数据库名称
        /// </summary>
        public static string MongoDBDataBase
        {
            get
            {
                return SimpleConfigOperator.GetConfigItems(ConfigurationFilePath)["MongoDBDataBase"];
            }
        }

        /// <summary>
        /// 获取所有配置节点键值字典
        /// </summary>
        public static Dictionary<string, string> AllConfigItems
        {
            get
            {
                // Returns the whole key-to-value dictionary, for settings that have no property of
                // their own.
                return SimpleConfigOperator.GetConfigItems(ConfigurationFilePath);
            }
        }
    }
}
