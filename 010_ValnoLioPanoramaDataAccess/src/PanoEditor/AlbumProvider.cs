/*
 * Adds a single-album lookup by browse id, built as an HQL query, to the generic helpers inherited
 * for AlbumInfo.
 */
using System;
using System.Linq;
using ValnoLio.Frameworks.Data;
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using NHibernate;
using ValnoLio.Frameworks.Data.NHibernateOrm;


namespace ValnoLio.Panorama.DataAccess.PanoEditor
{
    public class AlbumProvider : GenericProvider<AlbumInfo>
    {
        /// <summary>
        /// 按浏览ID查询专辑
        /// </summary>
        /// <param name="borwseId"></param>
        /// <returns></returns>
        public static AlbumInfo GetAlbumInfoByBrowseId(long borwseId, bool IsSessionClose)
        {
            IDao<AlbumInfo> dao = null;
            try
            {
                dao = DaoFactory.NHibernateDaoCreate<AlbumInfo>();
                // SingleOrDefault returns null when no album has that BrowseId and throws when
                // several do; that throw is logged and rewrapped like any other failure.
                var entity = dao.FindByQuery(string.Format("from AlbumInfo where BrowseId={0}", borwseId)).SingleOrDefault();
                return entity;
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("查询{0} GetAlbumInfoByBrowseId()",(typeof(AlbumInfo)).Name),ex);
                throw new Exception(string.Format("查询{0} GetAlbumInfoByBrowseId()", (typeof(AlbumInfo)).Name), ex);
            }
            finally
            {
                if (IsSessionClose && dao != null)
                {
                    dao.Close();
                }
            }
        }
    }
}
