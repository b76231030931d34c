/*
 * Shares one ILogger created by LoggerFileFactory under the name "GisLog"; the setter lets callers
 * replace it.
 */
namespace ValnoLio.Panorama.Business.Base.Log
{
    using ValnoLio.Frameworks.Logger;

    public class GisLog
    {
        private static ILogger logger = LoggerFileFactory.Create("GisLog");

        public static ILogger Logger
        {
            get { return GisLog.logger; }
            set { GisLog.logger = value; }
        }
    }
}
