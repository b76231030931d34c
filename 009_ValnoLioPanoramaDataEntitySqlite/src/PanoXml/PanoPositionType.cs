/*
 * Groups panorama positions under a type with id, PanelId, parentid and name attributes, and its
 * PanoPosition entities follow as repeated panoposition elements. It has no change tracking and no
 * length checks of its own.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;
namespace ValnoLio.Panorama.DataEntity.Sqlite.PanoXml
{
    public class PanoPositionType
    {
        private List<PanoPosition> _panoPosition = new List<PanoPosition>();

        [XmlElement(ElementName = "panoposition")]
        public List<PanoPosition> PanoPositions
        {
            get { return _panoPosition; }
            set { _panoPosition = value; }
        }

        private long _id;

        [XmlAttribute(AttributeName = "id")]
        public long Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private long _panelid;
        /// <summary>
        /// The attribute name PanelId keeps its capitals, and XML names are case-sensitive, so
        /// input must match that case exactly. The other attributes here are lower case.
        /// </summary>
        [XmlAttribute(AttributeName = "PanelId")]
        public long PanelId
        {
            get { return _panelid; }
            set { _panelid = value; }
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
