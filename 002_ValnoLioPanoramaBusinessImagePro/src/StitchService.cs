/*
 * Runs panorama stitching as a single-instance WCF service that accepts concurrent calls but
 * serializes the stitching work behind one lock. GetPanoramaImage builds a per-panorama working
 * folder, copies and optionally rotates a template, and fills the folder with source images from
 * an uploaded zip or from decoded photos. It then starts an external stitcher and polls for its
 * output JPEG. After renaming that output, Premium post-processes it through two batch scripts and
 * an overlay on the down face, and a multiresolution job is queued on the shared thread pool.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using ValnoLio.Frameworks;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Frameworks.Configuration;
using ValnoLio.Frameworks.IO.Zip;
using ValnoLio.Frameworks.Threading.ThreadPool;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using System.Diagnostics;
using System.ServiceModel;
using ValnoLio.Model.Business.CloudProcess;
namespace ValnoLio.Panorama.Business.ImageProcessing.Stitch
{
    /// <summary>
    /// 缝合服务
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true,
         ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class StitchService : IStitchService
    {

        #region 字段
        /// <summary>
        /// Held for the whole of GetPanoramaImage, so only one stitch runs at a time even though
        /// the service allows concurrent calls.
        /// </summary>
        private object workLock = new object();
        /// <summary>
        /// Separate from workLock so NodeProcessorState can still be read or set by other calls
        /// while a stitch holds workLock.
        /// </summary>
        private object stateLock = new object();
        /// <summary>
        /// Reassigned on every Premium call; it is only read inside that same call.
        /// </summary>
        private string premiumImagePath;
        #endregion 字段

        #region IStitchService 成员

        /// <summary>
        /// 节点当前状态
        /// </summary>
        private NodeProcessorState nodeProcessorState;
        /// <summary>
        /// 节点当前状态
        /// </summary>
        public NodeProcessorState NodeProcessorState
        {
            get
            {
                lock (stateLock)
                {
                    return nodeProcessorState;
                }
            }
            set
            {
                lock (stateLock)
                {
                    nodeProcessorState = value;
                }
            }
        }

        /// <summary>
        /// Shared pool that runs the multiresolution step after GetPanoramaImage returns, so a true
        /// result means stitching and Premium finished, not that the multiresolution output exists
        /// yet.
        /// </summary>
        private IThreadPool threadPool = CustomThreadPool.Instance;
        /// <summary>
        /// 图片合并
        /// </summary>
        /// <param name="potos"></param>
        /// <param name="panoInfo"></param>
        /// <returns></returns>
        public bool GetPanoramaImage(PotoImage[] potos, PanoramaPoint panoInfo, string addRess)
        {
            // Serializes every stitch; a second caller blocks here until the first returns.
            lock (workLock)
            {
                bool isSuccess = false;
                byte[] dataAll = null;
                try
                {
                    StitchHostLog.Logger.Debug("1.开始缝合 当前时间：" + DateTime.Now.ToString());
                    string work_space = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Stitch\\WorkingDir\\");
                    // Only the first element's template name is used for the whole batch; an empty
                    // potos array throws here and is caught below, returning false.
                    string templateUrl = ResolveUnder(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Stitch\\Template\\"), potos[0].TemplateName);

                    string panoName = panoInfo.Name;

                    // ResolveUnder throws if the panorama name would leave the working directory,
                    // so a name like "..\x" fails before any folder is deleted.
                    string subWorkDIr = ResolveUnder(work_space, panoName);

                    // Any leftover folder from an earlier run with the same name is removed so
                    // stale images or output cannot be picked up.
                    if (Directory.Exists(subWorkDIr))
                    {
                        StitchHostLog.Logger.Debug("检测到文件夹存在" + subWorkDIr);
                        Directory.Delete(subWorkDIr, true);
                    }
                    Directory.CreateDirectory(subWorkDIr);

                    string templateTemp = Path.Combine(subWorkDIr, "PTGuiTemporaryTemplate.pts");
                    string templateNew = Path.Combine(subWorkDIr, "PTGuiTemplate.pts");

                    // With correction, the template is first copied to a temporary file and
                    // RotationPt writes the rotated version to templateNew; without it, the
                    // template is copied straight to templateNew. Both paths leave the stitcher
                    // reading templateNew.
                    if (potos[0].IsCorrection)
                    {
                        File.Copy(templateUrl, templateTemp, true);
                        StitchHostLog.Logger.Debug("1.5进行纠偏操作,图形名称：" + panoInfo.Name + ",俯仰：" + panoInfo.Pitch + ",滚转：" + panoInfo.Roll);
                        PanoramaOperation.RotationPt(templateTemp, templateNew, panoInfo.Pitch, panoInfo.Roll);
                    }
                    else
                    {
                        File.Copy(templateUrl, templateNew, true);
                    }

                    // In original mode the first element's bytes are treated as a zip archive
                    // holding all source images; other elements are ignored.
                    if (potos[0].IsOriginal)
                    {
                        MemoryStream memoryStream = new MemoryStream(potos[0].Image);

                        // The zip sits beside the working folder (for example WorkingDir\pano1.zip
                        // next to WorkingDir\pano1) and is deleted after stitching succeeds.
                        string nativeZip = subWorkDIr + ".zip";
                        if (File.Exists(nativeZip))
                        {
                            File.Delete(nativeZip);
                        }

                        FileStream zipFileStream = new FileStream(nativeZip, System.IO.FileMode.OpenOrCreate);
                        memoryStream.WriteTo(zipFileStream);
                        memoryStream.Close();
                        zipFileStream.Close();
                        memoryStream = null;
                        zipFileStream = null;
                        UnZipClass.UnZip(subWorkDIr + ".zip", subWorkDIr + "\\");
                    }
                    else
                    {
                        // Files are numbered by 1-based position, so potos[0] becomes "1" plus the
                        // suffix; null entries are skipped and leave a gap in the numbering.
                        for (int i = 1; i <= potos.Length; i++)
                        {
                            PotoImage potoImageInfo = potos[i - 1];

                            if (potoImageInfo != null)
                            {
                                Image orgImage = null;

                                using (System.IO.MemoryStream ms = new MemoryStream(potoImageInfo.Image))
                                using (orgImage = new Bitmap(ms))
                                {
                                    // The image is rotated or flipped in memory before saving, so
                                    // the JPEG written below already has the camera's orientation
                                    // applied.
                                    if (potoImageInfo.CameraRotateFlipType != RotateFlipType.RotateNoneFlipNone)
                                    {
                                        // 无论什么情况下都能搞对了 
                                        orgImage.RotateFlip(potoImageInfo.CameraRotateFlipType);
                                    }
                                    else
                                    {
                                        orgImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                        orgImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                    }

                                    string ext = string.Format("{0}.~!@#$.JPG", i);                                
                                    orgImage.Save(System.IO.Path.Combine(subWorkDIr, ext), ImageFormat.Jpeg);
                                }
                            }
                        }
                    }


                    string stitchProgram = GetStitcherPath();
                    StitchHostLog.Logger.Debug("2.开始调用缝合进程 当前时间：" + DateTime.Now.ToString());
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo.FileName = stitchProgram;
                    // Batch mode with the template path; the stitcher is expected to write its
                    // result beside the template as PTGuiTemplate.jpg, which is the path polled
                    // below.
                    p.StartInfo.Arguments = " -batch -x \"" + templateNew + "\"";
                    p.StartInfo.CreateNoWindow = false;
                    p.StartInfo.UseShellExecute = true;
                    p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    p.Start();


                    string strResult = templateNew.Replace("PTGuiTemplate.pts", "PTGuiTemplate.jpg");
                    DateTime dtStart = DateTime.Now;
                    DateTime dtEnd = DateTime.Now;

                    // Polls every 20 ms for the output file. The timeout fires once the Minutes
                    // part of the elapsed time exceeds 15, that is at 16 minutes, after which
                    // matching processes are killed and false is returned.
                    while (!(File.Exists(strResult)))
                    {
                        dtEnd = DateTime.Now;
                        TimeSpan ts = dtEnd - dtStart;
                        if (ts.Minutes > 15)
                        {
                            StitchHostLog.Logger.Debug("超时删除进程！");
                            deleteProcess();
                            NodeProcessorState = NodeProcessorState.InReady;

                            return false;//死循环保护
                        }
                        else
                        {
                            Thread.Sleep(20);
                        }
                    }


                    StitchHostLog.Logger.Debug("2.5进入改名等待过程 当前时间：" + DateTime.Now.ToString());


                    // Retries every 20 ms until File.Move succeeds, for example once the stitcher
                    // has released the output file; the result becomes <panorama name>.jpg.
                    while (!(ReName(subWorkDIr + "\\PTGuiTemplate.jpg", subWorkDIr + "\\" + panoInfo.Name + ".jpg")))
                    {
                        Thread.Sleep(20);//死循环，进行改名事务
                    }

                    if (File.Exists(subWorkDIr + ".zip"))
                    {
                        File.Delete(subWorkDIr + ".zip");
                    }
                    StitchHostLog.Logger.Debug("3.缝合进程结束 当前时间：" + DateTime.Now.ToString());

                    isSuccess = true;
                    // Runs synchronously under workLock and replaces <name>.jpg in place, so the
                    // multiresolution step queued below works on the post-processed image.
                    Premium(subWorkDIr, panoInfo.Name, potos[0].IsCorrection, panoInfo.Pitch, panoInfo.Roll);

                    KmakeItem kItem = new KmakeItem
                    {
                        SubWorkingDir = subWorkDIr,
                        ImageUrl = subWorkDIr + "\\" + panoInfo.Name + ".jpg"
                    };

                    KmakeMultires worker = new KmakeMultires
                    {
                        WorkItem = kItem
                    };

                    // Passed as one object array; the worker receives the panorama info and
                    // address together.
                    object[] oParams = { panoInfo, addRess };
                    threadPool.QueueWorkItem(worker.ToMultires, oParams);

                    StitchHostLog.Logger.Debug("4.序列化并装载回传图片 当前时间：" + DateTime.Now.ToString());
                    
                }
                catch (Exception ex)
                {
                    StitchHostLog.Logger.Debug("缝合过程中出错", ex);
                    isSuccess = false;
                }

                // Also reached after a caught exception, so the node returns to InReady on both
                // success and failure.
                NodeProcessorState = NodeProcessorState.InReady;
                return isSuccess;
            }
        }

   
        /// <summary>
        ///   二次处理原生大图
        /// </summary>
        public void Premium(string imagePath, string imageName, bool isCorrection, double pitch, double roll)
        {
            int PREMIUM_WIDTH = 0;
            int PREMIUM_HEIGHT = 0;

            double premiumRoll = 0d;
            double premiumPitch = 0d;

            // Overlay image and the batch-script folder both live under the application's Info
            // folder.
            premiumImagePath = System.Windows.Forms.Application.StartupPath + "\\Info\\premium.png";
            string premiumBasePath = System.Windows.Forms.Application.StartupPath + "\\Info\\";

            // If the folder is missing the method does nothing and reports no error.
            if (Directory.Exists(imagePath))
            {
                string batName = premiumBasePath + "b\\";

                Process toFacesProcess = new Process();

                toFacesProcess.StartInfo.FileName = batName + "b.bat";

                // b.bat gets the full panorama path; later steps read face files with _b, _d, _f,
                // _l, _r and _u suffixes, so the script must produce them beside the source.
                toFacesProcess.StartInfo.Arguments = " \"" + imagePath + "\\" + imageName + ".jpg\"";

                toFacesProcess.StartInfo.CreateNoWindow = false;
                toFacesProcess.StartInfo.UseShellExecute = true;

                toFacesProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                toFacesProcess.Start();

                // Must finish before the down face is read below.
                toFacesProcess.WaitForExit();
                toFacesProcess.Dispose();

                PREMIUM_WIDTH = 1900;
                PREMIUM_HEIGHT = 1900;

                // Overlay rotation is zero unless correction was applied, and then it matches the
                // pitch and roll used on the template.
                if (isCorrection)
                {
                    premiumPitch = pitch;
                    premiumRoll = roll;
                }

                // Combines the down face with premium.png at a fixed 1900 by 1900 size and writes
                // it as <name>Premium_d.jpg, leaving the original _d face untouched.
                using (Image result = CommonHelper.CombinImage(imagePath + "\\" + imageName + "_d.jpg", premiumImagePath, premiumPitch, premiumRoll, PREMIUM_WIDTH, PREMIUM_HEIGHT))
                {
                    result.Save(Path.GetFullPath(imagePath + "\\" + imageName + "Premium_d.jpg"));
                }

                Process toSphereProcess = new Process();

                toSphereProcess.StartInfo.FileName = batName + "a.bat";

                // The six face paths are passed in the order back, modified down, front, left,
                // right, up; a.bat relies on this order.
                string pathVal = " \"" + imagePath + "\\"+ imageName + "_b.jpg\"" + " \"" +
                imagePath + "\\" + imageName + "Premium_d.jpg\"" + " \"" + 
                imagePath + "\\" + imageName + "_f.jpg\"" + " \"" + 
                imagePath + "\\" + imageName + "_l.jpg\"" + " \"" +
                imagePath + "\\" + imageName + "_r.jpg\"" + " \"" +
                imagePath + "\\" + imageName + "_u.jpg\"";
                toSphereProcess.StartInfo.Arguments = pathVal;
                
                toSphereProcess.StartInfo.CreateNoWindow = false;
                toSphereProcess.StartInfo.UseShellExecute = true;

                toSphereProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                toSphereProcess.Start();

                toSphereProcess.WaitForExit();
                toSphereProcess.Dispose();

                // The sphere output overwrites <name>.jpg and is then deleted, so only the final
                // panorama remains under the original name.
                File.Copy(imagePath + "\\\\" + imageName + "_sphere.jpg", imagePath + "\\" + imageName + ".jpg", true);
                File.Delete(imagePath + "\\\\" + imageName + "_sphere.jpg");
            }

        }

        /// <summary>
        /// 删除进程
        /// </summary>
        private void deleteProcess()
        {
            // Repeats the full scan until one pass completes without an exception; any error while
            // listing or killing restarts the scan.
            while (true)
            {
                try
                {
                    Process[] pProcess = Process.GetProcesses();
                    foreach (Process temp in pProcess)
                    {

                        // Case-insensitive match on process name, so every running instance of the
                        // stitcher is killed, including ones started by other callers.
                        if (temp.ProcessName.ToLower().Contains("ptgui"))
                        {
                            temp.Kill();
                            StitchHostLog.Logger.Debug("清除进程！" + DateTime.Now.ToString());
                        }
                    }
                    return;
                }
                catch (Exception ex)
                {
                    StitchHostLog.Logger.Debug("清除进程报错！", ex);
                }

            }
        }

        /// <summary>
        /// 将名称合并到基础目录下，并确认结果位于该目录之内
        /// </summary>
        private static string ResolveUnder(string baseDir, string name)
        {
            // Normalizes the base and appends a separator, so a sibling like "WorkingDirX" cannot
            // pass the prefix test against "WorkingDir\".
            string basePath = Path.GetFullPath(baseDir);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(Path.Combine(basePath, name ?? string.Empty));
            // A null or empty name resolves to the base itself and is rejected by the length
            // check; "pano1" under "C:\app\Stitch\WorkingDir\" gives
            // "C:\app\Stitch\WorkingDir\pano1", while "..\x" gives "C:\app\Stitch\x" and fails the
            // prefix test.
            if (fullPath.Length <= basePath.Length || !fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("名称不在指定目录之内：" + name);
            }
            return fullPath;
        }

        /// <summary>
        /// 重命名文件
        /// </summary>
        /// <param name="oldFilePath"></param>
        /// <param name="newFilePath"></param>
        /// <returns></returns>
        private bool ReName(string oldFilePath, string newFilePath)
        {
            // Every exception is turned into false, so the caller's retry loop keeps trying
            // whatever the cause.
            try
            {
                File.Move(oldFilePath, newFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取可执行的路径
        /// </summary>
        /// <returns></returns>
        private string GetStitcherPath()
        {
            // The stitcher executable path comes from the "RunStitcherPath" configuration value.
            return AppOperatorFace.Instance.GetValue("RunStitcherPath");
        }

        #endregion
    }
}
