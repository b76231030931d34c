/*
 * Describes one text label placed at a longitude and latitude, with the coordinates and the text
 * all written as XML attributes. A null text is left out of the element, while both coordinates
 * always appear and default to 0.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.Sqlite.PanoXml
{
    /// <summary>
    /// 文本层
    /// </summary>
    public class TextOverlay
    {
        [XmlAttribute(AttributeName = "lon")]
        public double Lon
        {
            get { return _lon; }
            set { _lon = value; }
        }
        private double _lon;
        [XmlAttribute(AttributeName = "lat")]
        public double Lat
        {
            get { return _lat; }
            set { _lat = value; }
        }
        private double _lat;
        [XmlAttribute(AttributeName = "text")]
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        private string _text;
    }
}
