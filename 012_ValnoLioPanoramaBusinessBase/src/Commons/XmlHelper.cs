/*
 * Reads and writes single values in an XML settings file whose root element is ConfigItems.
 * getSystem and setSystem both call setPath first, which reloads the whole file into the static
 * document. Each call therefore works on the file as it is on disk at that moment.
 */
namespace ValnoLio.Panorama.Business.Base.Commons
{
    using ValnoLio.Frameworks.Logger;
    using System.Data.SQLite;
    using System.Xml;

    public class XmlHelper
    {
        private static XmlDocument pXmlDoc;
        private static string _appPath;

        public static void setPath(string appPath)
        {
            _appPath = appPath;
            //设置xml配置文件
            pXmlDoc = new XmlDocument();
            pXmlDoc.Load(_appPath);
        }

        public static string getSystem(string appPath, string key)
        {
            setPath(appPath);
            XmlNodeList xnl = pXmlDoc.SelectNodes("ConfigItems/" + key);
            // key is an XPath step below the root, and only the first match is used. With no match
            // the indexer returns null, and reading InnerText throws NullReferenceException.
            return xnl[0].InnerText;
        }

        public static void setSystem(string appPath, string key, string val)
        {
            setPath(appPath);
            XmlNodeList xnl = pXmlDoc.SelectNodes("ConfigItems/" + key);
            xnl[0].InnerText = val;
            pXmlDoc.Save(_appPath); 
        }

    }
}
