/*
 * Reads the replies to one forum post and saves new replies, through sessions from the default
 * NHibernate session factory. The read follows the same paging pattern as the post queries. When
 * query.isPage is set, a row-count copy of the criteria fills recordCount with the total before
 * the original is cut to one page.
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
    public class BBSReplyProvider
    {
        /// <summary>
        /// 根据帖子id查询回复
        /// </summary>
        /// <param name="query"></param>
        /// <param name="recordCount"></param>
        /// <returns></returns>
        public static IList<BBSReply> FindBBSReplyByBBSInfoId(BBSReplyQuery query, out int recordCount)
        {
            IList<BBSReply> list = new List<BBSReply>();
            recordCount = 0;
            try
            {
                using (ISession session = NHSessionFactory.OpenSession())
                {
                    ICriteria criteria = session.CreateCriteria<BBSReply>();
                    // Replies are matched only by the post's InfoId. Without paging, all of them
                    // come back and recordCount stays 0.
                    criteria.Add(Restrictions.Eq("InfoId", query.InfoId));
                    if (query.isPage)
                    {
                        ICriteria countcriteria = CriteriaTransformer.TransformToRowCount(criteria);
                        recordCount = countcriteria.UniqueResult<int>();
                        // With CurrentIndex 2 and PageSize 15, the first 15 replies are skipped
                        // and replies 16 to 30 are returned.
                        criteria.SetFirstResult((query.CurrentIndex - 1) * query.PageSize);
                        criteria.SetMaxResults(query.PageSize);
                    }
                    list = criteria.List<BBSReply>();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// 保存BBSReply
        /// </summary>
        /// <param name="temp"></param>
        public static void SaveBBSReply(BBSReply temp)
        {
            using (ISession session = NHSessionFactory.OpenSession())
            {
                ITransaction tx = session.BeginTransaction();
                try
                {
                    // Save inserts the reply inside its own transaction, which is rolled back if
                    // Save or the commit throws.
                    session.Save(temp);
                    tx.Commit();
                }
                catch (Exception)
                {
                    tx.Rollback();
                    throw;
                }
                finally
                {
                    session.Close();
                }
            }
        }
    }
}
