/*
 * Shares one ILogger created by LoggerFileFactory under the name "PanoEditorLog"; the setter lets
 * callers replace it.
 */
namespace ValnoLio.Panorama.Business.Base.Log
{
    using ValnoLio.Frameworks.Logger;

    public static class PanoEditorLog
    {
        private static ILogger logger = LoggerFileFactory.Create("PanoEditorLog");

        public static ILogger Logger
        {
            get { return logger; }
            set { logger = value; }
        }
    }
}
