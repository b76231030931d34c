/*
 * Describes one resolution level of a tiled image: its full pixel width and height, plus the cube
 * entries under it.
 */
using System.Collections.Generic;

using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    /// <summary>
    /// 层级
    /// </summary>
    public class KrLevel
    {
        /// <summary>
        /// Both sizes are ints, so they are always written, 0 included, and a non-integer attribute
        /// makes deserialization fail.
        /// </summary>
        private int _tilediMageWidth;

        [XmlAttribute("tiledimagewidth")]
        public int TilediMageWidth
        {
            get { return _tilediMageWidth; }
            set { _tilediMageWidth = value; }
        }

        private int _tilediMageHeight;

        [XmlAttribute("tiledimageheight")]
        public int TilediMageHeight
        {
            get { return _tilediMageHeight; }
            set { _tilediMageHeight = value; }
        }

        private List<KrCube> _cubes = new List<KrCube>();

        [XmlElement("cube")]
        public List<KrCube> Cubes
        {
            get { return _cubes; }
            set { _cubes = value; }
        }
    }
}
