/*
 * Pairs a MIME content type with the raw response bytes, both set once through the constructor; it
 * is the return type GISService.GetMap declares.
 */
using ValnoLio.Panorama.Business.GIS.Core.GISWork;

namespace ValnoLio.Panorama.Business.GIS.Core
{
    /// <summary>
    /// 封装返回的结果
    /// </summary>
    public class GisResponse
    {
        /// <param name="contentType">响应内容类型</param>
        /// <param name="contentBytes">响应内容</param>
        public GisResponse(string contentType, byte[] contentBytes)
        {
            ContentType = contentType;
            // The array reference is stored as given, so later changes by the caller show through.
            ContentBytes = contentBytes;
        }
        
        /// <summary>
        /// 响应内容类型 MIME类型
        /// </summary>
        public string ContentType { get; private set; }

        /// <summary>
        /// 响应内容
        /// </summary>
        public byte[] ContentBytes { get; private set; }
    }
}
