/*
 * Declares the operations shared by the client facade PanoramaProviderProxy and the WCF client
 * PanoramaWcfClient. These are lookups and saves of projects, shoot sessions and panoramas,
 * submission of image sets, and queries on the processing queue. The facade refers to its WCF
 * client only through this interface, so both expose the same signatures to callers.
 */
using System.Collections.Generic;

using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.Commons;

namespace ValnoLio.Model.Business.Panorama.Proxy
{
	/// <summary>
	/// 全景业务代理接口
	/// </summary>
	public interface IPanoramaProviderProxy
	{
        #region 获取PanoramaInfo
        IList<PanoramaInfo> GetAllInfos();//获取所有全景信息
        #endregion

        #region 获取PanoramaProgram
        IList<PanoramaProgram> GetAllPanoramaPrograms();//获取所有全景工程信息
        PanoramaProgram GetPanoramaProgramById(long panoramaProgramId);//根据panoramaProgramId取得单个全景工程信息！
        #endregion

        #region 获取ShootWork
        /// <summary>
        /// In the WCF implementation every call is one open, request and close, so no session state
        /// is kept between these lookups.
        /// </summary>
        IList<ShootWork> GetAllShootWorks();//获取所有本次拍摄信息
        IList<ShootWork> GetShootWorksByProgramId(long panoramaProgramId);//根据panoramaProgramId取得本次拍摄信息列表
        ShootWork GetShootWorkById(long shootWorkId);//根据shootWorkId取得单个本次拍摄信息！
        #endregion

        #region 本次拍摄下的全景
        IList<PanoramaInfo> GetInfosByShootWorkId(long shootId);//根据shootId取得全景信息列表
        PanoramaInfo GetPanoramaInfoById(long panoramaInfoId);//根据panoramaInfoId取得单个全景信息
        #endregion

        #region 保存全景元素
        /// <summary>
        /// None of the save methods returns a value, and the passed objects are not updated, so new
        /// ids must be read back through the lookups.
        /// </summary>
        void SavePanoramaProgram(PanoramaProgram panoramaProgram);//保存全景元素
        void SavePanoramaPrograms(IEnumerable<PanoramaProgram> panoramaPrograms);//批量保存全景元素
        void SaveShootWork(ShootWork shootWork);//保存本次拍摄
        void SaveShootWorks(IEnumerable<ShootWork> ShootWorks);//批量保存本次拍摄
        void SavePanoramaInfo(PanoramaInfo panoramaInfo);//保存全景
        void SavePanoramaInfos(IEnumerable<PanoramaInfo> panoramaInfos);//批量保存全景
        #endregion

        #region 全景处理
        /// <summary>
        /// 全景系统处理-wcf
        /// </summary>
        /// <param name="clientId">客户端Id(IP)</param>
        /// <param name="panoramaInfo">全景信息元素</param>
        /// <param name="potoImage">图片集</param>
        /// <param name="imageName">拼接图片名</param>
        /// <returns></returns>
        bool PanoramaHandle(string clientId, PanoramaInfo panoramaInfo, PotoImage[] potoImage, string imageName);
        #endregion

        #region 为Client端获取数据
        /// <summary>
        /// 根据编号获取待处理项（Client使用）
        /// </summary>
        /// <returns>返回全景处理列表信息元素(PanoramaItem)</returns>
        PanoramaItem GetWorkItemByNumber(string panoramaNumber);

        /// <summary>
        /// 获取列表行数（Client使用）
        /// </summary>
        /// <returns>返回列表行数</returns>
        int GetWorkItemCount();

        /// <summary>
        /// 获取指定的全景处理列表（Client使用）
        /// </summary>
        /// <returns>返回全景处理列表状态信息元素(WorkItemState)</returns>
        IList<WorkItemState> GetWorkItemState(string clientId);

        /// <summary>
        /// 获取正处于拼接的列表行数（Client使用）
        /// </summary>
        /// <returns>返回拼接数量</returns>
        int GetSpliceCount();

        /// <summary>
        /// 清理处理队列（Client使用）
        /// </summary>
        void ClearWorkItem();
        #endregion
    }
}
