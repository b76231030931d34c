/*
 * Defines the root of the campus map XML, which is a flat sequence of PositionType groups, and a
 * separate holder that writes text labels as TextOverlay elements. XmlElement on a list writes
 * each item directly under the parent with no wrapping element. The lists start empty, so
 * deserialization appends to them.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
namespace ValnoLio.Panorama.DataEntity.Sqlite.PanoXml
{
    /// <summary>
    /// 校园导航
    /// </summary>
    public class CampusMap
    {
        [XmlElement(ElementName = "PositionType")]
        public List<MapPositionType> PositionType
        {
            get { return _positionType; }
            set { _positionType = value; }
        }
        private List<MapPositionType> _positionType = new List<MapPositionType>();
    }

    /// <summary>
    /// 文本层
    /// </summary>
    public class Overlays
    {
        [XmlElement(ElementName = "TextOverlay")]
        public virtual List<TextOverlay> TextOverlays
        {
            get { return _textOverlays; }
            set { _textOverlays = value; }
        }
        private List<TextOverlay> _textOverlays = new List<TextOverlay>();

    }
}
