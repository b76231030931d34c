/*
 * Reads and writes shoot projects the same way as the panorama point data access. Every call uses
 * a fresh NHibernate session and criteria queries by property name. Writes run in a transaction
 * that is rolled back on failure, and the error is rethrown inside a plain Exception. No query
 * here filters on a status, so every stored project is visible. The reads by id and of all projects
 * leave their session open: the service's reply loads the lazy ShootWorks bag when it is serialized.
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
    /// PanoramaProgram数据访问类
    /// </summary>
    internal sealed class PanoramaProgramDao
    {
        #region 公共方法
        /// <summary>
        /// 获取所有的拍摄项目
        /// </summary>
        /// <returns>拍摄项目集合</returns>
        internal IList<PanoramaProgram> GetAllPanoramaPrograms()
        {
            ISession session = NHSessionFactory.OpenSession();
            try
            {
                ICriteria criteria = session.CreateCriteria<PanoramaProgram>();
                // NHibernate returns an empty list, not null, when no project is stored.
                return criteria.List<PanoramaProgram>();
            }
            catch (Exception ex)
            {
                throw new Exception("查询所有拍摄项目时出现异常信息", ex);
            }
        }

        /// <summary>
        /// 根据拍摄项目的Id查找对应的拍摄项目
        /// </summary>
        /// <param name="panoramaProgramId">拍摄项目Id</param>
        /// <returns>对应Id的拍摄项目</returns>
        internal PanoramaProgram GetPanoramaProgramById(long panoramaProgramId)
        {
            ISession session = NHSessionFactory.OpenSession();
            try
            {
                ICriteria criteria = session.CreateCriteria<PanoramaProgram>();
                criteria.Add(Restrictions.Eq("PanoramaProgramId", panoramaProgramId));
                // The id is matched through a criteria query, and the first row is taken. No row
                // gives null.
                return criteria.List<PanoramaProgram>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                throw new Exception("根据Id查询项目时出现异常信息", ex);
            }
        }

        /// <summary>
        /// 根据名称查询对应的拍摄项目
        /// </summary>
        /// <param name="name">拍摄项目名称</param>
        /// <returns>对应名称的拍摄项目</returns>
        internal PanoramaProgram GetPanoramaProgramByName(string name)
        {
            ISession session = NHSessionFactory.OpenSession();
            try
            {
                ICriteria criteria = session.CreateCriteria<PanoramaProgram>();
                criteria.Add(Restrictions.Eq("Name", name));
                // With no ordering added, the database decides which project comes back when names
                // repeat. No match gives null.
                return criteria.List<PanoramaProgram>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                throw new Exception("根据Id查询项目时出现异常信息", ex);
            }
            finally
            {
                session.Dispose();
            }
        }


        /// <summary>
        /// 保存拍摄项目
        /// </summary>
        /// <param name="panoramaProgram">拍摄项目</param>
        internal void SavePanoramaProgram(PanoramaProgram panoramaProgram)
        {
            ISession session = NHSessionFactory.OpenSession();
            ITransaction transaction = session.BeginTransaction();
            try
            {
                // SaveOrUpdate inserts a new entity and updates one that already has an
                // identifier, so this method serves both create and edit.
                session.SaveOrUpdate(panoramaProgram);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // The rollback runs before the rethrow, so a failed save leaves the stored project
                // unchanged.
                transaction.Rollback();
                throw new Exception("保存项目时出现异常信息", ex);
            }
            finally
            {
                transaction.Dispose();
                session.Dispose();
            }
        }

        /// <summary>
        /// 保存一组拍摄项目信息
        /// </summary>
        /// <param name="panoramPrograms">拍摄项目集合</param>
        internal void SavePanoramaProgram(IEnumerable<PanoramaProgram> panoramPrograms)
        {
            ISession session = NHSessionFactory.OpenSession();
            ITransaction transaction = session.BeginTransaction();
            try
            {
                // The whole sequence shares one transaction, so either every project is written or
                // none is. An empty sequence commits nothing.
                foreach (var panoramaProgram in panoramPrograms)
                {
                    session.SaveOrUpdate(panoramaProgram);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw new Exception("保存一组项目时出现异常信息", ex);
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
