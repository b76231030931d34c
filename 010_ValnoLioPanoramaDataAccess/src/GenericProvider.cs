/*
 * Static create, read, update and delete helpers for any IDataEntity type. Each call gets a fresh
 * DAO from DaoFactory.NHibernateDaoCreate. Every failure follows one pattern: it is logged through
 * PanoEditorLog, then rethrown as a plain Exception with the same message and the original as the
 * inner exception. Writes always commit and then close their DAO in a finally block, so each Save,
 * Update or Delete is its own unit of work. Reads leave the DAO open unless the caller passes a
 * flag asking for it to be closed.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Frameworks.Data;
using NHibernate;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using ValnoLio.Panorama.Business.Base.Log;

namespace ValnoLio.Panorama.DataAccess
{
    /// <summary>
    /// Subclasses fix T to one entity type and inherit these statics, so a call such as
    /// AlbumProvider.FindAll() runs this FindAll with T = AlbumInfo.
    /// </summary>
    public class GenericProvider<T> where T : IDataEntity
    {
        /// <summary>
        /// Returns whatever the DAO's FindAll yields; unlike the write methods, the DAO is not
        /// closed here.
        /// </summary>
        public static IList<T> FindAll()
        {
            IList<T> type = null;
            try
            {
                IDao<T> dao = DaoFactory.NHibernateDaoCreate<T>();
                type = dao.FindAll();
            }
            catch (Exception ex)
            {
                // The type name, e.g. AlbumInfo, is formatted into both the log entry and the
                // exception text; logging before the throw leaves a record even if a caller
                // swallows the wrapped exception.
                PanoEditorLog.Logger.Error(string.Format("查询所有{0}出错 FindAll()", (typeof(T)).Name), ex);

                throw new Exception(string.Format("查询所有{0}出错 FindAll()", (typeof(T)).Name), ex);
            }
            return type;
        }

        /// <summary>
        /// This shorthand keeps the DAO open, matching FindAll.
        /// </summary>
        public static T FindById(long id)
        {
            return FindById(id, false);
        }

        public static T FindById(long id, bool IsSessionClose)
        {
            var t = default(T);
            IDao<T> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<T>();
                t = dao.FindById(id);
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindById()",(typeof(T)).Name),ex);
                throw new Exception(string.Format("查询{0} FindById()",(typeof(T)).Name), ex);
            }
            finally
            {
                // Close sits in a finally, so it is reached whether or not the lookup threw.
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }
            return t;
        }

        /// <summary>
        /// Saves one entity and commits it at once; Close runs in finally, so the DAO is released
        /// whether the commit succeeds or the wrapped exception propagates.
        /// </summary>
        public static void Save(T dataEntity)
        {
            var dao = DaoFactory.NHibernateDaoCreate<T>();
            try
            {
                dao.Save(dataEntity);
                dao.Commit();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error("保存" + (typeof(T)).Name + " Save()", ex);
                throw new Exception("保存" + (typeof(T)).Name + " Save()", ex);
            }
            finally
            {
                dao.Close();
            }
        }

        /// <summary>
        /// In the list overload, all entities go to one DAO and are committed by a single Commit
        /// call.
        /// </summary>
        public static void Save(IList<T> dataEntity)
        {
            var dao = DaoFactory.NHibernateDaoCreate<T>();
            try
            {
                dao.Save(dataEntity);
                dao.Commit();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error("保存" + (typeof(T)).Name + " Save()", ex);
                throw new Exception("保存" + (typeof(T)).Name + " Save()", ex);
            }
            finally
            {
                dao.Close();
            }
        }

        /// <summary>
        /// Follows the same commit-and-close sequence as Save, but uses the DAO's Update.
        /// </summary>
        public static void Update(T dataEntity)
        {
            var dao = DaoFactory.NHibernateDaoCreate<T>();
            try
            {
                dao.Update(dataEntity);
                dao.Commit();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error("更新" + (typeof(T)).Name + " Update()", ex);
                throw new Exception("更新" + (typeof(T)).Name + " Update()", ex);
            }
            finally
            {
                dao.Close();
            }
        }

        public static void Delete(T dataEntity)
        {
            // Null is rejected before any DAO is created, so this ArgumentNullException is thrown
            // unwrapped and unlogged, unlike failures inside the try.
            if (dataEntity == null)
            {
                throw new ArgumentNullException((typeof(T)).Name + " 为空");
            }
            var dao = DaoFactory.NHibernateDaoCreate<T>();
            try
            {
                dao.Delete(dataEntity);
                dao.Commit();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error("删除" + (typeof(T)).Name + " Delete()", ex);
                throw new Exception("删除" + (typeof(T)).Name + " Delete()", ex);
            }
            finally
            {
                dao.Close();
            }
        }

        /// <summary>
        /// Only the list itself is checked for null here; its elements are passed to the DAO
        /// unchecked.
        /// </summary>
        public static void Delete(IList<T> dataEntity)
        {
            if (dataEntity == null)
            {
                throw new ArgumentNullException((typeof(T)).Name + " 为空");
            }
            var dao = DaoFactory.NHibernateDaoCreate<T>();
            try
            {
                dao.Delete(dataEntity);
                dao.Commit();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error("删除" + (typeof(T)).Name + " Delete()", ex);
                throw new Exception("删除" + (typeof(T)).Name + " Delete()", ex);
            }
            finally
            {
                dao.Close();
            }
        }
    }
}
