/*
 * Reads and writes shoot sessions. Each session points to its project through PanoramaProgramId,
 * and PanoramaInfoDao finds a session's panorama points by ShootWorkId. Like the other data access
 * classes, each call opens its own NHibernate session and builds a criteria query by property
 * name. Writes run in a transaction that is rolled back before the error is rethrown as a plain
 * Exception with the original as InnerException. The reads that the service returns leave their
 * session open: the reply loads the lazy PanoramaInfos bag when it is serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using NHibernate;
using NHibernate.Criterion;

namespace ValnoLio.Model.Business.Panorama.DataAccess
{
    /// <summary>
    /// 数据访问类
    /// </summary>
    internal sealed class ShootWorkDao
    {
        #region 公共方法
        /// <summary>
        /// 获取所有的拍摄工作
        /// </summary>
        /// <returns>获取到的拍摄工作集合</returns>
        internal IList<ShootWork> GetAllShootWorks()
        {
            ISession session = NHSessionFactory.OpenSession();
            try
            {

                ICriteria criteria = session.CreateCriteria<ShootWork>();
                // There is no status or project filter, so every stored session comes back. An
                // empty table gives an empty list.
                return criteria.List<ShootWork>();
            }
            catch (Exception ex)
            {
                throw new Exception("查询所有拍摄工作时出现异常信息", ex);
            }
        }


        /// <summary>
        /// 根据拍摄项目Id查询对应的拍摄工作
        /// </summary>
        /// <param name="PanoramaProgramId">拍摄项目Id</param>
        /// <returns>集合</returns>
        internal IList<ShootWork> GetShootWorksByProgramId(long PanoramaProgramId)
        {
            ISession session = NHSessionFactory.OpenSession();
            try
            {
                ICriteria criteria = session.CreateCriteria<ShootWork>();
                // This filters on the PanoramaProgramId property of ShootWork. A project with no
                // sessions gives an empty list, not null.
                criteria.Add(Restrictions.Eq("PanoramaProgramId", PanoramaProgramId));
                return criteria.List<ShootWork>();
            }
            catch (Exception ex)
            {
                throw new Exception("根据拍摄项目Id获取拍摄工作",ex);
            }
        }

        /// <summary>
        /// 根据拍摄工作Id获取对应的拍摄工作
        /// </summary>
        /// <param name="shootworkId">拍摄工作Id</param>
        /// <returns>获取到的拍摄工作</returns>
        internal ShootWork GetShootWorkById(long shootworkId)
        {
            ISession session = NHSessionFactory.OpenSession();
            try
            {
                ICriteria criteria = session.CreateCriteria<ShootWork>();
                criteria.Add(Restrictions.Eq("ShootWorkId", shootworkId));
                // The first row matching the id is returned, or null when none exists.
                return criteria.List<ShootWork>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                throw new Exception("根据拍摄工作Id获取拍摄工作时出现异常信息", ex);
            }
        }

        /// <summary>
        /// 根据拍摄工作名称获取对应的拍摄工作
        /// </summary>
        /// <param name="name">工作名称</param>
        /// <returns>对应的拍摄工作</returns>
        internal ShootWork GetShootWorkByName(string name)
        {
            ISession session = NHSessionFactory.OpenSession();
            try
            {
                ICriteria criteria = session.CreateCriteria<ShootWork>();
                criteria.Add(Restrictions.Eq("Name", name));
                // Duplicate names are allowed by this query. The database order picks which one is
                // returned, and no match gives null.
                return criteria.List<ShootWork>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                throw new Exception("根据拍摄工作Id获取拍摄工作时出现异常信息", ex);
            }
            finally
            {
                session.Dispose();
            }
        }



        /// <summary>
        /// 保存一个拍摄工作
        /// </summary>
        /// <param name="shootWork">拍摄工作</param>
        internal void SaveShootWork(ShootWork shootWork)
        {
            ISession session = NHSessionFactory.OpenSession();
            ITransaction transaction = session.BeginTransaction();
            try
            {
                // SaveOrUpdate inserts when the session is new and updates it otherwise, inside
                // its own transaction.
                session.SaveOrUpdate(shootWork);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw new Exception("保存一个拍摄工作时出现异常信息", ex);
            }
            finally
            {
                transaction.Dispose();
                session.Dispose();
            }
        }

        /// <summary>
        /// 保存一组拍摄工作
        /// </summary>
        /// <param name="shootWorks">拍摄工作集合</param>
        internal void SaveShootWork(IEnumerable<ShootWork> shootWorks)
        {
            ISession session = NHSessionFactory.OpenSession();
            ITransaction transaction = session.BeginTransaction();
            try
            {
                // One transaction covers the whole loop. A failure on any item rolls back all
                // items saved before it in this call.
                foreach (var shootWork in shootWorks)
                {
                    session.SaveOrUpdate(shootWork);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw new Exception("保存一组拍摄工作时出现异常信息", ex);
            }
            finally
            {
                transaction.Dispose();
                session.Dispose();
            }
        }
        #endregion
    }
}
