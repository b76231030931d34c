/*
 * Lists one campus's activities, sorted by OrderNum from high to low, through a session from the
 * default NHibernate session factory. When query.isPage is set, a row-count copy of the criteria
 * fills recordCount with the total number of matches before the list is cut to one page. Otherwise
 * recordCount stays 0 and all activities are returned. Failures are rethrown wrapping the original
 * exception.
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
    public class CampusActivityProvider:GenericProvider<CampusActivity>
    {
        /// <summary>
        /// 校园活动
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static IList<CampusActivity> GetActivityByCmapusId(CampusQuery query, out int recordCount)
        {
            IList<CampusActivity> list = new List<CampusActivity>();
            recordCount = 0;
            try
            {
                using (ISession session = NHSessionFactory.OpenSession())
                {
                    ICriteria criteria = session.CreateCriteria<CampusActivity>();
                    criteria.Add(Restrictions.Eq("CampusId", query.CampusId));
                    // Order's second argument, false, makes the sort descending, so an activity
                    // with OrderNum 9 is listed before one with OrderNum 2.
                    criteria.AddOrder(new Order("OrderNum", false));
                    if (query.isPage)
                    {
                        ICriteria countcriteria = CriteriaTransformer.TransformToRowCount(criteria);
                        recordCount = countcriteria.UniqueResult<int>();
                        criteria.SetFirstResult((query.CurrentIndex - 1) * query.PageSize);
                        criteria.SetMaxResults(query.PageSize);
                    }
                    list = criteria.List<CampusActivity>();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return list;
        }
    }
}
