/*
 * Wraps the Win32 private profile functions in kernel32 for one INI file whose path is fixed at
 * construction. Reads decode a UTF-16 buffer. Null section or key arguments make the same Read
 * call list section or key names separated by nulls, and ReadSections, ReadKeys, ReadMulti and
 * WriteMulti build on that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    public class IniReadWriter
    {
        private string inipath;

        //构造函数
        public IniReadWriter(string INIPath)
        {
            inipath = INIPath;
        }


        /// <summary>
        /// 写入内容
        /// </summary>
        /// <param name="section">节点</param>
        /// <param name="key">键名</param>
        /// <param name="value">键值</param>
        public void Write(string section, string key, string value)
        {
            NTKernel32.WritePrivateProfileString(section, key, value, inipath);
        }
        public void WriteMulti(string section, string keyStart, string[] values)
        {
            var oldKeys = ReadKeys(section).Where(m => m.StartsWith(keyStart));
            foreach (string key in oldKeys)
            {
                // A null value makes WritePrivateProfileString delete the key, so every old key
                // sharing the prefix is removed before renumbering.
                Write(section, key, null);
            }

            // Values are written as keyStart1, keyStart2 and so on, so prefix Path with two values
            // gives Path1 and Path2. The prefix match above also removes any other key that merely
            // starts with keyStart.
            for (int i = 0; i < values.Count(); i++)
            {
                Write(section, keyStart + (i + 1), values[i]);
            }
        }

        /// <summary>
        /// 获取内容
        /// </summary>
        /// <param name="section">节点</param>
        /// <param name="key">键名</param>
        /// <returns></returns>
        public string Read(string section, string key)
        {
            byte[] Buffer = new byte[65535];
            // The return value counts characters copied, so twice that many bytes are decoded as
            // UTF-16. A missing key returns the empty default.
            int bufLen = NTKernel32.GetPrivateProfileString(section, key, "", Buffer, Buffer.Length / 2, inipath);
            string s = Encoding.Unicode.GetString(Buffer, 0, bufLen * 2);
            return s.TrimEnd('\0');
        }

        /// <summary>
        /// 读取所有的节点
        /// </summary>
        /// <returns></returns>
        public string[] ReadSections()
        {
            // With a null section, the API returns all section names separated by null characters.
            // Read's trailing trim keeps the split from ending in empty entries, and an empty file
            // gives one empty string.
            string s = Read(null, null);
            return s.Split('\0');
        }
        /// <summary>
        /// 读取一个节点的所有键
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public string[] ReadKeys(string section)
        {
            // A null key lists the section's key names in the same null-separated form.
            string s = Read(section, null);
            return s.Split('\0');

        }
        public string[] ReadMulti(string section, string keyStart)
        {
            List<string> res = new List<string>();
            // Values come back in the order their keys appear in the file, not sorted by numeric
            // suffix.
            var oldKeys = ReadKeys(section).Where(m => m.StartsWith(keyStart));
            foreach (string key in oldKeys)
            {
                res.Add(Read(section, key));
            }
            return res.ToArray();
        }
    }
}
/// <summary>
/// 调用系统的kernel32.dll
/// </summary>
namespace System.Runtime.InteropServices
{
    /// <summary>
    /// P/Invoke declarations for the two kernel32 profile functions, using the Unicode variants to
    /// match Read's UTF-16 decoding.
    /// </summary>
    public class NTKernel32
    {
        /// <summary>
        /// ini写入
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        /// <summary>
        /// ini读取
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="def"></param>
        /// <param name="retVal"></param>
        /// <param name="size"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(string section, string key, string def, byte[] retVal, int size, string filePath);
    }
}
