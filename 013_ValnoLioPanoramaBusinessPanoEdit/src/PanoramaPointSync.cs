/*
 * Keeps each panorama's editor XML (the copy whose file name starts with Editer) in line with its
 * source XML, the stored point data and its hotspot links; it also makes scaled JPEG previews,
 * runs an external splitting tool and copies map tiles into folders. SyncXmlTask and SyncXml
 * rebuild the include list through SyncPanoramaToKrpano and replace the go-to-pano hotspots.
 * SecondarySplite runs the tool, moves the source image into sourceFile and rebuilds the preview
 * through SyncImage; SyncSecondXML then copies the new image entries into the editor XML. Every
 * path is built from the application base directory plus "Panos" and a point's EditerUrl, so all
 * methods depend on the same folder layout. DownGoogleTile walks the zoom levels and passes each
 * tile to GetImage through a shared static delegate field.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ValnoLio.Frameworks.FileStorage;
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Panorama.Business.GIS.SatellitePicture;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataEntity.KrPanoXML;
using ValnoLio.Panorama.DataEntity.PanoEditor;

namespace ValnoLio.Panorama.Business.PanoEditor
{
    /// <summary>
    /// 用于重新同步PanoramaPoint之间的关系
    /// </summary>
    public class PanoramaPointSync
    {

        /// <summary>
        /// Copies the per-browse item XML first, so the item include written by
        /// SyncPanoramaToKrpano points at a file that exists. It then reloads the task from the
        /// provider to get its current point list and rewrites each point's editor XML.
        /// </summary>
        public static void SyncXmlTask(PanoramaTask task)
        {
            //同步 item.xml文件
            createItemXml(task.PanoramaBrowse.Id.ToString());

            var ptask = GenericProvider<PanoramaTask>.FindById(task.PanoramaTaskId, false);
            foreach (var tr in ptask.PanoramaPoints)
            {
                SyncXml(tr);
            }
        }




        /// <summary>
        /// Copies only the Images element from the freshly split {panoName}.xml into
        /// Editer{panoName}.xml under oldPath\{panoName}. Hotspots, includes and everything else
        /// the editor XML already holds are kept. Any exception, such as a missing file, is
        /// rethrown wrapped.
        /// </summary>
        public static void SyncSecondXML(string oldPath, string panoName)
        {
            try
            {
                string srcFileUrl = string.Format("{0}\\{1}\\{1}.xml", oldPath, panoName);
                string desFileUrl = string.Format("{0}\\{1}\\Editer{1}.xml", oldPath, panoName);

                Krpano srcKrpano = null;
                Krpano desKrpano = null;

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Krpano));
                using (FileStream input = new FileStream(srcFileUrl, FileMode.Open, FileAccess.Read))
                {
                    srcKrpano = xmlSerializer.Deserialize(input) as Krpano;
                }
                // The editor file is read in full and closed before it is reopened with Truncate;
                // Truncate empties the file, so reading it afterwards would find nothing.
                using (FileStream input = new FileStream(desFileUrl, FileMode.Open, FileAccess.ReadWrite))
                {
                    desKrpano = xmlSerializer.Deserialize(input) as Krpano;
                }
                using (FileStream output = new FileStream(desFileUrl, FileMode.Truncate, FileAccess.ReadWrite))
                {
                    desKrpano.Images = srcKrpano.Images;
                    xmlSerializer.Serialize(output, desKrpano);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("同步二次拆分XML时出现异常", ex);
            }
        }

        /// <summary>
        /// 同步全景数据到XML
        /// </summary>
        /// <param name="panoramaPoint"></param>
        public static void SyncXml(PanoramaPoint panoramaPoint)
        {
            var XmlSer = new XmlSerializer(typeof(Krpano));

            // Example: EditerUrl "/t1/p1/Editerp1" gives ...\Panos\t1\p1\Editerp1.xml.
            string url =
                string.Format("{0}{1}{2}.xml", AppDomain.CurrentDomain.BaseDirectory, "Panos",
                    panoramaPoint.EditerUrl.Replace("/", "\\"));

            // Removes every "Editer" in the full path, not just in the file name, so the example
            // becomes ...\Panos\t1\p1\p1.xml.
            string srcTempXml = url.Replace("Editer", "");
            // Without the source XML nothing can be rebuilt, so the method only logs and leaves
            // the editor file as it is.
            if (!File.Exists(srcTempXml))
            {
                PanoEditorLog.Logger.Error("同步XML未找到文件:" + srcTempXml);
                return;
            }

            FileStream stream = null;
            try
            {
                Krpano desKrpano = null;
                // A non-empty editor XML is used as the base so that its edits survive; it is read
                // first and then reopened with Truncate for the rewrite.
                if (File.Exists(url))
                {
                    var fs = new FileStream(url, FileMode.Open, FileAccess.ReadWrite);
                    if (fs.Length != 0)
                    {
                        var _xs = new XmlSerializer(typeof(Krpano));
                        desKrpano = _xs.Deserialize(fs) as Krpano;
                        fs.Close();
                        fs.Dispose();
                        stream = new FileStream(url, FileMode.Truncate, FileAccess.ReadWrite);
                    }
                    else
                    {
                        // An empty editor file is treated the same as a missing one.
                        fs.Close();
                        fs.Dispose();
                        stream = null;
                    }

                }

                // There is no usable editor file, so it is opened or created and the content
                // starts from the source XML instead.
                if (stream == null)
                {
                    stream = new FileStream(url, FileMode.OpenOrCreate, FileAccess.ReadWrite);

                    FileInfo srcFileInfo = new FileInfo(srcTempXml);
                    using (var src = srcFileInfo.OpenRead())
                    {
                        desKrpano = XmlSer.Deserialize(src) as Krpano;
                    }
                }
                SyncPanoramaToKrpano(desKrpano, panoramaPoint);

                if (desKrpano.Hotspots == null)
                {
                    desKrpano.Hotspots = new List<KrHotspot>();
                }

                // Go-to-pano links are always regenerated from PanoHotspots, so old ones are
                // removed first to avoid duplicates; hotspots of every other style are kept.
                desKrpano.Hotspots.RemoveAll(n => n.Style == "streetview_gotopano");

                if (panoramaPoint.PanoHotspots != null && panoramaPoint.PanoHotspots.Count > 0)
                {
                    desKrpano.Hotspots.AddRange(panoramaPoint.PanoHotspots.Select(n =>
                    {
                        // LinkedPano keeps only the last backslash-separated segment after
                        // "Editer" and ".xml" are removed. For example, "\t1\p2\Editerp2.xml"
                        // gives p2 and then "..\p2\Editerp2.xml", so a link always targets the
                        // editor XML in a sibling folder.
                        KrHotspot kr = new KrHotspot()
                        {
                            Name = n.Name,
                            Direction = n.Direction.ToString(),
                            OldDirection = n.OldDirection,
                            LinkedPano = string.Format("..\\{0}\\Editer{0}.xml", n.LinkedPanoramaPointUrl.Replace("Editer", "").Replace(".xml", "").Split('\\')[n.LinkedPanoramaPointUrl.Replace("Editer", "").Replace(".xml", "").Split('\\').Length - 1]),
                            Style = n.Style,
                            Type = "hotspot"
                        };
                        return kr;
                    }));
                }

                // A start action is added only when none is set, so an existing one is never
                // overwritten.
                if (string.IsNullOrEmpty(desKrpano.OnStart))
                    desKrpano.OnStart = "StopAllSound();";
                XmlSer.Serialize(stream, desKrpano);
                stream.Close();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error("同步XML文件失败", ex);
            }
        }

        /// <summary>
        /// 同步全景数据到XML
        /// </summary>
        /// <param name="url">全景路径</param>
        /// <param name="panoramaPoint"></param>
        public static void SyncXml(string url, PanoramaPoint panoramaPoint)
        {
            // Unlike the other overload, this one always starts from the source XML at url +
            // panoramaPoint.Url. From the existing editor file it carries over only the hotspots
            // that are not go-to-pano links; all its other content is replaced.
            XmlSerializer XmlSer = new XmlSerializer(typeof(Krpano));

            string srcTempXml = url + panoramaPoint.Url;
            FileInfo srcFileInfo = new FileInfo(srcTempXml);

            if (!srcFileInfo.Exists)
            {
                PanoEditorLog.Logger.Error("同步XML未找到文件:" + srcTempXml);
                return;
            }

            // The editor file sits beside the source with Editer put before the file name, e.g.
            // p1.xml becomes Editerp1.xml.
            string desXmlFile = srcFileInfo.DirectoryName + "\\Editer" + srcFileInfo.Name;
            FileInfo desXmlFileInfo = new FileInfo(desXmlFile);
            try
            {
                Krpano temp = null;
                if (desXmlFileInfo.Exists)
                {
                    XmlSerializer _xs = new XmlSerializer(typeof(Krpano));
                    var fs = desXmlFileInfo.OpenRead();
                    temp = _xs.Deserialize(fs) as Krpano;
                    fs.Close();
                }



                Krpano desKrpano = null;

                FileStream fs1 = srcFileInfo.OpenRead();
                desKrpano = XmlSer.Deserialize(fs1) as Krpano;
                fs1.Close();

                SyncPanoramaToKrpano(desKrpano, panoramaPoint);
                if (temp != null)
                {
                    if (temp.Hotspots.Count() > 0)
                    {
                        foreach (KrHotspot r in temp.Hotspots)
                        {
                            if (r.Style != "streetview_gotopano")
                            {
                                // Kept hotspots are appended after the hotspots that come from the
                                // source XML.
                                desKrpano.Hotspots.Add(r);
                            }
                        }
                    }
                }

                // Create truncates an existing editor file, so the whole document is written
                // fresh.
                FileStream tr = desXmlFileInfo.Create();
                XmlSer.Serialize(tr, desKrpano);
                tr.Close();
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error("同步XML文件失败", ex);
            }

        }

        /// <summary>
        /// 同步全景随景图片到编辑图
        /// </summary>
        /// <param name="task"></param>
        public static void SyncImageTask(PanoramaTask task)
        {
            // Reloads the task so its point list is current, then rebuilds each point's half-size
            // preview.
            var ptask = GenericProvider<PanoramaTask>.FindById(task.PanoramaTaskId, false);
            foreach (var tr in ptask.PanoramaPoints)
            {
                var url = AppDomain.CurrentDomain.BaseDirectory + "Panos";
                // The root is cut from EditerUrl just before the first occurrence of the point's
                // name. Example: "/t1/p1/Editerp1" with name "p1": IndexOf gives 7, Substring(0,
                // 6) gives "/t1" and then "\t1", so the preview is built under Panos\t1\p1.
                url += tr.EditerUrl.Substring(0,
                           tr.EditerUrl.IndexOf(tr.Name) - 1).Replace("/", "\\");
                SyncImage(url, tr.Name);
            }
        }

        /// <summary>
        /// Reads Panos\{panoName}\sourceFile\{panoName}.JPG under the base directory and halves
        /// both sides with integer division (8001x4000 becomes 4000x2000). The result is saved as
        /// Panos\{panoName}\Editer{panoName}.JPG; if the source is missing, nothing happens.
        /// </summary>
        public static void SyncImage(string panoName)
        {
            string url = string.Format("{0}\\{1}\\sourceFile\\{1}.JPG", AppDomain.CurrentDomain.BaseDirectory + "Panos", panoName);

            FileInfo imgfile = new FileInfo(url);

            if (imgfile.Exists)
            {
                System.Drawing.Image img = System.Drawing.Image.FromFile(imgfile.FullName);
                int width = img.Width / 2;
                int height = img.Height / 2;

                Bitmap comparedImg = new Bitmap(width, height);
                Graphics g = System.Drawing.Graphics.FromImage(comparedImg);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // High-quality bicubic scaling draws the whole source rectangle into the smaller
                // target.
                g.DrawImage(img, new Rectangle(0, 0, width, height), new Rectangle(0, 0, img.Width, img.Height),
                     GraphicsUnit.Pixel);

                g.Dispose();
                comparedImg.Save(Path.GetFullPath(string.Format("{0}\\{1}\\Editer{1}.JPG", AppDomain.CurrentDomain.BaseDirectory + "Panos", panoName)), ImageFormat.Jpeg);
                img.Dispose();
                comparedImg.Dispose();
            }
        }

        /// <summary>
        /// 同步全景随景图片到编辑图
        /// </summary>
        public static void SyncImage(string srcFileUrl, string desFileUrl, int width, int height)
        {
            // Scales the whole image to exactly width by height without keeping the aspect ratio,
            // and always writes JPEG data to desFileUrl whatever its extension. If the source is
            // missing, nothing happens.
            string url = srcFileUrl;

            FileInfo imgfile = new FileInfo(url);

            if (imgfile.Exists)
            {
                System.Drawing.Image img = System.Drawing.Image.FromFile(imgfile.FullName);
                int desWidth = width;
                int desHeight = height;

                Bitmap comparedImg = new Bitmap(desWidth, desHeight);
                Graphics g = System.Drawing.Graphics.FromImage(comparedImg);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(img, new Rectangle(0, 0, desWidth, desHeight), new Rectangle(0, 0, img.Width, img.Height),
                     GraphicsUnit.Pixel);

                g.Dispose();
                comparedImg.Save(Path.GetFullPath(desFileUrl), ImageFormat.Jpeg);
                img.Dispose();
                comparedImg.Dispose();
            }
        }

        /// <summary>
        /// 同步全景随景图片到编辑图
        /// </summary>
        public static void SyncImage(string url, string panoName)
        {
            // Halves the image the same way as the single-argument overload, but under a root the
            // caller gives: url\{panoName}\sourceFile\{panoName}.JPG becomes
            // url\{panoName}\Editer{panoName}.JPG.
            string imgUrl = string.Format("{0}\\{1}\\sourceFile\\{1}.JPG", url, panoName);

            FileInfo imgfile = new FileInfo(imgUrl);

            if (imgfile.Exists)
            {
                System.Drawing.Image img = System.Drawing.Image.FromFile(imgfile.FullName);
                int width = img.Width / 2;
                int height = img.Height / 2;

                Bitmap comparedImg = new Bitmap(width, height);
                Graphics g = System.Drawing.Graphics.FromImage(comparedImg);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(img, new Rectangle(0, 0, width, height), new Rectangle(0, 0, img.Width, img.Height),
                     GraphicsUnit.Pixel);

                g.Dispose();
                comparedImg.Save(Path.GetFullPath(string.Format("{0}\\{1}\\Editer{1}.JPG", url, panoName)), ImageFormat.Jpeg);
                img.Dispose();
                comparedImg.Dispose();
            }
        }

        /// <summary>
        /// 按地图类型同步全景点
        /// </summary>
        /// <param name="temp"></param>
        /// <param name="mapType"></param>
        public static void SyncPointState(PanoramaPoint temp, string mapType)
        {
            // Only the "google" map type keeps a point, and only when both coordinates are
            // non-zero; a latitude or longitude of exactly 0 marks the point deleted. Every other
            // map type marks the point deleted.
            if (mapType == "google")
            {
                if (temp.Latitude == 0d || temp.Longitude == 0d)
                {
                    temp.IsDelete = true;
                }
                else
                {
                    temp.IsDelete = false;
                }
            }
            else
            {
                temp.IsDelete = true;
            }

            // For every map type, the point is detached from its region and has IsRemove cleared
            // before it is saved.
            temp.PanoramaRegionId = 0;
            temp.IsRemove = false;
            PanoramaPointOperator.Save(temp, false);
        }

        /// <summary>
        /// 将全景数据信息转置到XML文件对应的字段
        /// </summary>
        /// <param name="krpano"></param>
        /// <param name="panoramaPoint"></param>
        private static void SyncPanoramaToKrpano(Krpano krpano, PanoramaPoint panoramaPoint)
        {
            // Builds the include list from scratch, so includes already in the XML are replaced,
            // not merged.
            KrInclude streetviewInclude = new KrInclude() { Url = "%SWFPATH%/skin/streetview.xml" };
            KrInclude editSkinInclude = new KrInclude() { Url = "%SWFPATH%/skin/PanosEditskin.xml" };
            KrInclude publicInclude = new KrInclude() { Url = "%SWFPATH%/skin/publicxml.xml" };
            KrInclude infoInclude = new KrInclude() { Url = "%SWFPATH%/skin/info/info.xml" };
            KrInclude videoInclude = new KrInclude() { Url = "%SWFPATH%/skin/video/video.xml" };

            string browseId = string.Empty;
            try
            {
                // The browse id comes from the loaded task when it is non-zero. A zero id, or any
                // exception while reading it, falls back to loading the task by PanoramaTaskId.
                if (panoramaPoint.PanoramaTask.BrowseId != 0)
                {
                    browseId = panoramaPoint.PanoramaTask.BrowseId.ToString();
                }
                else
                {
                    var ptask = PanoramaTaskOperator.FindPanoTaskById(panoramaPoint.PanoramaTaskId, false);
                    browseId = ptask.PanoramaBrowse.Id.ToString();
                }
            }
            catch (Exception)
            {
                var ptask = PanoramaTaskOperator.FindPanoTaskById(panoramaPoint.PanoramaTaskId, false);
                browseId = ptask.PanoramaBrowse.Id.ToString();
            }

            // The include name item{browseId}.xml matches the file that createItemXml copies for
            // the same id.
            KrInclude itemInclude = new KrInclude() { Url = "%SWFPATH%/skin/info/item" + browseId + ".xml" };
            krpano.Includes = new List<KrInclude>()
            {
                publicInclude,
                infoInclude,
                videoInclude,
                streetviewInclude,
                editSkinInclude,
                itemInclude
            };
        }

        /// <summary>
        /// 创建item.xml文件
        /// </summary>
        /// <param name="projectId"></param>
        public static void createItemXml(string projectId)
        {
            // Copies the template item.xml to item{projectId}.xml only when that file is missing,
            // so an existing per-project file is never overwritten.
            string srcPath = AppDomain.CurrentDomain.BaseDirectory + "Scripts\\KrpanoPlayer-0.1\\skin\\info\\item.xml";
            string PanoramaBrowsePath = AppDomain.CurrentDomain.BaseDirectory + "Scripts\\KrpanoPlayer-0.1\\skin\\info\\item" + projectId + ".xml";

            if (!File.Exists(PanoramaBrowsePath))
            {
                File.Copy(srcPath, PanoramaBrowsePath, false);
            }
        }

        /// <summary>
        /// 第二次拆分处理
        /// </summary>
        /// <param name="panoName"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool SecondarySplite(string panoName, PanoramaPoint point)
        {
            //第二次拆分工具路径
            string splitPath = ConfigurationManager.AppSettings["splitPath"];

            Process p = null;
            StreamReader sr = null;
            // The tool's input is the JPG beside the source XML. For example, EditerUrl
            // "\t1\p1\Editerp1" gives Panos\t1\p1\p1.JPG as input and Panos\t1\p1\p1.xml as the
            // output that is deleted below.
            string panoSourcefilePath = string.Format("{0}{1}.JPG",
                AppDomain.CurrentDomain.BaseDirectory + "Panos", point.EditerUrl.Replace("Editer", ""));
            string strXmlOutputFile = string.Format("{0}{1}.xml", AppDomain.CurrentDomain.BaseDirectory + "Panos", point.EditerUrl.Replace("Editer", ""));

            //删除后面拆分相关的xml
            File.Delete(strXmlOutputFile);
            // The old split XML and its .tiles folder are removed so the tool writes fresh output;
            // if the folder delete fails, the error is logged and the split still runs.
            try
            {
                string strCurKrPanoFile = strXmlOutputFile.Replace(".xml", "");

                if (Directory.Exists(strCurKrPanoFile + ".tiles"))
                {
                    try
                    {
                        Directory.Delete(strCurKrPanoFile + ".tiles", true);
                    }
                    catch (Exception ex)
                    {
                        PanoEditorLog.Logger.Error(string.Format("PanoramaPointSync.SecondarySplite处理二次拆分异常，错误：{0}", ex));
                    }
                }

                // The path is quoted so that a path with spaces reaches the tool as one argument.
                string exestr = string.Format("\"{0}\"", panoSourcefilePath);

                // Output is redirected without the shell so that the result lines can be read
                // below.
                ProcessStartInfo prostr = new ProcessStartInfo(splitPath) { Arguments = exestr, CreateNoWindow = false, RedirectStandardOutput = true, RedirectStandardInput = true, UseShellExecute = false, WorkingDirectory = @"C:\WINDOWS\System32" };
                // Where that folder does not exist (not Windows) the tool runs in the current directory.
                if (!Directory.Exists(prostr.WorkingDirectory)) prostr.WorkingDirectory = "";

                p = Process.Start(prostr);
                sr = p.StandardOutput;
                String strRst = "";
                bool result = false;
                // The first line that reads exactly "success" or "error" decides the result; if
                // the output ends with neither, the result stays false.
                while (!sr.EndOfStream)
                {
                    strRst = sr.ReadLine();

                    if (strRst.Equals("success"))
                    {
                        result = true;
                        break;
                    }
                    else if (strRst.Equals("error"))
                    {
                        result = false;
                        break;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("PanoramaPointSync.SecondarySplite处理二次拆分异常，错误：{0}", ex));
                throw new Exception(string.Format("PanoramaPointSync.SecondarySplite处理二次拆分异常，错误：{0}", ex));
            }
            finally
            {
                //处理相关图片
                string tempPath = string.Format("{0}{1}{2}", AppDomain.CurrentDomain.BaseDirectory, "Panos",
                    point.EditerUrl.Substring(0, point.EditerUrl.IndexOf(point.Name) - 1).Replace("/", "\\"));

                // Runs even when the split fails or throws. The input JPG is moved from the pano
                // folder into sourceFile, replacing an older copy there, and the half-size preview
                // is rebuilt from it. tempPath is the folder that holds the pano folders.
                string panoCurSourceFilePath = string.Format("{0}\\{1}\\sourceFile\\{1}.JPG", tempPath, panoName);

                if (p != null)
                {
                    p.Close();
                    p.Dispose();
                }

                if (File.Exists(panoCurSourceFilePath))
                    File.Delete(panoCurSourceFilePath);

                File.Move(panoSourcefilePath, panoCurSourceFilePath);

                //生成相关浏览图
                SyncImage(tempPath, panoName);
            }
        }

        /// <summary>
        /// 第二次拆分处理
        /// </summary>
        /// <param name="panoName"></param>
        /// <returns></returns>
        public static bool SecondarySplite(string panoName)
        {
            try
            {
                // Loads the point by name, and copies the new image entries into the editor XML
                // only when the split reports success. Any failure is logged and rethrown, with
                // the inner exception's text in the message.
                PanoramaPoint temp = PanoramaPointOperator.FindPanoramaByPanoName(panoName, true);

                if (SecondarySplite(panoName, temp))
                {
                    //處理xml文件
                    string tempPath = AppDomain.CurrentDomain.BaseDirectory + "Panos" + temp.EditerUrl.Substring(0, temp.EditerUrl.IndexOf(temp.Name) - 1).Replace("/", "\\");
                    SyncSecondXML(tempPath, panoName);

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("PanoramaPointSync.SecondarySplite处理二次拆分异常，错误：{0}", ex));
                throw new Exception(string.Format("PanoramaPointSync.SecondarySplite处理二次拆分异常，错误：{0}", ex));
            }
        }


        /// <summary>
        /// 下载GoogleTile
        /// </summary>
        /// <param name="path"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public static bool DownGoogleTile(string path, WGS84DatumRange range, ref Dictionary<string, string> t, string id)
        {
            int minZoom = 1;
            int maxZoom = 19;
            // Fetches every tile that covers the range at zoom levels 1 to 19 inclusive.
            for (int zoom = minZoom; zoom <= maxZoom; zoom++)
            {
                List<TileInfo> tlist = EarthMercator.Wgs84RangeToGooogleTiles(range, zoom);
                string strfile = "", tablename = "";
                foreach (var item in tlist)
                {
                    strfile = "";
                    tablename = "";
                    // Zoom levels below 10 are padded to two digits. Zoom 5 with tile 12/34 gives
                    // table GMap05 and file SMap/GMap05/12-34.png; zoom 12 gives GMap12.
                    if (zoom < 10)
                    {
                        tablename = "GMap0" + zoom;
                        strfile = "SMap/GMap0" + zoom + "/" + item.TX + "-" + item.TY + ".png";
                    }
                    else
                    {
                        tablename = "GMap" + zoom;
                        strfile = "SMap/GMap" + zoom + "/" + item.TX + "-" + item.TY + ".png";
                    }
                    try
                    {
                        // Any Thumbs.db in the target table folder is deleted before each tile is
                        // fetched.
                        if (File.Exists(string.Format("{0}\\{1}\\{2}", path, tablename, "Thumbs.db")))
                        {
                            File.Delete(string.Format("{0}\\{1}\\{2}", path, tablename, "Thumbs.db"));
                        }

                        // The caller's dictionary entry for id is overwritten with the current
                        // tile as a progress message.
                        t[id] = String.Format("正在下载地图瓦片：{0}", strfile);
                        // The static delegate is set to GetImage for every tile and then called
                        // synchronously.
                        getImageMethod = GetImage;
                        getImageMethod(tablename, path, strfile);
                    }
                    catch (Exception e)
                    {
                        // A failing tile is logged and skipped, so the method returns true
                        // whatever happens to individual tiles.
                        PanoEditorLog.Logger.Error(string.Format("PanoramaPointSync.DownGoogleTile方法调用出错"), e);
                    }


                }
            }
            return true;
        }
        /// <summary>
        /// Matches GetImage's signature: table name, target root folder and tile file id.
        /// </summary>
        private delegate void GetImageMethod(string table, string savepath, string fileid);
        private static GetImageMethod getImageMethod;

        public static void GetImage(string table, string savepath, string fileid)
        {
            // Opens a storage connection from the app settings on every call.
            string connectstring = ConfigurationManager.AppSettings["MongoDBConnectString"];
            string dbname = ConfigurationManager.AppSettings["GoogleTileDataBase"];
            IFileStorage fs = StorageFactory.MongodbOfficialStorageCreate(connectstring, dbname);

            var data = fs.FindById(table, fileid);
            // Tiles are saved under savepath/table/, and the folder is created if it is missing.
            string path = savepath + "/" + table + "/";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            if (data == null)
            {
                // When the store has no entry, the tile coordinates and zoom are parsed back from
                // the names. SMap/GMap05/12-34.png gives x 12 and y 34, and GMap05 gives zoom 5.
                var oldfile = fileid.Split('/').Last().Split('.').First().Split('-');
                int zoom = int.Parse(table.Replace("GMap", ""));
                int x = int.Parse(oldfile[0]), y = int.Parse(oldfile[1]);
                data = GoogleTileSystem.GetZoomGoogleTiteBytes(x, y, zoom, dbname, connectstring);
            }
            if (data == null)
            {
                PanoEditorLog.Logger.Error(string.Format("PanoramaPointSync.GetImage未获取到{0}地图信息,数据库名：{1}", fileid, dbname));
                return;
            }
            Stream ms = new MemoryStream(data);
            // The tile is re-encoded as JPEG and saved under the same name with a .jpg extension,
            // e.g. 12-34.jpg.
            var filename = fileid.Split('/').Last().Replace(".png", ".jpg");
            System.Drawing.Bitmap img = new System.Drawing.Bitmap(ms);
            img.Save(string.Format("{0}{1}", path, filename), ImageFormat.Jpeg);
        }


    }
}
