using System.Collections.Generic;
using System.ServiceModel;
using ValnoLio.Panorama.DataEntity.PanoEditor;

namespace ValnoLio.Panorama.Business.PanoSync.WCF.Contracts
{
    [ServiceContract(Name = "PanoSyncService")]
    public interface IPanoSyncService
    {
        /// <summary>
        /// 测试连接
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        bool GetConnectState();
        /// <summary>
        /// 返回所有拍摄工作
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        IList<PanoramaTask> GetAllPanoTask(out string returnMsg);

        /// <summary>
        /// 新增拍摄工作
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        [OperationContract]
        void AddPanoTask(PanoramaTask t,out string returnMsg);

        /// <summary>
        /// 新增全景点
        /// </summary>
        /// <param name="panoData">压缩包</param>
        /// <param name="p"></param>
        /// <returns></returns>
        [OperationContract]
        void AddPanoPoint(byte[] panoData, PanoramaPoint p, out string returnMsg);

        /// <summary>
        /// 判断全景点名称是否存在
        /// </summary>
        /// <param name="panoName"></param>
        /// <returns></returns>
        [OperationContract]
        bool ExistPanoName(string panoName);

        /// <summary>
        /// 返回拍摄工作
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [OperationContract]
        PanoramaTask FindPanoTaskById(long taskId);

        /// <summary>
        /// 返回拍摄工作下全景点
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [OperationContract]
        IList<PanoramaPoint> FindPanoByTask(long taskId);

        /// <summary>
        /// 返回所有全景点
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        IList<PanoramaPoint> FindAllPano();

        /// <summary>
        /// 返回所有模板
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        IList<PanoramaTemplate> FindAllTemplate();

        /// <summary>
        /// 新增模板
        /// </summary>
        /// <param name="t"></param>
        [OperationContract]
        void AddTemplate(PanoramaTemplate t );

        /// <summary>
        /// 删除模板
        /// </summary>
        /// <param name="templateId"></param> 
        [OperationContract]
        void DeleteTemplate(long templateId);

        /// <summary>
        /// 返回硬盘空间
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        long GetPanosSize();

        [OperationContract]
        long GetPanosSizeM();

        [OperationContract]
        IList<CloudWork> GetAllCloudWork();

        [OperationContract]
        void AddCloudWork(CloudWork work);

        [OperationContract]
        void DeleteCloudWork(long workId);

        [OperationContract]
        void UpdateCloudWork(CloudWork work);

        /// <summary>
        /// 获取新全景文件夹名称
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        string GetPanosFielName();
    }
}
