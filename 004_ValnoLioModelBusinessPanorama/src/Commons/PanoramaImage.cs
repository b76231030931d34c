/*
 * Writes an uploaded panorama image to disk under the folder named by the ImageUrl app setting.
 * SaveImage is shaped as a thread-pool callback: it takes a PanoramaItem, builds the path
 * ImageUrl\number\number.JPG from the panorama number and rejects any path that resolves outside
 * the base folder. It then decodes the bytes with System.Drawing and saves them, frees the byte
 * array, stores the final path and raises WorkCompleted whatever the outcome.
 */
using System;
using System.Drawing;
using System.IO;
using System.Configuration;

namespace ValnoLio.Model.Business.Panorama.Commons
{
    public delegate void ImageCompletedEventHandler(PanoramaImage worker, PanoramaItem result);

    public class PanoramaImage
    {
        public event ImageCompletedEventHandler WorkCompleted;

        PanoramaItem workItem;
        public PanoramaItem WorkItem
        {
            get { return workItem; }
            set { workItem = value; }
        }

        /// <summary>
        /// 全景图存储位置
        /// </summary>
        string imageUrl = ConfigurationManager.AppSettings["ImageUrl"].ToString();

        public object SaveImage(object workItem)
        {
            this.WorkItem = workItem as PanoramaItem;
            this.WorkItem.State = KmakeState.Progress;
            lock (workItem)
            {
                try
                {
                    //全景图数组
                    byte[] imgByte = this.WorkItem.praImg;

                    //全景编号为全景图名称
                    string imgName = this.WorkItem.praInfo.PanoramaNumber;
                    //创建目录
                    var path = System.IO.Path.Combine(imageUrl,imgName);
                    // An empty setting falls back to the current directory, so the containment
                    // check always has a concrete base.
                    string baseFolder = Path.GetFullPath(string.IsNullOrEmpty(imageUrl) ? "." : imageUrl);
                    // Checked for both the folder and the file, because a panorama number
                    // containing .. or a rooted path could move either outside the base; for
                    // example, ..\x resolves the folder to the base's parent and is rejected.
                    if (!IsUnderFolder(baseFolder, path))
                    {
                        throw new ArgumentException(string.Format("全景编号无效:{0}", imgName));
                    }
                    string pathName = string.Format(@"{0}.JPG", imgName);
                    //拼接全景图路径
                    pathName = System.IO.Path.Combine(path,pathName);
                    if (!IsUnderFolder(baseFolder, pathName))
                    {
                        throw new ArgumentException(string.Format("全景编号无效:{0}", imgName));
                    }
                    Directory.CreateDirectory(path);

                    //格式化字节Stream
                    using (var stream = new MemoryStream(imgByte))
                    {
                        //绘制全景图
                        using (Bitmap bitMap = new Bitmap(stream))
                        {
                            // Bytes that cannot be decoded as an image already threw on the line above
                            // and leave the item in Exception state; the file name ends in .JPG
                            // whatever the source format.
                            bitMap.Save(pathName);
                            //清除缓存
                            bitMap.Dispose();
                        }
                        stream.Dispose();
                    }

                    // Dropping the byte array lets the image memory be reclaimed while the item
                    // stays tracked; ImageUrl now points at the saved file.
                    this.WorkItem.praImg = null;
                    this.WorkItem.ImageUrl = pathName;
                    this.WorkItem.State = KmakeState.Completed;

                }
                catch (Exception ex)
                {
                    this.WorkItem.Message = string.Format("{0}保存到本地图片失败，失败原因:{1}",this.WorkItem.praInfo.PanoramaNumber ,ex.Message);
                    this.WorkItem.State = KmakeState.Exception;
                }
                finally
                {
                    // Raised with no null check, so a handler must be attached before SaveImage
                    // runs.
                    WorkCompleted(this, this.WorkItem);

                }
            }
            return true;

        }

        private static bool IsUnderFolder(string baseFolder, string target)
        {
            string full = Path.GetFullPath(target);
            // The trailing separator stops a sibling folder that shares the prefix from passing:
            // with base C:\img, C:\img2\x fails because it does not start with C:\img\.
            string prefix = baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFolder : baseFolder + Path.DirectorySeparatorChar;
            // Case-insensitive, matching how Windows compares file paths.
            return full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }
    }
}
