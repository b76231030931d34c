/*
 * Shared static logger for the stitching host, created once from the file logger factory. All
 * KmakeMultires logging goes through it, and the setter lets callers replace it.
 */
using ValnoLio.Frameworks.Logger;

namespace ValnoLio.Panorama.Business.ImageProcessing.Stitch
{
    public class StitchHostLog
    {
        public static ILogger logger = LoggerFileFactory.Create("StitchWcfServiceHostLog");
        /// <summary>
        /// 获取或设置 Logger用于写日志
        /// </summary>
        public static ILogger Logger
        {
            get { return logger; }
            set { logger = value; }
        }
    }
}
