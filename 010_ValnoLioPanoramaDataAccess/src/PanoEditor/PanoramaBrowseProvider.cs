/*
 * Query and persistence entry points for panorama browse records, mostly forwarding to the
 * inherited generic helpers. Two queries go further: one finds PanoramaTask projects with no
 * browse attached, and the other finds a browse by project name. Deleting by id first loads the
 * entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoLio.Frameworks.Data;

using ValnoLio.Frameworks.Data.NHibernateOrm;
using ValnoLio.Panorama.Business.Base.Log;
using NHibernate.SqlCommand;
using ValnoLio.Panorama.DataEntity.PanoEditor;

namespace ValnoLio.Panorama.DataAccess.PanoEditor
{
    /// <summary>
    /// 全景浏览数据层
    /// </summary>
    public class PanoramaBrowseProvider : GenericProvider<PanoramaBrowse>
    {
        /// <summary>
        /// 查询没有关联浏览的项目
        /// </summary>
        public static List<PanoramaTask> FindProjectNotBrowse(bool IsSessionClose=false)
        {
            List<PanoramaTask> v = null;
            IDao<PanoramaTask> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoramaTask>();
                // The 'is null' test on the PanoramaBrowse association selects tasks whose
                // reference is unset.
                v = dao.FindByQuery(string.Format("from PanoramaTask p where p.PanoramaBrowse is null")).ToList();
            }
            catch (Exception ex)
            {

                PanoEditorLog.Logger.Error(string.Format("查询 FindProjectNotBrowse()", new object[0]), ex);
                throw new Exception(string.Format("查询 FindProjectNotBrowse()", new object[0]), ex);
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
        /// 查询全部浏览
        /// </summary>
        /// <returns></returns>
        public static IList<PanoramaBrowse> FindAllBrowse()
        {
            return FindAll();
        }

        public static PanoramaBrowse FindBrowseById(long id)
        {
            return FindById(id);
        }

        /// <summary>
        /// The flag is passed through as IsSessionClose, so true closes the DAO after the read.
        /// </summary>
        public static PanoramaBrowse FindBrowseById(long id, bool state)
        {
            return FindById(id, state);
        }

        //通过全景浏览名称查询全景浏览
        public static PanoramaBrowse FindByPanoramaBrowseName(string projectname,bool IsSessionClose)
        {
            PanoramaBrowse v = null;
            IDao<PanoramaBrowse> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<PanoramaBrowse>();
                // A null name is treated as empty, and single quotes are doubled so they stay
                // inside the HQL literal, e.g. Lake's Edge becomes Lake''s Edge; SingleOrDefault
                // throws if two browses share a name.
                v = dao.FindByQuery(string.Format("from PanoramaBrowse where ProjectName ='{0}'", (projectname ?? string.Empty).Replace("'", "''"))).SingleOrDefault();
            }
            catch (Exception ex)
            {

                PanoEditorLog.Logger.Error(string.Format("查询{0} FindByPanoramaBrowseName()", (typeof(PanoramaBrowse)).Name), ex);
                throw new Exception(string.Format("查询{0} FindByPanoramaBrowseName()", (typeof(PanoramaBrowse)).Name), ex);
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
        ///保存
        /// </summary>
        /// <param name="pb"></param>
        public static void SaveBrowse(PanoramaBrowse pb)
        {
            Save(pb);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="pb"></param>
        public static void updateBrowse(PanoramaBrowse pb)
        {
            Update(pb);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        public static void DeleteBrowse(long id)
        {
            // Reads with the DAO closed, then hands the entity to Delete, which creates its own
            // DAO; an id with no record is skipped without raising an error.
            PanoramaBrowse pb = FindById(id, true);
            if (pb != null)
            {
                Delete(pb);
            }
        }

    }
}
