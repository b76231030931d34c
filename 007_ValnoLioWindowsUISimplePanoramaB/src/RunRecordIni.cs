/*
 * Exposes two settings from the DEL section of RunRecord.ini, resolved against the current
 * directory at first use, as static string properties that read or write the file on every access.
 */
using System.IO;
namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    public class RunRecordIni
    {
        static IniReadWriter ini = new IniReadWriter(Directory.GetCurrentDirectory() + "\\RunRecord.ini");

        /// <summary>
        /// 是否删除
        /// </summary>
        public static string IsDel
        {
            // An absent key reads back as an empty string.
            get { return ini.Read("DEL", "IsDel"); }
            set { ini.Write("DEL", "IsDel", value.ToString()); }
        }
        /// <summary>
        /// 删除类型
        /// </summary>
        public static string DelType
        {
            get { return ini.Read("DEL", "DelType"); }
            set { ini.Write("DEL", "DelType", value.ToString()); }
        }
    }
}
