/*
 * Reads and writes panorama point rows through NHibernate. Each method opens its own session from
 * NHSessionFactory, so calls share no session state or unit of work. Each write runs in its own
 * transaction, which is committed on success and rolled back on failure. Every failure is rethrown
 * as a plain Exception with a Chinese message and the original error as InnerException. Reads use
 * criteria queries on entity property names, while the status change writes straight to the table
 * with SQL.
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
    /// PanoramaInfo数据访问类
    /// </summary>
    internal sealed class PanoramaInfoDao
    {
        #region 公共方法
        /// <summary>
        /// 获取所有的全景数据
        /// </summary>
        /// <returns>全景数据集合</returns>
        internal IList<PanoramaInfo> GetAllInfos()
        {
            ISession session = NHSessionFactory.OpenSession();
            try
            {
                ICriteria criteria = session.CreateCriteria<PanoramaInfo>();
                // Only rows with Status 1 are listed, which is the value a new PanoramaInfo starts
                // with. A point given any other status through UpdatePanoramaInfoState no longer
                // appears here.
                criteria.Add(Restrictions.Eq("Status", 1));
                return criteria.List<PanoramaInfo>();
            }
            catch (Exception ex)
            {
                // The wrapping keeps the NHibernate or database error reachable through
                // InnerException.
                throw new Exception("查询所有全景信息时出现异常信息", ex);
            }
            finally
            {
                session.Dispose();
            }
        }

        /// <summary>
        /// 根据指定的拍摄工作Id获取对应的全景信息
        /// </summary>
        /// <param name="shootId">拍摄工作Id</param>
        /// <returns>符合条件的全景信息集合</returns>
        internal IList<PanoramaInfo> GetInfosByShootWorkId(long shootId)
        {
            ISession session = NHSessionFactory.OpenSession();
            try
            {
                ICriteria criteria = session.CreateCriteria<PanoramaInfo>();
                // Unlike GetAllInfos and GetPanoramaInfoById, this query has no Status filter, so
                // points of every status for the session are returned. An id with no points gives
                // an empty list.
                criteria.Add(Restrictions.Eq("ShootWorkId", shootId));
                return criteria.List<PanoramaInfo>();
            }
            catch (Exception ex)
            {
                throw new Exception("根据拍摄工作Id(shootWorkId)查询所有全景信息时出现异常信息", ex);
            }
            finally
            {
                session.Dispose();
            }
        }

        /// <summary>
        /// 根据指定的Id查询全景数据信息
        /// </summary>
        /// <param name="panoramaInfoId">全景信息Id</param>
        /// <returns>全景信息对象</returns>
        internal PanoramaInfo GetPanoramaInfoById(long panoramaInfoId)
        {
            ISession session = NHSessionFactory.OpenSession();
            try
            {
                ICriteria criteria = session.CreateCriteria<PanoramaInfo>();
                criteria.Add(Restrictions.Eq("PanoramaInfoId",panoramaInfoId));
                // Both the id and Status 1 must match, so a point whose status was changed yields
                // null, the same as a missing id.
                criteria.Add(Restrictions.Eq("Status", 1));
                return criteria.List<PanoramaInfo>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                throw new Exception("根据全景Id查询全景信息时出现异常信息", ex);
            }
            finally
            {
                session.Dispose();
            }
        }

        /// <summary>
        /// 根据指定的名称查询对应的全景信息
        /// </summary>
        /// <param name="name">全景信息名称</param>
        /// <returns>全景信息对象</returns>
        internal PanoramaInfo GetPanoramaInfoByName(string name)
        {
            ISession session = NHSessionFactory.OpenSession();
            try
            {
                ICriteria criteria = session.CreateCriteria<PanoramaInfo>();
                // This query has no status filter and no ordering. If several points share a name,
                // the database decides which one comes first, and no match gives null.
                criteria.Add(Restrictions.Eq("Name", name));
                return criteria.List<PanoramaInfo>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                throw new Exception("根据全景Name查询全景信息时出现异常信息", ex);
            }
            finally
            {
                session.Dispose();
            }
        }

        /// <summary>
        /// 保存或者更新指定的全景数据
        /// </summary>
        /// <param name="panoramaInfo">全景数据实体</param>
        internal void SavePanoramaInfo(PanoramaInfo panoramaInfo)
        {
            ISession session = NHSessionFactory.OpenSession();
            ITransaction transaction = session.BeginTransaction();
            try
            {
                // Session.Save treats the entity as new and inserts it. The batch method below
                // uses SaveOrUpdate instead, which updates an entity that already has an
                // identifier.
                session.Save(panoramaInfo);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Rolling back before rethrowing leaves nothing of a failed insert in the
                // database.
                transaction.Rollback();
                throw new Exception("保存全景信息时出现异常信息", ex);
            }
            finally
            {
                transaction.Dispose();
                session.Dispose();
            }
        }


        /// <summary>
        /// 保存多条全景信息
        /// </summary>
        /// <param name="panoramaInfos">全景信息</param>
        internal void SavePanoramaInfos(IEnumerable<PanoramaInfo> panoramaInfos)
        {
            ISession session = NHSessionFactory.OpenSession();
            ITransaction transaction = session.BeginTransaction();
            try
            {
                // All items share one session and one transaction. If one item fails, every item
                // before it is rolled back too, and an empty sequence commits an empty
                // transaction.
                foreach (var panoramaInfo in panoramaInfos)
                {
                    session.SaveOrUpdate(panoramaInfo);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw new Exception("保存一组全景信息时出现异常信息", ex);
            }
            finally
            {
                transaction.Dispose();
                session.Dispose();
            }

        }

        /// <summary>
        /// 更新全景状态
        /// </summary>
        /// <param name="panoramaNumber">全景编号</param>
        /// <param name="status">状态</param>
        internal void UpdatePanoramaInfoState(string panoramaNumber, int status)
        {
            ISession session = NHSessionFactory.OpenSession();
            ITransaction transaction = session.BeginTransaction();
            try
            {
                // The SQL matches PANORAMANUMBER rather than the id, so every row with that number
                // is updated. Loaded entities, their Version and their IsChanged flag are left
                // untouched.
                ISQLQuery query = session.CreateSQLQuery("UPDATE PANORAMAINFO SET STATUS=:status WHERE PANORAMANUMBER=:panoramaNumber");
                query.SetInt32("status", status);
                query.SetString("panoramaNumber", panoramaNumber);
                // ExecuteUpdate returns the count of changed rows. A number that matches no row
                // changes nothing and raises no error.
                int result = query.ExecuteUpdate();
                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw new Exception("更新全景信息状态时出现异常信息", ex);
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
