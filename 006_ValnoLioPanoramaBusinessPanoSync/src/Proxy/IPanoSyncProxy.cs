using System.Collections.Generic;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataEntity.PanoEditor;

namespace ValnoLio.Panorama.Business.PanoSync.Proxy
{
    public interface IPanoSyncProxy
    {
        /// <summary>
        /// 获得连接ip
        /// </summary>
        /// <returns></returns>
        string GetConnectIp();

        /// <summary>
        /// 连接测试
        /// </summary>
        /// <returns></returns>
        bool GetConnectState();

       

        /// <summary>
        /// 返回所有拍摄工作
        /// </summary>
        /// <returns></returns>
        IList<PanoramaTask> GetAllPanoTask();

        /// <summary>
        /// 新增拍摄工作
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        void AddPanoTask(PanoramaTask t);

        /// <summary>
        /// 新增全景点
        /// </summary>
        /// <param name="panoData">压缩包</param>
        void AddPanoPoint(byte[] panoData, PanoramaPoint p,string addRess);

        /// <summary>
        /// 判断全景点名称是否存在
        /// </summary>
        /// <param name="panoName"></param>
        /// <returns></returns>
        bool ExistPanoName(string panoName);

        /// <summary>
        /// 返回拍摄工作
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        PanoramaTask FindPanoTaskById(long taskId);

        /// <summary>
        /// 返回拍摄工作下全景点
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        IList<PanoramaPoint> FindPanoByTask(long taskId);

        /// <summary>
        /// 返回所有全景点
        /// </summary>
        /// <returns></returns>
        IList<PanoramaPoint> FindAllPano();

        /// <summary>
        /// 返回所有模板
        /// </summary>
        /// <returns></returns>
        IList<PanoramaTemplate> FindAllTemplate();

        /// <summary>
        /// 新增模板
        /// </summary>
        /// <param name="t"></param>
        void AddTemplate(PanoramaTemplate t);

        /// <summary>
        /// 删除模板
        /// </summary>
        /// <param name="templateId"></param> 
        void DeleteTemplate(long templateId);

        /// <summary>
        /// 返回硬盘空间
        /// </summary>
        /// <returns></returns>
        long GetPanosSize();
        long GetPanosSizeM();

        IList<CloudWork> GetAllCloudWork();
        void AddCloudWork(CloudWork work);
        void DeleteCloudWork(long workId);
        void UpdateCloudWork(CloudWork work);



        /// <summary>
        /// 获取新文件夹名称
        /// </summary>
        /// <returns></returns>
        string GetPanosFielName();
    }
}
