/*
 * Reads and writes panorama configuration as XML by mapping records and relative paths onto files
 * under the application base directory. It deserializes those files into Krpano or KrItem objects
 * and serializes them back. Paths the class builds from caller input are resolved through
 * GetPathWithin before any file is opened, and every save goes through SaveToXML, which overwrites
 * the whole file. Failures are logged with the input and rethrown, and reads of shared item files
 * are serialized on objLock.
 */
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataEntity.KrPanoXML;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using System;
using System.Xml.Serialization;

namespace ValnoLio.Panorama.Business.PanoEditor
{
    public class XmlEditorOperator
    {
        /// <summary>
        /// Static, so one lock is shared by every GetPublicItem call in the application domain,
        /// whatever the panoId.
        /// </summary>
        static object objLock = new object();

        /// <summary>
        /// 通过全景点ID获取编辑器全景点url等xml文件
        /// </summary>
        /// <param name="pointId"></param>
        /// <returns></returns>
        public static Krpano GetPointXmlById(long pointId)
        {
            try
            {
                //全景点
                PanoramaPoint point = GenericProvider<PanoramaPoint>.FindById(pointId, true);
                // A missing record is logged at debug level and returns null rather than throwing,
                // so callers must check for null.
                if (point == null)
                {
                    PanoEditorLog.Logger.Debug(string.Format("XmlEditorOperator.GetPointXmlById未获取到全景信息，全景id：{0}", pointId));
                    return null;
                }
                // The record's EditerUrl is the only field used, and it goes through the same path
                // check as a direct URL lookup.
                Krpano k = GetPointXmlByUrl(point.EditerUrl);
                return k;
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("XmlEditorOperator.GetPointXmlById方法异常，全景id：{0}", pointId), ex);
                throw ex;
            }
        }

