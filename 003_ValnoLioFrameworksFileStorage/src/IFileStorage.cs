/*
 * Declares the contract for a disposable binary file store keyed by a file identifier, each
 * operation offered both against a table named per call and in a form where the table is left to
 * the implementation.
 */
using System;
using System.Collections.Generic;
namespace ValnoLio.Frameworks.FileStorage
{
    /// <summary>
    /// Being IDisposable, a store is meant to be released with using or Dispose when the caller is
    /// done.
    /// </summary>
    public interface IFileStorage : IDisposable
    {
        /// <summary>
        /// 指定操作那个数据库
        /// </summary>
        string Name { set; get; }

        /// <summary>
        /// 保存非图片类型的Binary类型格式内容
        /// </summary>
        /// <param name="fileId">要保存的文件的ID</param>
        /// <param name="file">文件内容</param>
        void Insert(string fileId, byte[] file);

        /// <summary>
        /// Same as the two-argument Insert, but into the named table.
        /// </summary>
        void Insert(string tableName, string fileId, byte[] file);

        /// <summary>
        /// Stores the bytes and returns the identifier under which they can later be found, updated
        /// or deleted.
        /// </summary>
        string Insert(byte[] file);
        /// <summary>
        /// Same as Insert(byte[]), but into the named table.
        /// </summary>
        string InsertByTable(string tableName, byte[] file);


        /// <summary>
        /// 以非图片格式的即Binary格式更新保存的文件内容
        /// </summary>
        /// <param name="fileId">要更新的数据文件的ID</param>
        /// <param name="file">文件更新的内容，必须传入要更新的全部内容</param>
        void Update(string fileId, byte[] file);

        /// <summary>
        /// Table-qualified form of Update; the full new content is still required.
        /// </summary>
        void Update(string tableName, string fileId, byte[] file);

        /// <summary>
        /// 更新或者保存非图片格式内容的文件
        /// </summary>
        /// <param name="fileId">要更新或者保存的文件的ID，如果存在此文件，则更新，不存在即保存</param>
        /// <param name="file">要更新或者保存的文件的内容</param>
        void Save(string fileId, byte[] file);

        /// <summary>
        /// Table-qualified form of Save, updating when the ID exists and inserting otherwise.
        /// </summary>
        void Save(string tableName, string fileId, byte[] file);

        /// <summary>
        /// 根据文件的ID号查询获得图片
        /// </summary>
        /// <param name="fileId">文件的ID</param>
        /// <returns>查询到的二进制非图片文件内容</returns>
        byte[] FindById(string fileId);

        /// <summary>
        /// Reads the file content from the named table.
        /// </summary>
        byte[] FindById(string tableName, string fileId);

        void DeleteById(string fileId);

        /// <summary>
        /// Removes the file with this ID from the named table.
        /// </summary>
        void DeleteById(string tableName, string fileId);

        /// <summary>
        /// 返回非图片格式的类型的文件的ID
        /// </summary>
        List<string> FindAllFileNames(string tableName);
    }
}
