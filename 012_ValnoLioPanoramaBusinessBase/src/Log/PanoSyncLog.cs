/*
 * Shares one ILogger created by LoggerFileFactory under the name "PanoSyncLog"; the setter lets
 * callers replace it.
 */
namespace ValnoLio.Panorama.Business.Base.Log
{
    using ValnoLio.Frameworks.Logger;

    public static class PanoSyncLog
    {
        private static ILogger logger = LoggerFileFactory.Create("PanoSyncLog");

        public static ILogger Logger
        {
            get { return logger; }
            set { logger = value; }
        }
    }
}
