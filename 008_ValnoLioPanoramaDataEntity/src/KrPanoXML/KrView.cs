/*
 * Maps the panorama viewer's view element for XmlSerializer, with each property written as the
 * lowercase XML attribute named in its XmlAttribute. All values are strings, so numbers and flags
 * pass through as written with no parsing or range checks. A null property is left out of the
 * element.
 */
using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    public class KrView
    {
        [XmlAttribute(AttributeName = "hlookat")]
        public string Hlookat { get; set; }
        [XmlAttribute(AttributeName = "vlookat")]
        public string Vlookat { get; set; }
        [XmlAttribute(AttributeName = "fovtype")]
        public string FovType { get; set; }
        [XmlAttribute(AttributeName = "fov")]
        public string Fov { get; set; }
        [XmlAttribute(AttributeName = "fovmin")]
        public string FovMin { get; set; }
        [XmlAttribute(AttributeName = "fovmax")]
        public string FovMax { get; set; }
        [XmlAttribute(AttributeName = "maxpixelzoom")]
        public string MaxPixelZoom { get; set; }
        [XmlAttribute(AttributeName = "limitview")]
        public string LimitView { get; set; }
        [XmlAttribute(AttributeName = "vlookatmin")]
        public string VlookatMin { get; set; }
        [XmlAttribute(AttributeName = "vlookatmax")]
        public string VlookatMax { get; set; }
        /// <summary>
        /// The property is spelled Hlookatmin, but its XML name follows the same pattern as the
        /// others.
        /// </summary>
        [XmlAttribute(AttributeName = "hlookatmin")]
        public string Hlookatmin { get; set; }
        [XmlAttribute(AttributeName = "hlookatmax")]
        public string HlookatMax { get; set; }
    }
}
