/*
 * Holds the mouse control mode that XmlSerializer writes as the mousetype attribute. A new
 * instance starts at "moveto", so the attribute is written unless a caller assigns null.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    /// <summary>
    /// 鼠标操作
    /// </summary>
    public class KrControl
    {
        private string _mousetype;

        public KrControl()
        {
            _mousetype = "moveto";
        }


        /// <summary>
        /// 鼠标控制类型
        /// </summary>
        [XmlAttribute(AttributeName = "mousetype")]
        public string KrMousetype
        {
            get { return _mousetype; }
            set { _mousetype = value; }
        }
    }
}
