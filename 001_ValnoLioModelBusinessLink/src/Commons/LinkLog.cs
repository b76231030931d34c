using ValnoLio.Frameworks.Logger;

namespace ValnoLio.Model.Business.Link.Commons
{
    /// <summary>
    /// 日志
    /// </summary>
    public class LinkLog
    {
        private static ILogger logger =LoggerFileFactory.Create("LinkLog");
        public static ILogger Logger
        {
            get
            {
                return logger;
            }
            set
            {
                logger = value;
            }
        }
    }
}
