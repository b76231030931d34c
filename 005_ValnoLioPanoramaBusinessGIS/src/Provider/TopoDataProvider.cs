/*
 * Counts panorama points and hotspots belonging to a set of task ids, using NHibernate QueryOver
 * subqueries. Each method opens its own session and closes it in finally. Any exception is logged
 * and turned into 0, so a result of 0 can mean either no rows or a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Criterion;
using NHibernate;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Frameworks.Commons.Utility;
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Panorama.DataEntity.PanoEditor;

namespace ValnoLio.Panorama.Business.GIS.Provider
{
    /// <summary>
    /// 拓扑规则数据类
    /// </summary>
    public static class TopoDataProvider
    {
        internal static long GetPanoramaPointCountByTaskId(List<long> lstTaskId)
        {
            ISession session = NHSessionFactory.OpenSession();
            try
            {
                //获取某些任务中的全景点数量
                return session.QueryOver<PanoramaPoint>()
                    .WithSubquery.WhereProperty(s => s.PanoramaTaskId)
                    .In(QueryOver.Of<PanoramaTask>()
                                 .WhereRestrictionOn(s => s.PanoramaTaskId).IsInG<long>(lstTaskId)
                                 .Select(s => s.PanoramaTaskId)
                                 ).RowCountInt64();
            }
            catch (System.Exception ex)
            {
                // The error is swallowed here, and callers see the same 0 as an empty result.
                GisLog.Logger.Error(ex);
                return 0;
            }
            finally
            {
                if (session != null)
                    session.Close();
            }
        }

        internal static long GetPanoHotspotSpotCountByTaskId(List<long> lstTaskId)
        {
            ISession session = NHSessionFactory.OpenSession();
            try
            {
                //获取某些任务中的热点数量
                PanoramaPoint pointAlias = null;
                return session.QueryOver<PanoHotspot>()
                    .JoinAlias(s => s.PanoramaPoint, () => pointAlias)
                    .WithSubquery.WhereProperty(() => pointAlias.PanoramaTaskId)
                    .In(QueryOver.Of<PanoramaTask>()
                                 .WhereRestrictionOn(s => s.PanoramaTaskId).IsInG<long>(lstTaskId)
                                 .Select(s => s.PanoramaTaskId)
                                 ).RowCountInt64();
            }
            catch (System.Exception ex)
            {
                GisLog.Logger.Error(ex);
                return 0;
            }
            finally
            {
                if (session != null)
                    session.Close();
            }
        }

    }
}
