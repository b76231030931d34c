/*
 * Reads and writes panorama point entities through sessions from the "sqliteFactory" factory,
 * using Criteria queries for lookups and one transaction per write. The lookup by Id and the full
 * listing keep only rows whose Status equals 1. The shoot-work and name lookups return rows of any
 * status. The state change goes straight to the PANORAMAINFO table by SQL rather than through the
 * mapped entity. Every failure is rethrown wrapped in a new Exception that carries a fixed
 * message.
 */
using NHibernate;
using NHibernate.Criterion;
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;
using System.Linq;

namespace ValnoLio.Panorama.DataAccess.TEDataAccess
{
    public sealed class PanoramaInfoProvider
    {
        ~PanoramaInfoProvider()
        {
        }

        #region 查询所有全景信息
        public IList<PanoPoint> GetAllInfos()
        {
            ISession session = NHSessionFactory.OpenSession("sqliteFactory");
            try
            {
                ICriteria criteria = session.CreateCriteria<PanoPoint>();
                // Only rows with Status equal to 1 are returned, so a row that
                // UpdatePanormaInfoState sets to any other value drops out of this list.
                criteria.Add(Restrictions.Eq("Status", 1));

                return (IList<PanoPoint>)criteria.List<PanoPoint>();
            }
            catch (Exception ex)
            {
                throw new Exception("查询所有全景信息时出现异常信息", ex);
            }
            finally
            {
                session.Dispose();
            }
        }
        #endregion

        #region 根据拍摄工作Id查询所有全景信息
        public IList<PanoPoint> GetInfosByShootWorkId( long shootId)
        {
            ISession session = NHSessionFactory.OpenSession("sqliteFactory");
            try
            {
                ICriteria criteria = session.CreateCriteria<PanoPoint>();
                // There is no Status filter here, unlike GetAllInfos, so points with any status
                // are returned for the given shoot work.
                criteria.Add(Restrictions.Eq("ShootWorkId", shootId));
                return (IList<PanoPoint>)criteria.List<PanoPoint>();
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
        #endregion

        #region 根据全景Id查询全景信息
        public PanoPoint GetPanoramaInfoById(long panoramaInfoId)
        {
            ISession session = NHSessionFactory.OpenSession("sqliteFactory");
            try
            {
                ICriteria criteria = session.CreateCriteria<PanoPoint>();
                criteria.Add(Restrictions.Eq("PanoramaInfoId", panoramaInfoId));
                criteria.Add(Restrictions.Eq("Status", 1));
                // If more than one row matches, the first row the database returns is taken, since
                // no ordering is applied. No match returns null.
                return criteria.List<PanoPoint>().FirstOrDefault();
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
        #endregion

        #region  根据全景Name查询全景信息
        public PanoPoint GetPanoramaInfoByName(string name)
        {
            ISession session = NHSessionFactory.OpenSession("sqliteFactory");
            try
            {
                ICriteria criteria = session.CreateCriteria<PanoPoint>();
                criteria.Add(Restrictions.Eq("Name", name));
                // Name is compared for exact equality. A missing name returns null, and duplicate
                // names return whichever row comes first.
                return criteria.List<PanoPoint>().FirstOrDefault();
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
        #endregion

        #region 保存全景信息
        public void SavePanoramaInfo(PanoPoint panoramaInfo)
        {
            ISession session = NHSessionFactory.OpenSession("sqliteFactory");
            ITransaction tx = session.BeginTransaction();
            try
            {
                // Save always schedules an insert, unlike SavePanoramaInfos, which uses
                // SaveOrUpdate and can also update existing rows.
                session.Save(panoramaInfo);
                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();
                throw new Exception("保存全景信息时出现异常信息", ex);
            }
            finally
            {
                tx.Dispose();
                session.Dispose();
            }
        }
        #endregion

        #region 保存一组全景信息
        public void SavePanoramaInfos(IEnumerable<PanoPoint> panoramaInfos)
        {
            ISession session = NHSessionFactory.OpenSession("sqliteFactory");
            ITransaction tx = session.BeginTransaction();
            try
            {
                // All points are written in one transaction, so if any SaveOrUpdate or the commit
                // throws, the rollback undoes the whole batch. An empty sequence just commits an
                // empty transaction.
                foreach (PanoPoint panoramaInfo in panoramaInfos)
                {
                    session.SaveOrUpdate(panoramaInfo);
                }
                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();
                throw new Exception("保存一组全景信息时出现异常信息", ex);
            }
            finally
            {
                tx.Dispose();
                session.Dispose();
            }
        }
        #endregion

        #region 更新全景信息状态

        public void UpdatePanormaInfoState(string panoramaNumber,int status)
        {
            ISession session = NHSessionFactory.OpenSession("sqliteFactory");
            ITransaction tx = session.BeginTransaction();
            try
            {
                // status is an int, so the concatenation adds only its digits, while the number is
                // bound as a named parameter. Every row with that number gets the new status, and
                // finding no matching row is not an error.
                string sql = "UPDATE PANORAMAINFO SET STATUS="+status+" WHERE PANORAMANUMBER=:panoramaNumber";
                ISQLQuery sqlQuery = session.CreateSQLQuery(sql);
                sqlQuery.SetString("panoramaNumber", panoramaNumber);
                int updateResult = sqlQuery.ExecuteUpdate();
                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();
                throw new Exception("更新全景信息状态时出现异常信息", ex);
            }
            finally
            {
                tx.Dispose();
                session.Dispose();
            }
        }

        #endregion
    }
}
