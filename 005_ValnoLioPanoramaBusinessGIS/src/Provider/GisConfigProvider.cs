/*
 * Reads GIS settings by key from one XML configuration file and mostly returns the raw strings
 * unchanged. The file path is fixed once in the static constructor, and every getter shares that
 * one reader. A few getters derive values. These build an Oracle connect descriptor and a
 * user/password@descriptor connection string. They also parse an integer with a fallback and split
 * a comma-separated list.
 */
using System;
using ValnoLio.Frameworks.Configuration;
using System.IO;

using ValnoLio.Panorama.Business.Base.Commons;

namespace ValnoLio.Panorama.Business.GIS.Provider
{
    /// <summary>
    /// Gis配置文件Provider类
    /// </summary>
    public static class GisConfigProvider
    {
        /// <summary>
        /// If a bin folder exists under the application base directory, the file is read from
        /// bin/Config/Gis; otherwise it is read from Config/Gis under the base directory itself.
        /// The choice is made once per process.
        /// </summary>
        static GisConfigProvider()
        {
            string currconfig = System.AppDomain.CurrentDomain.BaseDirectory
                + @"/bin";

            if (Directory.Exists(currconfig))
            {
                xmlOperator = new XMLConfigFileOperator(System.AppDomain.CurrentDomain.BaseDirectory
                    + @"/bin/Config/Gis/GisConfig.xml");
            }
            else
            {
                xmlOperator = new XMLConfigFileOperator(System.AppDomain.CurrentDomain.BaseDirectory
                    + @"/Config/Gis/GisConfig.xml");
            }
        }

        /// <summary>
        /// This reader is assigned only by the static constructor and is used by every getter.
        /// </summary>
        static XMLConfigFileOperator xmlOperator;

        /// <summary>
        /// 获取Gis默认引擎类型
        /// </summary>
        /// <returns></returns>
        public static string GetGisEngineType()
        {
            return xmlOperator.GetValue("GISEngine");
        }

        /// <summary>
        /// 获取地理数据库数据程序类型
        /// </summary>
        /// <returns></returns>
        public static string GetDataSourceType()
        {
            return xmlOperator.GetValue("DataSourceType");
        }

        /// <summary>
        /// Gis数据库服务名称，如Oracle数据库的Instance显示名称
        /// </summary>
        /// <returns></returns>
        public static string GetDBServiceName()
        {
            // Builds a TCP connect descriptor with the port fixed at 1521. For host H and service
            // S the result contains HOST=H, PORT=1521 and SERVICE_NAME=S.
            string template = "(DESCRIPTION=(ADDRESS_LIST=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT=1521)))(CONNECT_DATA=(SERVER=DEDICATED)(SERVICE_NAME={1})))";

            // The host is taken from the main ADO connection, not from this file.
            string ip = AdoConnection.GetConnectionIP();

            return string.Format(template, ip, xmlOperator.GetValue("DBServiceName"));
        }

        public static string GetGisServiceName()
        {
            // Returns the bare configured name, unlike GetDBServiceName, which wraps it in a
            // descriptor.
            return xmlOperator.GetValue("DBServiceName");
        }

        /// <summary>
        /// 获取Gis数据库连接用户名
        /// </summary>
        /// <returns></returns>
        public static string GetUserName()
        {
            return xmlOperator.GetValue("UserName");
        }

        /// <summary>
        /// 获取Gis数据库连接密码
        /// </summary>
        /// <returns></returns>
        public static string GetPassWord()
        {
            return xmlOperator.GetValue("PassWord");
        }

        /// <summary>
        /// 获取Gis数据库连接字符串
        /// </summary>
        /// <returns></returns>
        public static string GetGisDBConnection()
        {
            // Produces the user/password@descriptor form. For user U and password P it gives
            // "U/P@(DESCRIPTION=...)". Any empty part still leaves its separator in place.
            return GetUserName() + "/" + GetPassWord() + "@" + GetDBServiceName();
        }

        /// <summary>
        /// 获取瓦片图片地址类型配置项
        /// </summary>
        /// <returns></returns>
        public static string GetTilePicRepository()
        {
            return xmlOperator.GetValue("TilePicRepository");
        }

        /// <summary>
        /// 瓦片图片地址Base路径，用于本地储存
        /// </summary>
        /// <returns></returns>
        public static string GetTilePicRepositoryBasePath()
        {
            return xmlOperator.GetValue("TilePicRepositoryBasePath");
        }

        /// <summary>
        /// 获取GIS模块中地图预设的默认经度
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultLongitude()
        {
            // Coordinates and zoom values come back as strings, and parsing them is left to
            // callers.
            return xmlOperator.GetValue("DefaultLongitude");
        }

        /// <summary>
        /// 获取GIS模块中地图预设的默认纬度
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultLatitude()
        {
            return xmlOperator.GetValue("DefaultLatitude");
        }

        /// <summary>
        /// 获取GIS模块中地图预设的默认比例尺
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultZoomLevel()
        {
            return xmlOperator.GetValue("DefaultZoomLevel");
        }

        public static string GetZoomLevelCount()
        {
            return xmlOperator.GetValue("ZoomLevelCount");
        }

        /// <summary>
        /// 获取失败工作队列记录容积
        /// </summary>
        /// <returns></returns>
        public static int GetMaxWorkItemCount()
        {
            int maxCount;

            // A missing or non-numeric value falls back to 10. Parsed values such as 0 or
            // negatives are returned as they are.
            if (!int.TryParse(xmlOperator.GetValue("MaxWorkItemCount"), out maxCount))
            {
                maxCount = 10;
            }

            return maxCount;
        }

        /// <summary>
        /// Mapfile文件保存路径文件夹
        /// </summary>
        /// <returns></returns>
        public static string GetMapFilePath()
        {
            return xmlOperator.GetValue("MapFilePath");
        }

        /// <summary>
        /// 底图地图Mapfile资源路径
        /// </summary>
        /// <returns></returns>
        public static string GetBaseMapFilePath()
        {
            return xmlOperator.GetValue("BaseMapFilePath");
        }

        /// <summary>
        /// Mapserver地图服务器地址
        /// </summary>
        /// <returns></returns>
        public static string GetMapServerUri()
        {
            return xmlOperator.GetValue("MapServerUri");
        }

        /// <summary>
        /// Mapfile地图文件配置
        /// </summary>
        /// <returns></returns>
        public static string[] GetMapFiles()
        {
            string files = xmlOperator.GetValue("MapFiles");

            // An empty or missing value returns null rather than an empty array.
            if (!string.IsNullOrEmpty(files))
            {
                // Entries are not trimmed, and empty entries are kept. For example, "a.map,
                // b.map,," yields "a.map", " b.map", "" and "".
                string[] array = files.Split(',');

                return array;
            }

            return null;
        }

        public static string GetMS_ERRORFILE()
        {
            return xmlOperator.GetValue("MS_ERRORFILE");
        }

        public static string GetFONTSET()
        {
            return xmlOperator.GetValue("FONTSET");
        }

        public static string GetSYMBOLSET()
        {
            return xmlOperator.GetValue("SYMBOLSET");
        }
    }
}
