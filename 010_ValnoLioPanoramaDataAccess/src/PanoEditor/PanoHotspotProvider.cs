/*
 * Reads and deletes the hotspot records that link one panorama point to another, using two access
 * paths. Most lookups go through an NHibernate DAO, with numeric ids formatted into the HQL text,
 * and close that DAO only when the caller asks. Others borrow the ADO.NET connection of a newly
 * opened NHibernate session, run SQL directly against the PANOHOTSPOT table and map selected
 * columns into a fresh entity. Deleting by task takes two forms: one uses the task id column on
 * the hotspot itself, the other the task of either linked panorama point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoLio.Frameworks.Data;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using NHibernate;
using NHibernate.Criterion;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using System.Data;
using ValnoLio.Panorama.Business.Base.Log;

namespace ValnoLio.Panorama.DataAccess.PanoEditor
{
    /// <summary>
    /// 清屏数据层
    /// </summary>
    public class PanoHotspotProvider : GenericProvider<PanoHotspot>
    {
        /// <summary>
        /// 按链接点ID查询清屏实体
        /// </summary>
        /// <param name="PanoramaPointId"></param>
        /// <param name="LinkedPanoramaPointId"></param>
        /// <returns></returns>
        public static PanoHotspot FindByLinkedId(long PanoramaPointId, long LinkedPanoramaPointId)
        {
            // Keeps the DAO open, like the generic FindById.
            return FindByLinkedId(PanoramaPointId, LinkedPanoramaPointId, false);
        }

        /// <summary>
        /// 按链接点ID查询清屏实体
        /// </summary>
        /// <param name="PanoramaPointId"></param>
        /// <param name="LinkedPanoramaPointId"></param>
        /// <returns></returns>
        public static PanoHotspot FindByLinkedId(long PanoramaPointId, long LinkedPanoramaPointId, bool IsSessionClose)
        {
            PanoHotspot v = null;
            IDao<PanoHotspot> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoHotspot>();
                // Both ids must match, so this finds the hotspot from one point to one specific
                // other point; SingleOrDefault gives null when none exists and throws, which is
                // then logged and rewrapped, when several do.
                v = dao.FindByQuery(string.Format("from PanoHotspot where PanoramaPointId ={0} and LinkedPanoramaPointId ={1}", PanoramaPointId, LinkedPanoramaPointId)).SingleOrDefault();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByLinkedId()", (typeof(PanoHotspot)).Name), ex);
                throw new Exception(string.Format("查询{0} FindByLinkedId()", (typeof(PanoHotspot)).Name), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }
            return v;
        }



        /// <summary>
        /// 按链接点ID查询清屏实体
        /// </summary>
        /// <param name="PanoramaPointId"></param>
        /// <param name="linkedPanoramaPointId"></param>
        /// <returns></returns>
        public static PanoHotspot FindBySqlLinkedId(long PanoramaPointId,long linkedPanoramaPointId)
        {

            // A new session is opened only to borrow its ADO.NET connection; the command and
            // reader are then used directly rather than through a DAO.
            ISession session = NHSessionFactory.OpenSession();
            IDbConnection connection = session.Connection;    //获取连接接口链接（SessionFactory与session是生成与关闭，获取接口是由Session管理的）
            try
            {
                // The entity is created before the query, so when no row matches, the method
                // returns an unset PanoHotspot with default ids rather than null.
                PanoHotspot panohotspot = new PanoHotspot();

                String strSqlf = string.Format("SELECT * FROM PANOHOTSPOT T WHERE T.PanoramaPointId ={0} and T.LinkedPanoramaPointId ={1}", PanoramaPointId, linkedPanoramaPointId);//你的Sql查询语句
                // Opens the connection only if the session has not already done so.
                if (connection.State != ConnectionState.Open) //如果链接没有打开就把状态设为打开
                {
                    connection.Open();
                }



                IDbCommand dbCommandf = connection.CreateCommand(); //创建sql命令工具
                dbCommandf.CommandText = strSqlf;//执行sql命令语句
                dbCommandf.CommandType = CommandType.Text; //执行查询命令，



                IDataReader dataReaderf = dbCommandf.ExecuteReader(); //开始执行命令语句并返回查询结果

                // PanoHotspotId, PanoramaPointId and LinkedPanoramaPointId are copied, and each matching row
                // overwrites the previous one, so the last row read wins; a DBNull column turns
                // into an empty string, which long.Parse rejects.
                while (dataReaderf.Read())
                {
                    panohotspot.PanoHotspotId = long.Parse(dataReaderf["PanoHotspotId"].ToString());
                    panohotspot.PanoramaPointId = long.Parse(dataReaderf["PanoramaPointId"].ToString());
                    panohotspot.LinkedPanoramaPointId = long.Parse(dataReaderf["LinkedPanoramaPointId"].ToString());
                }

                return panohotspot;
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByLinkedId()", (typeof(PanoHotspot)).Name), ex);
                throw new Exception(string.Format("查询{0} FindByLinkedId()", (typeof(PanoHotspot)).Name), ex);
            }
            finally
            {
                session.Dispose();
            }
        }


        /// <summary>
        /// 按任务ID删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static void DeleteHotspotByTaskId(long id)
        {
            ISession session = NHSessionFactory.OpenSession();
            IDbConnection connection = session.Connection;    //获取连接接口链接（SessionFactory与session是生成与关闭，获取接口是由Session管理的）
            try
            {
                // Filters on PANORAMATASKID stored on the hotspot row itself, whereas
                // DeleteByPanoramaTaskId reaches the task through the linked panorama points.
                String strSqlf = string.Format("DELETE FROM PANOHOTSPOT T WHERE T.PANORAMATASKID ={0}", id);//你的Sql查询语句
                if (connection.State != ConnectionState.Open) //如果链接没有打开就把状态设为打开
                {
                    connection.Open();
                }
                IDbCommand dbCommandf = connection.CreateCommand(); //创建sql命令工具
                dbCommandf.CommandText = strSqlf;//执行sql命令语句
                dbCommandf.CommandType = CommandType.Text; //执行查询命令，

                dbCommandf.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("删除{0} DeleteHotspotByTaskId()", (typeof(PanoHotspot)).Name), ex);
                throw new Exception(string.Format("删除{0} DeleteHotspotByTaskId()", (typeof(PanoHotspot)).Name), ex);
            }
            finally
            {
                session.Dispose();
            }
        }

        /// <summary>
        /// 按ID查询链接点
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static PanoHotspot FindByPanoHotspotId(long id)
        {
            ISession session = NHSessionFactory.OpenSession();
            IDbConnection connection = session.Connection;    //获取连接接口链接（SessionFactory与session是生成与关闭，获取接口是由Session管理的）
            try
            {
                // As in FindBySqlLinkedId, an unset entity comes back when no row has this id;
                // here LinkedPanoramaPointId is copied as well.
                PanoHotspot panohotspot = new PanoHotspot();

                String strSqlf = string.Format("SELECT * FROM PANOHOTSPOT T WHERE T.PanoHotspotId ={0}", id);//你的Sql查询语句
                if (connection.State != ConnectionState.Open) //如果链接没有打开就把状态设为打开
                {
                    connection.Open();
                }



                IDbCommand dbCommandf = connection.CreateCommand(); //创建sql命令工具
                dbCommandf.CommandText = strSqlf;//执行sql命令语句
                dbCommandf.CommandType = CommandType.Text; //执行查询命令，



                IDataReader dataReaderf = dbCommandf.ExecuteReader(); //开始执行命令语句并返回查询结果

                while (dataReaderf.Read())
                {
                    panohotspot.PanoHotspotId = long.Parse(dataReaderf["PanoHotspotId"].ToString());
                    panohotspot.PanoramaPointId = long.Parse(dataReaderf["PanoramaPointId"].ToString());
                    panohotspot.LinkedPanoramaPointId = long.Parse(dataReaderf["LinkedPanoramaPointId"].ToString());
                }

                return panohotspot;
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByPanoHotspotId()", (typeof(PanoHotspot)).Name), ex);
                throw new Exception(string.Format("查询{0} FindByPanoHotspotId()", (typeof(PanoHotspot)).Name), ex);
            }
            finally
            {
                session.Dispose();
            }
        }
        /// <summary>
        /// 获取所有链接点信息集合
        /// </summary>
        /// <param name="IsSessionClose"></param>
        /// <returns></returns>
        public static List<PanoHotspot> FindAllPanoHot(bool IsSessionClose = false)
        {
            // The always-true 'where 1 = 1' returns every hotspot. On failure the error is only
            // logged and v stays null, so callers receive null instead of an exception, unlike the
            // other lookups here.
            List<PanoHotspot> v = null;
            IDao<PanoHotspot> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoHotspot>();
                v = dao.FindByQuery(string.Format("from PanoHotspot where 1 = 1")).ToList();
            }
            catch (Exception ex)
            {

                PanoEditorLog.Logger.Error(string.Format("查询{0} FindAllPanoHot()", (typeof(PanoHotspot)).Name), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }
            return v;
        }
        /// <summary>
        /// 按全景ID查询该全景链接集合信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="IsSessionClose"></param>
        /// <returns></returns>
        public static List<PanoHotspot> FindByPanoramaPointId(long id, bool IsSessionClose = false)
        {
            List<PanoHotspot> v = null;
            IDao<PanoHotspot> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoHotspot>();
                // Matches only rows whose PanoramaPointId equals the id; rows that carry it only
                // in LinkedPanoramaPointId are not included. ToList yields an empty list, not
                // null, when none match.
                v = dao.FindByQuery(string.Format("from PanoHotspot where PanoramaPointId ={0}", id)).ToList();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByPanoramaPointId()", (typeof(PanoHotspot)).Name), ex);
                throw new Exception(string.Format("查询{0} FindByPanoramaPointId()", (typeof(PanoHotspot)).Name), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }
            return v;
        }
        /// <summary>
        /// 按任务ID查询该任务链接集合信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="IsSessionClose"></param>
        /// <returns></returns>
        public static List<PanoHotspot> FindByPanoramataskId(long id, bool IsSessionClose = false)
        {
            List<PanoHotspot> v = null;
            IDao<PanoHotspot> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoHotspot>();
                // Filters on the hotspot's own PanoramataskId property, not on the task of its
                // points; an empty list comes back when nothing matches.
                v = dao.FindByQuery(string.Format("from PanoHotspot where PanoramataskId ={0}", id)).ToList();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByPanoramataskId()", (typeof(PanoHotspot)).Name), ex);
                throw new Exception(string.Format("查询{0} FindByPanoramataskId()", (typeof(PanoHotspot)).Name), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }
            return v;
        }


        /// <summary>
        /// 按全景全景任务Id进行删除关联历史记录
        /// </summary>
        /// <param name="panoramaTaskId"></param>
        public static void DeleteByPanoramaTaskId(long panoramaTaskId)
        {
            // Runs native SQL with one named :taskId parameter that SetParameter binds for both
            // subqueries. A hotspot is deleted when either end is a point of the task, so links
            // from other tasks into it go too. Example: if points 5 and 6 belong to task 3,
            // hotspots 5→9 and 9→6 are both deleted, while 8→9 stays.
            using (ISession session = NHSessionFactory.OpenSession())
            {
                const string strSql = @"delete panohotspot t
 where t.panoramapointid       in (select p.panoramapointid from panoramapoint p where p.panoramataskid = :taskId)
    or t.linkedpanoramapointid in (select p.panoramapointid from panoramapoint p where p.panoramataskid = :taskId)";
                var query = session.CreateSQLQuery(strSql);
                query.SetParameter("taskId", panoramaTaskId);
                query.ExecuteUpdate();
            }
        }
    }
}
