/*
 * Holds the cube entries under a mobile element; the list starts empty, so an unset instance
 * writes no cube tags.
 */
using System.Collections.Generic;

using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    /// <summary>
    /// 移动端
    /// </summary>
    public class KrMobile
    {
        private List<KrCube> _cubes = new List<KrCube>();

        [XmlElement("cube")]
        public List<KrCube> Cubes
        {
            get { return _cubes; }
            set { _cubes = value; }
        }
    }
}
