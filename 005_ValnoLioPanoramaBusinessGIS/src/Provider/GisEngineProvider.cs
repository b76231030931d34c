/*
 * Creates the GIS engine from the type name configured in GisConfig. It can hand out either a
 * fresh instance per call or one instance cached and shared for the process.
 */
using ValnoLio.Panorama.Business.GIS.Core;
using ValnoLio.Frameworks.Commons.Utility;
using ValnoLio.Panorama.Business.GIS.Exceptions;
using ValnoLio.Panorama.Business.Base.Log;

namespace ValnoLio.Panorama.Business.GIS.Provider
{
    /// <summary>
    /// GIS图形引擎Provider
    /// </summary>
    public static class GisEngineProvider
    {
        /// <summary>
        /// Filled lazily on the first Singleton request and reused after that.
        /// </summary>
        private static IGISEngine gisEngine = null;

        private static readonly object gisEngineLock = new object();

        /// <summary>
        /// 获取GIS图形引擎
        /// </summary>
        /// <returns></returns>
        public static IGISEngine GetGISEngine()
        {
            return GetGISEngine(GisEngineMode.SingleCall);
        }

        /// <summary>
        /// 根据指定的Gis图形引擎创建模式获取Gis图形引擎
        /// </summary>
        /// <returns></returns>
        public static IGISEngine GetGISEngine(GisEngineMode mode)
        {
            // SingleCall creates a new engine every time. Any mode other than SingleCall or
            // Singleton returns the cached engine unchanged, which is null if no Singleton request
            // has run yet.
            if (mode == GisEngineMode.SingleCall)
            {
                return CreateNewGisEngine();
            }
            else
            {
                if (mode == GisEngineMode.Singleton)
                {
                    lock (gisEngineLock)
                    {
                        if (gisEngine == null)
                            gisEngine = CreateNewGisEngine();
                    }
                }

                return gisEngine;
            }
        }

        /// <summary>
        /// 创建一个新的Gis图形引擎
        /// </summary>
        /// <returns></returns>
        private static IGISEngine CreateNewGisEngine()
        {
            string gisEngineType = GisConfigProvider.GetGisEngineType();

            // An empty type name is logged and thrown as a GISEngineException instead of being
            // resolved.
            if (!string.IsNullOrEmpty(gisEngineType))
            {
                return ReflectHelper.CreateInstance<IGISEngine>(gisEngineType);
            }

            GISEngineException exception = new GISEngineException("GIS图形引擎类型为空，请检查GisConfig配置文件");
            GisLog.Logger.Error(exception); 
            throw exception;
        }
    }
}
