/*
 * Reads position-menu rows by HQL from the database behind the "sqliteFactory" session factory. It
 * returns either the children of one parent or every row with a nonzero ParentId. Each method
 * opens and disposes its own session, so the returned entities are detached. Any failure is logged
 * through TELog and rethrown, wrapped, with the same message.
 */
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;
using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;
using ValnoLio.Panorama.Business.Base.Log;
using System.Linq;

namespace ValnoLio.Panorama.DataAccess.TEDataAccess
{
    public class PanoPositionProvider:GenericProvider<PanoPosition>
    {
        /// <summary>
        /// 根据父节点Id查询全景点定位菜单
        /// </summary>
        /// <returns>查询全景点定位菜单集合</returns>
        public static IList<PanoPosition> FindPanoPositionByParentId(long Id)
        {
            try
            {
                IList<PanoPosition> list = new List<PanoPosition>();
                using (ISession session = NHSessionFactory.OpenSession("sqliteFactory"))
                {
                    // Id is a long, so it enters the HQL as plain digits: Id 5 gives "from
                    // PanoPosition where ParentId =5". An Id with no children yields an empty
                    // list.
                    IQuery query = session.CreateQuery(string.Format("from PanoPosition where ParentId ={0}", Id));
                    list = query.List<PanoPosition>();

                    return list;
                }
            }
            catch (Exception ex)
            {
                TELog.Logger.Error(string.Format("根据父节点Id查询全景点定位菜单时出现异常信息,{0}的FindPanoPositionByParentId()方法时出现异常信息", typeof(PanoPosition).Name), ex);
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 查询所有非根节点的全景点定位菜单
        /// </summary>
        /// <returns>查询全景点定位菜单集合</returns>
        public static IList<PanoPosition> FindAllPanoPosition()
        {
            try
            {
                IList<PanoPosition> list = new List<PanoPosition>();
                using (ISession session = NHSessionFactory.OpenSession("sqliteFactory"))
                {
                    // Rows with ParentId 0 are the roots, so this returns every menu entry below
                    // them as one flat list, with no ordering.
                    IQuery query = session.CreateQuery("from PanoPosition where ParentId !=0");
                    list = query.List<PanoPosition>();

                    return list;
                }
            }
            catch (Exception ex)
            {
                TELog.Logger.Error(string.Format("查询全景点定位菜单时出现异常信息,{0}的FindAllPanoPosition()方法时出现异常信息", typeof(PanoPosition).Name), ex);
                throw new Exception(ex.Message, ex);
            }
        }
    }
}
