/*
 * Groups map spots under a type that has an id, a parent id and a name, all written as XML
 * attributes. Its MapPosition entities follow as repeated mapposition elements. Unlike the
 * entities it holds, it keeps no change state and checks no lengths.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;

namespace ValnoLio.Panorama.DataEntity.Sqlite.PanoXml
{
    public class MapPositionType
    {
        /// <summary>
        /// The list starts empty, so a group read from XML with no spots has an empty list instead
        /// of null.
        /// </summary>
        private List<MapPosition> _mapPosition = new List<MapPosition>();

        [XmlElement(ElementName = "mapposition")]
        public List<MapPosition> MapPositions
        {
            get { return _mapPosition; }
            set { _mapPosition = value; }
        }

        private long _id;

        [XmlAttribute(AttributeName = "id")]
        public long Id
        {
            get { return _id; }
            set { _id = value; }
        }
        private long _parentid;

        [XmlAttribute(AttributeName = "parentid")]
        public long ParentId
        {
            get { return _parentid; }
            set { _parentid = value; }
        }

        private string _name;

        [XmlAttribute(AttributeName = "name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
