/*
 * Calls the remote panorama sync service over a WCF channel, with one contract operation behind
 * each public method. Every method runs the same sequence. It opens the channel if it is not
 * already open and invokes the matching operation. Where the operation has a returnMessage, a
 * non-empty one becomes an exception. Any exception is wrapped in a new one that keeps its message
 * and holds the original as the inner exception, and the client is closed (aborted when faulted) in finally. Because of
 * that closing step an instance serves a single call, so PanoSyncProxy builds a fresh client for
 * every operation. AddPanoPoint alone rewrites the endpoint address before opening.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.Business.PanoSync.WCF.Contracts;

namespace ValnoLio.Panorama.Business.PanoSync.Proxy
{
    /// <summary>
    /// Typed over IPanoSyncService through ClientBase, so Channel is the channel to the server and
    /// State tracks its lifecycle. The parameterless constructor takes the endpoint from the
    /// application configuration.
    /// </summary>
    internal class PanoSyncClient : ClientBase<IPanoSyncService>, IPanoSyncProxy
    {
        /// <summary>
        /// Shared log instance. In this class only AddPanoTask writes an error to it, and
        /// AddPanoPoint writes debug lines.
        /// </summary>
        private ILogger logger = PanoSyncLog.Logger;

        /// <summary>
        /// 获取连接的主机Id
        /// </summary>
        public string GetConnectIp()
        {
            // Reads the address of the configured endpoint without opening the channel, so no
            // server round trip happens and the call answers even when the service is unreachable.
            return this.Endpoint.Address.Uri.ToString();
        }

        /// <summary>
        /// 获取客户端连接状态
        /// </summary>
        public bool GetConnectState()
        {
            try
            {
                // Opens only when not already Opened. A client closed by an earlier call's finally
                // block cannot be opened again, which is why each client is used for one call
                // only.
                if (State != CommunicationState.Opened)
                    this.Open();
                // The boolean comes straight from the server. A transport failure lands in the
                // catch below instead.
                return Channel.GetConnectState();
            }
            catch (Exception ex)
            {
                // The wrapper keeps the original message text and stores the caught exception as
                // InnerException, so callers can still inspect the WCF exception type underneath.
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                // Runs after the return value has been computed, so the result is still delivered
                // and the channel is released on both the success and the failure path.
                this.CloseOrAbort();
            }
        }

        /// <summary>
        /// 获取所有的拍摄工作
        /// </summary>
        public IList<PanoramaTask> GetAllPanoTask()
        {
            // Placeholder only. On success the server's reply replaces it, and on failure the
            // method throws, so this empty list is never what the caller receives.
            IList<PanoramaTask> dataList = new List<PanoramaTask>();
            // The server reports a business error through this out parameter instead of throwing.
            // A null or empty value counts as success.
            string returnMessage = string.Empty;
            try
            {
                if (State != CommunicationState.Opened)
                    this.Open();
                dataList = Channel.GetAllPanoTask(out returnMessage);
                // Example: if the server sets returnMessage to some text, this throws with that
                // text. The catch below rewraps it, so the caller sees the same text with this
                // first exception as inner.
                if (!string.IsNullOrEmpty(returnMessage))
                {
                    throw new Exception(returnMessage);
                }
                return dataList;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
            }
        }

        /// <summary>
        /// 添加拍摄工作
        /// </summary>
        /// <param name="t">拍摄工作实体</param>
        public void AddPanoTask(PanoramaTask t)
        {
            string returnMessage = string.Empty;
            try
            {
                if (State != CommunicationState.Opened)
                    this.Open();
                // Same out-parameter convention as GetAllPanoTask: a non-empty message from the
                // server becomes an exception.
                Channel.AddPanoTask(t, out returnMessage);
                if (!string.IsNullOrEmpty(returnMessage))
                {
                    throw new Exception(returnMessage);
                }
            }
            catch (Exception ex)
            {
                // Only this method logs before rethrowing, so a failed task insert is recorded
                // even if a caller later swallows the exception.
                logger.Error("客户端调用新增拍摄工作时出现异常", ex);
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
            }
        }

        /// <summary>
        /// 添加普通全景点
        /// </summary>
        public void AddPanoPoint(byte[] panoData, PanoramaPoint p, string addRess)
        {
            string returnMessage = string.Empty;
            try
            {
                logger.Debug("服务器端动态地址" + this.Endpoint.Address.ToString());
                // The literal word Address is a placeholder that Replace swaps for the caller's
                // host. The port 4523 and the service path stay fixed, and only the host part
                // changes.
                string host = "net.tcp://Address:4523/PanoSyncService";
                // Set before Open so that the channel created for this call targets the caller's
                // host rather than the configured endpoint.
                this.Endpoint.Address = new EndpointAddress(host.Replace("Address", addRess));
                logger.Debug("服务器端动态地址" + this.Endpoint.Address.ToString());
                if (State != CommunicationState.Opened)
                    this.Open();
                // The raw panorama bytes travel in the same message as the point entity.
                Channel.AddPanoPoint(panoData, p, out returnMessage);
                if (!string.IsNullOrEmpty(returnMessage))
                {
                    throw new Exception(returnMessage);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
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
                if (State != CommunicationState.Opened)
                    this.Open();
                // From here on no returnMessage is involved: failure is signalled only by
                // exceptions thrown from the channel.
                bool result = Channel.ExistPanoName(panoName);
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
            }
        }

        /// <summary>
        /// 根据拍摄工作ID查找拍摄工作
        /// </summary>
        /// <param name="taskId">拍摄工作ID</param>
        public PanoramaTask FindPanoTaskById(long taskId)
        {
            try
            {
                if (State != CommunicationState.Opened)
                    this.Open();
                // The server's result is returned unchanged, with no default substituted.
                PanoramaTask result = Channel.FindPanoTaskById(taskId);
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
            }
        }

        /// <summary>
        ///  根据拍摄工作ID查找工作所属的全景点
        /// </summary>
        /// <param name="taskId">拍摄工作ID</param>
        public IList<PanoramaPoint> FindPanoByTask(long taskId)
        {
            try
            {
                if (State != CommunicationState.Opened)
                    this.Open();
                // The list is the server's reply as received; no filtering happens on the client.
                IList<PanoramaPoint> dataList = Channel.FindPanoByTask(taskId);
                return dataList;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
            }
        }

        /// <summary>
        /// 查找所有的全景点
        /// </summary>
        public IList<PanoramaPoint> FindAllPano()
        {
            try
            {
                if (State != CommunicationState.Opened)
                    this.Open();
                IList<PanoramaPoint> dataList = Channel.FindAllPano();
                return dataList;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
            }
        }

        /// <summary>
        /// 查找所有的模板
        /// </summary>
        public IList<PanoramaTemplate> FindAllTemplate()
        {
            try
            {
                if (State != CommunicationState.Opened)
                    this.Open();
                // Same pass-through pattern as FindAllPano, against the template operation.
                IList<PanoramaTemplate> dataList = Channel.FindAllTemplate();
                return dataList;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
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
                if (State != CommunicationState.Opened)
                    this.Open();
                // One-way in effect: nothing comes back, so only an exception tells the caller the
                // insert failed.
                Channel.AddTemplate(t);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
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
                if (State != CommunicationState.Opened)
                    this.Open();
                // Deletion is by id only. Whether an unknown id is an error is left to the server.
                Channel.DeleteTemplate(templateId);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
            }
        }

        /// <summary>
        /// 获取Panos目录下的大小
        /// </summary>
        public long GetPanosSize()
        {
            try
            {
                if (State != CommunicationState.Opened)
                    this.Open();
                // GetPanosSize and GetPanosSizeM call separate server operations, and each value
                // is passed through without conversion.
                return Channel.GetPanosSize();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
            }
        }

        /// <summary>
        /// 获取Panos目录下的大小
        /// </summary>
        public long GetPanosSizeM()
        {
            try
            {
                if (State != CommunicationState.Opened)
                    this.Open();
                // The number is returned exactly as the GetPanosSizeM operation reports it.
                return Channel.GetPanosSizeM();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
            }
        }

        /// <summary>
        /// 获取所有的同步工作
        /// </summary>
        public IList<CloudWork> GetAllCloudWork()
        {
            try
            {
                if (State != CommunicationState.Opened)
                    this.Open();
                // The server's list is returned directly.
                return Channel.GetAllCloudWork();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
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
                if (State != CommunicationState.Opened)
                    this.Open();
                // Sends the whole work entity. The client does no validation and gets nothing
                // back.
                Channel.AddCloudWork(work);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
            }
        }

        /// <summary>
        /// 删除云同步工作
        /// </summary>
        public void DeleteCloudWork(long workId)
        {
            try
            {
                if (State != CommunicationState.Opened)
                    this.Open();
                // Removes by id. The outcome is known only through whether an exception arrives.
                Channel.DeleteCloudWork(workId);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
            }
        }

        /// <summary>
        /// 修改同步工作
        /// </summary>
        public void UpdateCloudWork(CloudWork work)
        {
            try
            {
                if (State != CommunicationState.Opened)
                    this.Open();
                // Update sends the full entity, the same way AddCloudWork does.
                Channel.UpdateCloudWork(work);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
            }
        }

        /// <summary>
        /// 获取Panos的文件名称
        /// </summary>
        public string GetPanosFielName()
        {
            try
            {
                if (State != CommunicationState.Opened)
                    this.Open();
                // The name is passed through unchanged, and finally then closes the channel as in
                // every other method.
                return Channel.GetPanosFielName();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                this.CloseOrAbort();
            }
        }

        private void CloseOrAbort()
        {
            try
            {
                if (State == CommunicationState.Faulted)
                    this.Abort();
                else
                    this.Close();
            }
            catch (Exception)
            {
                this.Abort();
                throw;
            }
        }




    }
}
