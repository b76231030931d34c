/*
 * Reads the database connection string out of database.config under the application base
 * directory, trying bin\Config first and falling back to Config, and takes the text between the
 * ConString1 tags by plain string search rather than XML navigation. GetConnectionIP upper-cases
 * that string and cuts out what lies between "HOST=" and the next ")".
 */
using System;
using System.IO;
using System.Xml;

namespace ValnoLio.Panorama.Business.Base.Commons {
    public class AdoConnection  {
        public static string GetConnectionString() {
            string fsFile= AppDomain.CurrentDomain.BaseDirectory + @"bin\Config\database.config";
            XmlDocument xmldoc = new XmlDocument();
            if (!File.Exists(fsFile)) {
                fsFile = AppDomain.CurrentDomain.BaseDirectory + @"Config\database.config";
            }
            xmldoc.Load(fsFile);
            string db = getValue(xmldoc.InnerXml, "ConString1");
            return db;
        }

        public static string GetConnectionIP() {
            string ConnStr = GetConnectionString();
            string ip = subs(ConnStr.ToUpper(), "HOST=", ")");
            return ip;
        }

        public static string subs(string Str,string start,string end) {
            string strTemp = string.Empty;
            if (Str.IndexOf(start) > 0) {
                strTemp = Str.Substring(Str.IndexOf(start) + start.Length);
            }
            if (strTemp.IndexOf(end) >= 0) {
                strTemp = strTemp.Substring(0, strTemp.IndexOf(end));
            }
            return strTemp; 
        }

        public static string getValue(string val, string name) {
            string tmp = "";
            // The 2 covers the two angle brackets: with name "ConString1" (10 characters) and its
            // opening tag at index 20, begin is 32, the first character of the value.
            int begin = val.IndexOf("<" + name + ">") + name.Length + 2;
            int end = val.IndexOf("</" + name + ">");
            tmp = val.Substring(begin, end - begin);
            return tmp;
        }
    }
}
