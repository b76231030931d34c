/*
 * Queries and writes forum posts through sessions from the default NHibernate session factory. The
 * list queries filter by campus or title and share one paging pattern. When query.isPage is set, a
 * row-count copy of the criteria runs first to fill recordCount with the total, then the original
 * criteria is limited to one page. Without paging, recordCount stays 0 and every matching row is
 * returned. Each write runs in its own transaction, and failures are rethrown as a new Exception
 * with only the original message.
 */
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using ValnoLio.Panorama.DataEntity.WeiXin;
using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;
using System.Linq;

namespace ValnoLio.Panorama.DataAccess.WeiXin
{
    public class BBSInfoProvider
    {
        /// <summary>
        /// 根据帖子标题查询帖子信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static IList<BBSInfo> FindBBSInfoByTitle(BBSInfoQuery query, out int recordCount)
        {
            IList<BBSInfo> list = new List<BBSInfo>();
            // recordCount is assigned before the try because an out parameter must be set on every
            // path. Without paging, recordCount stays 0.
            recordCount = 0;
            try
            {
                using (ISession session = NHSessionFactory.OpenSession())
                {
                    ICriteria criteria = session.CreateCriteria<BBSInfo>();
                    // MatchMode.Anywhere wraps the title in % on both sides, so "exam" matches
                    // "Final exam notes". Matching posts from every campus are returned.
                    criteria.Add(Restrictions.Like("Title", query.Title, MatchMode.Anywhere));
                    if (query.isPage)
                    {
                        ICriteria countcriteria = CriteriaTransformer.TransformToRowCount(criteria);
                        recordCount = countcriteria.UniqueResult<int>();
                        criteria.SetFirstResult((query.CurrentIndex - 1) * query.PageSize);
                        criteria.SetMaxResults(query.PageSize);
                    }
                    list = criteria.List<BBSInfo>();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// 根据校园Id查询帖子信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static IList<BBSInfo> FindBBSInfoByCampusId(BBSInfoQuery query, out int recordCount)
        {
            IList<BBSInfo> list = new List<BBSInfo>();
            recordCount = 0;
            try
            {
                using (ISession session = NHSessionFactory.OpenSession())
                {
                    ICriteria criteria = session.CreateCriteria<BBSInfo>();
                    criteria.Add(Restrictions.Eq("CampusId", query.CampusId));
                    if (query.isPage)
                    {
                        // The count criteria is built before paging is applied to the original, so
                        // recordCount is the total of matching posts over all pages, not the size
                        // of this page.
                        ICriteria countcriteria = CriteriaTransformer.TransformToRowCount(criteria);
                        recordCount = countcriteria.UniqueResult<int>();
                        // CurrentIndex counts pages from 1: with CurrentIndex 3 and PageSize 10,
                        // 20 rows are skipped and rows 21 to 30 come back. A CurrentIndex of 0 or
                        // less gives a negative first result.
                        criteria.SetFirstResult((query.CurrentIndex - 1) * query.PageSize);
                        criteria.SetMaxResults(query.PageSize);
                    }
                    list = criteria.List<BBSInfo>();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// 查询内容类型
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static IList<BBSInfo> FindBBSInfoByType(BBSInfoQuery query, out int recordCount)
        {
            IList<BBSInfo> list = new List<BBSInfo>();
            recordCount = 0;
            try
            {
                using (ISession session = NHSessionFactory.OpenSession())
                {
                    ICriteria criteria = session.CreateCriteria<BBSInfo>();
                    criteria.Add(Restrictions.Eq("CampusId", query.CampusId));
                    // query.Type is a set of type values, and a post matches if its Type equals
                    // any of them. The campus filter still applies.
                    criteria.Add(Restrictions.In("Type", query.Type));
                    if (query.isPage)
                    {
                        ICriteria countcriteria = CriteriaTransformer.TransformToRowCount(criteria);
                        recordCount = countcriteria.UniqueResult<int>();
                        criteria.SetFirstResult((query.CurrentIndex - 1) * query.PageSize);
                        criteria.SetMaxResults(query.PageSize);
                    }
                    list = criteria.List<BBSInfo>();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// 根据Manager_id查询
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static IList<BBSInfo> FindBBSInfoByManagerId(BBSInfoQuery query, out int recordCount)
        {
            IList<BBSInfo> list = new List<BBSInfo>();
            recordCount = 0;
            try
            {
                using (ISession session = NHSessionFactory.OpenSession())
                {
                    ICriteria criteria = session.CreateCriteria<BBSInfo>();
                    criteria.Add(Restrictions.Eq("CampusId", query.CampusId));
                    // Both CampusId and ManagerId must match, so a manager's posts in another
                    // campus are left out.
                    criteria.Add(Restrictions.Eq("ManagerId", query.ManagerId));
                    if (query.isPage)
                    {
                        ICriteria countcriteria = CriteriaTransformer.TransformToRowCount(criteria);
                        recordCount = countcriteria.UniqueResult<int>();
                        criteria.SetFirstResult((query.CurrentIndex - 1) * query.PageSize);
                        criteria.SetMaxResults(query.PageSize);
                    }
                    list = criteria.List<BBSInfo>();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return list;
        }


        /// <summary>
        /// 查询帖子信息
        /// </summary>
        /// <param name="query">查询条件</param>
        /// <param name="IsSessionClose">标识符</param>
        /// <returns></returns>
        public static BBSInfo FindBBSInfoByInfoId(BBSInfoQuery query, bool IsSessionClose = false)
        {
            BBSInfo bbsInfo = null;
            try
            {
                using (ISession session = NHSessionFactory.OpenSession())
                {
                    ICriteria criteria = session.CreateCriteria<BBSInfo>();
                    criteria.Add(Restrictions.Eq("InfoId", query.InfoId));
                    // InfoId is matched exactly, and the first row is returned, or null when none
                    // exists.
                    bbsInfo = criteria.List<BBSInfo>().FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return bbsInfo;
        }

        /// <summary>
        /// 保存BBSInfo信息
        /// </summary>
        /// <param name="temp">BBSInfo实体</param>
        public static void SaveBBSInfo(BBSInfo temp)
        {
            using (ISession session = NHSessionFactory.OpenSession())
            {
                ITransaction tx = session.BeginTransaction();
                try
                {
                    // Save schedules an insert within its own transaction. A failure rolls back
                    // and rethrows.
                    session.Save(temp);
                    tx.Commit();
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message);
                }
                finally
                {
                    session.Close();
                }
            }
        }

        /// <summary>
        /// 删除BBSIinfo信息
        /// </summary>
        /// <param name="temp">BBSInfo实体</param>
        public static void BBSInfoDelete(BBSInfo temp)
        {
            ISession session = NHSessionFactory.OpenSession();
            ITransaction tx = session.BeginTransaction();
            try
            {
                // Delete removes the row matching the entity's identifier, so temp need not come
                // from this session. The rollback on failure leaves the post in place.
                session.Delete(temp);
                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();
                throw new Exception(ex.Message);
            }
            finally
            {
                session.Close();
            }
        }
    }
}
