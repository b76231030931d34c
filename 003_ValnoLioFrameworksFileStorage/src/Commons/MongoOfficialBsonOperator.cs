/*
 * Stores each file as one document in a named MongoDB collection, with the bytes under Img beside
 * FileName and UploadTime, and offers static save, update, find, delete and name-listing calls on
 * it. Every call reaches the collection through GetCollection, which creates the collection and an
 * index on FileName on first use, so callers need no setup step beyond passing a manager with a
 * usable CurrentDb. Files are looked up by their FileName value, never by the document _id. Each
 * call checks its arguments first and rethrows driver failures as a plain Exception wrapping the
 * original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;

namespace ValnoLio.Frameworks.FileStorage.Commons
{
    /// <summary>
    /// 基于MongoDB官方驱动的Bson格式的图片操作类实现保存获得等操作
    /// </summary>
    public class MongoOfficialBsonOperator
    {

        /// <summary>
        /// 保存使用Bson格式上传的文件
        /// </summary>
        /// <param name="byteFile">要保存的图片</param>
        /// <param name="tableName">数据表名称</param>
        /// <param name="manager">MongoDB数据库操作管理类</param>
        ///<returns>返回的文件的ID</returns>
        public static string SaveBsonImage(string tableName, byte[] byteFile, MongoDBOfficialDiverManager manager)
        {
            // Null and zero-length arrays are both rejected here, before any name is made.
            if (byteFile != null && byteFile.Length > 0)
            {
                // A fresh GUID string becomes the FileName, so saving the same bytes twice yields
                // two separate documents with different names.
                string name = Guid.NewGuid().ToString();
                try
                {
                    // The four-argument overload is chosen by argument count; its order is name,
                    // table, bytes, whereas this overload takes the table first. Errors raised
                    // there are wrapped there and then wrapped again below.
                    SaveBsonImage(name, tableName, byteFile, manager);
                    return name;
                }
                catch (Exception ex)
                {
                    throw new Exception("保存图片并返回图片名称出现错误!", ex);
                }
            }
            else
            {
                throw new Exception("要保存的文件为空！");
            }
        }

        /// <summary>
        ///  保存使用Bson格式上传的文件
        /// </summary>
        /// <param name="fileName">文件名称</param>
        /// <param name="tableName">数据表名称</param>
        /// <param name="manager">MongoDB数据库操作管理类</param>
        /// <param name="byteFile">要保存的图片</param>
        public static void SaveBsonImage(string fileName, string tableName, byte[] byteFile, MongoDBOfficialDiverManager manager)
        {
            // The bytes are checked before the name, so when both are missing the empty-file
            // message is the one raised.
            if (byteFile != null && byteFile.Length > 0)
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    try
                    {
                        // Creates the table and its FileName index if absent, so the first save
                        // into a new table also sets it up.
                        MongoCollection collection = GetCollection(manager, tableName);
                        BsonDocument bd = new BsonDocument();
                        bd["FileName"] = fileName;
                        // Kept as a local-time string in the current culture's format, not as a
                        // BSON date, so the database compares it only as text.
                        bd["UploadTime"] = DateTime.Now.ToString();
                        bd["Img"] = byteFile;
                        // No existence check comes first and the FileName index is not unique, so
                        // saving a name that is already stored adds a second document instead of
                        // replacing the first.
                        collection.Insert(bd);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("使用官方驱动保存文件出现错误!", ex);
                    }
                }
                else
                {
                    throw new Exception("必须要传入要保存的图片的名称否则无法保存！");
                }
            }
            else
            {
                throw new Exception("要保存的图片不能为空,请检查文件名称！");
            }
        }


        /// <summary>
        /// 删除使用Bson格式上传的文件
        /// </summary>
        /// <param name="fileName">要删除的文件名称</param>
        /// <param name="manager">MongoDB数据库操作管理类</param>
        /// <param name="tableName">要删除文件的表名称</param>
        public static void DeleteBsonImage(string tableName, string fileName, MongoDBOfficialDiverManager manager)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    var collection = GetCollection(manager, tableName);
                    // Matches on FileName, the same key GetCollection indexes.
                    var query = Query.EQ("FileName", fileName);
                    var result = collection.FindAs<BsonDocument>(query);
                    if (result != null)
                    {
                        // Remove with this query deletes every document carrying the name, so
                        // duplicates left by repeated saves go together.
                        collection.Remove(query);
                    }
                    else
                    {
                        throw new Exception("删除文件错误，没有找到相应的文件" + fileName);
                    }
                }
                catch (Exception ex)
                {
                    // An empty name is rejected outside the try and so is raised unwrapped;
                    // anything failing inside is wrapped here.
                    throw new Exception("删除图片时发生错误!", ex);
                }
            }
            else
            {
                throw new Exception("要删除的图片名称不能为空！");
            }
        }


        /// <summary>
        /// 更新使用Bson格式上传的文件
        /// </summary>
        /// <param name="fileName">要更新的文件名称</param>
        /// <param name="tableName">要更新文件的表的名称</param>
        /// <param name="manager">MongoDB数据库操作管理类</param>
        /// <param name="byteFile">要更新的文件内容</param>
        public static void UpdateBsonImage(string tableName, string fileName, byte[] byteFile, MongoDBOfficialDiverManager manager)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                if (byteFile != null && byteFile.Length > 0)
                {
                    try
                    {
                        var collection = GetCollection(manager, tableName);
                        var query = Query.EQ("FileName", fileName);
                        // Only Img is replaced; FileName and the original UploadTime stay as they
                        // were.
                        var update = Update.Set("Img", byteFile);
                        // Without upsert or multi flags the driver changes at most the first
                        // matching document and does nothing, without error, when the name is
                        // absent.
                        collection.Update(query, update);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("更新文件发生错误!", ex);
                    }
                }
                else
                {
                    throw new Exception("要更新的图片内容不可以为空！");
                }
            }
            else
            {
                throw new Exception("要更新的图片名称不能为空！");
            }
        }


        /// <summary>
        /// 查找使用Bson格式保存的文件的文件名列表
        /// </summary>
        /// <param name="tableName">要查找saveImAsBson图片的数据库的表</param>
        /// <param name="manager">MongoDB数据库操作管理类</param>
        /// <returns>被查找到的saveImAsBson的图片名称列表</returns>
        public static List<string> FindAllFileNames(string tableName, MongoDBOfficialDiverManager manager)
        {
            try
            {
                var collection = GetCollection(manager, tableName);
                // The projection asks for FileName only (the _id still comes back), so listing
                // does not pull the file bytes.
                var fields = new FieldsDocument();
                fields.Add("FileName", 1);
                MongoCursor<BsonDocument> cursor = collection.FindAllAs<BsonDocument>().SetFields(fields);
                if (cursor != null)
                {
                    // Enumerating the cursor runs the query; a document lacking a string FileName
                    // makes the indexer or AsString throw, which the catch wraps. An empty table
                    // gives an empty list.
                    var res = cursor.Select(o => o["FileName"].AsString).ToList();
                    return res;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("查找Bson格式的文件出现错误！", ex);
            }
        }


        /// <summary>
        /// 获得一个MongoCollection对象
        /// </summary>
        /// <param name="manager">MongoDB数据库操作管理类</param>
        /// <param name="tableName">要获得对象的表的名称</param>
        /// <returns>要获得表的MongoCollection对象</returns>
        public static MongoCollection GetCollection(MongoDBOfficialDiverManager manager, string tableName)
        {
            // Every operation above goes through here, so even a lookup or listing on a missing
            // table creates it with a FileName index.
            return GetCollection(manager, tableName, "FileName");
        }


        /// <summary>
        /// 查找并返回Bson格式的文件
        /// </summary>
        /// <param name="fileName">要查找的文件名称</param>
        /// <param name="manager">MongoDB数据库操作管理类</param>
        /// <param name="tableName">查找文件的表名称</param>
        /// <returns>返回的文件内容的byte[]</returns>
        public static byte[] FindBsonImage(string tableName, string fileName, MongoDBOfficialDiverManager manager)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    var collection = GetCollection(manager, tableName);
                    var query = Query.EQ("FileName", fileName);
                    // FindOneAs returns a single document; when a name was saved twice, which copy
                    // comes back is left to the server.
                    var bson = collection.FindOneAs<BsonDocument>(query);
                    if (bson != null)
                    {
                        // AsByteArray throws if Img holds another BSON type; a missing name yields
                        // null here rather than an exception.
                        return bson["Img"].AsByteArray;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("查找Bson格式的文件出现错误！", ex);
                }
            }
            else
            {
                throw new Exception("要查找的文件不能为空！");
            }
        }


        /// <summary>
        /// 获得表的Collection对象
        /// </summary>
        /// <param name="manager">MongoDB数据库操作管理类</param>
        /// <param name="tableName">要获得mongo表的名称</param>
        /// <param name="IndexName">要获得mongo表的Index名称</param>
        /// <returns>获得的表的Mongo数据库的Collection对象</returns>
        public static MongoCollection GetCollection(MongoDBOfficialDiverManager manager, string tableName, string IndexName)
        {
            // Checked before any database call, so an empty table name never creates anything.
            if (!string.IsNullOrEmpty(tableName))
            {
                if (!manager.CurrentDb.CollectionExists(tableName))
                {
                    manager.CurrentDb.CreateCollection(tableName);
                }
                var explain = manager.CurrentDb.GetCollection(tableName);
                // IndexExists looks for an index on this single key; EnsureIndex with just a key
                // name builds a plain ascending, non-unique index.
                if (!explain.IndexExists(IndexName))
                {
                    explain.EnsureIndex(IndexName);
                }
            }
            else
            {
                throw new Exception("要存储的表不可以为空必须有表名！");
            }
            // Returns a typed handle on the same collection that was created and indexed above.
            return manager.CurrentDb.GetCollection<BsonDocument>(tableName);
        }

        /// <summary>
        /// Reads the table's full index list without creating the table or an index, unlike
        /// GetCollection, and throws when a named table is absent.
        /// </summary>
        public static List<IndexInfo> GetCollectionIndex(MongoDBOfficialDiverManager manager, string tableName, string IndexName)
        {
            if (!string.IsNullOrEmpty(tableName))
            {
                if (!manager.CurrentDb.CollectionExists(tableName))
                {
                    throw new Exception("没有找到要查找Index的表！");
                }
            }
            var explain = manager.CurrentDb.GetCollection(tableName);
            return explain.GetIndexes().ToList();
        }
    }
}
