/*
 * WCF client that implements the panorama proxy interface against the configured
 * IPanoramaProviderService endpoint. Every method opens the channel if it is not open and invokes
 * the matching service operation. The service reports failures through an out errorMessage string
 * rather than a fault, so a non-empty message is turned into an exception, and the client is
 * closed in finally (aborted when the call faulted it). Because Close runs after every call, an instance serves exactly one
 * operation, and PanoramaProviderProxy creates a new one per request. The class has no access
 * modifier, so it is internal to its assembly.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System;

using ValnoLio.Frameworks;
using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.Commons;
using ValnoLio.Model.Business.Panorama.Wcf.Contracts;

namespace ValnoLio.Model.Business.Panorama.Proxy
{
	/// <summary>
	/// 全景服务的Wcf客户端
	/// </summary>
	class PanoramaWcfClient : ClientBase<IPanoramaProviderService>, IPanoramaProviderProxy
	{
        #region 析构函数
        /// <summary>
        /// The finalizer is empty; the channel is released by the Close call each method makes, not
        /// here.
        /// </summary>
        ~PanoramaWcfClient()
        {
            //结束时执行
        }
        #endregion

        #region 获取PanoramaInfo
        /// <summary>
        /// 获取所有PanoramaInfo信息
        /// </summary>
        /// <returns></returns>
        public IList<PanoramaInfo> GetAllInfos()
        {
            IList<PanoramaInfo> result = new List<PanoramaInfo>();
            string errorMessage = string.Empty;
            try
            {
                // A freshly built client is in the Created state, so this opens it; on an instance
                // that has already been closed, Open throws and the call fails through the catch
                // below.
                if (State != CommunicationState.Opened)
                    Open();

                // The out parameter carries the service's own error text; a null or empty string
                // means the operation succeeded.
                result = Channel.GetAllInfos(out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // Thrown inside the try so that it passes through the same catch and is
                    // wrapped like a transport failure, giving callers one exception shape.
                    throw new Exception(errorMessage);
                }

                return result;
            }
            catch (Exception e)
            {
                // Wrapping copies the Message and keeps the original as InnerException, so a
                // service text "X" ends up as Exception("X") holding Exception("X").
                throw new Exception(e.Message, e);
            }
            finally
            {
                // Runs on success and on failure, so the connection is never left open, and it
                // also ends this instance's usable life.
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 获取PanoramaProgram
        /// <summary>
        /// 获取所有全景工程信息
        /// </summary>
        /// <returns></returns>
        public IList<PanoramaProgram> GetAllPanoramaPrograms()
        {
            IList<PanoramaProgram> result = new List<PanoramaProgram>();
            string errorMessage = string.Empty;
            try
            {
                if (State != CommunicationState.Opened)
                    Open();

                result = Channel.GetAllPanoramaPrograms(out errorMessage);

                // Checked after the call returns, so any list the service also sent is discarded
                // when an error text is present.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }

                return result;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 根据panoramaProgramId取得单个全景工程信息
        /// <summary>
        /// 根据panoramaProgramId取得单个全景工程信息！
        /// </summary>
        /// <param name="panoramaProgramId"></param>
        /// <returns></returns>
        public PanoramaProgram GetPanoramaProgramById(long panoramaProgramId)
        {
            PanoramaProgram item = null;
            string errorMessage = string.Empty;
            try
            {
                if (State != CommunicationState.Opened)
                    Open();

                // If the id has no match and the service reports no error text, item is returned
                // as the service sent it, null included.
                item = Channel.GetPanoramaProgramById(panoramaProgramId, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }

                return item;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 获取ShootWork
        /// <summary>
        /// 获取所有本次拍摄信息
        /// </summary>
        /// <returns></returns>
        public IList<ShootWork> GetAllShootWorks()
        {
            IList<ShootWork> result = new List<ShootWork>();
            string errorMessage = string.Empty;
            try
            {
                // Each call deserializes new ShootWork objects; nothing is cached between calls.
                if (State != CommunicationState.Opened)
                    Open();

                result = Channel.GetAllShootWorks(out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }

                return result;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 根据panoramaProgramId获取本次拍摄根据
        /// <summary>
        /// 根据panoramaProgramId取得本次拍摄信息列表
        /// </summary>
        /// <param name="panoramaProgramId"></param>
        /// <returns></returns>
        public IList<ShootWork> GetShootWorksByProgramId(long panoramaProgramId)
        {
            IList<ShootWork> result = new List<ShootWork>();
            string errorMessage = string.Empty;
            try
            {
                if (State != CommunicationState.Opened)
                    Open();

                // The program id is sent as given; what an unknown or zero id returns is up to the
                // service.
                result = Channel.GetShootWorksByProgramId(panoramaProgramId, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }

                return result;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 根据shootWorkId取得单个本次拍摄信息
        /// <summary>
        /// 根据shootWorkId取得单个本次拍摄信息！
        /// </summary>
        /// <param name="shootWorkId"></param>
        /// <returns></returns>
        public ShootWork GetShootWorkById(long shootWorkId)
        {
            ShootWork item = null;
            string errorMessage = string.Empty;
            try
            {
                if (State != CommunicationState.Opened)
                    Open();

                // The ShootWork comes back with its IsChanged and IsDeleted flags as the service
                // serialized them.
                item = Channel.GetShootWorkById(shootWorkId, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }

                return item;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 本次拍摄下的全景
        /// <summary>
        /// 根据shootId取得全景信息列表
        /// </summary>
        /// <param name="shootId"></param>
        /// <returns></returns>
        public IList<PanoramaInfo> GetInfosByShootWorkId(long shootId)
        {
            IList<PanoramaInfo> result = new List<PanoramaInfo>();
            string errorMessage = string.Empty;
            try
            {
                if (State != CommunicationState.Opened)
                    Open();

                result = Channel.GetInfosByShootWorkId(shootId, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }

                return result;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 根据panoramaInfoId取得单个全景信息
        /// <summary>
        /// 根据panoramaInfoId取得单个全景信息
        /// </summary>
        /// <param name="panoramaInfoId"></param>
        /// <returns></returns>
        public PanoramaInfo GetPanoramaInfoById(long panoramaInfoId)
        {
            PanoramaInfo item = null;
            string errorMessage = string.Empty;
            try
            {
                if (State != CommunicationState.Opened)
                    Open();

                item = Channel.GetPanoramaInfoById(panoramaInfoId, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // When both an item and an error text come back, the error wins and the item
                    // is dropped.
                    throw new Exception(errorMessage);
                }

                return item;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 保存全景工程
        /// <summary>
        /// 保存一个全景工程，包括新增、修改、删除等操作！
        /// </summary>
        /// <param name="panoramaProgram"></param>
        public void SavePanoramaProgram(PanoramaProgram panoramaProgram)
        {
            string errorMessage = string.Empty;
            try
            {
                if (State != CommunicationState.Opened)
                    Open();

                // Save operations return nothing; the object is only serialized for the request,
                // so ids or versions the service assigns are not written back into the caller's
                // instance.
                Channel.SavePanoramaProgram(panoramaProgram, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 批量保存全景工程
        /// <summary>
        /// 批量保存全景工程，包括新增、修改、删除等操作！
        /// </summary>
        /// <param name="panoramaPrograms"></param>
        public void SavePanoramaPrograms(IEnumerable<PanoramaProgram> panoramaPrograms)
        {
            string errorMessage = string.Empty;
            try
            {
                if (State != CommunicationState.Opened)
                    Open();

                // The whole sequence travels in one request; this method neither splits it nor
                // skips an empty one.
                Channel.SavePanoramaPrograms(panoramaPrograms, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // A failed batch reports one error text for the whole sequence; nothing here
                    // tells which items, if any, were stored.
                    throw new Exception(errorMessage);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 保存本次拍摄
        /// <summary>
        /// 保存一个本次拍摄，包括新增、修改、删除等操作！
        /// </summary>
        /// <param name="shootWork"></param>
        public void SaveShootWork(ShootWork shootWork)
        {
            try
            {
                string errorMessage = string.Empty;

                if (State != CommunicationState.Opened)
                    Open();

                // A ShootWork that reaches this point has passed its setters' length checks, so
                // ShootWorkNum, Name and Remark are within 64, 256 and 512 characters.
                Channel.SaveShootWork(shootWork, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 批量保存本次拍摄
        /// <summary>
        /// 批量保存本次拍摄，包括新增、修改、删除等操作！
        /// </summary>
        /// <param name="shootWorks"></param>
        public void SaveShootWorks(IEnumerable<ShootWork> shootWorks)
        {
            try
            {
                string errorMessage = string.Empty;

                if (State != CommunicationState.Opened)
                    Open();

                // Each ShootWork in the sequence carries its own IsChanged and IsDeleted flags to
                // the service along with its fields.
                Channel.SaveShootWorks(shootWorks, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 保存全景
        /// <summary>
        /// 保存一个全景，包括新增、修改、删除等操作！
        /// </summary>
        /// <param name="panoramaInfo"></param>
        public void SavePanoramaInfo(PanoramaInfo panoramaInfo)
        {
            try
            {
                string errorMessage = string.Empty;

                if (State != CommunicationState.Opened)
                    Open();

                // Only the error text decides success; there is no return value to check.
                Channel.SavePanoramaInfo(panoramaInfo, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 批量保存全景
        /// <summary>
        /// 批量保存全景，包括新增、修改、删除等操作！
        /// </summary>
        /// <param name="panoramaInfos"></param>
        public void SavePanoramaInfos(IEnumerable<PanoramaInfo> panoramaInfos)
        {
            string errorMessage = string.Empty;
            try
            {
                if (State != CommunicationState.Opened)
                    Open();

                // Batch form of SavePanoramaInfo, sent in a single request.
                Channel.SavePanoramaInfos(panoramaInfos, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 全景系统处理
        /// <summary>
        /// 全景系统处理-Wcf
        /// </summary>
        /// <param name="clientId">客户端Id(IP)</param>
        /// <param name="panoramaInfo">全景信息元素</param>
        /// <param name="potoImage">图片集</param>
        /// <param name="imageName">拼接图片名</param>
        /// <returns></returns>
        public bool PanoramaHandle(string clientId, PanoramaInfo panoramaInfo, PotoImage[] potoImage, string imageName)
        {
            try
            {
                string errorMessage = string.Empty;
                bool result = false;

                if (State != CommunicationState.Opened)
                    Open();

                // The boolean is the service's own answer for this submission; false is returned
                // normally, and only a non-empty error text becomes an exception.
                result = Channel.PanoramaHandle(clientId, panoramaInfo, potoImage, imageName, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }

                return result;
            }
            catch (Exception e)
            {
                // Transport errors such as CommunicationException or TimeoutException are wrapped
                // the same way, so callers check InnerException to tell them from a service error
                // text.
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 根据编号获取待处理项（Client使用）
        /// <summary>
        /// 根据编号获取待处理项（Client使用）
        /// </summary>
        /// <returns>返回全景处理列表信息元素(PanoramaItem)</returns>
        public PanoramaItem GetWorkItemByNumber(string PanoramaNumber)
        {
            try
            {
                string errorMessage = string.Empty;
                PanoramaItem workItem = null;

                if (State != CommunicationState.Opened)
                    Open();

                // Looks up one queued item by its number; a null workItem with no error text is
                // returned as it is.
                workItem = Channel.GetWorkItemByNumber(PanoramaNumber, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }

                return workItem;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                // The finally also runs after the return above, so the connection is closed once
                // workItem has been read.
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 获取列表行数（Client使用）
        /// <summary>
        /// 获取列表行数（Client使用）
        /// </summary>
        /// <returns>返回列表行数</returns>
        public int GetWorkItemCount()
        {
            string errorMessage = string.Empty;
            try
            {
                int result = 0;

                if (State != CommunicationState.Opened)
                {
                    Open();
                }

                // The count is whatever the service reports at this moment; each repeated call
                // costs one open and close.
                result = Channel.GetWorkItemCount(out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }

                return result;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 获取指定的全景处理列表（Client使用）
        /// <summary>
        /// 获取指定的全景处理列表（Client使用）
        /// </summary>
        /// <returns>返回全景处理列表状态信息元素(WorkItemState)</returns>
        public IList<WorkItemState> GetWorkItemState(string clientId)
        {
            string errorMessage = string.Empty;
            IList<WorkItemState> workItemStates = new List<WorkItemState> { };

            try
            {
                if (State != CommunicationState.Opened)
                {
                    Open();
                }

                // Entries for the given clientId come back as a list; null or unknown ids are
                // forwarded unchanged and the service's answer is returned.
                workItemStates = Channel.GetWorkItemState(clientId, out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }
                return workItemStates;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 获取正处于拼接的列表行数（Client使用）
        /// <summary>
        /// 获取正处于拼接的列表行数（Client使用）
        /// </summary>
        /// <returns>返回拼接数量</returns>
        public int GetSpliceCount()
        {
            string errorMessage = string.Empty;
            int spliceCount = 0;
            try
            {
                if (State != CommunicationState.Opened)
                {
                    Open();
                }

                // Returns the service's count of items being stitched; the local zero is only a
                // starting value and is never returned on failure, because failures throw.
                spliceCount = Channel.GetSpliceCount(out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }

                return spliceCount;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

        #region 清理处理队列（Client使用）
        /// <summary>
        /// 清理处理队列（Client使用）
        /// </summary>
        public void ClearWorkItem()
        {
            string errorMessage = string.Empty;
            try
            {
                if (State != CommunicationState.Opened)
                {
                    Open();
                }

                // The queue is cleared on the service; the only signal back is the error text
                // checked next.
                Channel.ClearWorkItem(out errorMessage);

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }

            }
            catch (Exception e)
            {
                // Clearing the queue gives the same exception shape as every other operation: a
                // plain Exception wrapping the cause.
                throw new Exception(e.Message, e);
            }
            finally
            {
                // As elsewhere, closing here means this client cannot be used for a further call.
                if (State == CommunicationState.Faulted)
                    Abort();
                else
                    Close();
            }
        }
        #endregion

    }
}
