/*
 * Reads MapPosition rows from the database behind the session factory named sqliteFactory and
 * returns every position whose ParentId equals the given id. The session is disposed by using.
 * Failures are logged to TELog and rethrown with the same message and the cause attached.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using NHibernate;
using System.Linq;
using ValnoLio.Panorama.Business.Base.Log;

namespace ValnoLio.Panorama.DataAccess.TEDataAccess
{
    public class MapPositionProvider : GenericProvider<MapPosition>
    {

        /// <summary>
        /// 根据分类ID查询默认地图设置信息
        /// </summary>
        /// <param name="id">分类ID</param>
        /// <returns>地图设置信息列表</returns>
        public static IList<MapPosition> GetMapPositionsByParentId(long id, bool IsSessionClose = false)
        {

            try
            {
                IList<MapPosition> lstMapPosition = new List<MapPosition>();

                using (ISession session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession("sqliteFactory"))
                {
                    // An id with no matching rows gives an empty list rather than null.
                    IQuery query = session.CreateQuery(string.Format("from MapPosition where ParentId ={0}", id));
                    lstMapPosition = query.List<MapPosition>();
                    return lstMapPosition;
                }
            }
            catch (Exception ex)
            {
                TELog.Logger.Error(string.Format("查询{0}的GetMapPositionsByParentId()方法时出现异常信息", typeof(MapPosition).Name), ex);
                throw new Exception(ex.Message, ex);
            }
        }
    }
}
