/*
 * Static helpers that save, replace, read and delete whole files in GridFS through the
 * mongodb-csharp driver, keyed by the GridFS filename. Every operation first builds a GridFile for
 * the given root through GetGridFile. That method uses the default root when the table name is
 * null and reconnects the manager once after a connection error. An update deletes every file with
 * the name and then saves again, and a read loads the full content into one array.
 */
using System;
using System.IO;
using MongoDB;
using MongoDB.Driver;
using MongoDB.GridFS;

namespace ValnoLio.Frameworks.FileStorage.Commons
{
    public class MongoGridFsOperator
    {
        #region 保存、插入
        /// <summary>
        /// 将文件保存到数据库中
        /// </summary>
        /// <param name="byteFile">要保存的文件</param>
        /// <param name="mongoDatabase">数据库</param>
        public static string GridFsSave(string tableName, byte[] byteFile, MongoDBManagement mongoDatabase)
        {
            if (byteFile != null)
            {
                // Each call gets a new random name in the 36-character dashed Guid form, and it is
                // returned so the caller can read the file back.
                string guid = Guid.NewGuid().ToString();
                
                GridFsSave(tableName, byteFile, mongoDatabase, guid);

                return guid;
            }
            else
            {
                throw new Exception("要保存的文件为空！");
            }
        }
        public static void GridFsSave(string tableName, byte[] byteFile, MongoDBManagement mongoDatabase, string filename)
        {
            if (byteFile != null)
            {
                // Both null and empty names are rejected.
                if (filename != null && filename != "")
                {
                    GridFile gridFile = GetGridFile(tableName, mongoDatabase);
                    try
                    {

                        // Create starts a new file under this name, and the using block closes the
                        // stream when the write ends.
                        using (GridFileStream gridFileStream = gridFile.Create(filename))
                        {
                            if (gridFileStream.GridFileInfo.ChunkSize == 0)
                            {
                                //国外http://stackoverflow.com/提到mongodb的chunk size 一般为256KB最佳
                                gridFileStream.GridFileInfo.ChunkSize = 1024 * 256;

                            }
                            // The whole array is written from offset 0 in one call.
                            gridFileStream.Write(byteFile, 0, byteFile.Length);
                        }

                    }
                    catch (Exception er)
                    {
                        // The inner error is appended to the message text rather than kept as an
                        // inner exception.
                        throw new Exception("保存文件是产生错误" + er);
                    }
                }
                else
                {
                    throw new Exception("未填写要保存的文件名！");
                }
            }
            else
            {
                throw new Exception("要保存的文件为空！");
            }
        }
        #endregion

        #region 更新
        /// <summary>
        /// 更新数据库中的文件
        /// </summary>
        public static void GridFsUpdata(string tableName, byte[] byteFile, MongoDBManagement mongoDatabase, string filename)
        {
            if (filename != null)
            {
                GridFile gridFile = GetGridFile(tableName, mongoDatabase);
                // Removes every file record with this name before new content is saved under the
                // same name.
                if (byteFile != null)
                {
                    gridFile.Delete(new Document("filename", filename));
                    GridFsSave(tableName, byteFile, mongoDatabase, filename);
                }
                else
                {
                    throw new Exception("更新失败，更新的文件不存在！");
                }
            }
            else
            {
                throw new Exception("更新失败，所只定的文件名称为空！");
            }
        }
        #endregion

        #region 数据库中文件查询
        /// <summary>
        /// 从数据库中读取文件
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <param name="mongoDatabase">数据库</param>
        public static byte[] GridFsRead(string tableName, string filename, MongoDBManagement mongoDatabase)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                byte[] byteFile = null;
                GridFile gridFile = GetGridFile(tableName, mongoDatabase);
                // Existence is checked in the files metadata collection first, so a missing name
                // yields null instead of an error from OpenRead.
                var file = gridFile.Files;
                var verifyQuery = new Document();
                verifyQuery.Add("filename", filename);
                Document verifyresult = file.FindOne(verifyQuery);
                if (verifyresult != null)
                {
                    using (GridFileStream myGridFileInfo = gridFile.OpenRead(filename))
                    {
                        // The array is sized from the stored length and filled by one Read call; a
                        // file with zero bytes yields an empty, non-null array.
                        byteFile = new byte[myGridFileInfo.Length];
                        myGridFileInfo.Read(byteFile, 0, byteFile.Length);
                    }
                }
                return byteFile;
            }
            else
            {
                throw new Exception("要查询的文件名不能为空！");
            }
        }
        #endregion

        #region 数据库中文件的删除
        /// <summary>
        /// 删除数据库中的文件
        /// </summary>
        public static void GridFsDelete(string tableName, string filename, MongoDBManagement mongoDatabase)
        {
            if (filename != null)
            {
                GridFile gridFile = GetGridFile(tableName, mongoDatabase);
                // Deletes by filename match, so every file sharing the name is removed.
                gridFile.Delete(new Document("filename", filename));
            }
            else
            {
                throw new Exception("删除数据失败，文件名称不存在！");
            }
        }
        #endregion


        /// <summary>
        /// 通过数据库管理器获取Gridfile对象
        /// </summary>
        private static GridFile GetGridFile(string tableName, MongoDBManagement mongoDatabase)
        {
            GridFile gridFile;
            // A table name selects that GridFS root; null uses the driver's default root.
            if (tableName != null)
            {
                try
                {
                    gridFile = new GridFile(mongoDatabase.CurrentDb, tableName);
                }
                catch (MongoConnectionException)
                {
                    //连接数据库出错，重启数据库连接
                    mongoDatabase.OpenMogoDB();
                    // After a MongoConnectionException the manager reconnects once and the
                    // GridFile is built again; a second failure propagates to the caller.
                    gridFile = new GridFile(mongoDatabase.CurrentDb, tableName);
                }
            }
            else
            {
                try
                {
                    gridFile = new GridFile(mongoDatabase.CurrentDb);
                }
                catch (MongoConnectionException)
                {
                    //连接数据库出错，重启数据库连接
                    mongoDatabase.OpenMogoDB();
                    gridFile = new GridFile(mongoDatabase.CurrentDb);
                }
            }
            return gridFile;
        }

    }
}
