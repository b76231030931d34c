/*
 * Saves, deletes and looks up albums by passing each call straight to the data providers. Every
 * method catches any exception and throws a plain Exception with the same message and the original
 * as its inner exception, so callers see one exception type whatever the provider throws.
 */
using System;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataAccess.PanoEditor;

namespace ValnoLio.Panorama.Business.PanoEditor
{
    /// <summary>
    /// 专辑基础操作
    /// </summary>
    public class AlbumOperator
    {
        /// <summary>
        /// 保存专辑
        /// </summary>
        /// <param name="albumInfo">专辑信息</param>
        public void Save(AlbumInfo albumInfo)
        {
            try
            {
                GenericProvider<AlbumInfo>.Save(albumInfo);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        /// <summary>
        /// 删除专辑
        /// </summary>
        /// <param name="albumInfo">专辑信息</param>
        public void Delete(AlbumInfo albumInfo)
        {
            try
            {
                GenericProvider<AlbumInfo>.Delete(albumInfo);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }

        /// <summary>
        /// IsSessionClose is passed to the provider unchanged and is true when the caller leaves it
        /// out.
        /// </summary>
        public AlbumInfo GetAlbumInfoByBrowseId(long browseId, bool IsSessionClose=true)
        {
            try
            {
                return AlbumProvider.GetAlbumInfoByBrowseId(browseId, IsSessionClose);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
    }
}
