/*
 * Maps one scene element: its identifying and geographic attributes as raw strings, plus a list
 * for each repeated child tag. All lists start empty and are appended to on read, so a scene with
 * no hotspot tags ends up with an empty list rather than null. On write, children come out grouped
 * by type in declaration order (preview, image, include, hotspot, plugin, view, autorotate),
 * however they were interleaved in the source.
 */
using System.Collections.Generic;

using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    /// <summary>
    /// 场景
    /// </summary>
    public class KrScene
    {
        /// <summary>
        /// Stored as given; nothing here checks that it is unique among a Krpano's Scenes.
        /// </summary>
        private string _krName;

        [XmlAttribute("name")]
        public string Name  
        {
            get { return _krName; }
            set { _krName = value; }
        }

        private string _krTitle;

        [XmlAttribute("title")]
        public string Title
        {
            get { return _krTitle; }
            set { _krTitle = value; }
        }

        private string _krOnStart;

        [XmlAttribute("onstart")]
        public string OnStart
        {
            get { return _krOnStart; }
            set { _krOnStart = value; }
        }

        private string _krThumbUrl;

        [XmlAttribute("thumburl")]
        public string ThumbUrl
        {
            get { return _krThumbUrl; }
            set { _krThumbUrl = value; }
        }

        /// <summary>
        /// Lat, Lng and Heading are strings, so a value like "30.5" is kept exactly, and code that
        /// needs numbers must parse them itself.
        /// </summary>
        private string _krLat;

        [XmlAttribute("lat")]
        public string Lat
        {
            get { return _krLat; }
            set { _krLat = value; }
        }

        private string _krLng;

        [XmlAttribute("lng")]
        public string Lng
        {
            get { return _krLng; }
            set { _krLng = value; }
        }

        private string _krHeading;

        [XmlAttribute("heading")]
        public string Heading
        {
            get { return _krHeading; }
            set { _krHeading = value; }
        }

        private List<KrPreview> _previews = new List<KrPreview>();
        /// <summary>
        /// 场景预览图集合
        /// </summary>
        [XmlElement("preview")]
        public List<KrPreview> Previews
        {
            get { return _previews; }
            set { _previews = value; }
        }


        private List<KrImage> _images = new List<KrImage>();
        [XmlElement("image")]
        public List<KrImage> Images
        {
            get { return _images; }
            set { _images = value; }
        }

        private List<KrInclude> _includes = new List<KrInclude>();

        [XmlElement("include")]
        public List<KrInclude> Includes
        {
            get { return _includes; }
            set { _includes = value; }
        }

        private List<KrHotspot> _hotspots = new List<KrHotspot>();

        [XmlElement("hotspot")]
        public List<KrHotspot> Hotspots
        {
            get { return _hotspots; }
            set { _hotspots = value; }
        }

        /// <summary>
        /// Defaults to an empty list, unlike the root's Plugins, so adding to a new scene's plugins
        /// needs no setup.
        /// </summary>
        private List<KrPlugin> _plugins = new List<KrPlugin>();
        /// <summary>
        /// 插件
        /// </summary>
        [XmlElement("plugin")]
        public List<KrPlugin> Plugins
        {
            get { return _plugins; }
            set { _plugins = value; }
        }

        private List<KrView> _views = new List<KrView>();

        [XmlElement("view")]
        public List<KrView> Views
        {
            get { return _views; }
            set { _views = value; }
        }

        /// <summary>
        /// Unlike Krpano.Autorotate, which holds one element, a scene collects every autorotate tag
        /// into this list.
        /// </summary>
        private List<KrAutorotate> _autorotate = new List<KrAutorotate>();

        [XmlElement("autorotate")]
        public List<KrAutorotate> Autorotates
        {
            get { return _autorotate; }
            set { _autorotate = value; }
        }
    }
}
