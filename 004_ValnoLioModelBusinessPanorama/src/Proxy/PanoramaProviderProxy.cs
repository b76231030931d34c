/*
 * Client-side facade over the panorama service: every public method builds a fresh
 * PanoramaWcfClient, passes its arguments on unchanged and hands back whatever that client
 * returns. No state is kept between calls, so methods can be called in any order, and each call
 * costs its own connect, request and close. Every failure comes out as a plain Exception with the
 * innermost Message and the original in its InnerException chain. This covers transport errors and
 * error texts reported by the service alike. Most methods are virtual, so a subclass can replace
 * single operations; GetSpliceCount and ClearWorkItem are not.
 */
using System;
using System.Collections.Generic;

using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.Commons;

namespace ValnoLio.Model.Business.Panorama.Proxy
{
    /// <summary>
    /// 业务类
    /// </summary>
    public class PanoramaProviderProxy : IPanoramaProviderProxy
    {
        #region 析构函数
        /// <summary>
        /// The finalizer has an empty body; the class owns no fields, so there is nothing to
        /// release.
        /// </summary>
        ~PanoramaProviderProxy()
        {
            //结束时执行
        }
        #endregion

        #region 获取PanoramaInfo
        /// <summary>
        /// 获取所有PanoramaInfo信息
        /// </summary>
        /// <returns></returns>
        public virtual IList<PanoramaInfo> GetAllInfos()
        {
            try
            {
                // A new client is created on every call because PanoramaWcfClient closes itself in
                // its finally block, and a closed WCF client cannot be opened again; reusing one
                // instance would fail from the second call on.
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                return panoramaService.GetAllInfos();
            }
            catch (Exception e)
            {
                // Rethrowing as a plain Exception drops the original type, so code that must tell
                // a CommunicationException or TimeoutException apart has to walk InnerException.
                // For an error text "X" from the service the caller gets three nested Exceptions,
                // all with Message "X".
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 获取PanoramaProgram
        /// <summary>
        /// 获取所有全景工程信息
        /// </summary>
        /// <returns></returns>
        public virtual IList<PanoramaProgram> GetAllPanoramaPrograms()
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                return panoramaService.GetAllPanoramaPrograms();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 根据panoramaProgramId取得单个全景工程信息
        /// <summary>
        /// 根据panoramaProgramId取得单个全景工程信息！
        /// </summary>
        /// <param name="panoramaProgramId"></param>
        /// <returns></returns>
        public virtual PanoramaProgram GetPanoramaProgramById(long panoramaProgramId)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // An id with no matching project is not turned into an error here; if the service
                // reports no error text, its result, null included, goes straight back to the
                // caller.
                return panoramaService.GetPanoramaProgramById(panoramaProgramId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 获取ShootWork
        /// <summary>
        /// 获取所有本次拍摄信息
        /// </summary>
        /// <returns></returns>
        public virtual IList<ShootWork> GetAllShootWorks()
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // The ShootWork entities arrive with their PanoramaProgram back-reference unset,
                // because that property is excluded from the data contract; only PanoramaProgramId
                // links each one to its project.
                return panoramaService.GetAllShootWorks();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 根据panoramaProgramId获取本次拍摄根据
        /// <summary>
        /// 根据panoramaProgramId取得本次拍摄信息列表
        /// </summary>
        /// <param name="panoramaProgramId"></param>
        /// <returns></returns>
        public virtual IList<ShootWork> GetShootWorksByProgramId(long panoramaProgramId)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // The id is forwarded as given; zero or a negative value is not checked here and
                // reaches the service as it is.
                return panoramaService.GetShootWorksByProgramId(panoramaProgramId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 根据shootWorkId取得单个本次拍摄信息
        /// <summary>
        /// 根据shootWorkId取得单个本次拍摄信息！
        /// </summary>
        /// <param name="shootWorkId"></param>
        /// <returns></returns>
        public virtual ShootWork GetShootWorkById(long shootWorkId)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // The returned ShootWork carries the IsChanged and IsDeleted values the service
                // serialized, because those flags travel through their private data-member fields.
                return panoramaService.GetShootWorkById(shootWorkId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 本次拍摄下的全景
        /// <summary>
        /// 根据shootId取得全景信息列表
        /// </summary>
        /// <param name="shootId"></param>
        /// <returns></returns>
        public virtual IList<PanoramaInfo> GetInfosByShootWorkId(long shootId)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // Each call opens its own connection, so loading the items of several shoot
                // sessions in a loop makes one connect and close per session.
                return panoramaService.GetInfosByShootWorkId(shootId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 根据panoramaInfoId取得单个全景信息ById
        /// <summary>
        /// 根据panoramaInfoId取得单个全景信息ById
        /// </summary>
        /// <param name="panoramaInfoId"></param>
        /// <returns></returns>
        public virtual PanoramaInfo GetPanoramaInfoById(long panoramaInfoId)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // There is no caching, so two calls for the same id make two round trips and
                // return two separate object graphs.
                return panoramaService.GetPanoramaInfoById(panoramaInfoId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 保存全景元素
        /// <summary>
        /// 保存一个全景元素，包括新增、修改、删除等操作！
        /// </summary>
        /// <param name="panoramaProgram"></param>
        public virtual void SavePanoramaProgram(PanoramaProgram panoramaProgram)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // This method only passes the object on and returns nothing; success is signalled
                // only by the absence of an exception.
                panoramaService.SavePanoramaProgram(panoramaProgram);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }

        #endregion

        #region 批量保存全景元素
        /// <summary>
        /// 批量保存全景元素，包括新增、修改、删除等操作！
        /// </summary>
        /// <param name="panoramaPrograms"></param>
        public virtual void SavePanoramaPrograms(IEnumerable<PanoramaProgram> panoramaPrograms)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // The whole sequence goes to the service in one request; an empty sequence is
                // forwarded as well rather than skipped here.
                panoramaService.SavePanoramaPrograms(panoramaPrograms);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 保存本次拍摄
        /// <summary>
        /// 保存一个本次拍摄，包括新增、修改、删除等操作！
        /// </summary>
        /// <param name="shootWork"></param>
        public virtual void SaveShootWork(ShootWork shootWork)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // A ShootWork cannot carry a ShootWorkNum, Name or Remark over its length limit,
                // because the entity's setters already threw when such a value was assigned.
                panoramaService.SaveShootWork(shootWork);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 批量保存本次拍摄
        /// <summary>
        /// 批量保存本次拍摄，包括新增、修改、删除等操作！
        /// </summary>
        /// <param name="ShootWorks"></param>
        public virtual void SaveShootWorks(IEnumerable<ShootWork> ShootWorks)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // All shoot sessions in the sequence travel in one request; if the call throws,
                // nothing here tells which of them, if any, were stored.
                panoramaService.SaveShootWorks(ShootWorks);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 保存全景
        /// <summary>
        /// 保存一个全景，包括新增、修改、删除等操作！
        /// </summary>
        /// <param name="panoramaInfo"></param>
        public virtual void SavePanoramaInfo(PanoramaInfo panoramaInfo)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // The caller's object is only serialized and is not updated by the call, so a
                // caller that needs what the service stored, such as a new id, has to read it back
                // through a lookup method.
                panoramaService.SavePanoramaInfo(panoramaInfo);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 批量保存全景
        /// <summary>
        /// 批量保存全景，包括新增、修改、删除等操作！
        /// </summary>
        /// <param name="panoramaInfos"></param>
        public virtual void SavePanoramaInfos(IEnumerable<PanoramaInfo> panoramaInfos)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                panoramaService.SavePanoramaInfos(panoramaInfos);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 全景系统处理
        /// <summary>
        /// 全景系统处理-wcf
        /// </summary>
        /// <param name="clientId">客户端Id(IP)</param>
        /// <param name="panoramaInfo">全景信息元素</param>
        /// <param name="potoImage">图片集</param>
        /// <param name="imageName">拼接图片名</param>
        /// <returns></returns>
        public virtual bool PanoramaHandle(string clientId, PanoramaInfo panoramaInfo, PotoImage[] potoImage, string imageName)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // Submits the image set and target image name for the given client id and returns
                // the service's boolean answer. A false result is returned as it is; only an error
                // text or a transport failure becomes an exception.
                return panoramaService.PanoramaHandle(clientId, panoramaInfo, potoImage, imageName);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 根据编号获取待处理项（Client使用）
        /// <summary>
        /// 根据编号获取待处理项（Client使用）
        /// </summary>
        /// <returns>返回全景处理列表信息元素(PanoramaItem)</returns>
        public virtual PanoramaItem GetWorkItemByNumber(string panoramaNumber)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // When no queued item matches the number and the service sends no error text, the
                // result, possibly null, is passed straight through.
                return panoramaService.GetWorkItemByNumber(panoramaNumber);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 获取列表行数（Client使用）
        /// <summary>
        /// 获取列表行数（Client使用）
        /// </summary>
        /// <returns>返回列表行数</returns>
        public virtual int GetWorkItemCount()
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // Each count is a fresh round trip, so a caller polling this on a timer opens and
                // closes one connection per tick.
                return panoramaService.GetWorkItemCount();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 获取指定的全景处理列表（Client使用）
        /// <summary>
        /// 获取指定的全景处理列表（Client使用）
        /// </summary>
        /// <returns>返回全景处理列表状态信息元素(WorkItemState)</returns>
        public virtual IList<WorkItemState> GetWorkItemState(string clientId)
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // The clientId picks which client's queue entries come back; it is forwarded
                // without checks, null included.
                return panoramaService.GetWorkItemState(clientId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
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
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // Unlike most members here this method is not virtual, so a subclass cannot
                // replace it; the count comes straight from the service on every call.
                return panoramaService.GetSpliceCount();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

        #region 清理处理队列（Client使用）
        /// <summary>
        /// 清理处理队列（Client使用）
        /// </summary>
        public void ClearWorkItem()
        {
            try
            {
                IPanoramaProviderProxy panoramaService = new PanoramaWcfClient();
                // Also not virtual. The clearing is done entirely by the service, and no local
                // state needs resetting afterwards because this class keeps none.
                panoramaService.ClearWorkItem();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }
        #endregion

    }
}
