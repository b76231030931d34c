/*
 * Defines the root of the panorama map XML, which is a flat sequence of PositionType groups of
 * panorama positions. It also defines a holder that writes PanoPoint entities as repeated
 * panopoint elements, whose XmlAttribute names become the attributes of those elements. Both lists
 * start empty until a caller replaces them.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;

namespace ValnoLio.Panorama.DataEntity.Sqlite.PanoXml
{
    public class PanoMap
    {
        [XmlElement(ElementName = "PositionType")]
        public List<PanoPositionType> PositionType
        {
            get { return _positionType; }
            set { _positionType = value; }
        }
        private List<PanoPositionType> _positionType = new List<PanoPositionType>();
    }

    /// <summary>
    ///自定义影像节点
    /// </summary>
    public class PanoPoints
    {
        /// <summary>
        /// 自定义影像集合
        /// </summary>
        [XmlElement(ElementName = "panopoint")]
        public List<PanoPoint> PanoPoint
        {
            get { return _panoPoint; }
            set { _panoPoint = value; }
        }
        private List<PanoPoint> _panoPoint = new List<PanoPoint>();
    }
}
