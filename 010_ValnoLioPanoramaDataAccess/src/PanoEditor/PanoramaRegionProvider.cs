/*
 * Reads and writes PanoramaRegion rows through NHibernate. Each method opens its own session or
 * DAO, and any failure is logged to PanoEditorLog and rethrown wrapped in a new Exception. Lookups
 * go by region id, by the FirstPano column, or by the id of the linked PanoramaBrowse. Saves
 * either insert-or-update, or insert and return the generated key. The boolean overloads let a
 * caller decide whether the DAO is closed after the query.
 */
using System;
using System.Linq;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Frameworks.Data;
using System.Collections.Generic;
using NHibernate;

namespace ValnoLio.Panorama.DataAccess.PanoEditor
{
    public class PanoramaRegionProvider : GenericProvider<PanoramaRegion>
    {
        /// <summary>
        /// Closes the DAO after the lookup; use the two-argument overload to keep it open.
        /// </summary>
        public static PanoramaRegion FindByPanoramaRegionId(long id)
        {
            return FindByPanoramaRegionId(id, true);
        }

        public static PanoramaRegion FindByPanoramaRegionId(long id, bool IsSessionClose)
        {
            PanoramaRegion panoramaRegion = null;
            IDao<PanoramaRegion> dao = null;

            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoramaRegion>();
                // SingleOrDefault returns null when no row matches and throws when more than one
                // does; the catch below logs that throw and rethrows it.
                panoramaRegion = dao.FindByQuery(string.Format("from PanoramaRegion where PanoramaRegionId={0}", id)).SingleOrDefault();
            }
            catch (Exception ex)
            {
                // The underlying exception is kept as InnerException, so callers can see the real
                // cause beneath the generic message.
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByPanoramaRegionId()", typeof(PanoramaRegion).Name), ex);
                throw new Exception(string.Format("查询{0} FindByPanoramaRegionId()", typeof(PanoramaRegion).Name), ex);
            }
            finally
            {
                // When IsSessionClose is false the DAO is left open for the caller.
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }

            return panoramaRegion;
        }

        public static List<PanoramaRegion> FindByPanoramaProjectId(long id)
        {
            return FindByPanoramaProjectId(id, false);
        }

        public static IList<PanoramaRegion> FindByFirstPanoName(string firstPanoName)
        {
            // The session is closed in finally on every path, including after the return inside
            // try.
            ISession session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession();
            IList<PanoramaRegion> lstRegion = null;

            try
            {
                ICriteria criteria = session.CreateCriteria(typeof(PanoramaRegion));
                // Uses exact equality on FirstPano; an empty list, not null, comes back when
                // nothing matches.
                criteria.Add(NHibernate.Criterion.Restrictions.Eq("FirstPano", firstPanoName));
                lstRegion = criteria.List<PanoramaRegion>().ToList();

                return lstRegion;
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByFirstPanoName()", typeof(PanoramaRegion).Name), ex);
                throw new Exception(string.Format("查询{0} FindByFirstPanoName()", typeof(PanoramaRegion).Name), ex);
            }
            finally
            {
                session.Close();
            }
        }

        public static List<PanoramaRegion> FindByPanoramaProjectId(long id, bool IsSessionClose)
        {
            List<PanoramaRegion> lstRegion = null;
            
            try
            {
                ISession session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession();
                ICriteria criteria = session.CreateCriteria(typeof(PanoramaRegion));

                // Switches to a sub-criteria on the PanoramaBrowse association, so the Id
                // restriction below applies to the browse entity's Id, not the region's.
                criteria = criteria.CreateCriteria("PanoramaBrowse");
                criteria.Add(NHibernate.Criterion.Restrictions.Eq("Id", id));

                lstRegion = criteria.List<PanoramaRegion>().ToList();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByPanoramaProjectId()", typeof(PanoramaRegion).Name), ex);
                throw new Exception(string.Format("查询{0} FindByPanoramaProjectId()", typeof(PanoramaRegion).Name), ex);
            }

            return lstRegion;
        }

        /// <summary>
        /// Inserts a transient region or updates a persistent one in a single transaction; on
        /// failure the transaction is rolled back before the wrapped exception is thrown.
        /// </summary>
        public static void SavePanoramaRegion(PanoramaRegion panoramaRegion)
        {
            ISession session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession();
            ITransaction transaction = session.BeginTransaction();
            
            try
            {
                session.SaveOrUpdate(panoramaRegion);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("保存{0} SavePanoramaRegion()", typeof(PanoramaRegion)), ex);
                transaction.Rollback();
                throw new Exception(string.Format("保存{0} SavePanoramaRegion()", typeof(PanoramaRegion)), ex);
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>
        /// Insert-only counterpart that returns the key NHibernate generated for the new row.
        /// </summary>
        public static long SavePanoramaRegionR(PanoramaRegion panoramaRegion)
        {
            long id = 0;
            ISession session = ValnoLio.Frameworks.Data.NHibernateOrm.NHSessionFactory.OpenSession();
            ITransaction transaction = session.BeginTransaction();

            try
            {
                // Save returns the identifier as an object, which goes through ToString and
                // TryParse, so a non-numeric key leaves id at 0 instead of throwing; a returned
                // Int64 of 42 yields 42.
                long.TryParse(session.Save(panoramaRegion).ToString(), out id);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("保存{0} long SavePanoramaRegion()", typeof(PanoramaRegion)), ex);
                transaction.Rollback();
                throw new Exception(string.Format("保存{0} long SavePanoramaRegion()", typeof(PanoramaRegion)), ex);
            }
            finally
            {
                session.Close();
            }

            // Returns 0 only when the key could not be parsed, since database failures throw
            // above.
            return id;
        }
    }
}
