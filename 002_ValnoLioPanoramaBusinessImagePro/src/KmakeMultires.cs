/*
 * Runs the external multires tiling batch on one panorama image and waits for its HTML output. It
 * then moves the source photos and a marker-free copy of the stitching template into a sourceFile
 * subfolder. Finally it zips the working folder, uploads the zip with the point data through
 * PanoSyncProxy, and deletes the folder and the zip. Set WorkItem before calling ToMultires.
 * Results go to StitchHostLog and to WorkItem.State and Message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ValnoLio.Panorama.Business.PanoSync.Proxy;
using ValnoLio.Frameworks.IO.Zip;

namespace ValnoLio.Panorama.Business.ImageProcessing.Stitch
{
    public class KmakeMultires
    {
        /// <summary>
        /// This lock belongs to the instance, so it only serialises calls on the same
        /// KmakeMultires. Separate instances can run the tool at the same time.
        /// </summary>
        private object panoLock = new object();
        public event WorkCompletedEventHandler WorkCompleted;
        /// <summary>
        /// The path is resolved against the application base directory, so the batch file must ship
        /// under Stitch\KrpanoTools there.
        /// </summary>
        private String krpanotools = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Stitch\\KrpanoTools\\MAKE PANO (MULTIRES) droplet.bat");

        private KmakeItem workItem;
        /// <summary>
        /// 全景拆分工作项
        /// </summary>
        public KmakeItem WorkItem
        {
            get { return workItem; }
            set { workItem = value; }
        }
        /// <summary>
        /// state must be an object[] holding a PanoramaPoint at index 0 and the client address at
        /// index 1. A null at index 1 throws before the lock is taken. The method returns boxed
        /// false only when the HTML file fails to appear in time. Otherwise it returns true, and
        /// the outcome is recorded in WorkItem.State.
        /// </summary>
        public object ToMultires(Object state)
        {
            StitchHostLog.Logger.Debug("1.开始拆分 当前时间：" + DateTime.Now.ToString());

            object[] obj = state as object[];

            ValnoLio.Panorama.DataEntity.PanoEditor.PanoramaPoint panoPoint = obj[0] as ValnoLio.Panorama.DataEntity.PanoEditor.PanoramaPoint;

            string ipAddress = obj[1].ToString();
            lock (panoLock)
            {
                try
                {
                    Process pro = new Process();

                    pro.StartInfo.FileName = krpanotools;
                    // Quotes are stripped and the path is wrapped in one pair of quotes, so a path
                    // containing spaces reaches the batch file as a single argument.
                    pro.StartInfo.Arguments = " \"" + (this.WorkItem.ImageUrl ?? string.Empty).Replace("\"", string.Empty) + "\"";
                    pro.StartInfo.CreateNoWindow = false;
                    pro.StartInfo.UseShellExecute = true;
                    pro.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    pro.Start();
                    // Waits at most 90 seconds. Whether or not the tool has exited, the loop below
                    // then polls for its output.
                    pro.WaitForExit(1000 * 90);
                    pro.Dispose();
                    string result = this.WorkItem.SubWorkingDir + "\\" + panoPoint.Name + ".html";
                    DateTime dt = DateTime.Now;
                    // Polls every 20 ms for <SubWorkingDir>\<point name>.html, for up to three
                    // minutes from this point. On timeout the method returns false, leaves the
                    // folder in place and still releases the lock.
                    while (!File.Exists(result))
                    {
                        if (dt.AddMinutes(3) < DateTime.Now)
                            return false;
                        Thread.Sleep(20);
                    }

                    // Gives the tool three more seconds after the HTML appears, before its folder
                    // is moved from and zipped.
                    Thread.Sleep(3000);

                    // State is set to Completed before the moves and the zip. A later exception
                    // overwrites it with Exception in the catch block.
                    this.WorkItem.State = KmakeState.Completed;
                    // File.Move throws if any expected file is missing or already moved. That
                    // exception skips the zip and the upload.
                    moveFile(this.WorkItem.SubWorkingDir, panoPoint.Name);
                    StitchHostLog.Logger.Debug("开始等待");

                    // The zip is written beside the working folder, named after it with ".zip",
                    // not inside the folder it archives.
                    bool isSuccess = ZipClass.ZipFileMain(this.WorkItem.SubWorkingDir, this.WorkItem.SubWorkingDir + ".zip");
                    if (isSuccess)
                    {
                        StitchHostLog.Logger.Debug("3.拆分工作成功 当前时间：" + DateTime.Now.ToString());
                        byte[] zipFiletoByte = ReadFile(this.WorkItem.SubWorkingDir + ".zip");
                        if (zipFiletoByte != null && zipFiletoByte.Length > 0)
                        {
                            StitchHostLog.Logger.Debug("文件转换成流成功！");

                            PanoSyncProxy panoSyncProxy = new PanoSync.Proxy.PanoSyncProxy();
                            panoSyncProxy.AddPanoPoint(zipFiletoByte, panoPoint, ipAddress);
                            StitchHostLog.Logger.Debug("文件发送完成！");

                            Thread.Sleep(1000);

                            // The folder and the zip are removed only after the file has been read
                            // and sent. If zipping fails, both stay on disk.
                            Directory.Delete(this.WorkItem.SubWorkingDir, true);
                            File.Delete(this.WorkItem.SubWorkingDir + ".zip");
                        }
                        else
                        {
                            StitchHostLog.Logger.Debug("文件转换成流失败！");
                        }
                    }
                    else
                        StitchHostLog.Logger.Debug("3.拆分工作失败 当前时间：" + DateTime.Now.ToString());
                }
                catch (Exception ex)
                {
                    StitchHostLog.Logger.Debug("拆分失败", ex);
                    this.WorkItem.Message = string.Format("{0}调用kmake拆分瓦块失败，失败原因:{1}", this.WorkItem.ImageUrl, ex.Message);
                    this.WorkItem.State = KmakeState.Exception;
                }
                finally
                {
                    GC.Collect();
                }
            }
            StitchHostLog.Logger.Debug("2.拆分结束，当前时间：" + DateTime.Now.ToString());
            return true;
        }

        /// <summary>
        /// Returns the whole file as bytes, or an empty array when opening or reading throws. The
        /// int cast limits this to files under 2 GB.
        /// </summary>
        private byte[] ReadFile(string fileName)
        {
            FileStream fs = null;
            byte[] bytes = new byte[0];
            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                br.BaseStream.Seek(0, SeekOrigin.Begin);
                bytes = br.ReadBytes((int)br.BaseStream.Length); //知道流的大小呀。。。
                return bytes;
            }
            catch
            {
                return bytes;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// Moves photos 1–6, which carry the ".~!@#$" marker, and the panorama &lt;fileName&gt;.jpg (as .JPG) into
        /// sourceFile, dropping the marker from their names. It also writes a copy of the template
        /// with the marker stripped. The original template stays in the folder, so both are zipped.
        /// File.Move fails if a target already exists, so a second run on the same folder throws.
        /// </summary>
        private void moveFile(string filePath, string fileName)
        {
            Directory.CreateDirectory(filePath + "\\sourceFile");
            File.Move(filePath + "\\1.~!@#$.JPG", filePath + "\\sourceFile\\1.JPG");
            File.Move(filePath + "\\2.~!@#$.JPG", filePath + "\\sourceFile\\2.JPG");
            File.Move(filePath + "\\3.~!@#$.JPG", filePath + "\\sourceFile\\3.JPG");
            File.Move(filePath + "\\4.~!@#$.JPG", filePath + "\\sourceFile\\4.JPG");
            File.Move(filePath + "\\5.~!@#$.JPG", filePath + "\\sourceFile\\5.JPG");
            File.Move(filePath + "\\6.~!@#$.JPG", filePath + "\\sourceFile\\6.JPG");
            File.Move(filePath + "\\" + fileName + ".jpg", filePath + "\\sourceFile\\" + fileName + ".JPG");
            PanoramaOperation.UpdatePt(filePath + "\\PTGuiTemplate.pts", filePath + "\\sourceFile\\PTGuiTemplate.pts");
        }
        private void pro_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            this.WorkItem.Message += e.Data + Environment.NewLine;
        }

        private void pro_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            this.WorkItem.Message += e.Data + Environment.NewLine;
            this.WorkItem.State = KmakeState.Completed;
        }
    }
}
