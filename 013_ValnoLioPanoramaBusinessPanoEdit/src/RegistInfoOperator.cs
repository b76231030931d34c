/*
 * Static pass-through methods for looking up, listing, saving and updating RegistInfo licence
 * records. Each call goes straight to RegistInfoProvider without checking or changing its
 * arguments, so matching rules and the result for a missing record are decided there.
 */
using System.Collections.Generic;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;
using ValnoLio.Panorama.DataAccess.TEDataAccess;

namespace ValnoLio.Panorama.Business.PanoEditor
{
    /// <summary>
    /// 授权操作者
    /// </summary>
    public class RegistInfoOperator
    {
        /// <summary>
        /// 根据ID获取授权
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static RegistInfo GetRegistInfoById(long id)
        {
            return RegistInfoProvider.GetRegistInfoById(id);
        }
        /// <summary>
        /// 根据名称获取授权
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static RegistInfo GetRegistInfoByName(string name)
        {
            return RegistInfoProvider.GetRegistInfoByName(name);
        }
        /// <summary>
        /// 根据Email获取授权
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static RegistInfo GetRegistInfoByEmail(string email)
        {
            return RegistInfoProvider.GetRegistInfoByEmail(email);
        }
        /// <summary>
        /// 获取所有授权
        /// </summary>
        /// <returns></returns>
        public static IList<RegistInfo> GetAllRegistInfos()
        {
            return RegistInfoProvider.GetAllRegistInfos();
        }

        /// <summary>
        /// Save and update are separate forwarded calls, and nothing here checks whether a record
        /// with the same name or email already exists before saving.
        /// </summary>
        public static void SaveRegistInfo(RegistInfo registInfo)
        {
            RegistInfoProvider.SaveRegistInfo(registInfo);
        }

        public static void UpdateRegistInfo(RegistInfo registInfo)
        {
            RegistInfoProvider.UpdateRegistInfo(registInfo);
        }

    }
}
