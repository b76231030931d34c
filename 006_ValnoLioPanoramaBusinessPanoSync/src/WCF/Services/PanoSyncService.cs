using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.IO;
using System.ServiceModel;
using ValnoLio.Frameworks.IO.Zip;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Panorama.Business.PanoSync.WCF.Contracts;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataAccess.PanoEditor;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.Business.PanoEditor;
using ValnoLio.Panorama.Business.GIS;
using ValnoLio.Panorama.Business.GIS.Core.GISWork;

namespace ValnoLio.Panorama.Business.PanoSync.WCF.Services
{
    /// <summary>
    /// 全景点同步服务
    /// </summary>
    [Serializable]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple,
        IncludeExceptionDetailInFaults = true)]
    public class PanoSyncService : IPanoSyncService
    {
        /// <summary>
        /// 日志
        /// </summary>
        private ILogger logger = PanoSyncLog.Logger;

        /// <summary>
        /// 返回压缩包删除
        /// </summary>
        private bool IsDeleteZip = Convert.ToBoolean(ConfigurationManager.AppSettings["IsDeleteZip"]);

        /// <summary>
        /// 返回压缩包位置
        /// </summary>
        private string zipUrl = ConfigurationManager.AppSettings["zipUrl"];

        /// <summary>
        /// 新全景文件夹名称（空表示不设置）
        /// </summary>
        private string newPanosName = ConfigurationManager.AppSettings["NewPanosName"].ToString();

        private string newDiskName = ConfigurationManager.AppSettings["NewDiskName"].ToString();
        /// <summary>
        /// 调整角度
        /// </summary>
        private float yaw = Convert.ToSingle(string.IsNullOrEmpty(ConfigurationManager.AppSettings["Yaw"].ToString()) ? "0" : ConfigurationManager.AppSettings["Yaw"].ToString());
        /// <summary>
        /// 连接测试
        /// </summary>
        /// <returns></returns>
        public bool GetConnectState()
        {
            return true;
        }

        /// <summary>
        /// 返回所有拍摄工作
        /// </summary>
        /// <returns></returns>
        public IList<PanoramaTask> GetAllPanoTask(out string returnMsg)
        {
            returnMsg = string.Empty;
            IList<PanoramaTask> panoTasks;
            try
            {
                panoTasks = GenericProvider<PanoramaTask>.FindAll().OrderBy(p => p.PanoramaTaskId).ToList();
            }
            catch (Exception ex)
            {
                returnMsg = "查询拍摄工作异常," + ex.Message;
                logger.Error(string.Format("查询所有拍摄工作异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
            return panoTasks;
        }

        /// <summary>
        /// 新增拍摄工作
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public void AddPanoTask(PanoramaTask t,out string returnMsg)
        {
            returnMsg = string.Empty;
            try
            {
                var task = PanoramaTaskProvider.FindByName(t.Name, false);
                if (task != null)
                {
                    returnMsg = "拍摄工作名称重复";
                    return;
                }
                t.CreateTime = DateTime.Now;
                GenericProvider<PanoramaTask>.Save(t);
            }
            catch (Exception ex)
            {
                returnMsg = "新增拍摄工作异常," + ex.Message;
                logger.Error(string.Format("新增拍摄工作异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        /// <summary>
        /// 新增全景点
        /// </summary>
        /// <param name="panoData">压缩包</param>
        public void AddPanoPoint(byte[] panoData, PanoramaPoint p,out string returnMsg)
        {
            returnMsg = string.Empty;
            try
            {
                //如果文件夹已经存在，则重新创建。
                bool result = savePanoFile(panoData, p.Name);
                if (result)
                {
                    //关联工作
                    p.PanoramaTask = GenericProvider<PanoramaTask>.FindById(p.PanoramaTaskId);
                    p.PanoHotspots = null;
                    //设置xml
                    if (string.IsNullOrEmpty(newPanosName))
                    {
                        p.Url = string.Format("\\{0}\\{0}.xml", p.Name);
                        p.EditerUrl = string.Format("\\{0}\\Editer{0}", p.Name);
                    }
                    else
                    {
                        p.Url = string.Format("\\{1}\\{0}\\{0}.xml", p.Name, newPanosName);
                        p.EditerUrl = string.Format("\\{1}\\{0}\\Editer{0}", p.Name, newPanosName);
                    }
                    p.Yaw = p.Yaw + yaw;
                    PanoramaPointSync.SyncXml(zipUrl, p);
                    //缩略图
                    if (string.IsNullOrEmpty(newPanosName))
                    {
                        PanoramaPointSync.SyncImage(zipUrl, p.Name);
                    }
                    else
                    {
                        PanoramaPointSync.SyncImage(zipUrl + "\\" + newPanosName, p.Name);
                    }
                    //全景点保存
                    //图斑显示
                    if (p.PanoramaTask.PanoramaBrowse != null && p.PanoramaTask.PanoramaBrowse.MapType == "google" && p.Longitude != 0 && p.Latitude != 0)
                    {
                        p.IsDelete = false;
                        GenericProvider<PanoramaPoint>.Save(p);

                        // ReDraw draws the point; Add only removes its earlier features.
                        GISHelper.DrawPanorama(new List<string>() { p.PanoramaPointId.ToString() }, WorkItemType.ReDraw);
                    }
                    else
                    {
                        p.IsDelete = true;
                        GenericProvider<PanoramaPoint>.Save(p);
                    }
                }
                else
                {
                    throw new Exception("全景压缩包解压失败");
                }
            }
            catch (Exception ex)
            {
                returnMsg = "新增全景点异常," + ex.Message;
                logger.Error(string.Format("新增全景点异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        /// <summary>
        /// 判断全景点名称是否存在
        /// </summary>
        /// <param name="panoName"></param>
        /// <returns></returns>
        public bool ExistPanoName(string panoName)
        {
            try
            {
                PanoramaPoint panoPoint = PanoramaPointProvider.FindPanoramaByPanoName(panoName,true);

                if (panoPoint != null)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("按全景点名称查询异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        /// <summary>
        /// 返回拍摄工作
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public PanoramaTask FindPanoTaskById(long taskId)
        {
            try
            {
                var panoTask = PanoramaTaskProvider.FindByPanoramaTaskId(taskId, true);
                return panoTask;
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("按id返回拍摄工作异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        /// <summary>
        /// 返回拍摄工作下全景点
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public IList<PanoramaPoint> FindPanoByTask(long taskId)
        {
            try
            {
                var panoTask = PanoramaTaskProvider.FindByPanoramaTaskId(taskId,false);
                return panoTask.PanoramaPoints.OrderBy(p => p.PanoramaPointId).ToList();
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("按拍摄工作id返回全景点异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        /// <summary>
        /// 返回所有全景点
        /// </summary>
        /// <returns></returns>
        public IList<PanoramaPoint> FindAllPano()
        {
            try
            {
                var panoPoints = GenericProvider<PanoramaPoint>.FindAll().OrderBy(p => p.PanoramaPointId).ToList();
                return panoPoints;
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("返回所有全景点异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        /// <summary>
        /// 返回所有模板
        /// </summary>
        /// <returns></returns>
        public IList<PanoramaTemplate> FindAllTemplate()
        {
            try
            {
                var panoTemplates = GenericProvider<PanoramaTemplate>.FindAll().OrderBy(p => p.PanoramaTemplateId).ToList();
                return panoTemplates;
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("返回所有模板异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        /// <summary>
        /// 新增模板
        /// </summary>
        /// <param name="t"></param>
        public void AddTemplate(PanoramaTemplate t)
        {
            try
            {
                PanoramaTemplateProvider.AddTemplate(t);
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("新增模板异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        /// <summary>
        /// 删除模板
        /// </summary>
        /// <param name="templateId"></param>
        public void DeleteTemplate(long templateId)
        {
            try
            {
                var template = PanoramaTemplateProvider.FindTemplateById(templateId);
                if (template != null)
                {
                    PanoramaTemplateProvider.DeleteTemplate(template);
                }
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("删除模板异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        /// <summary>
        /// 返回硬盘空间
        /// </summary>
        /// <returns></returns>
        public long GetPanosSize()
        {
            string gs = string.Empty;
            try
            {
                // No drive letters outside Windows: the file system that holds zipUrl.
                if (Path.DirectorySeparatorChar == '/') return new DriveInfo(zipUrl).TotalFreeSpace / 1024 / 1024 / 1024;
                if (string.IsNullOrEmpty(newDiskName))
                {
                    gs = zipUrl.Substring(0, zipUrl.IndexOf(":")).ToString();
                }
                else
                {
                    gs = newDiskName;
                }
                gs = gs.ToUpper() + ":\\";
                DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                long freeSize = 0;
                foreach (DriveInfo drive in drives)
                {
                    if (drive.Name == gs)
                    {
                        freeSize = drive.TotalFreeSpace / 1024 / 1024 / 1024;
                    }
                }
                return freeSize;
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("WCF返回硬盘空间方法异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        public long GetPanosSizeM()
        {
            string gs = string.Empty;
            try
            {
                // No drive letters outside Windows: the file system that holds zipUrl.
                if (Path.DirectorySeparatorChar == '/') return new DriveInfo(zipUrl).TotalFreeSpace / 1024 / 1024;
                if (string.IsNullOrEmpty(newDiskName))
                {
                    gs = zipUrl.Substring(0, zipUrl.IndexOf(":")).ToString();
                }
                else
                {
                    gs = newDiskName;
                }
                gs = gs.ToUpper() + ":\\";
                DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                long freeSize = 0;
                foreach (DriveInfo drive in drives)
                {
                    if (drive.Name == gs)
                    {
                        freeSize = drive.TotalFreeSpace / 1024 / 1024;
                    }
                }
                return freeSize;
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("WCF返回硬盘空间方法异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        /// <summary>
        /// 获取缓存文件大小
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        private long GetDirectoryLength(string dirPath)
        {
            //判断给定的路径是否存在,如果不存在则退出
            if (!Directory.Exists(dirPath))
            {
                logger.Error(string.Format("WCF返回硬盘空间方法异常，存放全景点路径未找到，全景点路径：{0}", dirPath));
                throw new Exception("存放全景点路径未找到！");
            }
            long len = 0;
            //定义一个DirectoryInfo对象
            DirectoryInfo di = new DirectoryInfo(dirPath);

            //通过GetFiles方法,获取di目录中的所有文件的大小
            foreach (FileInfo fi in di.GetFiles())
            {
                len += fi.Length;
            }
            //获取di中所有的文件夹,并存到一个新的对象数组中,以进行递归
            DirectoryInfo[] dis = di.GetDirectories();
            if (dis.Length > 0)
            {
                for (int i = 0; i < dis.Length; i++)
                {
                    len += GetDirectoryLength(dis[i].FullName);
                }
            }
            return len / 1024 / 1024 / 1024;//返回的相应文件目录的大小，单位：GB
        }

        /// <summary>
        /// 保存文件夹
        /// </summary>
        /// <param name="temp"></param>
        /// <param name="fileName"></param>
        private bool savePanoFile(byte[] temp, string fileName)
        {
            string path = zipUrl;
            if (!string.IsNullOrEmpty(newPanosName))
            {
                path = zipUrl + "\\" + newPanosName;
            }
            if (!Directory.Exists(path))//如果不存在就创建文件夹
            {
                Directory.CreateDirectory(path);
            }

            if (string.IsNullOrEmpty(fileName) || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || fileName.IndexOf('\\') >= 0 || fileName.Trim('.', ' ').Length == 0)
            {
                throw new ArgumentException("全景点名称无效", "fileName");
            }
            //文件夹路径
            string DirecoryPath = string.Format("{0}\\{1}\\", path, fileName);
            if (Directory.Exists(DirecoryPath))
            {
                Directory.Delete(DirecoryPath, true);
            }
            //压缩文件路径
            string ZipPath = string.Format("{0}\\{1}", path, fileName + ".zip");
            if (System.IO.File.Exists(ZipPath))
            {
                System.IO.File.Delete(ZipPath);
            }

            bool writefile = writeFile(temp, ZipPath);
            if (writefile)
            {
                bool unZip = UnZipClass.UnZip(ZipPath, DirecoryPath);
                if (unZip)
                {
                    if (IsDeleteZip)
                    {
                        System.IO.File.Delete(ZipPath); //解压后删除zip文件
                    }
                }
                return unZip;
            }
            return false;
        }
        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="pReadByte">读取的流</param>
        /// <param name="fileName">文件路径（物理路径+文件名）</param>
        private bool writeFile(byte[] pReadByte, string fileName)
        {
            FileStream pFileStream = null;
            try
            {
                pFileStream = new FileStream(fileName, FileMode.OpenOrCreate);
                pFileStream.Write(pReadByte, 0, pReadByte.Length);
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("写入压缩包异常，异常码{0}", ex.Message), ex);
                throw;
            }
            finally
            {
                if (pFileStream != null)
                    pFileStream.Close();
            }
            return true;
        }

        /// <summary>
        /// 获取新全景文件夹名称
        /// </summary>
        /// <returns></returns>
        public string GetPanosFielName()
        {
            return newPanosName;
        }

        public IList<CloudWork> GetAllCloudWork()
        {
            try
            {
                var works = GenericProvider<CloudWork>.FindAll().OrderBy(p => p.CloudWorkNo).ToList();
                return works;
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("返回所有云节点异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        public void AddCloudWork(CloudWork work)
        {
            try
            {
                CloudWorkProvider.AddCloudWork(work);
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("新增云节点异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        public void DeleteCloudWork(long workId)
        {
            try
            {
                var work = CloudWorkProvider.FindCloudWorkById(workId);
                if (work != null)
                {
                    CloudWorkProvider.DeleteCloudWork(work);
                }
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("删除云节点异常，异常码{0}", ex.Message), ex);
                throw ex;
            }
        }

        public void UpdateCloudWork(CloudWork work)
        {
            var works = CloudWorkProvider.FindAllCloudWork();
            var list = works.Where(p => p.CloudWorkNo >= work.CloudWorkNo).ToList();
            foreach (var cw in list)
            {
                cw.CloudWorkNo = cw.CloudWorkNo + 1;
                CloudWorkProvider.SaveCloudWork(cw);
            }
            CloudWorkProvider.SaveCloudWork(work);
        }
    }
}
