using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Data;

namespace ValnoLio.Frameworks.Data
{
    /// <summary>
    /// 数据访问接口
    /// </summary>
    /// <typeparam name="T">泛型对象</typeparam>
    [ComVisible(false)]
    public interface IDao<T>
    {
        /// <summary>
        /// 获取数据库连接
        /// </summary>
        IDbConnection Connection { get; }

        /// <summary>
        /// 是否打开连接
        /// </summary>
        bool IsOpen { get;}

        /// <summary>
        /// 是否带事务
        /// </summary>
        bool IsTransaction { get;}

        /// <summary>
        /// 根据主键获取实体
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns>对象实体</returns>
        T FindById(Object id);

        /// <summary>
        /// 查询所有记录,仅用于基础表查询！
        /// </summary>
        /// <returns>实体集合</returns>
        IList<T> FindAll();

        /// <summary>
        /// 获取全部对象,支持按属性排序
        /// </summary>
        /// <param name="isAsc">是否按升序排列</param>
        /// <param name="orderByProperties">属性名称</param>
        /// <returns>实体集合</returns>
        IList<T> FindAll(Boolean isAsc,params string[] orderByProperties);
        
        /// <summary>
        /// 获取全部对象,带分页
        /// </summary>
        /// <param name="firstRow">起始位置</param>
        /// <param name="rowCount">结束位置</param>
        /// <returns>实体集合</returns>
        IList<T> FindAll(int firstRow, int rowCount);

        /// <summary>
        /// 按原生态HQL查询语句返回
        /// </summary>
        /// <param name="queryString">查询语句</param>
        /// <returns>实体集合</returns>
        IList<T> FindByQuery(String queryString);

        /// <summary>
        /// 按原生态HQL查询语句返回
        /// </summary>
        /// <param name="queryString">HQL查询语句</param>
        /// <param name="firstRow">起始位置</param>
        /// <param name="rowCount">结束位置</param>
        /// <returns>实体集合</returns>
        IList<T> FindByQuery(String queryString, int firstRow, int rowCount);

        /// <summary>
        /// 按原生态SQL查询语句返回
        /// </summary>
        /// <param name="queryString">查询语句</param>
        /// <returns>实体集合</returns>
        IList<T> FindBySQLQuery(String queryString);

        /// <summary>
        /// 按原生态SQL查询语句返回
        /// </summary>
        /// <param name="queryString">SQL查询语句</param>
        /// <param name="firstRow">起始位置</param>
        /// <param name="rowCount">结束位置</param>
        /// <returns>实体集合</returns>
        IList<T> FindBySQLQuery(String queryString, int firstRow, int rowCount);

        /// <summary>
        /// 持久化临时对象
        /// </summary>
        /// <param name="instance">实体</param>
        void Insert(T instance);

        /// <summary>
        /// 修改持久化对象
        /// </summary>
        /// <param name="instance">实体</param>
        void Update(T instance);

        /// <summary>
        /// 保存实体对象
        /// </summary>
        /// <param name="instance">实体</param>
        void Save(T instance);

        /// <summary>
        /// 删除持久化对象
        /// </summary>
        /// <param name="instance">实体</param>
        void Delete(T instance);

        /// <summary>
        /// 持久化临时对象
        /// </summary>
        /// <param name="instances">实体集</param>
        IEnumerable<T> Insert(IEnumerable<T> instances);

        /// <summary>
        /// 修改持久化对象
        /// </summary>
        /// <param name="instances">实体集</param>
        IEnumerable<T> Update(IEnumerable<T> instances);

        /// <summary>
        /// 保存更改对象的集合
        /// </summary>
        /// <param name="instances">实体集</param>
        IEnumerable<T> Save(IEnumerable<T> instances);

        /// <summary>
        /// 保存删除对象的集合
        /// </summary>
        /// <param name="instances">实体集</param>
        void Delete(IEnumerable<T> instances);

        /// <summary>
        /// 删除数据库表中所有对象，谨慎操作,无增删改事件！
        /// </summary>
        void DeleteAll();

        /// <summary>
        /// 刷新一个对象和数据库中的数据
        /// </summary>
        /// <param name="instance">实体</param>
        void Refresh(T instance);

        /// <summary>
        /// 刷新一个对象集合和数据库中的数据
        /// </summary>
        /// <param name="list">实体集</param>
        IEnumerable<T> Refresh(IEnumerable<T> list);

        /// <summary>
        /// 提交操作
        /// </summary>
        void Commit();

        /// <summary>
        /// 开始事务
        /// </summary>
        void BeginTransaction();

        /// <summary>
        /// 回滚事务
        /// </summary>
        void RollbackTransaction();

        /// <summary>
        /// 提交事务
        /// </summary>
        void CommitTransaction();

        /// <summary>
        /// 打开连接
        /// </summary>
        Boolean Open();

        /// <summary>
        /// 关闭连接
        /// </summary>
        void Close();
    }
}
