/*
 * Maps a preview element whose only captured attribute is url; null omits it.
 */
using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    public class KrPreview
    {
        private string _url;

        [XmlAttribute("url")]
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

       
    }
}
