/*
 * Describes a panorama image source: its type, tiling flags and tile size as attributes, plus
 * repeated level and mobile child elements. Multires, Progressive and TileSize are value types, so
 * XmlSerializer always writes them, as false or 0 when unset.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    public class KrImage
    {
        /// <summary>
        /// 类型
        /// </summary>
        [XmlAttribute(AttributeName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// 多个分辨率
        /// </summary>
        [XmlAttribute(AttributeName = "multires")]
        public bool Multires { get; set; }

        /// <summary>
        /// 渐显
        /// </summary>
        [XmlAttribute(AttributeName = "progressive")]
        public bool Progressive { get; set; }

        /// <summary>
        /// 大小
        /// </summary>
        [XmlAttribute(AttributeName = "tilesize")]
        public int TileSize { get; set; }

        /// <summary>
        /// 平台
        /// </summary>
        [XmlAttribute(AttributeName = "devices")]
        public string Devices { get; set; } 

        [XmlElement(ElementName = "level")]
        public List<KrLevel> Levels { get { return _levels; } set { _levels = value; } }

        [XmlElement(ElementName = "mobile")]
        public List<KrMobile> Mobiles { get { return _mobiles; } set { _mobiles = value; } }

        /// <summary>
        /// Both lists start empty rather than null. Callers can add levels or mobile entries
        /// directly, and an image with none of them writes no child elements.
        /// </summary>
        private List<KrLevel> _levels = new List<KrLevel>();

        private List<KrMobile> _mobiles = new List<KrMobile>();

     
    }
}
