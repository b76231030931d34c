/*
 * Looks up PanoramaTask records, places them on the map and deletes them. Lookups run HQL through
 * a DAO from DaoFactory and return at most one task by shoot work id, name, code or task id, or
 * every task of a project. FindRangById turns the live points of a task into a bounding box, and
 * UpdateTask points a task at a PanoramaBrowse with raw SQL. Deletion runs in two phases.
 * DeletePanoramaTaskByID removes each point and then the task, and hands back the point names.
 * DeletePanoramaTask gathers those names and then, on a thread-pool thread, removes the image
 * folders named after them under panoPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Frameworks.Data;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.DataEntity.Gis;

using System.IO;
using System.Threading;
using System.Collections;
using NHibernate;
namespace ValnoLio.Panorama.DataAccess.PanoEditor
{
    public class PanoramaTaskProvider : GenericProvider<PanoramaTask>
    {
        /// <summary>
        /// IsSessionClose defaults to false, which leaves the DAO open unless the caller asks
        /// otherwise; an empty list comes back when the project has no tasks.
        /// </summary>
        public static List<PanoramaTask> FindByProjectId(long id,bool IsSessionClose=false)
        {
            List<PanoramaTask> list = null;
            IDao<PanoramaTask> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoramaTask>();
                list = dao.FindByQuery(string.Format("from PanoramaTask where PanoramaProjectId ={0}", id)).ToList();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByShootWorkId()", typeof(PanoramaTask).Name), ex);
                throw new Exception(string.Format("查询{0} FindByShootWorkId()", typeof(PanoramaTask).Name), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }

            return list;
        }

        public static PanoramaTask FindByShootWorkId(long id, bool IsSessionClose = false)
        {
            PanoramaTask panoramaTask = null;
            IDao<PanoramaTask> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoramaTask>();
                // SingleOrDefault yields null when nothing matches and throws when two tasks share
                // the shoot work id; that throw is logged and rewrapped.
                panoramaTask = dao.FindByQuery(string.Format("from PanoramaTask where IShootWorkId ={0}",id)).SingleOrDefault();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByShootWorkId()", typeof(PanoramaTask).Name), ex);
                throw new Exception(string.Format("查询{0} FindByShootWorkId()", typeof(PanoramaTask).Name), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }

            return panoramaTask;
        }

        public static PanoramaTask FindByName(string name, bool IsSessionClose = false)
        {
            PanoramaTask panoramaTask = null;
            IDao<PanoramaTask> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoramaTask>();
                // Doubles any single quote and wraps the value in quotes to form an HQL string
                // literal, treating null as an empty name; for example a'b becomes 'a''b'.
                string sname = "'" + (name ?? string.Empty).Replace("'", "''") + "'";
                panoramaTask = dao.FindByQuery(string.Format("from PanoramaTask where Name ={0}", sname)).SingleOrDefault();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByName()", typeof(PanoramaTask).Name), ex);
                throw new Exception(string.Format("查询{0} FindByName)", typeof(PanoramaTask).Name), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }

            return panoramaTask;
        }

        public static PanoramaTask FindByCode(string code, bool IsSessionClose = false)
        {
            PanoramaTask panoramaTask = null;
            IDao<PanoramaTask> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoramaTask>();
                // Same quoting as FindByName, applied to the task code.
                string sname = "'" + (code ?? string.Empty).Replace("'", "''") + "'";
                panoramaTask = dao.FindByQuery(string.Format("from PanoramaTask where Code ={0}", sname)).SingleOrDefault();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByCode()", typeof(PanoramaTask).Name), ex);
                throw new Exception(string.Format("查询{0} FindByCode()", typeof(PanoramaTask).Name), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }

            return panoramaTask;
        }

        public static PanoramaTask FindByPanoramaTaskId(long id, bool IsSessionClose = false)
        {
            PanoramaTask panoramaTask = null;
            IDao<PanoramaTask> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoramaTask>();
                panoramaTask = dao.FindByQuery(string.Format("from PanoramaTask where PanoramaTaskId ={0}", id)).SingleOrDefault();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByPanoramaTaskId()", typeof(PanoramaTask)), ex);
                throw new Exception(string.Format("查询{0} FindByPanoramaTaskId()", typeof(PanoramaTask)), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }

            return panoramaTask;
        }


        /// <summary>
        /// Returns GisScope.Empty when the task is missing, has no points, or has only points
        /// flagged IsRemove or IsDelete.
        /// </summary>
        public static GisScope FindRangById(long id)
        {
            GisScope gs = GisScope.Empty;

            PanoramaTask panoramaTask = PanoramaTaskProvider.FindById(id);
            if(panoramaTask != null && panoramaTask.PanoramaPoints.Count > 0)
            {
                // Only points that are neither removed nor deleted count toward the extent.
                var points = panoramaTask.PanoramaPoints.Where(n => !n.IsRemove && !n.IsDelete);
                if (points.Count() > 0)
                {
                    var lstpp = points.ToList();
                    // Longitude gives the left and right edges and latitude gives the top and
                    // bottom; points at (lon 120.1, lat 30.2) and (lon 120.3, lat 30.0) give Left
                    // 120.1, Right 120.3, Bottom 30.0, Top 30.2.
                    gs.Right = lstpp.Max(n => n.Longitude);
                    gs.Left = lstpp.Min(n => n.Longitude);
                    gs.Top = lstpp.Max(n => n.Latitude);
                    gs.Bottom = lstpp.Min(n => n.Latitude);
                }
            }

            return gs;
        }

        public static void UpdateTask(long id, PanoramaBrowse pb)
        {
            ISession session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession();
            ITransaction transaction = session.BeginTransaction();
            
            try
            {
                // Sets only the browseid column of the task row to pb.Id, so pb must not be null.
                ISQLQuery query = session.CreateSQLQuery("update panoramatask set browseid="+ pb.Id + " where panoramataskid="+id);
                query.ExecuteUpdate();
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction.IsActive)
                {
                    transaction.Rollback();
                }
                PanoEditorLog.Logger.Error(string.Format("更新{0} UpdateTask()", typeof(PanoramaTask)), ex);
                throw new Exception(string.Format("更新{0} UpdateTask()", typeof(PanoramaTask)), ex);
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>
        /// Ids that do not parse as long are skipped silently. The database deletes finish before
        /// this method returns; folder removal follows in the background, and only when panoPath is
        /// given.
        /// </summary>
        public static void DeletePanoramaTask(string[] ids, string panoPath = null)
        {
             List<string> pathList = new List<string>();
             foreach (string param in ids)
             {
                 long id = 0;
                 if (long.TryParse(param, out id))
                 {
                     pathList.AddRange(DeletePanoramaTaskByID(id));
                 }
             }

                if(panoPath != null)
                 {
                     // Runs on a pool thread so the caller returns before any directory is
                     // deleted.
                     ThreadPool.QueueUserWorkItem(x =>
                     {
                         foreach (string p in pathList)
                         {
                             // A failure on one folder is swallowed, so the loop still tries the
                             // rest.
                             try
                             {
                                 // The folder path is panoPath followed directly by the point
                                 // name, so panoPath must end with its own separator; panoPath
                                 // D:\pano\ and point P1 give D:\pano\P1\.
                                 DirectoryInfo cpath = new DirectoryInfo(panoPath + p + "\\");
                                 if (cpath.Exists)
                                 {
                                     // The recursive delete removes the folder and everything
                                     // beneath it.
                                     cpath.Delete(true);
                                 }
                             }
                             catch (Exception) { }
                             // Spaces the folder deletions 100 ms apart, so n folders take at
                             // least n tenths of a second.
                             Thread.Sleep(100);
                         }

                     }, pathList);
                 }
       }

        /// <summary>
        /// Deletes each point one by one before the task itself, and returns the point names that
        /// DeletePanoramaTask uses as folder names; returns an empty list when the task or its
        /// point collection is absent.
        /// </summary>
        public static IList<string> DeletePanoramaTaskByID(long id)
        {
            PanoramaTask task = FindById(id, true);
            IList<string> pathList = new List<string>();
            
            if (task != null)
            {
                if (task.PanoramaPoints != null)
                {
                    foreach (PanoramaPoint p in task.PanoramaPoints)
                    {
                        pathList.Add(p.Name);
                        GenericProvider<PanoramaPoint>.Delete(p);
                    }
                    task.PanoramaPoints = null;
                }
                Delete(task);
            }

            return pathList;
        }
    }
}
