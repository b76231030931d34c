using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    /// <summary>
    /// 引用的外部文件
    /// </summary>
    public class KrInclude
    {
        /// <summary>
        /// 文件地址
        /// </summary>
        [XmlAttribute(AttributeName = "url")]
        public string Url { get; set; }
    }
}
