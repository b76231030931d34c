/*
 * Business-layer gateway between callers and the DAO classes for panorama infos, shooting programs
 * and shoot works. Every data method takes the one static lock objLock, creates a fresh DAO and
 * hands the query or save to it, so calls through this class run one at a time across threads.
 * Single-item saves first look up an existing record by trimmed name and refuse a duplicate; batch
 * saves either check each item in turn or pass the whole set straight to the DAO. Any failure,
 * including the argument checks, is logged to the DataAccessLog logger and rethrown as a plain
 * Exception that wraps the original.
 */
using ValnoLio.Frameworks.Logger;
using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValnoLio.Model.Business.Panorama.Business
{
    /// <summary>
    /// Instances hold only a logger, while all serialization goes through the static objLock, so
    /// even separately created instances would run their data calls one at a time.
    /// </summary>
    class PanoramaProvider
    {
        #region 单例模式
        /// <summary>
        /// Guards only the lazy creation of the single instance and is separate from objLock, which
        /// guards the data calls.
        /// </summary>
        private static object obj = new object();
        private static PanoramaProvider instance = null;
        /// <summary>
        /// 获取单例
        /// </summary>
        internal static PanoramaProvider GetInstance
        {
            get
            {
                // Locking on every read makes the check-and-create atomic, so two threads racing
                // on first access cannot build two instances; the cost is a lock taken on each
                // access.
                lock (obj)
                {
                    if (instance == null)
                    {
                        instance = new PanoramaProvider();
                    }
                    return instance;
                }
            }
        }
        #endregion


        ~PanoramaProvider()
        {           
        }

        /// <summary>
        /// Per-instance logger; because GetInstance hands out one object, in practice this one
        /// logger records every failure from this class.
        /// </summary>
        ILogger logger = LoggerFileFactory.Create("DataAccessLog");


        /// <summary>
        /// 查询所有的全景信息
        /// </summary>
        internal IList<PanoramaInfo> GetAllInfos()
        {
            // Shares objLock with every other method here, so this read waits for any save in
            // progress.
            lock (objLock)
            {
                try
                {            
                    var panoramaInfoDao = new PanoramaInfoDao();
                    return panoramaInfoDao.GetAllInfos();
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("查询所有全景信息时出现异常信息，提示信息:{0}", ex.Message), ex);
                    // Only the message is kept at the top level and the original becomes
                    // InnerException, so callers always catch a plain Exception and must look
                    // inside for an ArgumentException or a DAO error.
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 根据具体的拍摄工作Id获取该次拍摄工作的所有全景信息
        /// </summary>
        /// <param name="shootId">拍摄工作Id</param>
        internal IList<PanoramaInfo> GetInfosByShootWorkId(long shootId)
        {
            lock (objLock)
            {
                try
                {
                    // Zero is treated as absent, but negative ids reach the DAO unchecked. The
                    // ArgumentNullException thrown here is caught just below, logged and rewrapped
                    // like any other failure.
                    if (shootId == 0)
                    {
                        throw new ArgumentNullException("参数：拍摄Id为0");
                    }
                    
                    var panoramaInfoDao = new PanoramaInfoDao();
                    return panoramaInfoDao.GetInfosByShootWorkId(shootId);

                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("根据具体的拍摄工作Id获取该次拍摄工作的所有全景信息时出现异常信息,提示信息:{0}", ex.Message), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 根据全景Id获取全景信息
        /// </summary>
        /// <param name="panoramaInfoId">全景Id</param>
        /// <returns></returns>
        internal PanoramaInfo GetPanoramaInfoById(long panoramaInfoId)
        {
            lock (objLock)
            {
                try
                {
                    // Same zero-as-absent rule as the shoot lookup; the exception is rewrapped by
                    // the catch below.
                    if (panoramaInfoId == 0)
                    {
                        throw new ArgumentNullException("参数:panoramaInfoIdo为0");
                    }

                    var panoramaInfoDao = new PanoramaInfoDao();
                    return panoramaInfoDao.GetPanoramaInfoById(panoramaInfoId);

                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("根据全景Id获取全景信息时出现异常信息,提示信息:{0}", ex.Message), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 保存一个全景信息
        /// </summary>
        internal void SavePanoramaInfo(PanoramaInfo panoramaInfo)
        {
            lock (objLock)
            {
                try
                {
                    if (panoramaInfo == null)
                    {
                        throw new ArgumentNullException("参数:panoramaInfo为空值");
                    }

                    var panoramaDao = new PanoramaInfoDao();
                    panoramaDao.SavePanoramaInfo(panoramaInfo);

                }
                catch (Exception ex)
                {
                    // The null test guards the log line itself: when panoramaInfo was null the
                    // ArgumentNullException lands here and the number is logged as null instead of
                    // raising a NullReferenceException inside the handler.
                    logger.Error(string.Format("保存一个全景信息时出现异常信息,提示信息:{0},全景编号:{1}", ex.Message, panoramaInfo == null ? null : panoramaInfo.PanoramaNumber), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 保存一组全景信息
        /// </summary>
        internal void SavePnoramaInfos(IEnumerable<PanoramaInfo> panoramaInfos)
        {
            lock (objLock)
            {
                try
                {
                    if (panoramaInfos == null)
                    {
                        throw new ArgumentNullException("参数:panoramaInfors为空值");
                    }

                    var panoramaDao = new PanoramaInfoDao();

                    // Checks and saves item by item, so a duplicate stops the loop partway.
                    // Example: for A, B, C where B's name already exists, A has already been
                    // passed to SavePanoramaInfo, B raises ArgumentException and C is never
                    // reached. An empty sequence saves nothing and raises no error.
                    foreach (var item in panoramaInfos)
                    {
                        // The name is trimmed before the lookup, so a stored name that matches
                        // after trimming counts as a duplicate; an item whose Name is null throws
                        // a NullReferenceException here.
                        var query = panoramaDao.GetPanoramaInfoByName(item.Name.Trim());
                        if (query != null)
                        {
                            throw new ArgumentException(string.Format("全景信息中已存在【{0}】名称", query.Name.Trim()));
                        }
                        panoramaDao.SavePanoramaInfo(item);
                    }

                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("保存一组全景信息时出现异常信息,提示信息:{0}", ex.Message), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 查询所有的拍摄项目
        /// </summary>
        internal IList<PanoramaProgram> GetAllPanoramaPrograms()
        {
            lock (objLock)
            {
                try
                {
                    var panoramaProgramDao = new PanoramaProgramDao();
                    return panoramaProgramDao.GetAllPanoramaPrograms();

                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("查询所有拍摄项目时出现异常信息,提示信息:{0}", ex.Message), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 根据Id查询项目信息
        /// </summary>
        internal PanoramaProgram GetPanoramaProgramById(long panoramaProgramId)
        {
            lock (objLock)
            {
                try
                {
                    var panoramaProgramDao = new PanoramaProgramDao();
                    // Unlike the panorama info lookups, there is no zero check here; any id goes
                    // straight to the DAO.
                    return panoramaProgramDao.GetPanoramaProgramById(panoramaProgramId);

                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("根据Id查询项目信息时出现异常信息,提示信息:{0}", ex.Message), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 获得所有拍摄项目中的所有拍摄工作
        /// </summary>
        internal IList<ShootWork> GetAllShootWorks()
        {
            lock (objLock)
            {
                try
                {
                    var shootWorkDao = new ShootWorkDao();
                    return shootWorkDao.GetAllShootWorks();

                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("获得所有拍摄项目中的所有拍摄工作时出现异常信息,提示信息:{0}", ex.Message), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 根据拍摄项目Id获得特定拍摄项目下多所有拍摄工作
        /// </summary>
        /// <param name="panoramaProgramId">拍摄项目Id</param>
        internal IList<ShootWork> GetShootWorksByProgramId(long panoramaProgramId)
        {
            lock (objLock)
            {
                try
                {
                    var shootworkDao = new ShootWorkDao();
                    // No id check on this path either; whatever the DAO returns for the id is
                    // returned unchanged.
                    return shootworkDao.GetShootWorksByProgramId(panoramaProgramId);

                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("根据拍摄项目Id获得特定拍摄项目下多所有拍摄工作时出现异常信息,提示信息:{0}", ex.Message), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 根据其Id获取拍摄工作
        /// </summary>
        /// <param name="shootWorkId">拍摄工作Id</param>
        /// <returns></returns>
        internal ShootWork GetShootWorkById(long shootWorkId)
        {
            lock (objLock)
            {
                try
                {
                    var shortWorkDao = new ShootWorkDao();
                    return shortWorkDao.GetShootWorkById(shootWorkId);

                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("根据其Id获取拍摄工作时出现异常信息,提示信息:{0}", ex.Message), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 保存一个拍摄项目
        /// </summary>
        /// <param name="panoramaProgram">拍摄项目</param>
        internal void SavePanoramaProgram(PanoramaProgram panoramaProgram)
        {
            lock (objLock)
            {
                try
                {
                    if (panoramaProgram == null)
                    {
                        throw new ArgumentNullException("保存一个项目时，参数:panoramaProgram为空");
                    }

                    var panoramaProgramDao = new PanoramaProgramDao();
                    // The duplicate check uses the trimmed name, but the object passed to
                    // SavePanoramaProgram keeps its original, untrimmed Name.
                    var query = panoramaProgramDao.GetPanoramaProgramByName(panoramaProgram.Name.Trim());
                    if (query != null)
                    {
                        throw new ArgumentException(string.Format("全景项目中已存在【{0}】名称", query.Name));
                    }

                    panoramaProgramDao.SavePanoramaProgram(panoramaProgram);
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("保存一个项目时出现异常信息,提示信息:{0}", ex.Message), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 保存一组项目
        /// </summary>
        internal void SavePanoramaPrograms(IEnumerable<PanoramaProgram> panoramaPrograms)
        {
            lock (objLock)
            {
                try
                {
                    // Count() walks the sequence once just for this check and the DAO walks it
                    // again. An empty sequence is rejected here, unlike SavePnoramaInfos, and this
                    // path makes no duplicate-name check.
                    if (panoramaPrograms == null || panoramaPrograms.Count() == 0)
                    {
                        throw new ArgumentNullException("保存一组项目时，参数panoramPrograms值为空");
                    }
                    var panoramaProgramDao = new PanoramaProgramDao();

                    // Overload that takes the whole sequence in one DAO call.
                    panoramaProgramDao.SavePanoramaProgram(panoramaPrograms);

                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("保存一组项目时出现异常信息,提示信息:{0}", ex.Message), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 保存一个拍摄工作
        /// </summary>
        /// <param name="shootWork">拍摄工作</param>
        internal void SaveShootWork(ShootWork shootWork)
        {
            lock (objLock)
            {
                try
                {
                    if (shootWork == null)
                    {
                        throw new ArgumentNullException("保存一个拍摄工作时，参数:shootWork为空值");
                    }

                    var shootWorkDao = new ShootWorkDao();

                    // Same trimmed-name duplicate rule as SavePanoramaProgram; the saved object
                    // keeps its untrimmed Name.
                    var query = shootWorkDao.GetShootWorkByName(shootWork.Name.Trim());
                    if (query != null)
                    {
                        throw new ArgumentException(string.Format("拍摄工作中已存在【{0}】名称", query.Name.Trim()));
                    }

                    shootWorkDao.SaveShootWork(shootWork);
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("保存1个拍摄工作时出现异常信息,提示信息:{0}", ex.Message), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 保存一组拍摄工作
        /// </summary>
        internal void SaveShootWorks(IEnumerable<ShootWork> shootWorks)
        {
            lock (objLock)
            {
                try
                {
                    if (shootWorks == null || shootWorks.Count() == 0)
                    {
                        throw new ArgumentNullException("保存一组拍摄工作时，参数：shootWorks为空值");
                    }

                    var shootWorkDao = new ShootWorkDao();

                    // The batch path skips the per-name duplicate check that SaveShootWork
                    // performs.
                    shootWorkDao.SaveShootWork(shootWorks);

                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("保存一组拍摄工作时出现异常信息,提示信息:{0}", ex.Message), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Static lock shared by every data method; it is initialised with the type, before any
        /// instance exists, so its position in the class does not matter.
        /// </summary>
        private static object objLock = new object();

        /// <summary>
        /// 保存一组全景信息
        /// </summary>
        internal void SavePanoramaInfos(IEnumerable<PanoramaInfo> panoramaInfos)
        {
            lock (objLock)
            {
                try
                {
                    // Unlike SavePnoramaInfos above, this variant rejects an empty set, passes the
                    // whole set to the DAO in one call and makes no duplicate-name check.
                    if (panoramaInfos == null || panoramaInfos.Count() == 0)
                    {
                        throw new ArgumentNullException("保存一组全景信息时，参数:panoramaInfos为空值");
                    }

                    var panoramaDao = new PanoramaInfoDao();
                    
                    panoramaDao.SavePanoramaInfos(panoramaInfos);
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format(" 保存一组全景信息时出现异常信息,提示信息:{0}", ex.Message), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 调用更新全景信息状态
        /// </summary>
        /// <param name="panoramaInfoNumber">全景信息编号</param>
        /// <param name="status">状态</param>
        internal void UpdatePanoramaInfoState(string panoramaInfoNumber, int status=1)
        {
            lock (objLock)
            {
                try
                {
                    // status defaults to 1 when omitted; only the number is validated, and status
                    // goes to the DAO exactly as given.
                    if (string.IsNullOrEmpty(panoramaInfoNumber))
                    {
                        throw new ArgumentNullException("更新全景信息状态时，传入参数为空值");
                    }

                    var panoramaDao = new PanoramaInfoDao();
                    panoramaDao.UpdatePanoramaInfoState(panoramaInfoNumber,status);

                }
                catch (Exception ex)
                {

                    // This log text records the panorama number but not ex.Message; the message
                    // still travels in the logged ex and in the rethrown exception.
                    logger.Error(string.Format("调用更新全景信息状态时出现异常信息，全景编号:{0}",panoramaInfoNumber), ex);
                    throw new Exception(ex.Message, ex);
                }
            }
        }
    }
}
