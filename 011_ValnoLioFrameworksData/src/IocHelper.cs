/*
 * Holds one process-wide Windsor container and reads database settings out of its configuration.
 * Initialize must be called before any other member: until then Container throws, and every
 * Resolve and lookup goes through Container. GetConnectString and GetNHibernateCFG both walk the
 * configuration of a named facility. The first finds a factory by id and reads its connection
 * string setting; the second finds a factory by alias and resolves that factory's NHibernate
 * Configuration component.
 */
using System;
using Castle.Windsor;
using NHibernate.Cfg;
using Castle.Core.Configuration;

namespace ValnoLio.Frameworks.Data
{
    /// <summary>
    /// IOC帮助类
    /// </summary>
    public class IocHelper
    {
        /// <summary>
        /// 当前的IoC容器
        /// </summary>
        private static IWindsorContainer container;

        /// <summary>
        /// 当前IoC容器
        /// </summary>
        public static IWindsorContainer Container
        {
            get
            {
                if (container == null)
                {
                    throw new InvalidOperationException("Ioc容器没有被初始化");
                }

                return container;
            }
        }

        /// <summary>
        /// 检查IoC容器是否已经初始化
        /// </summary>
        public static bool IsInitialized
        {
            get { return container != null; }
        }

        /// <summary>
        /// 初始化IoC容器
        /// </summary>
        /// <param name="windsorContainer">自己创建的IoC容器</param>
        public static void Initialize(IWindsorContainer windsorContainer)
        {
            // Replaces any container set earlier without disposing it. Passing null returns the
            // helper to the uninitialized state.
            container = windsorContainer;
        }

        /// <summary>
        /// 创建指定类型的服务类型对象
        /// </summary>
        /// <param name="serviceType">对象类型</param>
        /// <returns>指定类型的服务对象实例</returns>
        public static object Resolve(Type serviceType)
        {
            return Container.Resolve(serviceType);
        }

        /// <summary>
        /// 创建指定类型和名称的服务类型对象
        /// </summary>
        /// <param name="serviceType">对象类型</param>
        /// <param name="serviceName">对象名称</param>
        /// <returns>指定类型和名称的服务对象实例</returns>
        public static object Resolve(Type serviceType, string serviceName)
        {
            // Windsor's Resolve takes the name first and the type second, the reverse of this
            // method's parameter order.
            return Container.Resolve(serviceName, serviceType);
        }

        /// <summary>
        /// 创建指定类型的服务类型对象
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <returns>指定类型的服务对象实例</returns>
        public static T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        /// <summary>
        /// 创建指定类型和名称的服务类型对象
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="name">对象名称</param>
        /// <returns>指定类型的服务对象实例</returns>
        public static T Resolve<T>(string name)
        {
            return Container.Resolve<T>(name);
        }

        /// <summary>
        /// 获取指定数据库连接字符串
        /// </summary>
        /// <param name="facilityID">配置设施ID或别名</param>
        /// <param name="factoryID">数据库ID</param>
        /// <returns>返回数据库连接字符串</returns>
        public static string GetConnectString(string facilityID, string factoryID)
        {
            IConfiguration configuration = Container.Kernel.ConfigurationStore.GetFacilityConfiguration(facilityID);
            IConfiguration connectionConfig = null;
            string strConnectString = string.Empty;
            // The loop does not break, so if several factories share the id (compared
            // case-insensitively), the last one wins.
            foreach (IConfiguration conn in configuration.Children)
            {
                if (conn.Attributes["id"].ToLower() == factoryID.ToLower())
                {
                    connectionConfig = conn;
                }
            }
            // Expects the matched factory to have a settings child whose items carry key
            // attributes. Returns the value of the item keyed connection.connection_string
            // (matched case-insensitively), or an empty string when no item has that key.
            if (connectionConfig == null)
            {
                return strConnectString;
            }
            IConfiguration settingsConfig = connectionConfig.Children["settings"];
            foreach (IConfiguration conn in settingsConfig.Children)
            {
                if (conn.Attributes["key"].ToLower() == "connection.connection_string")
                {
                    strConnectString = conn.Value;
                }
            }
            return strConnectString;
        }
        /// <summary>
        /// 获取指定NHibernate的Cfg
        /// </summary>
        /// <param name="facilityID">配置设施ID或别名</param>
        /// <param name="factoryAlias">数据库工厂别名</param>
        /// <returns>返回NHibernate的Cfg</returns>
        public static NHibernate.Cfg.Configuration GetNHibernateCFG(string facilityID, string factoryAlias)
        {
            IConfiguration configuration = Container.Kernel.ConfigurationStore.GetFacilityConfiguration(facilityID);
            string factoryID = string.Empty;
            if (string.IsNullOrEmpty(factoryAlias))
            {
                // A blank alias selects the default factory.
                factoryAlias = @"nh.facility.default";
            }
            foreach (IConfiguration conn in configuration.Children)
            {
                if (string.IsNullOrEmpty(conn.Attributes["alias"]))
                {
                    // Factories without an alias are given the default alias in the container's
                    // stored configuration. This call therefore changes that configuration, and an
                    // unaliased factory can then answer to the default alias.
                    conn.Attributes["alias"] = @"nh.facility.default";
                }
                if (conn.Attributes["alias"].ToLower() == factoryAlias.ToLower())
                {
                    factoryID = conn.Attributes["id"];
                    // The first matching factory wins, unlike GetConnectString, where the last
                    // match does.
                    break;
                }
            }
            if (string.IsNullOrEmpty(factoryID))
            {
                return null;
            }
            else
            {
                // The Configuration component is looked up by the factory id plus .cfg; for id db1
                // the key is db1.cfg. Null is returned when no such component is registered.
                string strCfgName = string.Format("{0}.cfg", factoryID);
                if (Container.Kernel.HasComponent(strCfgName))
                {
                    return Container.Kernel.Resolve<NHibernate.Cfg.Configuration>(strCfgName);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
