/*
 * Reads and writes a krpano root element that holds repeated item elements. Each item is a plain
 * pair of name and value strings.
 */
using System.Xml.Serialization;
using System.Xml;
using System.Collections.Generic;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    [XmlRoot("krpano")]
    public  class KrItem
    {        
        [XmlElement(ElementName = "item")]
        public List<item> items { get { return _items; } set { _items = value; } }

        /// <summary>
        /// The list starts null, so a new KrItem has nothing to add to until items is assigned.
        /// </summary>
        private List<item> _items = null;
    }

    /// <summary>
    /// 相应数值
    /// </summary>
    public class item
    {
        /// <summary>
        /// Name
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public string name { get; set; }

        /// <summary>
        /// Value
        /// </summary>
        [XmlAttribute(AttributeName = "value")]
        public string value { get; set; }
    }
}
