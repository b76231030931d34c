using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using NHibernate;
using NHibernate.Criterion;
using Castle.Facilities.NHibernateIntegration;

namespace ValnoLio.Frameworks.Data.NHibernateOrm
{
    /// <summary>
    /// 数据访问接口
    /// </summary>
    /// <typeparam name="T">泛型对象</typeparam>
    public interface INHibernateDao<T> : IDao<T>
        where T : IDataEntity
    {
        #region NHibernate Set/Get Functions

        /// <summary>
        /// 获取/设置 是否可用缓存
        /// </summary>
        bool CacheEnabled { get; set; }

        /// <summary>
        /// 获取会话
        /// </summary>
        ISession Session { get; }

        /// <summary>
        /// 获取/设置 缓存提交模式
        /// </summary>
        CacheMode CacheMode { get; set; }

        /// <summary>
        /// 获取/设置 查询模式
        /// </summary>
        FlushMode FlushMode { get; set; }

        /// <summary>
        /// 会话管理
        /// </summary>
        ISessionManager SessionManager { get; }

        /// <summary>
        /// 会话工厂
        /// </summary>
        ISessionFactory SessionFactory { get; }

        #endregion

        /// <summary>
        /// 按标识符加载当前对象，返回其实例或null。
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns>对象实体</returns>
        T LoadById(Object id);

        /// <summary>
        /// 标准接口查询数据
        /// </summary>
        /// <param name="criterions">条件</param>
        /// <returns>实体集合</returns>
        IList<T> FindWithCriteria(ICriterion[] criterions);

        /// <summary>
        /// 标准接口查询数据,带分页
        /// </summary>
        /// <param name="criterions">条件</param>
        /// <param name="firstRow">起始位置</param>
        /// <param name="rowCount">结束位置</param>
        /// <returns>实体集合</returns>
        IList<T> FindWithCriteria(ICriterion[] criterions, int firstRow, int rowCount);

        /// <summary>
        /// 标准接口查询数据,带排序
        /// </summary>
        /// <param name="criterions">条件</param>
        /// <param name="orders">排序</param>
        /// <returns>实体集合</returns>
        IList<T> FindWithCriteria(ICriterion[] criterions, Order[] orders);

        /// <summary>
        /// 标准接口查询数据,带分页及排序
        /// </summary>
        /// <param name="criterions">条件</param>
        /// <param name="orders">排序</param>
        /// <param name="firstRow">起始位置</param>
        /// <param name="rowCount">结束位置</param>
        /// <returns>实体集合</returns>
        IList<T> FindWithCriteria(ICriterion[] criterions, Order[] orders, int firstRow, int rowCount);

        /// <summary>
        /// 命名查询数据
        /// </summary>
        /// <param name="namedQuery">命名</param>
        /// <returns>实体集合</returns>
        IList<T> FindWithNamedQuery(String namedQuery);

        /// <summary>
        /// 命名查询数据,带分页
        /// </summary>
        /// <param name="namedQuery">命名</param>
        /// <param name="firstRow">起始位置</param>
        /// <param name="maxRows">结束位置</param>
        /// <returns>实体集合</returns>
        IList<T> FindWithNamedQuery(String namedQuery, int firstRow, int maxRows);

        /// <summary>
        /// 用命名属性查询与示例实体含有相同属性值的实体
        /// </summary>
        /// <param name="instance">实体</param>
        /// <param name="excludes">指定属性</param>
        /// <returns>实体集合</returns>
        IList<T> FindByExample(T instance, params string[] excludes);

        /// <summary>
        /// 用示例实体查找实体,findbyexample返回集合
        /// </summary>
        /// <param name="instance">实体</param>
        /// <param name="excludes">指定属性</param>
        /// <returns>实体对象</returns>
        T FindUniqueByExample(T instance, params string[] excludes);

        /// <summary>
        /// 用Linq对象查询
        /// </summary>
        /// <returns>linq查询对象，延迟队列备用</returns>
        IQueryable<T> FindByLinq();

    }
}
