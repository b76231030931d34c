using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    /// <summary>
    /// 立方体
    /// </summary>
    public class KrCube
    {

       /// <summary>
       /// 立方体
       /// </summary>
       [XmlAttribute(AttributeName = "url")]
        public string Url { get; set; }
    }
}
