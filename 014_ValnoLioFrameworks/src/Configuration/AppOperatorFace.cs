using System.Configuration;

namespace ValnoLio.Frameworks.Configuration
{
    /// <summary>
    /// The program's settings: reads the appSettings of its config file.
    /// </summary>
    public class AppOperatorFace
    {
        public static readonly AppOperatorFace Instance = new AppOperatorFace();

        public string GetValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
