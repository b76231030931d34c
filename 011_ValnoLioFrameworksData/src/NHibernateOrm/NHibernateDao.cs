/*
 * Generic NHibernate repository for one entity type T. Each query, save and delete first goes
 * through GetOpenSession, which reopens the shared Session when it is closed, then does its work
 * on that Session and wraps any failure in an Exception that names T; most paths also call
 * ResetMark on the entities they load or write. The public constructors run Initialization, which
 * builds the Windsor container once, picks a session factory by DbConfigAlias or the default
 * alias, and opens the first Session. CacheEnabled chooses between one long-lived Session and a
 * fresh Session per operation. Transactions are tracked in CurrentTransaction: call
 * BeginTransaction, then data calls, then CommitTransaction or RollbackTransaction; a failing
 * write rolls back any active transaction before it rethrows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Castle.Windsor;
using Castle.Core;
using Castle.Facilities.NHibernateIntegration.Internal;
using NHibernate;
using NHibernate.Impl;
using NHibernate.Criterion;
using NHibernate.Context;
using NHibernate.Linq;
using Castle.Facilities.NHibernateIntegration;

namespace ValnoLio.Frameworks.Data.NHibernateOrm
{
    /// <summary>
    /// The IDataEntity constraint lets ResetMark reach every typed result. Apart from the static
    /// initialisation lock, no member takes a lock, so calls from several threads on one instance
    /// share the same Session and CurrentTransaction.
    /// </summary>
    public class NHibernateDao<T> : INHibernateDao<T>, IDao<T> where T : IDataEntity
    {
        #region 构造函数

        /// <summary>
        /// Uses the default database: DbConfigAlias stays null, so Initialization selects the
        /// nh.facility.default factory.
        /// </summary>
        public NHibernateDao()
        {
            Initialization();
            CacheEnabled = true;
        }

        /// <summary>
        /// DbConfigAlias must be assigned before Initialization runs, because Initialization reads
        /// it to choose the session factory; a null alias falls back to the default.
        /// </summary>
        public NHibernateDao(string dbConfigAlias)
        {
            DbConfigAlias = dbConfigAlias;
            Initialization();
            CacheEnabled = true;
        }

        /// <summary>
        /// Keeps the caller's session manager and skips Initialization, so IocHelper.Container must
        /// already be initialised by something else. DbConfigAlias is never assigned here, so this
        /// path always picks the nh.facility.default factory.
        /// </summary>
        public NHibernateDao(ISessionManager SessionManager)
        {
            this.SessionManager = SessionManager;
           ISessionFactoryResolver sessionFactoryResolver= IocHelper.Container.Resolve<ISessionFactoryResolver>();
           SessionFactory = (DbConfigAlias != null) ? sessionFactoryResolver.GetSessionFactory(DbConfigAlias) : (sessionFactoryResolver.GetSessionFactory("nh.facility.default"));
           Session = SessionFactory.OpenSession();
           if (Session == null)
           {
               throw new Exception("初始化时创建Session失败");
           }
            CacheEnabled=true;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 设置继承类是否启用缓存，默认为缓存
        /// </summary>
        public bool CacheEnabled { get; set; }
        /// <summary>
        /// 获取Dao使用的数据库配置别名，如果为空则使用默认数据库。
        /// 在使用多数据库时利用该属性控制Dao打开指定别名的数据库
        /// </summary>
        public string DbConfigAlias { get; private set; }
        /// <summary>
        /// 获取NHibernate.ISession对象
        /// </summary>
        public ISession Session { get; private set; }
        /// <summary>
        /// 判断一个Dao的Session是否处于激活状态（Session.IsOpen）
        /// </summary>
        public bool IsOpen
        {
            // Both the Session and its ADO.NET connection must report open; GetOpenSession and
            // Open use this to decide whether a new Session is needed.
            get
            {
                return Session.IsOpen && Session.Connection.State == ConnectionState.Open;
            }
        }
        /// <summary>
        /// 获取当前Dao使用的System.Data.IDbConnection
        /// </summary>
        public IDbConnection Connection
        {
            get
            {
                return Session.Connection;
            }
        }
        /// <summary>
        /// 为Session设置一个NHibernate缓存模式
        /// </summary>
        public CacheMode CacheMode
        {
            get
            {
                return Session.CacheMode;
            }
            set
            {
                // The mode belongs to the current Session only; when GetOpenSession or Open
                // replaces the Session, the new one starts with its own default mode.
                Session.CacheMode = value;
            }
        }

        /// <summary>
        /// Reads and writes the current Session's flush mode; like CacheMode, the setting does not
        /// carry over to a replacement Session.
        /// </summary>
        public FlushMode FlushMode
        {
            get
            {
                return Session.FlushMode;
            }
            set
            {
                Session.FlushMode = value;
            }
        }

        /// <summary>
        /// 获取该Dao使用的NHibernate会话管理器
        /// </summary>
        public ISessionManager SessionManager { get; private set; }
        /// <summary>
        /// 获取该Dao使用的SessionFactory
        /// </summary>
        public ISessionFactory SessionFactory { get; private set; }
        /// <summary>
        /// 获得该数据访问对象的Transaction。该事务对象完全由NHibernate管理和创建。
        /// </summary>
        public ITransaction CurrentTransaction { get; set; }

        /// <summary>
        /// 该Dao目前是否处于事务状态
        /// </summary>
        public bool IsTransaction
        {
            get
            {
                // A transaction object that is still referenced but no longer active, for example
                // after NHibernate ended it, counts as no transaction.
                return CurrentTransaction != null && CurrentTransaction.IsActive;
            }
        }

        #endregion

        #region 查询
        /// <summary>
        /// 获取一个T类型的持久化对象
        /// </summary>
        /// <returns></returns>
        public T FindById(Object id)
        {
            // Session.Get checks the session cache first and then the database, and yields null
            // when no row has the id; the catch blocks only wrap errors.
            T result = default(T);

            try
            {
                GetOpenSession();
                result = Session.Get<T>(id);
            }
            catch (ObjectNotFoundException oe)
            {
                // ObjectNotFoundException is wrapped on its own, so callers can find it as the
                // InnerException.
                throw new Exception("ObjectNotFoundException", oe);

            }
            catch (Exception e)
            {
                throw new Exception("无法用对象标识符查找“" + typeof(T).Name + "”类型对象", e);
            }

            return result;
        }

        public T LoadById(Object id)
        {
            T result = default(T);

            try
            {
                GetOpenSession();
                // Load may return an uninitialised proxy without querying, so a missing id may
                // only raise ObjectNotFoundException when the proxy is first used, possibly after
                // this method has returned and outside these catch blocks.
                result = Session.Load<T>(id);
            }
            catch (ObjectNotFoundException oe)
            {
                throw new Exception("ObjectNotFoundException", oe);

            }
            catch (Exception e)
            {
                throw new Exception("无法用对象标识符查找“" + typeof(T).Name + "”类型对象", e);
            }

            return result;
        }

        /// <summary>
        /// 取得T类型对象的所有实例。T类型可以是映射文件中配置的任意对象。
        /// </summary>
        /// <returns></returns>
        public IList<T> FindAll()
        {
            // Passes no property names, so no ORDER BY is added.
            return FindAll(true);
        }


        /// <summary>
        /// Every property in orderByProperties gets the same direction; for isAsc false with "Name"
        /// and "Id" the rows sort by Name descending, then Id descending.
        /// </summary>
        public IList<T> FindAll(bool isAsc, params string[] orderByProperties)
        {
            IList<T> result = null;
            ICriteria ic = null;
            Exception e;
            try
            {
                GetOpenSession();
                ic = Session.CreateCriteria(typeof(T));
            }
            catch (Exception oe)
            {
                e = oe;
                throw new Exception("执行Criteria .list查询时出错", e);
            }

            if (orderByProperties != null)
                foreach (string orderByProperty in orderByProperties)
                {
                    if (isAsc)
                    {
                        ic.AddOrder(new Order(orderByProperty, true));//升序
                    }
                    else
                    {
                        ic.AddOrder(new Order(orderByProperty, false));//降序
                    }
                }
            try
            {
                // Unlike FindWithCriteria, this returns an empty list rather than null and does
                // not call ResetMarkList.
                result = ic.List<T>();
            }
            catch (Exception oe)
            {
                e = oe;
                throw new Exception("执行Criteria .list查询时出错", e);
            }

            return result;
        }

        /// <summary>
        /// 取得类型T的所有实例，由firstRow和rowCount指定分页信息
        /// </summary>
        /// <param name="firstRow">分页返回的开始行的索引</param>
        /// <param name="rowCount">分页返回的实例数目</param>
        /// <returns></returns>
        public IList<T> FindAll(int firstRow, int rowCount)
        {
            // Passes no criteria or orders; e.g. FindAll(20, 10) becomes SetFirstResult(20) and
            // SetMaxResults(10), which returns zero-based rows 20 to 29. An empty page comes back
            // as null.
            return FindWithCriteria(null, null, firstRow, rowCount);

        }

        /// <summary>
        /// 根据条件查找 AND关系
        /// </summary>
        /// <param name="criterions"></param>
        /// <returns></returns>
        public IList<T> FindWithCriteria(ICriterion[] criterions)
        {
            // int.MinValue means no paging; the four-argument overload applies SetFirstResult and
            // SetMaxResults only for other values.
            return FindWithCriteria(criterions, null, int.MinValue, int.MinValue);
        }

        /// <summary>
        /// 根据条件查找 AND关系
        /// </summary>
        /// <param name="criterions"></param>
        /// <param name="firstRow"></param>
        /// <param name="rowCount"></param>
        /// <returns></returns>
        public IList<T> FindWithCriteria(ICriterion[] criterions, int firstRow, int rowCount)
        {
            return FindWithCriteria(criterions, null, firstRow, rowCount);
        }

        /// <summary>
        /// 根据条件查找 AND关系，并指定排序方法
        /// </summary>
        /// <param name="criterions"></param>
        /// <param name="orders"></param>
        /// <returns></returns>
        public IList<T> FindWithCriteria(ICriterion[] criterions, Order[] orders)
        {
            return FindWithCriteria(criterions, orders, int.MinValue, int.MinValue);
        }

        /// <summary>
        /// 根据条件查找方法
        /// </summary>
        /// <param name="criterions">传入的查找条件，NHibernate Criteria接口</param>
        /// <param name="firstRow"></param>
        /// <param name="rowCount"></param>
        /// <returns></returns>
        public IList<T> FindWithCriteria(ICriterion[] criterions, Order[] orders, int firstRow, int rowCount)
        {

            ICriteria ic = null;
            Exception e;
            try
            {
                GetOpenSession();
                ic = Session.CreateCriteria(typeof(T));
            }
            catch (Exception oe)
            {
                e = oe;
                throw new Exception("Session.CreateCriteria 时出错“" + typeof(T).Name + "”类型对象", e);
            }

            // All criterions are added to one ICriteria, so they combine with AND; orders apply in
            // array order, and the first one is the primary sort.
            if (criterions != null)
                foreach (ICriterion criterion in criterions)
                {
                    ic.Add(criterion);
                }
            if (orders != null)
                foreach (Order order in orders)
                {
                    ic.AddOrder(order);
                }

            // Each bound is checked separately, so a caller can give a page size without an
            // offset, or an offset without a limit.
            if (firstRow != int.MinValue) ic.SetFirstResult(firstRow);
            if (rowCount != int.MinValue) ic.SetMaxResults(rowCount);

            IList<T> result = null;

            try
            {

                result = ic.List<T>();
                // ResetMark is called on every entity before the empty check, so any list returned
                // has already been reset.
                ResetMarkList(result);

            }
            catch (Exception oe)
            {
                e = oe;
                throw new Exception("无法用Criteria方式查找“" + typeof(T).Name + "”类型对象", e);
            }

            // An empty result becomes null, so callers must test for null rather than for Count ==
            // 0.
            if (result == null || result.Count == 0)
                return null;
            return result;
        }

        /// <summary>
        /// 使用NamedQuery方式查询该Dao对应的持久化对象
        /// </summary>
        /// <param name="namedQuery">NamedQuery的名称</param>
        /// <returns></returns>
        public IList<T> FindWithNamedQuery(string namedQuery)
        {
            return FindWithNamedQuery(namedQuery, int.MinValue, int.MinValue);
        }

        /// <summary>
        /// 使用NamedQuery方式查询该Dao对应的持久化对象
        /// </summary>
        /// <param name="namedQuery">NamedQuery的名称</param>
        /// <param name="firstRow">分页返回的起始行的下标</param>
        /// <param name="maxRows">最大返回的行数</param>
        /// <returns></returns>
        public IList<T> FindWithNamedQuery(string namedQuery, int firstRow, int maxRows)
        {
            // "NamedQuery" only has to differ from "CustomQuery"; FindWithQuery treats any other
            // value as a named query lookup.
            return FindWithQuery(namedQuery, firstRow, maxRows, "NamedQuery");
        }

        /// <summary>
        /// 按照Example方式查询T类型的实例对象，Example方式是通过比较对象实例的属性值来查询符合条件的对象
        /// </summary>
        /// <param name="instance">示例对象</param>
        /// <param name="excludes">比较中排除的属性</param>
        /// <returns></returns>
        public IList<T> FindByExample(T instance, params String[] excludes)
        {
            ICriteria ic = null;
            Exception e;
            try
            {
                GetOpenSession();
                ic = Session.CreateCriteria(typeof(T));
            }
            catch (Exception oe)
            {
                e = oe;
                throw new Exception("Session.CreateCriteria 时出错“" + typeof(T).Name + "”类型对象", e);
            }

            // Example compares the non-excluded property values of instance, and by default
            // NHibernate's Example ignores null-valued properties, so only the values that are set
            // narrow the match.
            NHibernate.Criterion.Example example = NHibernate.Criterion.Example.Create(instance);
            foreach (string exclude in excludes)
            {
                example.ExcludeProperty(exclude);
            }

            ic.Add(example);
            List<T> result = null;
            try
            {
                result = ic.List<T>() as List<T>;
                ResetMarkList(result);
            }
            catch (Exception oe)
            {
                e = oe;
                throw new Exception("无法用Example方式查找“" + typeof(T).Name + "”类型对象", e);
            }
            // Like FindWithCriteria, no match yields null instead of an empty list.
            if (result.Count == 0)
                return null;
            return result;
        }

        /// <summary>
        /// 按照Example方式查询T类型的实例对象，返回结果唯一的实例。如果查询结果不唯一将抛出Exception
        /// </summary>
        /// <param name="instance">示例对象</param>
        /// <param name="excludes">比较中排除的属性</param>
        /// <returns></returns>
        public T FindUniqueByExample(T instance, params String[] excludes)
        {
            // A null from FindByExample maps to default(T); two or more matches throw
            // NonUniqueResultException carrying the count; exactly one returns that entity.
            IList<T> uniqueList = FindByExample(instance, excludes);
            if (uniqueList == null)
            {
                return default(T);
            }
            if (uniqueList.Count > 1)
            {
                throw new NonUniqueResultException(uniqueList.Count);
            }
            if (uniqueList.Count > 0)
            {
                return uniqueList[0];
            }
            else
            {
                return default(T);
            }
        }
        /// <summary>
        /// 按照Linq方式查询T类型的实例对象
        /// </summary>
        /// <returns></returns>
        public IQueryable<T> FindByLinq()
        {
            // Returns a deferred LINQ query on the current Session without going through
            // GetOpenSession. The SQL runs only when the caller enumerates the query, and
            // ResetMark is not applied to its results.
            return Session.Query<T>();
        }
        public IQueryOver<TT, TT> QueryOver<TT>() where TT : class
        {
            // TT is not tied to T, so any mapped class can be queried through this Dao's Session;
            // like FindByLinq, it neither reopens the Session nor resets marks.
            return Session.QueryOver<TT>();
        }
        /// <summary>
        /// 使用NHibernate的Query方式进行自定义查询的基本方法。
        /// 如果应用本方法进行查询，仅能用于传入HQL查询字符串的方式进行查询。
        /// </summary>
        /// <param name="queryString">nHibernate Hql字符串</param>
        /// <returns></returns>
        public IList<T> FindByQuery(string queryString)
        {
            return FindByQuery(queryString, int.MinValue, int.MinValue);
        }

        /// <summary>
        /// 使用NHibernate的Query方式进行自定义查询的基本方法。
        /// 如果应用本方法进行查询，仅能用于传入HQL查询字符串的方式进行查询。
        /// </summary>
        /// <param name="queryString">nHibernate Hql字符串</param>
        /// <param name="firstRow">开始返回行的索引</param>
        /// <param name="rowCount">分页返回的行数</param>
        /// <returns></returns>
        public IList<T> FindByQuery(string queryString, int firstRow, int rowCount)
        {
            // "CustomQuery" makes FindWithQuery compile queryString as HQL with
            // Session.CreateQuery.
            return FindWithQuery(queryString, firstRow, rowCount, "CustomQuery");
        }

        /// <summary>
        /// 直接使用SQL语句进行该Dao对应持久化对象的查询
        /// </summary>
        /// <param name="queryString">SQL语句</param>
        /// <returns></returns>
        public IList<T> FindBySQLQuery(string queryString)
        {
            return FindBySQLQuery(queryString, int.MinValue, int.MinValue);
        }

        /// <summary>
        /// 直接使用SQL语句进行该Dao对应持久化对象的查询
        /// </summary>
        /// <param name="queryString">SQL语句</param>
        /// <param name="firstRow">开始返回行的索引</param>
        /// <param name="rowCount">分页返回的行数</param>
        /// <returns></returns>
        public IList<T> FindBySQLQuery(string queryString, int firstRow, int rowCount)
        {
            ISQLQuery query = null;
            Exception e;
            try
            {
                GetOpenSession();
                // AddEntity maps each result row onto T, so the SQL must select the columns that
                // T's mapping expects.
                query = Session.CreateSQLQuery(queryString).AddEntity(typeof(T));
            }
            catch (Exception oe)
            {
                e = oe;
                throw new Exception("Session.CreateSQLQuery 时出错“" + typeof(T).Name + "”类型对象", e);
            }

            IList<T> result = null;

            if (firstRow != int.MinValue) query.SetFirstResult(firstRow);
            if (rowCount != int.MinValue) query.SetMaxResults(rowCount);

            try
            {
                result = query.List<T>();
                ResetMarkList(result);
                return result;
            }
            catch (Exception oe)
            {
                e = oe;
                throw new Exception("无法用SQLQuery方式查找“" + typeof(T).Name + "”类型对象。查询字符串为：" + queryString, e);
            }
            finally
            {
                // With caching off and no transaction open, the Session is closed once the list is
                // built; the returned entities are then detached, and their lazy associations can
                // no longer load.
                if (!CacheEnabled && !IsTransaction)
                {
                    Close();
                }
            }
        }
        #endregion

        #region 增删改

        /// <summary>
        /// 插入T类型的指定对象数据实例
        /// </summary>
        /// <param name="instance">待插入的实例</param>
        public void Insert(T instance)
        {
            try
            {
                GetOpenSession();
                // Save assigns the identifier and schedules the INSERT; depending on FlushMode and
                // the id generator, the SQL may only run at Commit or CommitTransaction.
                Session.Save(instance);

                ResetMark(instance);
            }
            catch (Exception oe)
            {
                // This rolls back and clears any active transaction before the wrapped exception
                // leaves, so IsTransaction is false afterwards and a further RollbackTransaction
                // call would throw.
                if (IsTransaction) RollbackTransaction();

                throw new Exception("无法插入“" + typeof(T).Name + "”类型对象", oe);
            }
        }

        /// <summary>
        /// 更新T类型的指定对象数据实例
        /// </summary>
        /// <param name="instance">待更新的实例</param>
        public void Update(T instance)
        {
            try
            {
                GetOpenSession();
                // Update reattaches a detached instance; NHibernate refuses it when another
                // instance with the same identifier is already in this Session.
                Session.Update(instance);

                ResetMark(instance);
            }
            catch (Exception oe)
            {
                if (IsTransaction) RollbackTransaction();

                throw new Exception("无法更新“" + typeof(T).Name + "”类型对象", oe);
            }
        }

        /// <summary>
        /// 保存T类型的指定对象的实例，如果检测到Session中不存在该实例则插入该实例
        /// </summary>
        /// <param name="instance">待保存的实例</param>
        public void Save(T instance)
        {
            try
            {
                GetOpenSession();
                // SaveOrUpdate chooses insert or update from the instance's identifier and
                // unsaved-value mapping, so both new and detached objects can be passed.
                Session.SaveOrUpdate(instance);

                ResetMark(instance);
            }
            catch (Exception oe)
            {
                if (IsTransaction) RollbackTransaction();

                throw new Exception("无法保存“" + typeof(T).Name + "”类型对象", oe);
            }
        }

        /// <summary>
        /// 删除T类型的指定对象的实例
        /// </summary>
        /// <param name="instance">待删除的实例</param>
        public void Delete(T instance)
        {
            try
            {
                //若删除的节点包含IDeletecascade接口，则将子类的父节点设置为空
                if (instance is IDeletecascade)
                {
                    (instance as IDeletecascade).SetParentNull();
                }
                // SetParentNull has already run at this point, so the parent link stays cleared on
                // the object even if opening the Session or deleting then fails.
                GetOpenSession();
                Session.Delete(instance);
                ResetMark(instance);
            }
            catch (Exception oe)
            {
                if (IsTransaction) RollbackTransaction();

                throw new Exception("无法删除“" + typeof(T).Name + "”类型对象", oe);
            }
        }

        /// <summary>
        /// 插入列表中的对象数据实例
        /// </summary>
        /// <param name="instances">待插入的实例列表</param>
        public IEnumerable<T> Insert(IEnumerable<T> instances)
        {
            // A null sequence returns null. Items go through Insert one at a time, so a failure
            // part way through leaves the earlier items in the Session, and Insert has already
            // rolled back any active transaction.
            if (instances == null) return null;
            try
            {
                foreach (T instance in instances)
                {
                    Insert(instance);
                }
                return instances;
            }
            catch (Exception oe)
            {
                throw new Exception("无法修改列表中的“" + typeof(T).Name + "”类型对象", oe);
            }
        }

        /// <summary>
        /// 修改列表中的对象数据实例
        /// </summary>
        /// <param name="instances">待修改的实例列表</param>
        public IEnumerable<T> Update(IEnumerable<T> instances)
        {
            // Same per-item pattern as the Insert list overload, using Update for each element.
            if (instances == null) return null;
            try
            {
                foreach (T instance in instances)
                {
                    Update(instance);
                }
                return instances;
            }
            catch (Exception oe)
            {
                throw new Exception("无法修改列表中的“" + typeof(T).Name + "”类型对象", oe);
            }
        }

        /// <summary>
        /// 保存列表中的对象数据实例
        /// </summary>
        /// <param name="instances">待保存的实例列表</param>
        public IEnumerable<T> Save(IEnumerable<T> instances)
        {
            // Same per-item pattern, using SaveOrUpdate through Save for each element.
            if (instances == null) return null;
            try
            {
                foreach (T instance in instances)
                {
                    Save(instance);
                }

                return instances;
            }
            catch (Exception oe)
            {
                throw new Exception("无法修改列表中的“" + typeof(T).Name + "”类型对象", oe);
            }
        }

        /// <summary>
        /// 删除列表中的对象数据实例
        /// </summary>
        /// <param name="instances">待删除的实例列表</param>
        public void Delete(IEnumerable<T> instances)
        {
            // Unlike the other list overloads, a null sequence is ignored and there is nothing to
            // return.
            if (instances != null)
            {
                try
                {
                    foreach (T instance in instances)
                    {
                        Delete(instance);
                    }

                }
                catch (Exception oe)
                {
                    throw new Exception("无法修改列表中的“" + typeof(T).Name + "”类型对象", oe);
                }
            }
        }

        /// <summary>
        /// 删除列表中的对象数据实例。
        /// 实现IDeletecascade接口的对象在删除前会先将其父节点设置为空。
        /// </summary>
        /// <param name="list">待删除的实例集合</param>
        public virtual void Delete(IList list)
        {
            // Works on an untyped IList, so the elements need not be T. Unlike Delete(T), it skips
            // ResetMark and the transaction rollback, and calls Session.Delete on each element
            // directly.
            if (list == null)
            {
                return;
            }

            try
            {
                GetOpenSession();
                IEnumerator ie = list.GetEnumerator();
                while (ie.MoveNext())
                {
                    object current = ie.Current;
                    if (current is IDeletecascade)
                    {
                        (current as IDeletecascade).SetParentNull();
                    }
                    Session.Delete(current);
                }
            }
            catch (Exception oe)
            {
                throw new Exception("无法删除“" + typeof(T).Name + "”类型对象", oe);
            }
        }

        /// <summary>
        /// 删除该Dao中所有对应的T类型的持久化对象
        /// </summary>
        public void DeleteAll()
        {
            try
            {
                GetOpenSession();
                // Session.Delete with an HQL string loads every matching entity and deletes them
                // one by one; the query uses the short class name, so for a T named User it reads
                // "from User".
                Session.Delete(string.Format("from {0}", typeof(T).Name));
            }
            catch (Exception oe)
            {
                throw new Exception("无法全部删除“" + typeof(T).Name + "”类型对象", oe);
            }
        }

        /// <summary>
        /// 刷新数据实体类的持久化对象实例的状态。
        /// </summary>
        /// <param name="instance">数据实体类的实例</param>
        public void Refresh(T instance)
        {
            try
            {
                GetOpenSession();
                // Refresh re-reads the row from the database and overwrites any unsaved in-memory
                // changes on the instance.
                Session.Refresh(instance);
                ResetMark(instance);
            }
            catch (Exception oe)
            {
                if (IsTransaction) RollbackTransaction();

                throw new Exception("无法刷新“" + typeof(T).Name + "”类型对象", oe);
            }
        }

        /// <summary>
        /// 批量刷新实体对象列表的数据持久化状态
        /// </summary>
        /// <param name="instances"></param>
        public IEnumerable<T> Refresh(IEnumerable<T> instances)
        {
            if (instances == null) return null;
            try
            {
                foreach (T instance in instances)
                {
                    Refresh(instance);
                }
                return instances;
            }
            catch (Exception oe)
            {
                throw new Exception("无法修改列表中的“" + typeof(T).Name + "”类型对象", oe);
            }
        }

        /// <summary>
        /// 提交Dao中非事务的更改（Session.Flush）。未启用缓存时提交后关闭Session
        /// </summary>
        public void Commit()
        {
            try
            {
                GetOpenSession();
                // Flush sends the pending SQL but does not commit the transaction held in
                // CurrentTransaction.
                Session.Flush();
            }
            catch (Exception oe)
            {
                throw new Exception("提交非事务修改", oe);
            }
            finally
            {
                // When caching is off, closing here means the next call starts with a new Session;
                // a Session holding an open transaction is kept for it.
                if (!CacheEnabled && !IsTransaction)
                {
                    Close();
                }
            }
        }
        #endregion

        #region 事务

        /// <summary>
        /// 启动该Dao事务，该方法由NHibernate事务处理机制开启一个Transaction
        /// </summary>
        public void BeginTransaction()
        {
            try
            {
                // Only one transaction is allowed per Dao: a second BeginTransaction before commit
                // or rollback throws, and the catch below wraps that exception as well.
                if (!IsTransaction)
                {
                    GetOpenSession();
                    CurrentTransaction = Session.BeginTransaction();
                }
                else
                {
                    throw new Exception("上个事务并未结束！");
                }
            }
            catch (Exception oe)
            {
                throw new Exception("提交非事务修改", oe);
            }
        }

        /// <summary>
        /// 回滚本次事务
        /// </summary>
        public void RollbackTransaction()
        {
            try
            {
                if (IsTransaction)
                {
                    CurrentTransaction.Rollback();
                    // Clearing the field is what lets a later BeginTransaction start a new
                    // transaction.
                    CurrentTransaction = null;
                }
                else
                {
                    throw new Exception("Dao不处于有效事务状态");
                }
            }
            catch (Exception oe)
            {
                throw new Exception("提交非事务修改", oe);
            }
            finally
            {
                // This runs even when the method threw because no transaction was active.
                if (!CacheEnabled)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// 提交在Dao上事务状态中执行的更改操作
        /// </summary>
        public void CommitTransaction()
        {
            try
            {
                if (IsTransaction)
                {
                    CurrentTransaction.Commit();
                    CurrentTransaction = null;
                }
                else
                {
                    throw new Exception("Dao不处于有效事务状态");
                }
            }
            catch (Exception oe)
            {
                throw new Exception("提交非事务修改", oe);
            }
            finally
            {
                if (!CacheEnabled)
                {
                    Close();
                }
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 打开该Dao对应的连接
        /// </summary>
        /// <returns>是否成功打开Dao对应的连接</returns>
        public bool Open()
        {
            // A new Session is opened only when the current one or its connection is not open; the
            // result says whether the new Session is open.
            if (!IsOpen)
            {
                Session = SessionFactory.OpenSession();
            }
            return IsOpen;
        }

        /// <summary>
        /// 关闭该Dao对应的NHibernate连接
        /// </summary>
        public void Close()
        {
            // A null or already closed Session is left alone, so repeated calls do nothing more.
            if (Session != null && Session.IsOpen) Session.Close();
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// 用一个Hql语句或NamedQuery查询对象
        /// </summary>
        /// <param name="queryString">hql查询字符串</param>
        /// <param name="firstRow">分页查询中的起始行</param>
        /// <param name="rowCount">分页返回的数量</param>
        /// <param name="queryType"></param>
        /// <returns></returns>
        protected virtual List<T> FindWithQuery(string queryString, int firstRow, int rowCount, string queryType)
        {
            // A null or empty queryString throws ArgumentNullException before any Session work.
            if (string.IsNullOrEmpty(queryString))
                throw new ArgumentNullException("queryString");

            IQuery query;
            // queryType chooses the source: exactly "CustomQuery" compiles HQL; any other value,
            // including null, looks up a named query from the mappings.
            if (queryType == "CustomQuery")
            {
                GetOpenSession();
                query = Session.CreateQuery(queryString);
            }
            else
            {
                GetOpenSession();
                query = Session.GetNamedQuery(queryString);

                if (query == null)
                    throw new ArgumentException("无法找到Named Query“" + queryString + "”", queryString);
            }

            if (firstRow != int.MinValue) query.SetFirstResult(firstRow);
            if (rowCount != int.MinValue) query.SetMaxResults(rowCount);

            List<T> result = null;
            try
            {
                result = query.List<T>() as List<T>;
                ResetMarkList(result);
            }
            catch (Exception oe)
            {
                throw new Exception("无法用Query方式查找“" + typeof(T).Name + "”类型对象。查询字符串为：" + queryString, oe);
            }
            // Unlike FindWithCriteria, an empty result is returned as it is rather than as null.
            return result;
        }

        /// <summary>
        /// 初始化Ioc,AOP对象
        /// </summary>
        private void Initialization()
        {
            // Serialises the IocHelper.IsInitialized check and the creation of the container among
            // Daos that share this lock object.
            lock (initializeLock)
            {
                if (!IocHelper.IsInitialized)
                {
                    lock (initializeLock)
                    {
                        IWindsorContainer container = new IocContainer();

                        IocHelper.Initialize(container);
                    }
                }
            }

            // Resolved from the shared container, so Daos built this way use the facility's
            // session manager and factory resolver.
            SessionManager = IocHelper.Container.Resolve<ISessionManager>();

            ISessionFactoryResolver sessionFactoryResolver = IocHelper.Container.Resolve<ISessionFactoryResolver>();

            // A null alias uses "nh.facility.default"; any other value must name a factory
            // registered with the NHibernate facility.
            SessionFactory = (DbConfigAlias != null) ? sessionFactoryResolver.GetSessionFactory(DbConfigAlias) : (sessionFactoryResolver.GetSessionFactory("nh.facility.default"));

            Session = SessionFactory.OpenSession();

            // A null Session would break every later call, so construction fails at once.
            if (Session == null)
            {
                throw new Exception("初始化时创建Session失败");
            }
            CacheEnabled = true;
        }

        /// <summary>
        /// Takes object so that untyped values can be passed; values that are not IDataEntity are
        /// ignored.
        /// </summary>
        private void ResetMark(object data)
        {
            if (data is IDataEntity)
                (data as IDataEntity).ResetMark();
        }

        private void ResetMarkList(IList<T> list)
        {
            foreach (object data in list)
            {
                ResetMark(data);
            }
        }

        private ISession GetOpenSession()
        {
            // With caching off, every operation outside a transaction starts by closing the
            // previous Session, so loaded entities do not stay cached from one call to the next.
            if (!CacheEnabled && !IsTransaction)
            {
                Close();
            }

            // A null Session is returned unchanged; only a closed one is replaced through Open.
            if (Session != null && !IsOpen)
            {
                Open();
            }
            return Session;
        }

        #endregion

        #region 成员

        /// <summary>
        /// Holds the open generic type, which is one object shared by every closed type such as
        /// NHibernateDao&lt;X&gt;, so all of them use the same lock.
        /// </summary>
        private static readonly object initializeLock = typeof(NHibernateDao<>);

        #endregion

    }

}
