/*
 * Exposes panorama records, shooting projects and shoots over WCF, and hands new photo sets to a
 * three-stage pipeline: splicing, image saving and multi-resolution tiling. Each data operation
 * forwards to the PanoramaProvider singleton inside a try/catch and logs the call. A failure comes
 * back to the client through the returnMsg out parameter rather than as a fault, with an empty
 * list, null or false as the result. PanoramaHandle admits a job under objLock, saves its record,
 * adds a WorkItemState to the static tempWorkStates list and queues a SpliceItem. GetWorkItemState
 * polls the three stage managers for each tracked job, copies their states onto the shared
 * entries, clears finished stage items and drops finished jobs once they are reported to their
 * client. GetAllClientWorkItem reclaims jobs whose tiling ended more than recoverTime minutes ago.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValnoLio.Model.Business.Panorama.Wcf.Contracts;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.Business;
using System.ServiceModel;
using ValnoLio.Model.Business.Panorama.Commons;

namespace ValnoLio.Model.Business.Panorama.Wcf.Services
{
    /// <summary>
    /// 全景服务类
    /// </summary>
     [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    [Serializable]
    public class PanoramaProviderService : IPanoramaProviderService
    {
        /// <summary>
        /// Static, so every per-call service instance writes to the same log.
        /// </summary>
        private static ILogger logger = LoggerFileFactory.Create("DataAccessLog");

        /// <summary>
        /// 处理最大数量
        /// </summary>
        internal static int maxHandlerNumber = 0;
        /// <summary>
        /// 回收时间
        /// </summary>
        internal static int recoverTime = 0;
        /// <summary>
        /// 临时工作项列表
        /// </summary>
        private static List<WorkItemState> tempWorkStates = new List<WorkItemState>();
        /// <summary>
        /// 全景处理锁对象
        /// </summary>
        private static object objLock = new object();
        /// <summary>
        /// 上一个分配的全景编号
        /// </summary>
        private static string lastPanoramaNumber = string.Empty;

        ~PanoramaProviderService()
        {
        }

        #region IPanoramaProviderService 成员

        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public IList<PanoramaInfo> GetAllInfos(out string returnMsg)
        {
            logger.Debug("开始执行获取全景信息");
            returnMsg = string.Empty;
            // Preset to an empty list so the catch path returns an empty collection rather than
            // null. The caller tells a failure from "no records" by whether returnMsg is
            // non-empty.
            IList<PanoramaInfo> panoramaInfos = new List<PanoramaInfo>();
            try
            {
                panoramaInfos = PanoramaProvider.GetInstance.GetAllInfos();
                logger.Debug(string.Format("执行获取全景信息执行成功，返回数量:{0}", panoramaInfos.Count));
                return panoramaInfos;
            }
            catch (Exception e)
            {
                logger.Error("全景服务类执行获取全景信息时出现异常", e);
                returnMsg = e.Message;
                return panoramaInfos;
            }


        }
        /// <summary>
        /// 根据拍摄作品Id获取
        /// </summary>
        /// <param name="shootId">拍摄作品Id</param>
        /// <param name="returnMsg">异常信息</param>
        /// <returns></returns>
        public IList<PanoramaInfo> GetInfosByShootWorkId(long shootId, out string returnMsg)
        {
            logger.Debug("全景服务类开始执行根据拍摄工作Id获取全景信息");
            // Same pattern as GetAllInfos: this empty list is what the catch path hands back along
            // with the exception message.
            IList<PanoramaInfo> panoramaInfos = new List<PanoramaInfo>();
            returnMsg = string.Empty;
            try
            {
                panoramaInfos = PanoramaProvider.GetInstance.GetInfosByShootWorkId(shootId);
                logger.Debug(string.Format("执行根据拍摄工作Id获取全景信息，拍摄工作Id:{0}，返回数量:{1}", shootId, panoramaInfos.Count));
                return panoramaInfos;
            }
            catch (Exception e)
            {
                logger.Error(string.Format("全景服务类执行根据拍摄工作Id获取全景信息时出现异常,拍摄工作Id:{0}", shootId), e);
                returnMsg = e.Message;
                return panoramaInfos;
            }
        }
        /// <summary>
        /// 根据全景信息Id获取全景信息
        /// </summary>
        /// <param name="panoramaInfoId">编号Id</param>
        /// <param name="returnMsg">异常信息</param>
        public PanoramaInfo GetPanoramaInfoById(long panoramaInfoId, out string returnMsg)
        {
            logger.Debug("全景服务类开始执行根据全景Id获取全景信息");
            returnMsg = string.Empty;
            try
            {
                PanoramaInfo item = null;
                item = PanoramaProvider.GetInstance.GetPanoramaInfoById(panoramaInfoId);
                // A null result with an empty returnMsg means no record has this Id. A null result
                // with a message means the lookup itself failed.
                logger.Debug(string.Format("全景服务类执行根据全景Id获取全景信息执行成功,全景Id:{0},返回值:{1}", panoramaInfoId, item == null ? "空值" : "不为空"));
                return item;
            }
            catch (Exception e)
            {
                logger.Error(string.Format("全景服务类执行根据全景Id获取全景信息时出现异常信息,全景Id:{0}", panoramaInfoId), e);
                returnMsg = e.Message;
                return null;
            }
        }
        /// <summary>
        /// 保存全景信息
        /// </summary>
        /// <param name="panoramaInfo">全景信息</param>
        public void SavePanoramaInfo(PanoramaInfo panoramaInfo, out string returnMsg)
        {
            logger.Debug("全景服务类开始执行保存一个全景信息");
            returnMsg = string.Empty;
            try
            {
                PanoramaProvider.GetInstance.SavePanoramaInfo(panoramaInfo);
                logger.Debug(string.Format("全景信服务类执行保存一个全景信息成功,全景编号:{0}", panoramaInfo.PanoramaNumber));
            }
            catch(Exception e)
            {
                // The number logged here is whatever the caller set on the object. Numbers for new
                // jobs are assigned in PanoramaHandle, not here.
                logger.Error(string.Format("全景信服务类执行保存一个全景信息时出现异常信息,全景编号:{0}",panoramaInfo.PanoramaNumber), e);
                returnMsg = e.Message;
            }
        }
        /// <summary>
        /// 保存一组全景信息
        /// </summary>
        /// <param name="panoramaInfos">一组全景信息</param>
        public void SavePnoramaInfos(IEnumerable<PanoramaInfo> panoramaInfos, out string returnMsg)
        {
            logger.Debug("全景服务类开始执行保存一组全景信息");
            returnMsg = string.Empty;
            try
            {
                // Calls the provider's SavePnoramaInfos. SavePanoramaInfos further down has the
                // same shape but calls the provider's SavePanoramaInfos.
                PanoramaProvider.GetInstance.SavePnoramaInfos(panoramaInfos);
                logger.Debug("全景服务类执行保存一组全景信息成功");
            }
            catch (Exception e)
            {
                logger.Error("全景服务类执行保存一组全景信息时出现异常信息", e);
                returnMsg = e.Message;
            }
        }
        /// <summary>
        /// 获取拍摄项目类信息
        /// </summary>
        /// <returns></returns>
        public IList<PanoramaProgram> GetAllPanoramaPrograms(out string returnMsg)
        {
            logger.Debug("全景类开始执行查询所拍摄项目");
            // As with the other list reads, this empty list is what the client gets back if the
            // provider call throws.
            IList<PanoramaProgram> programs = new List<PanoramaProgram>();
            returnMsg = string.Empty;
            try
            {
                programs = PanoramaProvider.GetInstance.GetAllPanoramaPrograms();
                logger.Debug(string.Format("全景类开始执行查询所拍摄项目成功,返回记录数:{0}", programs.Count));
                return programs;
            }
            catch (Exception e)
            {
                logger.Error("全景类执行查询所有拍摄项目时出现异常信息", e);
                returnMsg = e.Message;
                return programs;
            }
        }
        /// <summary>
        /// 获取项目实体类的某一条记录(根据其Id)
        /// </summary>
        /// <param name="panoramaProgramId">主键</param>
        /// <returns></returns>
        public PanoramaProgram GetPanoramaProgramById(long panoramaProgramId, out string returnMsg)
        {
            logger.Debug("全景类开始执行根据ID查询项目信息");
            returnMsg = string.Empty;
            try
            {
                PanoramaProgram item = null;
                item = PanoramaProvider.GetInstance.GetPanoramaProgramById(panoramaProgramId);
                logger.Debug(string.Format("全景类执行根据ID查询项目信息成功,拍摄项目Id:{0},返回值:{1}", panoramaProgramId, item == null ? "为空值" : "不为空"));
                return item;
            }
            catch (Exception e)
            {
                logger.Error(string.Format("全景类执行根据ID查询项目信息时出现异常信息,拍摄项目Id:{0}", panoramaProgramId), e);
                returnMsg = e.Message;
                return null;
            }
        }
        /// <summary>
        /// 获得所有拍摄项目中拍摄工作（这个接口用于拍摄项目的选择栏）
        /// </summary>
        /// <returns></returns>
        public IList<ShootWork> GetAllShootWorks(out string returnMsg)
        {
            logger.Debug("全景服务类开始执行获得所有拍摄项目中的所有拍摄工作");
            returnMsg = string.Empty;
            try
            {
                // This list is replaced by the provider result. Unlike most list methods here, the
                // catch path of this method returns null instead of an empty list.
                IList<ShootWork> works = new List<ShootWork>();
                works = PanoramaProvider.GetInstance.GetAllShootWorks();
                logger.Debug(string.Format("全景服务类执行获得所有拍摄项目中的所有拍摄工作成功,返回记录数:{0}", works.Count));
                return works;
            }
            catch (Exception e)
            {
                logger.Error("全景服务类执行获得所有拍摄项目中的所有拍摄工作时出现异常信息", e);
                returnMsg = e.Message;
                return null;
            }
        }
        /// <summary>
        /// 根据拍摄项目Id获得特定拍摄项目下的所有拍摄工作
        /// </summary>
        /// <param name="panoramaProgramId">拍摄项目Id</param>
        /// <returns></returns>
        public IList<ShootWork> GetShootWorksByProgramId(long panoramaProgramId, out string returnMsg)
        {
            logger.Debug("全景服务类开始执行根据拍摄项目Id获得特定拍摄项目下多所有拍摄工作");
            // This empty list is what the catch path returns for a failed lookup of this project's
            // shoots.
            IList<ShootWork> works = new List<ShootWork>();
            returnMsg = string.Empty;
            try
            {
                works = PanoramaProvider.GetInstance.GetShootWorksByProgramId(panoramaProgramId);
                logger.Debug(string.Format("全景服务类执行根据拍摄项目Id获得特定拍摄项目下多所有拍摄工作成功，拍摄项目Id:{0},返回记录数：{1}", panoramaProgramId, works.Count));
                return works;
            }
            catch (Exception e)
            {
                logger.Error(string.Format("全景服务类执行根据拍摄项目Id获得特定拍摄项目下多所有拍摄工作时出现异常信息,拍摄项目Id:{0}", panoramaProgramId), e);
                returnMsg = e.Message;
                return works;
            }
        }
        /// <summary>
        /// 依据其Id 获取拍摄工作（这个接口用于通过拍摄工作拿到拍摄工作中的标牌）
        /// </summary>
        /// <param name="shootWorkId">拍摄工作Id</param>
        /// <returns></returns>
        public ShootWork GetShootWorkById(long shootWorkId, out string returnMsg)
        {
            logger.Debug("全景服务类开始执行根据其Id 获取拍摄工作");
            returnMsg = string.Empty;
            try
            {
                ShootWork item = null;
                item = PanoramaProvider.GetInstance.GetShootWorkById(shootWorkId);
                logger.Debug(string.Format("全景服务类执行根据Id获取拍摄工作成功,拍摄工作Id:{0},返回值:{1}", shootWorkId,item==null?"为空值":"不为空"));
                return item;
            }
            catch (Exception e)
            {
                logger.Error(string.Format("全景服务类执行根据Id获取拍摄工作时出现异常信息,拍摄工作Id:{0}",shootWorkId), e);
                returnMsg = e.Message;
                return null;
            }
        }
        /// <summary>
        /// 保存项目类中的某一条记录（这个接口用于新建，编辑项目时）
        /// </summary>
        /// <param name="panoramaProgram">项目实体类</param>
        public void SavePanoramaProgram(PanoramaProgram panoramaProgram, out string returnMsg)
        {
            logger.Debug("全景服务类开始执行保存一个项目");
            returnMsg = string.Empty;
            try
            {
                // Covers both creating and editing a project; the provider decides which one
                // applies.
                PanoramaProvider.GetInstance.SavePanoramaProgram(panoramaProgram);
                logger.Debug("全景服务类开始执行保存一个项目");
            }
            catch (Exception e)
            {
                logger.Error("全景服务类执行保存一个项目时出现异常信息", e);
                returnMsg = e.Message;
            }
        }
        /// <summary>
        /// 保存一组项目（用于补齐项目Id）
        /// </summary>
        /// <param name="panoramaPrograms">一组项目</param>
        public void SavePanoramaPrograms(IEnumerable<PanoramaProgram> panoramaPrograms, out string returnMsg)
        {
            logger.Debug("全景服务类开始执行保存一组项目");
            returnMsg = string.Empty;
            try
            {
                // Errors from the whole batch surface as a single returnMsg, with no indication of
                // which item failed.
                PanoramaProvider.GetInstance.SavePanoramaPrograms(panoramaPrograms);
                logger.Debug("全景服务类执行保存一组项目成功");
            }
            catch (Exception e)
            {
                logger.Error("全景服务类执行保存一组项目时出现异常信息", e);
                returnMsg = e.Message;
            }
        }
        /// <summary>
        /// 保存拍摄类中的某一条记录
        /// </summary>
        /// <param name="shootWork"></param>
        public void SaveShootWork(ShootWork shootWork, out string returnMsg)
        {
            logger.Debug("全景服务类开始执行保存一个拍摄工作");
            returnMsg = string.Empty;
            try
            {
                PanoramaProvider.GetInstance.SaveShootWork(shootWork);
                logger.Debug("全景服务类执行保存一个拍摄工作成功");
            }
            catch (Exception e)
            {
                logger.Error("全景服务类执行保存一个拍摄工作时出现异常信息", e);
                returnMsg = e.Message;
            }
        }
        /// <summary>
        ///保存一组拍摄
        /// </summary>
        /// <param name="shootWorks"></param>
        public void SaveShootWorks(IEnumerable<ShootWork> shootWorks, out string returnMsg)
        {
            logger.Debug("全景服务类开始执行保存一组拍摄工作");
            returnMsg = string.Empty;
            try
            {
                // Like the other batch saves, a failure is reported only through returnMsg and the
                // log.
                PanoramaProvider.GetInstance.SaveShootWorks(shootWorks);
                logger.Debug("全景服务类执行保存一组拍摄工作成功");
            }
            catch(Exception e)
            {
                logger.Error("全景服务类执行保存一组拍摄工作时出现异常信息", e);
                returnMsg = e.Message;
            }
        }
        /// <summary>
        /// 保存一些全景信息
        /// </summary>
        /// <param name="panoramaInfos"></param>
        public void SavePanoramaInfos(IEnumerable<PanoramaInfo> panoramaInfos, out string returnMsg)
        {
            logger.Debug("全景服务类开始执行保存一组全景信息");
            returnMsg = string.Empty;
            try
            {
                // Forwards to the provider's SavePanoramaInfos, the counterpart of
                // SavePnoramaInfos above.
                PanoramaProvider.GetInstance.SavePanoramaInfos(panoramaInfos);
                logger.Debug("全景服务类执行保存一组全景信息成功");
            }
            catch(Exception e)
            {
                logger.Error("全景服务类执行保存一组全景信息时出现异常信息", e);
                returnMsg = e.Message;
            }
        }

        /// <summary>
        /// 全景处理
        ///     clientId 客户端Id
        ///     panoramaInfo 全景对象
        ///     potoImage 原始图片数据
        ///imageName原始图片名称
        ///     返回值 是否已接收处理
        /// </summary>
        public bool PanoramaHandle(string clientId, PanoramaInfo panoramaInfo, PotoImage[] potoImage,string imageName, out string returnMsg)
        {
            //全景拼接列表对象
            lock (objLock)
            {
                returnMsg = string.Empty;
                // Queue lengths are read inside the lock, so concurrent PanoramaHandle calls see
                // each other's enqueued splice jobs. For example, with maxHandlerNumber 3 and
                // splice, save and tiling queues of 2, 0 and 1, the job is accepted. A splice
                // queue of 3 would reject it.
                int spliceQueueCount = SpliceManage.Instance.GetQueueCount();
                int panoramaQueueCount = PanoramaImageManage.Instance.GetQueueCount();
                int kMakeQueueCount = KmakeMultiresManage.Instance.GetQueueCount();
                try
                {
                    // A rejection returns false with an empty returnMsg. That is how a caller
                    // tells a full pipeline apart from a failure, which returns false with a
                    // message.
                    if (maxHandlerNumber == 0 || (spliceQueueCount < maxHandlerNumber && panoramaQueueCount < maxHandlerNumber && kMakeQueueCount < maxHandlerNumber))
                    {
                        logger.Debug("全景服务类开始执全景处理");
                        //赋值全景编号
                        string newNumber;
                        do
                        {
                            newNumber = DateTime.Now.ToString("yyyyMMddHHmmssff");
                        } while (newNumber == lastPanoramaNumber);
                        lastPanoramaNumber = newNumber;
                        panoramaInfo.PanoramaNumber = newNumber;
                        // PanoramaNumber is the local time formatted as a 16-digit string down to
                        // hundredths of a second. XmlUrl is a relative path of the form
                        // \<number>\<number>.xml, so each job's output sits in a folder named
                        // after its number.
                        panoramaInfo.XmlUrl = "\\" + panoramaInfo.PanoramaNumber.ToString().Trim() + "\\" + panoramaInfo.PanoramaNumber + ".xml";
                        // The record is saved before any work is queued. If this save throws, the
                        // method returns false and nothing is added to tempWorkStates or the
                        // splice queue.
                        PanoramaProvider.GetInstance.SavePanoramaInfo(panoramaInfo);
                        logger.Debug(string.Format("全景服务类执行全景处理时保存数据成功,全景编号:{0},路径:{1},图片名称：{2}", panoramaInfo.PanoramaNumber, panoramaInfo.XmlUrl,imageName));
                        //生成图片
                        SpliceItem backItem = new SpliceItem();
                        // The splice item carries the raw images, the image name, the job number
                        // and the client, and goes to the first stage.
                        backItem.PotoImage = potoImage;
                        backItem.ImageName = imageName;
                        backItem.PanoramaNumber = panoramaInfo.PanoramaNumber;
                        backItem.ClientId = clientId;
                        // This entry is the client-facing progress record that GetWorkItemState
                        // fills from the stage managers by matching PanoramaNumber. It is added
                        // before DoWork, so the job is tracked from the moment it is queued.
                        WorkItemState itemState = new WorkItemState();
                        itemState.PanoramaNumber = panoramaInfo.PanoramaNumber;
                        itemState.ClientId = clientId;
                        itemState.ImageName = imageName;
                        tempWorkStates.Add(itemState);
                        // Only the splice stage is queued here. The image-saving and tiling
                        // managers are later looked up by the same panorama number, which ties the
                        // three stages to one tracked entry.
                        SpliceManage.Instance.DoWork(backItem);
                        logger.Debug(string.Format("全景服务类执行全景处理执行服务成功,全景编号:{0}，图片名称:{1}", panoramaInfo.PanoramaNumber, imageName));
                        return true;
                    }
                    else
                        return false;
                }
                catch (Exception e)
                {
                    logger.Error(string.Format("全景服务类执行全景处理服务时出现异常信息,全景编号：{0},图版名称:{1}", panoramaInfo.PanoramaNumber, imageName), e);
                    returnMsg = e.Message;
                    return false;
                }
            }
        }
        /// <summary>
        /// 根据工作项编号获取拼接执行工作
        /// </summary>
        /// <param name="PanoramaNumber">全景编号</param>
        /// <returns></returns>
        public PanoramaItem GetWorkItemByNumber(string PanoramaNumber, out string returnMsg)
        {
            returnMsg = string.Empty;
            return null;
        }
        /// <summary>
        /// 获取工作项总数
        /// </summary>
        /// <returns></returns>
        public int GetWorkItemCount(out string returnMsg)
        {
            logger.Debug("全景服务类开始执行获取保存全景图片工作的数量");
            returnMsg = string.Empty;
            try
            {
                int count = 0;
                // Reports only the image-saving manager's WorkItemCount, not the splice or tiling
                // stages.
                count = PanoramaImageManage.Instance.WorkItemCount;
                logger.Debug("全景服务类执行获取保存全景图片工作的数量成功");
                return count;
            }
            catch (Exception e)
            {
                logger.Error("全景服务类执行获取保存全景图片工作的数量时出现异常信息", e);
                returnMsg = e.Message;
                return 0;
            }
        }

        /// <summary>
        /// 获取工作项的状态
        /// </summary>
        /// <param name="clientId">客户端Id</param>
        /// <returns></returns>
        public IList<WorkItemState> GetWorkItemState(string clientId, out string returnMsg)
        {
            returnMsg = string.Empty;
            IList<WorkItemState> itemState = new List<WorkItemState>();
            // With no tracked jobs, the managers are not consulted and an empty list is returned.
            lock (objLock)
            {
                if (tempWorkStates.Count > 0)
                {
                    try
                    {
                        // Walks every tracked job, not only this client's. Each poll therefore also
                        // advances and cleans up other clients' entries, while only the caller's
                        // entries are returned.
                        for (int i = 0; i < tempWorkStates.Count; i++)
                        {
                            var itemAppState = tempWorkStates[i];
                            // Splice stage: its state is copied onto the shared entry while the
                            // manager still holds the item.
                            var spliceItem = SpliceManage.Instance.GetWorkItemByNumber(itemAppState.PanoramaNumber);
                            if (spliceItem != null)
                            {
                                itemAppState.MontageState = spliceItem.State;
                                // Year 1 is the default DateTime, meaning the item has not started, so
                                // BeginDateTime stays unset instead of showing a placeholder time.
                                if (spliceItem.StartTime.Year != 1)
                                    itemAppState.BeginDateTime = spliceItem.StartTime.ToString("yyyy-MM-dd HH:mm:ss");
                                // An exception message is acted on once. The record's state is set to
                                // 0 through UpdatePanoramaInfoState, the message is logged, and then it
                                // is cleared so later polls do not repeat the update.
                                if (!string.IsNullOrEmpty(spliceItem.Message) && spliceItem.State == KmakeState.Exception)
                                {
                                    PanoramaProvider.GetInstance.UpdatePanoramaInfoState(itemAppState.PanoramaNumber, 0);
                                    logger.Debug(string.Format("全景服务类执行获取拼接状态过程中返回错误信息,全景编号:{0},提示信息:{1}", itemAppState.PanoramaNumber, spliceItem.Message));
                                    spliceItem.Message = string.Empty;
                                }
                                // A stage item is cleared from its manager only once its end time is
                                // later than its start and it is in a final state. After that,
                                // GetWorkItemByNumber yields null and the entry keeps the last copied
                                // state.
                                if (spliceItem.EndTime > spliceItem.StartTime && (spliceItem.State == KmakeState.Completed || spliceItem.State == KmakeState.Exception))
                                {
                                    SpliceManage.Instance.ClearWorkByPanoramaNumber(itemAppState.PanoramaNumber);
                                }
                            }
                            // Image-saving stage, handled by the same rules as splicing, fills
                            // SaveImageState.
                            var saveImageItem = PanoramaImageManage.Instance.GetWorkItemByNumber(itemAppState.PanoramaNumber);
                            if (saveImageItem != null)
                            {
                                itemAppState.SaveImageState = saveImageItem.State;
                                if (!string.IsNullOrEmpty(saveImageItem.Message) && saveImageItem.State == KmakeState.Exception)
                                {
                                    PanoramaProvider.GetInstance.UpdatePanoramaInfoState(itemAppState.PanoramaNumber, 0);
                                    logger.Debug(string.Format("全景服务类执行获取保存图片过程中返回错误信息,全景编号:{0},提示信息:{1}", itemAppState.PanoramaNumber, saveImageItem.Message));
                                    saveImageItem.Message = string.Empty;
                                }
                                if (saveImageItem.EndTime > saveImageItem.StartTime && (saveImageItem.State == KmakeState.Completed || saveImageItem.State == KmakeState.Exception))
                                {
                                    PanoramaImageManage.Instance.ClearWorkByPanoramaNumber(itemAppState.PanoramaNumber);
                                }
                            }
                            // Tiling is the last stage. Its completion also stamps EndDateTime, which
                            // is what allows the entry to be removed below and by
                            // GetAllClientWorkItem.
                            var multiresItem = KmakeMultiresManage.Instance.GetWorkItemByNumber(itemAppState.PanoramaNumber);
                            if (multiresItem != null)
                            {
                                itemAppState.MultiresState = multiresItem.State;
                                if (!string.IsNullOrEmpty(multiresItem.Message) && itemAppState.MultiresState == KmakeState.Exception)
                                {
                                    PanoramaProvider.GetInstance.UpdatePanoramaInfoState(itemAppState.PanoramaNumber, 0);
                                    logger.Debug(string.Format("全景服务类执行获取拆分状态过程中返回错误信息,全景编号:{0},提示信息:{1}", itemAppState.PanoramaNumber, multiresItem.Message));
                                    multiresItem.Message = string.Empty;
                                }
                                if (multiresItem.EndTime > multiresItem.StartTime && (multiresItem.State == KmakeState.Completed || multiresItem.State == KmakeState.Exception))
                                {
                                    KmakeMultiresManage.Instance.ClearWorkByPanoramaNumber(itemAppState.PanoramaNumber);
                                    itemAppState.EndDateTime = multiresItem.EndTime.ToString("yyyy-MM-dd HH:mm:ss");
                                }
                            }
                        }
                        // FindAll builds a separate list holding the same entry objects. Removing them
                        // from tempWorkStates on the next line therefore still lets this response
                        // carry their final state.
                        itemState = tempWorkStates.FindAll(s => s.ClientId ==clientId);
                        // An entry is dropped only after its own client has been handed it with an
                        // EndDateTime and a final tiling state. A finished job thus reaches its client
                        // in the same poll that removes it.
                        tempWorkStates.RemoveAll(s => s.ClientId == clientId && !string.IsNullOrEmpty(s.EndDateTime) && (s.MultiresState==KmakeState.Completed || s.MultiresState ==KmakeState.Exception));
                    }
                    catch(Exception e)
                    {
                        // Errors are logged and returned in returnMsg. The caller gets whatever
                        // was collected by then, which is the empty list if the failure came before
                        // FindAll.
                        logger.Error("全景服务类执行获取工作执行状态时出现异常信息", e);
                        returnMsg = e.Message;
                    }
                }
            }
            return itemState;
        }
        /// <summary>
        /// 清空工作项的内容
        /// </summary>
        public void ClearWorkItem(out string returnMsg)
        {
            returnMsg = string.Empty;
            try
            {
                // Empties the progress list and all three managers' item lists together, dropping
                // every client's jobs, not only the caller's.
                lock (objLock)
                {
                    tempWorkStates.Clear();
                    SpliceManage.Instance.ClearWorkItem();
                    PanoramaImageManage.Instance.ClearWorkItem();
                    KmakeMultiresManage.Instance.ClearWorkItem();
                }
            }
            catch(Exception e)
            {
                logger.Error("清空工作列表中内容时出现异常信息", e);
                returnMsg = e.Message;
            }
        }
        /// <summary>
        /// 获取拼接队列数量
        /// </summary>
        /// <returns></returns>
        public int GetSpliceCount(out string returnMsg)
        {
            returnMsg = string.Empty;
            try
            {
                // Counts the splice stage by fetching its queue list, rather than through the
                // GetQueueCount call that PanoramaHandle uses.
                IList<SpliceItem> lstSpliceItem = SpliceManage.Instance.GetQueue();
                return lstSpliceItem.Count;
            }
            catch(Exception e)
            {
                logger.Error("获取拼接队列数量时出现异常信息", e);
                returnMsg = e.Message;
                return 0;
            }
        }


        #endregion

        /// <summary>
        /// 回收超时的工作项
        /// </summary>
        internal static void GetAllClientWorkItem()
        {
            // Internal and static, outside the service contract, so it runs only when invoked from
            // within the assembly. It uses the same recoverTime for both of its steps.
            lock (objLock)
            {
                if (tempWorkStates.Count > 0)
                {
                    // Step one drops entries whose EndDateTime is more than recoverTime minutes old.
                    // For example, with recoverTime 30, an entry that ended at 10:00 is removed by any
                    // call after 10:30. DateTime.Parse reads back the yyyy-MM-dd HH:mm:ss text written
                    // here and in GetWorkItemState.
                    tempWorkStates.RemoveAll(s => !string.IsNullOrEmpty(s.EndDateTime) && DateTime.Parse(s.EndDateTime).AddMinutes(recoverTime)<DateTime.Now);
                    for (int i = 0; i < tempWorkStates.Count;i++)
                    {
                        WorkItemState itemAppState = tempWorkStates[i];
                        // Step two looks up each remaining entry's tiling item. If that item's EndTime
                        // plus recoverTime has passed, the entry is stamped with EndDateTime and the
                        // job is cleared from all three managers. The next call's first step then
                        // removes the entry.
                        KmakeItem multiresItem = KmakeMultiresManage.Instance.GetWorkItemByNumber(itemAppState.PanoramaNumber);
                        if (multiresItem != null)
                        {
                            if (multiresItem.EndTime > multiresItem.StartTime && multiresItem.EndTime.AddMinutes(recoverTime) < DateTime.Now)
                            {
                                itemAppState.EndDateTime = multiresItem.EndTime.ToString("yyyy-MM-dd HH:mm:ss");
                                SpliceManage.Instance.ClearWorkByPanoramaNumber(itemAppState.PanoramaNumber);
                                PanoramaImageManage.Instance.ClearWorkByPanoramaNumber(itemAppState.PanoramaNumber);
                                KmakeMultiresManage.Instance.ClearWorkByPanoramaNumber(itemAppState.PanoramaNumber);
                            }
                        }
                    }
                }
            }
        }
    }
}