        /// <summary>
        /// 通过全景url获取编辑器全景点url等xml文件
        /// </summary>
        /// <param name="editerUrl"></param>
        /// <returns></returns>
        public static Krpano GetPointXmlByUrl(string editerUrl)
        {
            Krpano editor = null;
            System.IO.FileStream fs = null;
            try
            {
                // editerUrl is appended right after "Panos" with no separator, so it must begin
                // with one. "\a\Editer1" gives Panos\a\Editer1.xml, while "x" gives Panosx.xml,
                // which GetPathWithin rejects.
                string path = GetPathWithin(AppDomain.CurrentDomain.BaseDirectory + @"Panos", AppDomain.CurrentDomain.BaseDirectory + @"Panos" + editerUrl + ".xml");
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(Krpano));
                // FileMode.Open throws if the file does not exist, and that exception is logged
                // and rethrown below.
                fs = new System.IO.FileStream(path, System.IO.FileMode.Open);
                editor = (Krpano)xs.Deserialize(fs);

                return editor;
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("XmlEditorOperator.GetPointXmlByUrl调用异常，pointUrl：{0}", editerUrl), ex);
                throw ex;
            }
            finally
            {
                // fs stays null if the path check or the open failed, so only a stream that was
                // opened gets closed.
                if (fs != null)
                {
                    fs.Close();
                }

            }

        }

        /// <summary>
        /// 获取xml页面
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static Krpano GetKrpanoByUrl(string url)
        {
            Krpano editor = null;
            System.IO.FileStream fs = null;
            try
            {
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(Krpano));
                // url is used as given, so a relative value resolves against the process's current
                // directory rather than the application base.
                fs = new System.IO.FileStream(url, System.IO.FileMode.Open);
                editor = (Krpano)xs.Deserialize(fs);

                return editor;
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("XmlEditerOperator.GetKrpanoByUrl调用异常，url：{0}", url), ex);
                throw ex;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

        }

        public static KrItem GetPublicItem(string panoId)
        {
            lock (objLock)
            {
                 KrItem editor = null;
                 System.IO.FileStream fs = null;
                try
                {
                    // The file name is "item" followed by panoId, so panoId "7" maps to
                    // skin\info\item7.xml.
                    string path = GetPathWithin(AppDomain.CurrentDomain.BaseDirectory + @"Scripts\KrpanoPlayer-0.1\skin\info", AppDomain.CurrentDomain.BaseDirectory + @"Scripts\KrpanoPlayer-0.1\skin\info\item" + panoId + ".xml");
                    System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(KrItem));
                    fs = new System.IO.FileStream(path, System.IO.FileMode.Open);
                    editor = (KrItem)xs.Deserialize(fs);

                    return editor;
                }
                catch (Exception ex)
                {
                    PanoEditorLog.Logger.Error(string.Format("XmlEditorOperator.GetPublicItem调用异常,全景方案id：{0}", panoId), ex);
                    throw ex;
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }

                }

            }
           

        }

        public static bool SavePublicItem(string panoId, KrItem items)
        {
            try
            {
                string path = GetPathWithin(AppDomain.CurrentDomain.BaseDirectory + @"Scripts\KrpanoPlayer-0.1\skin\info", AppDomain.CurrentDomain.BaseDirectory + @"Scripts\KrpanoPlayer-0.1\skin\info\item" + panoId + ".xml");
                // SaveToXML logs and rethrows on failure, so a failed write is logged twice, the
                // second time with the panoId.
                return SaveToXML(path, typeof(KrItem), items);
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("XmlEditorOperator.SavePublicItem调用异常,全景方案id：{0}", panoId), ex);
                throw ex;
            }
        }

        public static bool SaveEditerXml(string editerUrl, Krpano k)
        {
            string path = GetPathWithin(AppDomain.CurrentDomain.BaseDirectory + @"Panos", AppDomain.CurrentDomain.BaseDirectory + @"Panos" + editerUrl + ".xml");
            // Writes to the same file GetPointXmlByUrl reads for this editerUrl, so a loaded
            // Krpano can be saved back in place.
            return SaveToXML(path, typeof(Krpano), k);
        }

        /// <summary>
        /// Resolves path to absolute form and throws UnauthorizedAccessException unless it lies
        /// under baseFolder, comparing without regard to case.
        /// </summary>
        private static string GetPathWithin(string baseFolder, string path)
        {
            // Trailing separators are trimmed and exactly one is added. C:\site\Panos becomes
            // C:\site\Panos\, so a sibling such as C:\site\Panos2\a.xml fails the prefix test.
            string root = System.IO.Path.GetFullPath(baseFolder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            // GetFullPath collapses ".." segments, so Panos plus "\..\web.xml" resolves to
            // C:\site\web.xml and is rejected.
            string fullPath = System.IO.Path.GetFullPath(path);
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException(string.Format("路径超出目录范围：{0}", path));
            }
            return fullPath;
        }

        /// <summary>
        /// 保存播放插件xml
        /// </summary>
        /// <param name="editerUrl"></param>
        /// <param name="k"></param>
        /// <returns></returns>
        public static bool SavePluginXml(string editerUrl, Krpano k)
        {
            // The plugin file sits beside the editor file because every "Editer" in editerUrl is
            // replaced, so \a\Editer1 becomes Panos\a\Plugin1.xml.
            string path = GetPathWithin(AppDomain.CurrentDomain.BaseDirectory + @"Panos", AppDomain.CurrentDomain.BaseDirectory + @"Panos" + editerUrl.Replace("Editer", "Plugin") + ".xml");
            KrControl kr = new KrControl();
            kr.KrMousetype = "drag2d";
            // Replaces any Control already on k, and the caller's object keeps this change after
            // the save.
            k.Control = kr;
            return SaveToXML(path, typeof(Krpano), k);
        }

        public static bool SaveStartXml(string path, Krpano k)
        {
            if (!System.IO.File.Exists(path))
            {
                System.IO.File.Exists(path);
            }
            // path is used as given, without GetPathWithin, and the StreamWriter in SaveToXML
            // creates the file if it is absent.
            return SaveToXML(path, typeof(Krpano), k);
        }

        public static bool SaveToXML(string fileName, Type type, object target)
        {
            XmlSerializer serializer = null;
            System.IO.StreamWriter sw = null;
            bool result = false;
            try
            {
                // With append false, an existing file is truncated, so the new XML replaces all
                // old content.
                sw = new System.IO.StreamWriter(fileName, false);
                serializer = new XmlSerializer(type);
                serializer.Serialize(sw, target);
                // result becomes true only after Serialize returns, and any failure rethrows, so
                // the method either returns true or throws.
                result = true;
            }
            catch (Exception ex)
            {
                PanoEditorLog.Logger.Error(string.Format("XmlEditorOperator.SaveToXML调用异常，fileName：{0}", fileName), ex);
                throw ex;
            }
            finally
            {
                if (sw != null)
                {
                    // Closing the writer flushes buffered output to the file.
                    sw.Close();
                }
            }
            return result;
        }

    }
}
