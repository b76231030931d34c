/*
 * Re-encodes text: the stream overload reads the whole stream as srcEncoding and hands the string
 * to the string overload, which encodes it with srcEncoding, converts the bytes to dstEncoding and
 * decodes them back into a string. GetUTF8StringFromGB2312 is the GB2312-to-UTF-8 case of that
 * path.
 */
using System;
using System.Text;
using System.IO;

namespace ValnoLio.Panorama.Business.Base.Commons {
    /// <summary>
    /// 字符编码工具类
    /// </summary>
    public static class EncodingHelper {
        private static Encoding utf8 = Encoding.UTF8;
        private static Encoding gb2312 = Encoding.GetEncoding("gb2312");
        /// <summary>
        /// 将指定流(gb2312)中的字符串转换成utf8
        /// </summary>
        /// <param name="stream">指定流</param>
        /// <returns>utf8字符串</returns>
        public static string GetUTF8StringFromGB2312(Stream stream) {
            return EncodingHelper.GetEncodingString(stream, gb2312, utf8);
        }
        /// <summary>
        /// 将指定流(srcEncoding)中的字符串转换成指定编码(dstEncoding)
        /// </summary>
        /// <param name="stream">指定流</param>
        /// <param name="srcEncoding">流中编码</param>
        /// <param name="dstEncoding">转换后编码</param>
        /// <returns>dstEncoding字符串</returns>
        public static string GetEncodingString(Stream stream, Encoding srcEncoding, Encoding dstEncoding) {
            if (stream == null) {
                throw new ArgumentNullException("stream");
            }
            string result = string.Empty;
            if (stream.CanRead) {
                // Disposing the StreamReader also closes the caller's stream, so it cannot be read
                // again after this call.
                using (StreamReader reader = new StreamReader(stream, srcEncoding)) {
                    string srcString = reader.ReadToEnd();
                    result = EncodingHelper.GetEncodingString(srcString, srcEncoding, dstEncoding);
                }
            } else {
                throw new ArgumentException("参数流无法读取 stream.CanRead 为False");
            }
            return result;
        }
        /// <summary>
        /// 将指定字流(srcEncoding)符串转换成指定编码(dstEncoding)
        /// </summary>
        /// <param name="srcString">指定流</param>
        /// <param name="srcEncoding">流中编码</param>
        /// <param name="dstEncoding">转换后编码</param>
        /// <returns>dstEncoding字符串</returns>
        public static string GetEncodingString(string srcString, Encoding srcEncoding, Encoding dstEncoding) {
            // Null and empty input come back unchanged.
            if (string.IsNullOrEmpty(srcString))
                return srcString;
            // Characters the source encoding cannot represent, such as some outside GB2312, become
            // "?" here under the default replacement fallback, so they are lost before conversion.
            byte[] srcBytes = srcEncoding.GetBytes(srcString);
            byte[] dstBytes = Encoding.Convert(srcEncoding, dstEncoding, srcBytes);
            char[] utf8Chars = new char[dstEncoding.GetCharCount(dstBytes, 0, dstBytes.Length)];
            // With dstEncoding UTF-8, as GetUTF8StringFromGB2312 passes, these chars spell the
            // same text as srcString after any "?" substitutions.
            dstEncoding.GetChars(dstBytes, 0, dstBytes.Length, utf8Chars, 0);
            string result = new string(utf8Chars);
            return result;
        }
    }
}
