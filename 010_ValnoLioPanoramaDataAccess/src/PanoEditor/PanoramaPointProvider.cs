/*
 * Reads and updates panorama points through two routes: NHibernate DAOs and criteria queries from
 * DaoFactory, and raw SQL run on the ADO.NET connection of a newly opened session. Lookups filter
 * by info id, name, coordinate box, task id or alias. The paged variants count the matching rows
 * first, then fetch one page ordered by name, or locate the page holding a given point. Updates
 * write the deletion flag, region, yaw or coordinates straight to the PANORAMAPOINT table. Every
 * method logs a failure and rethrows it wrapped in a plain Exception, and map points come from a
 * DAO bound to sqliteFactory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValnoLio.Frameworks.Data;
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Panorama.DataEntity;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using NHibernate;
using NHibernate.Criterion;
using ValnoLio.Panorama.DataEntity.Sqlite;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;

namespace ValnoLio.Panorama.DataAccess.PanoEditor
{
    /// <summary>
    /// Holds static lookups and updates plus one instance method, GetAllNodes, which builds points
    /// without touching the database.
    /// </summary>
    public class PanoramaPointProvider : GenericProvider<PanoramaPoint>
    {
        #region 根据id查询
        /// <summary>
        /// 根据id查询
        /// </summary>
        public static PanoramaPoint FindByPanoramaInfoId(long id)
        {
            // Leaves the DAO session open; call the overload with true to close it after the
            // query.
            return FindByPanoramaInfoId(id, false);
        }
        #endregion
        #region 根据id查询
        /// <summary>
        /// 根据id查询
        /// </summary>
        public static PanoramaPoint FindByPanoramaInfoId(long id, bool IsSessionClose)
        {
            PanoramaPoint info = default(PanoramaPoint);
            IDao<PanoramaPoint> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoramaPoint>();

                // The id goes into the HQL as a plain number. SingleOrDefault gives null when no
                // point has this info id and throws when more than one does; that throw is caught
                // below and rewrapped.
                info = dao.FindByQuery(string.Format("from PanoramaPoint where IPanoramaInfoId ={0}", id)).SingleOrDefault();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByPanoramaInfoId()", typeof(PanoramaPoint).Name), ex);
                // Wrapping hides the original exception type, so callers must read InnerException
                // to tell a duplicate match from a database error; every method here follows this
                // pattern.
                throw new Exception(string.Format("查询{0} FindByPanoramaInfoId()", typeof(PanoramaPoint).Name), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }
            return info;
        }
        #endregion
        #region 根据名称查询
        public static PanoramaPoint FindPanoramaByPanoName(string panoName, bool IsSessionClose)
        {
            PanoramaPoint point = null;
            IDao<PanoramaPoint> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoramaPoint>();
                // Null becomes an empty name, and each single quote is doubled so that a name such
                // as a'b stays inside the quoted HQL literal instead of ending it.
                string safeName = (panoName ?? string.Empty).Replace("'", "''");
                // This is an exact whole-name match, and more than one point with the same name
                // makes SingleOrDefault throw.
                point = dao.FindByQuery(string.Format("from PanoramaPoint where NAME ='{0}'", safeName)).SingleOrDefault();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindPanoramaByPanoName()", typeof(PanoramaPoint).Name), ex);
                throw new Exception(string.Format("查询{0} FindPanoramaByPanoName()", typeof(PanoramaPoint).Name), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }
            return point;
        }
        #endregion
        #region 根据矩形范围查询点数据
        /// <summary>
        /// 根据矩形范围查询点数据
        /// </summary>
        public static List<PanoramaPoint> FindByRang(double minLongitude, double maxLongitude, double minLatitude, double maxLatitude, bool IsSessionClose = false)
        {
            List<PanoramaPoint> points = new List<PanoramaPoint>();
            IDao<PanoramaPoint> dao = null;
            try
            {

                dao = DaoFactory.NHibernateDaoCreate<PanoramaPoint>();
                // Between is inclusive at both ends, so a point exactly on an edge is returned,
                // for example one whose longitude equals maxLongitude. Bounds must be passed min
                // first; swapped bounds match nothing.
                string hql = string.Format("from PanoramaPoint where  Longitude  between {0} and {1}  and Latitude between {2} and {3}", minLongitude, maxLongitude, minLatitude, maxLatitude);
                // Deleted points are still fetched from the database but are dropped in memory, so
                // they are never returned.
                points = dao.FindByQuery(hql).Where(p => !p.IsDelete).ToList();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByRang()", typeof(PanoramaPoint).Name), ex);
                throw new Exception(string.Format("查询{0} FindByRang()", typeof(PanoramaPoint).Name), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }
            return points;
        }
        #endregion
        #region 模拟点
        /// <summary>
        /// 模拟点
        /// </summary>
        public List<PanoramaPoint> GetAllNodes()
        {
            // Builds 100 points in memory. Each pass adds the same random offset a in [0,1) to
            // both bases, so longitude falls in [123.4, 124.4), latitude in [43.4, 44.4), and
            // every point lies on one diagonal; a = 0.25 gives (123.65, 43.65).
            List<PanoramaPoint> points = new List<PanoramaPoint>();
            Random r = new Random(DateTime.Now.Millisecond);
            for (int i = 0; i < 100; i++)
            {
                double a = r.NextDouble();
                // Rounds to eight decimals, so 123.4 + 0.123456789 becomes 123.52345679.
                double Longitude = Math.Round(123.4000 + a, 8);
                double Latitude = Math.Round(43.4000 + a, 8);
                points.Add(new PanoramaPoint()
                {
                    Longitude = Longitude,
                    Latitude = Latitude
                });
            }
            return points;
        }
        #endregion
        #region 根据任务ID查询
        /// <summary>
        /// 根据任务ID查询
        /// </summary>
        public static List<PanoramaPoint> FindByTaskId(long TaskId, bool IsSessionClose = false)
        {
            List<PanoramaPoint> points = new List<PanoramaPoint>();
            IDao<PanoramaPoint> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoramaPoint>();
                // Unlike the paged overloads, this one also returns deleted and removed points.
                string hql = string.Format("from PanoramaPoint where PanoramaTaskId ={0} order by name asc", TaskId);
                // The database already sorts by name. The in-memory OrderBy sorts again with the
                // default string comparer, and its order is the one returned.
                points = dao.FindByQuery(hql).OrderBy(n => n.Name).ToList();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByTaskId()", typeof(PanoramaPoint).Name), ex);
                throw new Exception(string.Format("查询{0} FindByTaskId()", typeof(PanoramaPoint).Name), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }
            return points;
        }
        #endregion
        /// <summary>
        /// 根据Id进行分页查询
        /// </summary>
        /// <param name="pageNumber">当前页</param>
        /// <param name="pageSize">页数量</param>
        /// <param name="recordCount">记录总数</param>
        /// <returns></returns>
        public static IList<PanoramaPoint> FindByTaskId(long taskId, int PageNumber, int PageSize, string isDelete, string isRemove, out int recordCount)
        {
            IList<PanoramaPoint> points = new List<PanoramaPoint>();
            try
            {
                // The criteria run on a new session opened from the DAO's session factory, not on
                // the DAO's own session.
                ISession session = DaoFactory.NHibernateDaoCreate<PanoramaPoint>().SessionFactory.OpenSession();
                ICriteria criteria = session.CreateCriteria<PanoramaPoint>();
                criteria.Add(Restrictions.Eq("PanoramaTaskId", taskId));
                bool isRemoveBool = false;
                if (!string.IsNullOrEmpty(isRemove))
                {
                    // Only the exact, case-sensitive text "true" means true. Any other non-empty
                    // value filters on IsRemove = false, and null or empty leaves IsRemove
                    // unfiltered.
                    isRemoveBool = isRemove == "true" ? true : false;
                    criteria.Add(Restrictions.Eq("IsRemove", isRemoveBool));
                }
                if (!string.IsNullOrEmpty(isDelete))
                {
                    // The deletion filter is skipped when isRemove is "true". For example,
                    // isRemove "true" with isDelete "false" filters on IsRemove alone.
                    if (!isRemoveBool)
                    {
                        bool isDeleteBool = isDelete == "true" ? true : false;
                        criteria.Add(Restrictions.Eq("IsDelete", isDeleteBool));
                    }
                }

                // TransformToRowCount works on a copy carrying a row-count projection. The count
                // therefore covers all pages, and the original criteria can still be ordered and
                // paged below.
                ICriteria rowCount = CriteriaTransformer.TransformToRowCount(criteria);
                recordCount = rowCount.UniqueResult<int>();
                //推荐使用该方式排序
                criteria.AddOrder(new Order("Name", true));
                // PageNumber is 1-based, so page 3 with PageSize 20 starts at offset 40.
                criteria.SetFirstResult((PageNumber - 1) * PageSize);
                // No maximum is set on the criteria, so every row from the offset onward is loaded
                // and Take trims the list in memory. With offset 40 and size 20, rows 41 to 60 are
                // kept.
                points = criteria.List<PanoramaPoint>().Take(PageSize).ToList();
                return points;
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByTaskId()", typeof(PanoramaPoint).Name), ex);
                throw new Exception(string.Format("查询{0} FindByTaskId()", typeof(PanoramaPoint).Name), ex);
            }
        }
        /// <summary>
        /// 根据Id进行分页查询
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <param name="aliasName">别名</param>
        /// <param name="PageNumber">当前页</param>
        /// <param name="PageSize">页大小</param>
        /// <param name="recordCount">记录数</param>
        /// <returns></returns>
        public static IList<PanoramaPoint> FindByTaskIdAndAlias(string[] taskId, string aliasName, int PageNumber, int PageSize, out int recordCount)
        {
            IList<PanoramaPoint> points = new List<PanoramaPoint>();
            try
            {
                ISession session = DaoFactory.NHibernateDaoCreate<PanoramaPoint>().SessionFactory.OpenSession();
                ICriteria criteria = session.CreateCriteria<PanoramaPoint>();
                Disjunction dis = Restrictions.Disjunction();
                // Each id string goes through long.Parse, so a non-numeric entry throws a
                // FormatException that is rewrapped below. The ids are ORed together, so a point
                // in any listed task matches.
                foreach (string item in taskId)
                {
                    dis.Add(Restrictions.Eq("PanoramaTaskId", long.Parse(item)));
                }
                criteria.Add(dis);
                // Unlike the other paged overload, removed and deleted points are always excluded
                // here.
                criteria.Add(Restrictions.Eq("IsRemove", false));
                criteria.Add(Restrictions.Eq("IsDelete", false));
                // A null or empty alias adds no alias filter; otherwise the alias must match
                // exactly.
                if (!string.IsNullOrEmpty(aliasName))
                {
                    criteria.Add(Restrictions.Eq("Alias", aliasName));
                }
                ICriteria rowCount = CriteriaTransformer.TransformToRowCount(criteria);
                recordCount = rowCount.UniqueResult<int>();
                //推荐使用该方式排序
                criteria.AddOrder(new Order("Name", true));
                // Uses the same 1-based paging as above: offset (PageNumber - 1) * PageSize, then
                // trimmed to PageSize in memory.
                criteria.SetFirstResult((PageNumber - 1) * PageSize);
                points = criteria.List<PanoramaPoint>().Take(PageSize).ToList();
                return points;
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByTaskId()", typeof(PanoramaPoint).Name), ex);
                throw new Exception(string.Format("查询{0} FindByTaskId()", typeof(PanoramaPoint).Name), ex);
            }
        }
        /// <summary>
        /// 查询获取指定行所在的页码
        /// </summary>
        /// <param name="taskId">任务</param>
        /// <param name="panoramaId">待检索全景</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageNumber">【out】返回页数</param>
        /// <param name="recordCount">【out】返回总记录</param>
        /// <returns></returns>
        public static IList<PanoramaPoint> FindByTaskId(long taskId, long panoramaId, int pageSize, out int pageNumber, out int recordCount)
        {
            IList<PanoramaPoint> points = new List<PanoramaPoint>();
            try
            {
                ISession session = DaoFactory.NHibernateDaoCreate<PanoramaPoint>().SessionFactory.OpenSession();
                ICriteria criteria = session.CreateCriteria<PanoramaPoint>();
                criteria.Add(Restrictions.Eq("PanoramaTaskId", taskId));
                // Only points that are neither removed nor deleted count toward positions and
                // pages.
                criteria.Add(Restrictions.Eq("IsRemove", false));
                criteria.Add(Restrictions.Eq("IsDelete", false));
                ICriteria rowCount = CriteriaTransformer.TransformToRowCount(criteria);
                recordCount = rowCount.UniqueResult<int>();
                criteria.AddOrder(new Order("Name", true));
                // Loads every matching point of the task in name order, so the wanted point's
                // position can be found in memory.
                points = criteria.List<PanoramaPoint>();
                // The probe carries only the id, so whether it is found depends on how
                // PanoramaPoint defines equality. The 0-based position becomes 1-based, and a
                // missing point gives -1 + 1 = 0.
                int index = points.IndexOf(new PanoramaPoint() { PanoramaPointId = panoramaId }) + 1;
                // This is ceiling division of the 1-based position. Index 45 with pageSize 20
                // gives 45 / 20 = 2, plus 1 for the remainder 5, so page 3. A pageSize of 0 throws
                // DivideByZeroException.
                pageNumber = index / pageSize + (index % pageSize > 0 ? 1 : 0);
                // Returns the whole page holding the point: page 3 skips 40 and takes 20, giving
                // rows 41 to 60. For a missing point the skip count is negative, which Skip treats
                // as zero, so the first page comes back while pageNumber stays 0.
                points = points.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList();
                return points;
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByTaskId()", typeof(PanoramaPoint).Name), ex);
                throw new Exception(string.Format("查询{0} FindByTaskId()", typeof(PanoramaPoint).Name), ex);
            }
        }


        #region 根据Id查询
        /// <summary>
        /// 根据Id查询
        /// </summary>
        public static PanoramaPoint FindByPanoId(long panoramaId)
        {
            // Runs raw SQL on the connection behind a new session; the connection is opened here
            // if needed and closed in finally.
            IDbConnection connection = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession().Connection;
            try
            {
                // Starting from a new object means an id with no row returns an entity with
                // default values, never null.
                PanoramaPoint panoramaPoint = new PanoramaPoint();
                string sql = string.Format("SELECT * FROM PANORAMAPOINT T WHERE T.PANORAMAPOINTID={0}", panoramaId);
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                IDbCommand command = connection.CreateCommand();
                command.CommandText = sql;
                command.CommandType = CommandType.Text;
                IDataReader reader = command.ExecuteReader();
                // Each column goes through ToString and Parse, so a NULL column yields an empty
                // string and throws FormatException, which is rewrapped. Properties not set here
                // keep their defaults.
                while (reader.Read())
                {
                    panoramaPoint.PanoramaPointId = long.Parse(reader["PanoramaPointId"].ToString());
                    panoramaPoint.PanoramaRegionId = long.Parse(reader["PanoramaRegionId"].ToString());
                    panoramaPoint.PanoramaTaskId = long.Parse(reader["PanoramaTaskId"].ToString());
                    panoramaPoint.IPanoramaInfoId = long.Parse(reader["IPanoramaInfoId"].ToString());
                    panoramaPoint.Yaw = double.Parse(reader["Yaw"].ToString());
                    panoramaPoint.Longitude = double.Parse(reader["Longitude"].ToString());
                    panoramaPoint.Latitude = double.Parse(reader["Latitude"].ToString());
                }
                return panoramaPoint;
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("根据全景点编辑获取任务Id时出现异常{0} GetPanosTaskIdByPanosId()", typeof(PanoramaPoint).Name), ex);
                throw new Exception(string.Format("根据全景点编辑获取任务Id时出现异常{0} GetPanosTaskIdByPanosId()", typeof(PanoramaPoint).Name), ex);
            }
            finally
            {
                connection.Close();
            }
        }
        #endregion

        #region 更新全景点状态
        /// <summary>
        /// 更新全景点状态-可设置是否删除；移动到的区域
        /// </summary>
        public static void UpdateStatus(int panoramaId, long regionId, int isDelete)
        {
            ISession session = null;
            try
            {
                // Sets the deletion flag and the region in one statement. isDelete is written as a
                // bare number such as 1 or 0, and the id is compared as a quoted literal.
                string updateSql = string.Format("UPDATE PANORAMAPOINT T SET T.ISDELETE={0},T.panoramaregionid={1} WHERE T.PANORAMAPOINTID='{2}'", isDelete, regionId, panoramaId);
                session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession();
                IDbConnection connection = session.Connection;
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                IDbCommand command = connection.CreateCommand();
                command.CommandText = updateSql;
                command.CommandType = CommandType.Text;
                // The affected-row count is ignored, so an id that matches no row passes without
                // error.
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("执行更新{0} UpdateStatus()", typeof(PanoramaPoint).Name), ex);
                throw new Exception(string.Format("执行更新{0} UpdateStatus()", typeof(PanoramaPoint).Name), ex);
            }
            finally
            {
                if (session != null)
                {
                    session.Dispose();
                }
            }
        }
        #endregion

        public static void UpdateYaw(int panoId,double yaw)
        {
            ISession session = null;
            try
            {
                // Overwrites only the yaw and leaves every other column as it is.
                string sql = string.Format("UPDATE PANORAMAPOINT  SET YAW={0} WHERE PANORAMAPOINTID='{1}'", yaw, panoId);
                session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession();
                IDbConnection connection = session.Connection;
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                IDbCommand command = connection.CreateCommand();
                command.CommandText = sql;
                command.CommandType = CommandType.Text;
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("执行更新{0}.UpdateYaw方法时出现异常信息", typeof(PanoramaPoint).Name), ex);
                throw new Exception(string.Format("执行更新{0}.UpdateYaw方法时出现异常信息", typeof(PanoramaPoint).Name), ex);
            }
            finally
            {
                if (session != null)
                {
                    session.Dispose();
                }
            }
        }
        #region 根据全景点返回任务Id
        public static long GetPanosTaskIdByPanosId(long id)
        {
            ISession session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession();
            IDbConnection connection = session.Connection;
            try
            {
                string sql = string.Format("SELECT PANORAMATASKID FROM PANORAMAPOINT T WHERE T.PANORAMAPOINTID={0}", id);
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                IDbCommand command = connection.CreateCommand();
                command.CommandText = sql;
                command.CommandType = CommandType.Text;
                // ExecuteScalar returns null when no row has this id, and calling ToString on null
                // throws. A missing point therefore surfaces as a rewrapped exception rather than
                // a default id.
                string result = command.ExecuteScalar().ToString();
                return long.Parse(result);
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("根据全景点编辑获取任务Id时出现异常{0} GetPanosTaskIdByPanosId()", typeof(PanoramaPoint).Name), ex);
                throw new Exception(string.Format("根据全景点编辑获取任务Id时出现异常{0} GetPanosTaskIdByPanosId()", typeof(PanoramaPoint).Name), ex);
            }
            finally
            {
                session.Dispose();
            }

        }
        #endregion
        /// <summary>
        /// 更新全景点状态
        /// </summary>
        public static void UpdateStatus(long panoramaId, int isDelete)
        {
            ISession session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession();
            IDbConnection connection = session.Connection;
            IDbTransaction tran = connection.BeginTransaction();
            try
            {
                // Changes only the deletion flag and keeps the current region, unlike the int
                // overload.
                string sql = string.Format("UPDATE PANORAMAPOINT T SET T.ISDELETE={0}  WHERE T.PANORAMAPOINTID='{1}'", isDelete, panoramaId);
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                IDbCommand command = connection.CreateCommand();
                command.CommandText = sql;
                command.CommandType = CommandType.Text;
                command.ExecuteNonQuery();
                tran.Commit();
            }
            catch (Exception ex)
            {
                // A failure after the transaction began is rolled back before it is logged and
                // rethrown.
                tran.Rollback();
                PanoEditorLog.Logger.Error(string.Format("执行更新{0} UpdateStatus()", typeof(PanoramaPoint).Name), ex);
                throw new Exception(string.Format("执行更新{0} UpdateStatus()", typeof(PanoramaPoint).Name), ex);
            }
            finally
            {
                session.Dispose();
            }
        }
        public static void UpdateLonLat(long panoramaId, double lon, double lat)
        {
            ISession session = null;
            try
            {
                // Writes both coordinates in a single statement, so this call never updates just
                // one of them.
                string sql = string.Format("UPDATE PANORAMAPOINT T SET T.LONGITUDE={0} ,T.LATITUDE={1} WHERE T.PANORAMAPOINTID='{2}'", lon, lat, panoramaId);
                session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession();
                IDbConnection connection = session.Connection;
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                IDbCommand command = connection.CreateCommand();
                command.CommandText = sql;
                command.CommandType = CommandType.Text;
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("执行更新{0} UpdateLonLat()", typeof(PanoramaPoint).Name), ex);
                throw new Exception(string.Format("执行更新{0} UpdateLonLat()", typeof(PanoramaPoint).Name), ex);
            }
            finally
            {
                if (session != null)
                {
                    session.Dispose();
                }
            }
        }
        /// <summary>
        /// 查询所有地图上的点
        /// </summary>
        /// <returns></returns>
        public static IList<PanoPoint> FindAllPanoPoint()
        {
            IList<PanoPoint> points = new List<PanoPoint>();
            IDao<PanoPoint> dao = null;
            try
            {
                // The sqliteFactory key selects a separate session factory, so these points are
                // read from the local database rather than the one behind PanoramaPoint.
                dao = DaoFactory.NHibernateDaoCreate<PanoPoint>("sqliteFactory");

                // Reads only points whose IsDelete is 0; with no arguments, string.Format returns
                // the text unchanged.
                string sql = string.Format("from PanoPoint where IsDelete =0");
                points = dao.FindByQuery(sql).ToList();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindAllPanoPoint()", typeof(PanoPoint).Name), ex);
                throw new Exception(string.Format("查询{0} FindAllPanoPoint()", typeof(PanoPoint).Name), ex);
            }
            finally
            {
                // Unlike the other DAO lookups, this one always closes its DAO.
                if (dao != null)
                {
                    dao.Close();
                }
            }
            return points;
        }

    }
}
