/*
 * Shares one ILogger created by LoggerFileFactory under the name "TELog"; the setter lets callers
 * replace it.
 */
namespace ValnoLio.Panorama.Business.Base.Log
{
    using ValnoLio.Frameworks.Logger;

    public static class TELog
    {
        private static ILogger logger = LoggerFileFactory.Create("TELog");

        public static ILogger Logger
        {
            get { return logger; }
            set { logger = value; }
        }
    }
}
