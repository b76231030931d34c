/*
 * Static entry point for opening NHibernate sessions outside a Dao. The static constructor runs
 * Initialize before the first member is used, and Initialize creates and registers the Windsor
 * container through IocHelper if that has not been done yet. Each OpenSession or
 * OpenStatelessSession call then resolves the session factory resolver, picks a factory by alias
 * or the default alias, and returns a new session, which the caller must close.
 */
using Castle.Facilities.NHibernateIntegration;
using NHibernate;
using Castle.Core;
using Castle.Windsor;
using Castle.Windsor.Configuration.Interpreters;
using Castle.Facilities.NHibernateIntegration.Internal;
using NHibernate.Cfg;

namespace ValnoLio.Frameworks.Data.NHibernateOrm
{
    /// <summary>
    /// 获取Hibenrate Session。
    /// 
    /// 以Castle包中的声明式方式注册Facility。
    /// </summary>
    public class NHSessionFactory
    {
        /// <summary>
        /// The runtime runs this once, before any static member is used, so IocHelper.Container is
        /// set up before the open methods resolve from it.
        /// </summary>
        static NHSessionFactory()
        {
            Initialize();
        }
        #region 属性

        /// <summary>
        /// 获取NHibernate会话管理器。
        /// </summary>
        public static ISessionManager SessionManager { get; private set; }

        /// <summary>
        /// Set once Initialize has finished, whether or not it created the container itself.
        /// </summary>
        private static bool IsInitialize { get; set; }

        #endregion

        #region 会话处理

        /// <summary>
        /// 使用默认配置打开会话
        /// </summary>
        /// <returns></returns>
        public static ISession OpenSession()
        {
            return OpenSession(null);
        }

        /// <summary>
        /// 根据别名打开会话。
        /// </summary>
        /// <param name="dbConfigAlias">Nh中配置的SessionFactory中配置的别名 如nh.facility.default/nh.facility.sqlite/nh.facility.oracle</param>
        /// <returns></returns>
        public static ISession OpenSession(string dbConfigAlias)
        {
            ISessionFactoryResolver sessionFactoryResolver = IocHelper.Container.Resolve<ISessionFactoryResolver>();

            // A null alias falls back to "nh.facility.default"; the session returned is not
            // tracked by this class.
            ISessionFactory sessionFactory = (dbConfigAlias != null) ? sessionFactoryResolver.GetSessionFactory(dbConfigAlias) : (sessionFactoryResolver.GetSessionFactory("nh.facility.default"));
            ISession session = sessionFactory.OpenSession();

            return session;
        }

        /// <summary>
        ///  使用默认配置打开无状态会话
        /// </summary>
        /// <returns></returns>
        public static IStatelessSession OpenStatelessSession()
        {
            return OpenStatelessSession(null);
        }

        /// <summary>
        /// 根据别名打开无状态会话
        /// </summary>
        /// <param name="dbConfigAlias">Nh中配置的SessionFactory中配置的别名 如nh.facility.default/nh.facility.sqlite/nh.facility.oracle</param>
        /// <returns></returns>
        public static IStatelessSession OpenStatelessSession(string dbConfigAlias)
        {
            ISessionFactoryResolver sessionFactoryResolver = IocHelper.Container.Resolve<ISessionFactoryResolver>();
          
            ISessionFactory sessionFactory = (dbConfigAlias != null) ? sessionFactoryResolver.GetSessionFactory(dbConfigAlias) : (sessionFactoryResolver.GetSessionFactory("nh.facility.default"));
            // A stateless session has no first-level cache, no lazy loading and no automatic dirty
            // checking, so changes must be written explicitly.
            IStatelessSession session = sessionFactory.OpenStatelessSession();

            return session;
        }
        #endregion

        #region 成员方法

        /// <summary>
        /// aop,ioc 容器初始化
        /// </summary>
        private static void Initialize()
        {
            if (IsInitialize)
                return;
            lock (typeof(NHSessionFactory))
            {
                // This second check inside the lock makes a thread that waited here return without
                // redoing the work.
                if (IsInitialize)
                {
                    return;
                }

                // SessionManager is assigned only when this class creates the container; if
                // IocHelper was initialised elsewhere, it stays null.
                if (!IocHelper.IsInitialized)
                {
                    IWindsorContainer container = new IocContainer();
                    IocHelper.Initialize(container);

                    SessionManager = IocHelper.Container.Resolve<ISessionManager>();

                }

                IsInitialize = true;
            }
        }

        #endregion
    }
}
