/*
 * Loads four XML data files from the DataBase folder under the application base directory
 * (campusmap.xml, panomap.xml, panopoint.xml and textoverlay.xml) by deserializing them with
 * XmlSerializer into CampusMap, PanoMap, PanoPoints and Overlays, then filters or flattens the
 * result. Every method is static and stands alone: each call opens its file, deserializes the
 * whole document and closes the stream in a finally block. No state is shared between calls and
 * nothing is cached, so edits to the files are seen on the next call. Category lookups select
 * position types by ParentId, while position lookups pick one type by Id or walk every type to
 * match or collect names. Any exception is logged through TELog.Logger and then thrown on to the
 * caller.
 */
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;
using ValnoLio.Panorama.DataEntity.Sqlite.PanoXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Serialization;

namespace ValnoLio.Panorama.Business.PanoEditor
{
    /// <summary>
    /// Has only static members, so callers need no instance and no order of calls.
    /// </summary>
    public class XmlPositionOperator
    {
        /// <summary>
        /// 获取点击菜单
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static IList<MapPosition> GetXmlByParentId(long id)
        {
            CampusMap xmlMenu = null;
            List<MapPosition> mapMenus = null;
            // Declared outside the try so the finally block can see it and close it.
            FileStream fs = null;
            try
            {
                // The path is joined by plain concatenation, so the base directory must end with a
                // separator for the result to land inside DataBase.
                string xmlUrl = AppDomain.CurrentDomain.BaseDirectory + "DataBase\\campusmap.xml";
                XmlSerializer serializer = new XmlSerializer(typeof(CampusMap));
                // FileMode.Open requires the file to exist; a missing file throws
                // FileNotFoundException, which the catch logs and rethrows.
                fs = new FileStream(xmlUrl, FileMode.Open);
                xmlMenu = (CampusMap)serializer.Deserialize(fs);
                // Takes the first position type whose Id equals id, in file order, so a duplicate
                // id later in the file is never reached; if no type matches, an empty list is
                // returned.
                mapMenus = xmlMenu.PositionType.Where(p => p.Id == id).Select(p => p.MapPositions).FirstOrDefault() ?? new List<MapPosition>();
                return mapMenus;
            }
            catch (Exception e)
            {
                TELog.Logger.Error(string.Format("XmlPositionOperator.GetXmlByParentId调用异常,id：{0}", id), e);
                // The caller still receives the failure; the log entry records the id that was
                // asked for.
                throw e;
            }
            finally
            {
                // fs stays null when anything before the stream opens throws, such as the
                // serializer constructor or a missing file, so this check keeps Close from failing
                // inside finally and hiding the first exception.
                if (fs != null)
                {
                    fs.Close();
                }

            }
        }

       
        /// <summary>
        /// 根据Map获取xml一级菜单
        /// </summary>
        /// <returns></returns>
        public static IList<MapPositionType> FindMapMainMenuByXml(long id)
        {
            CampusMap campusMap = null;
            List<MapPositionType> mapMenus = null;
            FileStream fs = null;
            try
            {
                string xmlUrl = AppDomain.CurrentDomain.BaseDirectory + "DataBase\\campusmap.xml";
                XmlSerializer serializer = new XmlSerializer(typeof(CampusMap));
                fs = new FileStream(xmlUrl, FileMode.Open);
                campusMap = (CampusMap)serializer.Deserialize(fs);
                // Unlike the Id lookups, this keeps every type with a matching ParentId, so an
                // unknown id yields an empty list rather than an exception; for example, types
                // with ParentId 0, 3 and 0 and an id of 0 give the first and third types, in that
                // order.
                mapMenus = campusMap.PositionType.Where(p => p.ParentId == id).ToList();
                return mapMenus;
            }
            catch (Exception e)
            {
                TELog.Logger.Error(string.Format("XmlPositionOperator.FindMapMainMenuByXml调用异常,id：{0}", id), e);
                throw e;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// 根据Name名称查询mappostion(GEO暂用)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IList<MapPosition> FindMapPositionByName(string name)
        {
            CampusMap xmlMenu = null;
            // Starts empty, so a file with no matching name returns an empty list rather than
            // null.
            List<MapPosition> mapPositions = new List<MapPosition>();
            FileStream fs = null;
            try
            {
                string xmlUrl = AppDomain.CurrentDomain.BaseDirectory + "DataBase\\campusmap.xml";
                XmlSerializer serializer = new XmlSerializer(typeof(CampusMap));
                fs = new FileStream(xmlUrl, FileMode.Open);
                xmlMenu = (CampusMap)serializer.Deserialize(fs);
                // Walks every position type in file order and appends its matches, so a name used
                // under two types returns both positions.
                for (int i = 0; i < xmlMenu.PositionType.Count; i++)
                {
                    // String == compares ordinally and case-sensitively, so "Library" does not
                    // match "library", and a null name matches only positions whose Name is null.
                    var pps = xmlMenu.PositionType[i].MapPositions.Where(p => p.Name == name).ToList();
                    mapPositions.AddRange(pps);
                }
                return mapPositions;
            }
            catch (Exception e)
            {
                TELog.Logger.Error(string.Format("XmlPositionOperator.FindPositionByName调用异常,name:{0}", name), e);
                throw e;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// GEO
        /// </summary>
        /// <returns></returns>
        public static IList<string> FindAllMapPositionName()
        {
            CampusMap xmlMenu = null;
            List<string> mapPositions = new List<string>();
            FileStream fs = null;
            try
            {
                string xmlUrl = AppDomain.CurrentDomain.BaseDirectory + "DataBase\\campusmap.xml";
                XmlSerializer serializer = new XmlSerializer(typeof(CampusMap));
                fs = new FileStream(xmlUrl, FileMode.Open);
                xmlMenu = (CampusMap)serializer.Deserialize(fs);
                for (int i = 0; i < xmlMenu.PositionType.Count; i++)
                {
                    // Collects names from every type without removing duplicates, so a name
                    // present under two types appears twice; the order is by type, then by
                    // position within each type.
                    var pps = xmlMenu.PositionType[i].MapPositions.Select(p => p.Name).ToList();
                    mapPositions.AddRange(pps);
                }
                return mapPositions;
            }
            catch (Exception e)
            {
                TELog.Logger.Error(string.Format("XmlPositionOperator.FindAllMapPositionName调用异常"), e);
                throw e;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

       

        /// <summary>
        /// 获取全景地图操作对象Xml
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static IList<PanoPosition> FindPanoPositionByXml(long id)
        {
            PanoMap panoMap = null;
            List<PanoPosition> mapMenus = null;
            FileStream fs = null;
            try
            {
                // Reads the panorama map file instead of the campus map and otherwise follows
                // GetXmlByParentId, including the empty list when no type has the id.
                string xmlUrl = AppDomain.CurrentDomain.BaseDirectory + "DataBase\\panomap.xml";
                XmlSerializer serializer = new XmlSerializer(typeof(PanoMap));
                fs = new FileStream(xmlUrl, FileMode.Open);
                panoMap = (PanoMap)serializer.Deserialize(fs);
                mapMenus = panoMap.PositionType.Where(p => p.Id == id).Select(p => p.PanoPositions).FirstOrDefault() ?? new List<PanoPosition>();
                return mapMenus;
            }
            catch (Exception e)
            {
                TELog.Logger.Error(string.Format("XmlPositionOperator.FindPanoPositionByXml调用异常,id：{0}", id), e);
                throw e;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }


        /// <summary>
        /// 获取全景地图操作对象Xml
        /// </summary>
        /// <param name="xmlUrl"></param>
        /// <returns></returns>
        public static PanoMap FindMenuByXml(string xmlUrl)
        {
            // The caller supplies the full path and receives the whole deserialized PanoMap with
            // no filtering.
            PanoMap panoMap = null;
            FileStream fs = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PanoMap));
                // A relative path resolves against the process's current directory, not the
                // application base directory used by the other methods.
                fs = new FileStream(xmlUrl, FileMode.Open);
                panoMap = (PanoMap)serializer.Deserialize(fs);
                return panoMap;
            }
            catch (Exception e)
            {
                TELog.Logger.Error(string.Format("XmlPositionOperator.FindPanoPositionByXml调用异常"), e);
                throw e;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

       /// <summary>
        /// 根据Pano获取xml一级菜单
        /// </summary>
        /// <returns></returns>
        public static IList<PanoPositionType> FindPanoMainMenuByXml(long id)
        {
            PanoMap panoMap = null;
            List<PanoPositionType> panoMapMenus = null; 
            FileStream fs = null;
            try
            {
                string xmlUrl = AppDomain.CurrentDomain.BaseDirectory + "DataBase\\panomap.xml";
                XmlSerializer serializer = new XmlSerializer(typeof(PanoMap));
                fs = new FileStream(xmlUrl, FileMode.Open);
                panoMap = (PanoMap)serializer.Deserialize(fs);
                // Applies the same ParentId filter as FindMapMainMenuByXml, but over the panorama
                // position types; no match gives an empty list.
                panoMapMenus = panoMap.PositionType.Where(p => p.ParentId == id).ToList();
                return panoMapMenus;
            }
            catch (Exception e)
            {
                TELog.Logger.Error(string.Format("XmlPositionOperator.FindPanoMainMenuByXml调用异常,id：{0}", id), e);
                throw e;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
      
        /// <summary>
        /// 根据Name名称查询panoposition(GEO暂用)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IList<PanoPosition> FindPanoPositionByName(string name)
        {
            PanoMap xmlMenu = null;
            List<PanoPosition> mapPositions = new List<PanoPosition>();
            FileStream fs = null;
            try
            {
                string xmlUrl = AppDomain.CurrentDomain.BaseDirectory + "DataBase\\panomap.xml";
                XmlSerializer serializer = new XmlSerializer(typeof(PanoMap));
                fs = new FileStream(xmlUrl, FileMode.Open);
                xmlMenu = (PanoMap)serializer.Deserialize(fs);
                for (int i = 0; i < xmlMenu.PositionType.Count; i++)
                {
                    // Exact, case-sensitive name match across all panorama types; matches from
                    // every type are gathered in file order.
                    var pps = xmlMenu.PositionType[i].PanoPositions.Where(p => p.Name == name).ToList();
                    mapPositions.AddRange(pps);
                }
                return mapPositions;
            }
            catch (Exception e)
            {
                TELog.Logger.Error(string.Format("XmlPositionOperator.FindPositionByName调用异常,name:{0}", name), e);
                throw e;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// GEO
        /// </summary>
        /// <returns></returns>
        public static IList<string> FindAllPanoPositionName()
        {
            PanoMap xmlMenu = null;
            List<string> mapPositions = new List<string>();
            FileStream fs = null;
            try
            {
                string xmlUrl = AppDomain.CurrentDomain.BaseDirectory + "DataBase\\panomap.xml";
                XmlSerializer serializer = new XmlSerializer(typeof(PanoMap));
                fs = new FileStream(xmlUrl, FileMode.Open);
                xmlMenu = (PanoMap)serializer.Deserialize(fs);
                for (int i = 0; i < xmlMenu.PositionType.Count; i++)
                {
                    // Names are gathered per type in file order and kept even when repeated.
                    var pps = xmlMenu.PositionType[i].PanoPositions.Select(p => p.Name).ToList();
                    mapPositions.AddRange(pps);
                }
                return mapPositions;
            }
            catch (Exception e)
            {
                TELog.Logger.Error(string.Format("XmlPositionOperator.FindAllMapPositionName调用异常"), e);
                throw e;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
        /// <summary>
        /// NPR
        /// </summary>
        /// <returns></returns>
        public static IList<PanoPosition> FindAllPanoPosition()
        {
            PanoMap xmlMenu = null;
            List<PanoPosition> mapPositions = new List<PanoPosition>();
            FileStream fs = null;
            try
            {
                string xmlUrl = AppDomain.CurrentDomain.BaseDirectory + "DataBase\\panomap.xml";
                XmlSerializer serializer = new XmlSerializer(typeof(PanoMap));
                fs = new FileStream(xmlUrl, FileMode.Open);
                xmlMenu = (PanoMap)serializer.Deserialize(fs);
                for (int i = 0; i < xmlMenu.PositionType.Count; i++)
                {
                    // Flattens the positions of all types into one list, in type order and then
                    // position order; a type with an empty list adds nothing.
                    mapPositions.AddRange(xmlMenu.PositionType[i].PanoPositions);
                }
                return mapPositions;
            }
            catch (Exception e)
            {
                TELog.Logger.Error(string.Format("XmlPositionOperator.FindAllPanoPosition调用异常"), e);
                throw e;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
      
        /// <summary>
        /// 获取VR地图对象Xml
        /// </summary>
        /// <returns></returns>
        public static IList<PanoPoint> FindAllPanoPointByXml()
        {
            PanoPoints panoPoint = null;
            List<PanoPoint> mpPoint = null;
            FileStream fs = null;
            try
            {
                string xmlUrl = AppDomain.CurrentDomain.BaseDirectory + "DataBase\\panopoint.xml";
                XmlSerializer serializer = new XmlSerializer(typeof(PanoPoints));
                fs = new FileStream(xmlUrl, FileMode.Open);
                panoPoint = (PanoPoints)serializer.Deserialize(fs);
                // Returns the point list as deserialized, with its content and order taken
                // straight from panopoint.xml.
                mpPoint = panoPoint.PanoPoint;
                return mpPoint;
            }
            catch (Exception e)
            {
                // Here the exception is formatted into the message text through the {0}
                // placeholder instead of being passed as a separate argument.
                TELog.Logger.Error(string.Format("XmlPositionOperator.FindAllPanoPointByXml调用异常，错误{0}：", e));
                // The caller receives a new plain Exception that carries only the original
                // message, so the original exception type and inner exception are not attached.
                throw new Exception(e.Message);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// 获取文字图层操作对象Xml
        /// </summary>
        /// <returns></returns>
        public static IList<TextOverlay> FindAllTextOverlays()
        {
            Overlays textOverlay = null;
            List<TextOverlay> tOverlays = null;
            FileStream fs = null;
            try
            {
                string xmlUrl = AppDomain.CurrentDomain.BaseDirectory + "DataBase\\textoverlay.xml";
                XmlSerializer serializer = new XmlSerializer(typeof(Overlays));
                fs = new FileStream(xmlUrl, FileMode.Open);
                textOverlay = (Overlays)serializer.Deserialize(fs);
                // Returns the overlay list from textoverlay.xml as deserialized, without
                // filtering.
                tOverlays = textOverlay.TextOverlays;
                return tOverlays;
            }
            catch (Exception e)
            {
                TELog.Logger.Error(string.Format("XmlPositionOperator.FindMapMainMenuByXml调用异常"), e);
                throw e;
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

}
