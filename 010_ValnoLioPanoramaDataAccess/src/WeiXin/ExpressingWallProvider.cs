/*
 * Reads and saves confession wall entries through sessions from the default NHibernate session
 * factory. Both queries filter by campus, and one also matches part of the recipient name. They
 * share the paging pattern used across these providers: with query.isPage set, a row-count copy of
 * the criteria fills recordCount with the full total, then the original is limited to one page.
 * Failures are rethrown as a new Exception with only the original message.
 */
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using ValnoLio.Panorama.DataEntity.WeiXin;
using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;

namespace ValnoLio.Panorama.DataAccess.WeiXin
{
    public class ExpressingWallProvider
    {
        /// <summary>
        /// 校园表白
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static IList<ExpressingWall> FindExpressingByCampusId(ExpressingQuery query, out int recordCount)
        {
            IList<ExpressingWall> list = new List<ExpressingWall>();
            recordCount = 0;
            try
            {
                using (ISession session = NHSessionFactory.OpenSession())
                {
                    ICriteria criteria = session.CreateCriteria<ExpressingWall>();
                    // Without paging, recordCount stays 0 and every entry for the campus is
                    // returned, in no fixed order.
                    criteria.Add(Restrictions.Eq("CampusId", query.CampusId));
                    if (query.isPage)
                    {
                        ICriteria countcriteria = CriteriaTransformer.TransformToRowCount(criteria);
                        // The count runs on a copy taken before paging, so it reports all matches
                        // rather than the size of this page.
                        recordCount = countcriteria.UniqueResult<int>();
                        criteria.SetFirstResult((query.CurrentIndex - 1) * query.PageSize);
                        criteria.SetMaxResults(query.PageSize);
                    }
                    list = criteria.List<ExpressingWall>();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// 校园表白
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static IList<ExpressingWall> FindExpressingByName(ExpressingQuery query, out int recordCount)
        {
            IList<ExpressingWall> list = new List<ExpressingWall>();
            recordCount = 0;
            try
            {
                using (ISession session = NHSessionFactory.OpenSession())
                {
                    ICriteria criteria = session.CreateCriteria<ExpressingWall>();
                    criteria.Add(Restrictions.Eq("CampusId", query.CampusId));
                    // ToManagerName is matched anywhere in the stored value, so a search text of
                    // "ab" matches stored names such as "abc" and "cab". The campus filter still
                    // applies.
                    criteria.Add(Restrictions.Like("ToManagerName", query.ToManagerName, MatchMode.Anywhere));
                    if (query.isPage)
                    {
                        ICriteria countcriteria = CriteriaTransformer.TransformToRowCount(criteria);
                        recordCount = countcriteria.UniqueResult<int>();
                        // With CurrentIndex 1 and PageSize 20, the first result is 0, so the first
                        // 20 matching entries come back.
                        criteria.SetFirstResult((query.CurrentIndex - 1) * query.PageSize);
                        criteria.SetMaxResults(query.PageSize);
                    }
                    list = criteria.List<ExpressingWall>();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// 保存ExpressingWall
        /// </summary>
        /// <param name="temp"></param>
        public static void SaveExpressing(ExpressingWall temp)
        {
            using (ISession session = NHSessionFactory.OpenSession())
            {
                ITransaction tx = session.BeginTransaction();
                try
                {
                    // Save inserts the entry inside its own transaction. A failure rolls back and
                    // rethrows before the session is closed.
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
    }
}
