/*
 * Named entry points for stored CloudWork records, each forwarding unchanged to the inherited
 * generic helpers, so their error logging and commit behaviour are exactly those of
 * GenericProvider.
 */
using System.Collections.Generic;
using ValnoLio.Frameworks.Data;
using ValnoLio.Panorama.DataEntity.PanoEditor;


namespace ValnoLio.Panorama.DataAccess.PanoEditor
{/// <summary>
    /// 云渲染服务器数据库操作类
    /// </summary>
   public class CloudWorkProvider:GenericProvider<CloudWork>
    {
        /// <summary>
        /// 查询所有云渲染服务器
        /// </summary>
        /// <returns></returns>
        public static IList<CloudWork> FindAllCloudWork()
        {
            return FindAll();

        }
        /// <summary>
        /// 添加云渲染服务器
        /// </summary>
        /// <param name="t"></param>
        public static void AddCloudWork(CloudWork t)
        {
            // AddCloudWork and SaveCloudWork both call the same Save, so they behave identically.
            Save(t);
        }
        /// <summary>
        /// 删除云渲染服务器
        /// </summary>
        /// <param name="t"></param>
        public static void DeleteCloudWork(CloudWork t)
        {
            Delete(t);
        }
       /// <summary>
       /// 通过ID查询该作业
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
        public static CloudWork FindCloudWorkById(long id)
        {
            // Unlike the other lookups here, this passes true, so the DAO is closed once the
            // entity has been read.
            return FindById(id, true);
        }
        public static void SaveCloudWork(CloudWork t)
        {
            Save(t);
        }
    }
}
