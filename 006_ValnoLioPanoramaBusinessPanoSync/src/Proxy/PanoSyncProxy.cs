/*
 * Public entry point for the sync operations, implementing the same IPanoSyncProxy interface as
 * the internal client. Each method creates a new PanoSyncClient and forwards its arguments
 * unchanged. It then wraps any exception once more, keeping the message and the inner exception. A
 * fresh client per call is required because the client closes itself after one operation. This
 * class holds no fields, so nothing is shared between calls.
 */
using System;
using System.Collections.Generic;

using ValnoLio.Panorama.DataEntity.PanoEditor;

namespace ValnoLio.Panorama.Business.PanoSync.Proxy
{
    /// <summary>
    /// 全景运维相关操作
    /// </summary>
    public class PanoSyncProxy : IPanoSyncProxy
    {
        /// <summary>
        /// 获取连接的主机Id
        /// </summary>
        public string GetConnectIp()
        {
            try
            {
                // The client is built only to read its configured address. No channel is opened,
                // so this works without a reachable server.
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                return PanoSyncClient.GetConnectIp();
            }
            catch (Exception ex)
            {
                // Exceptions are wrapped again here. A failure reaching the caller is nested as
                // proxy wrapper, then client wrapper, then the original, with the same message at
                // each level.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 获取客户端连接状态
        /// </summary>
        public bool GetConnectState()
        {
            try
            {
                // A new client each time, because PanoSyncClient.GetConnectState closes itself in
                // finally and a closed client cannot be opened again.
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                return PanoSyncClient.GetConnectState();
            }
            catch (Exception ex)
            {
                // Example: if the server cannot be reached, the client wraps the WCF exception and
                // this line wraps it again, so InnerException.InnerException holds the original.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 获取所有的拍摄工作
        /// </summary>
        public IList<PanoramaTask> GetAllPanoTask()
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // The task list is the server's reply, passed through the client without change.
                return PanoSyncClient.GetAllPanoTask();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 添加拍摄任务
        /// </summary>
        /// <param name="t">拍摄任务实体</param>
        public void AddPanoTask(PanoramaTask t)
        {
            try
            {
                // A server-side rejection reported through returnMessage arrives here already
                // converted to an exception by the client, and the client has already logged it.
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                PanoSyncClient.AddPanoTask(t);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 添加普通全景点
        /// </summary>
        public void AddPanoPoint(byte[] panoData, PanoramaPoint p, string addRess)
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // addRess is forwarded untouched. The client substitutes it into its address
                // template, so the configured endpoint host is not used for this call.
                PanoSyncClient.AddPanoPoint(panoData, p, addRess);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 查找全景点是否存在
        /// </summary>
        /// <param name="panoName">全景点名称</param>
        public bool ExistPanoName(string panoName)
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // The existence check is done entirely by the server; nothing is cached here.
                bool result = PanoSyncClient.ExistPanoName(panoName);
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 根据拍摄任务ID查找拍摄任务
        /// </summary>
        /// <param name="taskId">拍摄任务ID</param>
        public PanoramaTask FindPanoTaskById(long taskId)
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // A null from the server is passed on unchanged.
                PanoramaTask result = PanoSyncClient.FindPanoTaskById(taskId);
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        ///  根据拍摄任务ID查找工作所属的全景点
        /// </summary>
        /// <param name="taskId">拍摄任务ID</param>
        public IList<PanoramaPoint> FindPanoByTask(long taskId)
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // The list object is the one the client returned, not a copy.
                IList<PanoramaPoint> dataList = PanoSyncClient.FindPanoByTask(taskId);
                return dataList;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 查找所有的全景点
        /// </summary>
        public IList<PanoramaPoint> FindAllPano()
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // Same pass-through as FindPanoByTask, without a task filter.
                IList<PanoramaPoint> dataList = PanoSyncClient.FindAllPano();
                return dataList;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 查找所有的模板
        /// </summary>
        public IList<PanoramaTemplate> FindAllTemplate()
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // Templates are returned as the server lists them.
                IList<PanoramaTemplate> dataList = PanoSyncClient.FindAllTemplate();
                return dataList;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 添加模板
        /// </summary>
        /// <param name="t">模板实体</param>
        public void AddTemplate(PanoramaTemplate t)
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // Success is signalled only by the absence of an exception.
                PanoSyncClient.AddTemplate(t);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 删除模板
        /// </summary>
        /// <param name="templateId">模板ID</param>
        public void DeleteTemplate(long templateId)
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // The id goes to the server as given. Whether it exists is checked there, if at
                // all.
                PanoSyncClient.DeleteTemplate(templateId);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 获取Panos目录下的大小
        /// </summary>
        public long GetPanosSize()
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // Each size call uses its own new client, so two size calls in a row make two
                // separate connections.
                return PanoSyncClient.GetPanosSize();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 获取Panos目录下的大小
        /// </summary>
        public long GetPanosSizeM()
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // Forwards to the GetPanosSizeM operation, and the value is not converted here.
                return PanoSyncClient.GetPanosSizeM();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 获取所有的同步工作
        /// </summary>
        public IList<CloudWork> GetAllCloudWork()
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // Cloud work list straight from the server.
                return PanoSyncClient.GetAllCloudWork();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 添加同步工作
        /// </summary>
        /// <param name="work">同步工作</param>
        public void AddCloudWork(CloudWork work)
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // The entity is forwarded as given. No fields are filled in here.
                PanoSyncClient.AddCloudWork(work);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 删除同步工作
        /// </summary>
        public void DeleteCloudWork(long workId)
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // Delete by id through a fresh client, like every other operation here.
                PanoSyncClient.DeleteCloudWork(workId);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 修改同步工作
        /// </summary>
        public void UpdateCloudWork(CloudWork work)
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // Full entity update, forwarded without change.
                PanoSyncClient.UpdateCloudWork(work);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 获取Panos的文件名称
        /// </summary>
        public string GetPanosFielName()
        {
            try
            {
                IPanoSyncProxy PanoSyncClient = new PanoSyncClient();
                // Last operation, following the same pattern: new client, one call, exception
                // rewrapped.
                return PanoSyncClient.GetPanosFielName();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

    }
}
