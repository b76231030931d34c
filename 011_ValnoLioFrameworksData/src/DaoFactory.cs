/*
 * Creates NHibernate data-access objects for entity types. One overload passes a database name to
 * the NHibernateDao constructor, and the other uses its parameterless constructor.
 */
using ValnoLio.Frameworks.Data.NHibernateOrm;

namespace ValnoLio.Frameworks.Data
{
    public class DaoFactory
    {
        #region NHibernate CRUD
        /// <summary>
        /// 创建DAO
        /// </summary>
        public static INHibernateDao<T> NHibernateDaoCreate<T>(string dbName) where T : IDataEntity
        {
            return new NHibernateDao<T>(dbName);
        }
        /// <summary>
        /// 创建DAO
        /// </summary>
        public static INHibernateDao<T> NHibernateDaoCreate<T>() where T : IDataEntity
        {
            return new NHibernateDao<T>();
        }
        #endregion
    }
}
