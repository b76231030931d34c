/*
 * Shares one ILogger created by LoggerFileFactory under the name "WeiXinLog"; the setter lets
 * callers replace it.
 */
namespace ValnoLio.Panorama.Business.Base.Log
{
    using ValnoLio.Frameworks.Logger;

    public static class WeiXinLog
    {
        private static ILogger logger = LoggerFileFactory.Create("WeiXinLog");

        public static ILogger Logger
        {
            get { return logger; }
            set { logger = value; }
        }
    }
}
