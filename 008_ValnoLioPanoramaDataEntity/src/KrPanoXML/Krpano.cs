/*
 * Maps the root element of a viewer configuration file to an object that XmlSerializer reads and
 * writes. Two attributes, version and onstart, sit on the root. Every other child tag is collected
 * into a property, and repeated tags gather into lists that appear directly under the root with no
 * wrapper element. On write, children come out grouped by property in declaration order (include,
 * view, preview, image, hotspot, scene, autorotate, control, plugin, events, style), whatever
 * order they had when read.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    /// <summary>
    /// krpano xml
    /// </summary>
    [XmlRoot("krpano")]
    public class Krpano
    {
        /// <summary>
        /// Null leaves the version attribute out of the written file, while an empty string writes
        /// it as version="".
        /// </summary>
        private string _version;

        [XmlAttribute("version")]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        private string _onstart;

        [XmlAttribute("onstart")]
        public string OnStart
        {
            get { return _onstart; }
            set { _onstart = value; }
        }

        /// <summary>
        /// Lists start empty, so a fresh object writes no tags for them. On read, the serializer
        /// appends items to this same list rather than replacing it.
        /// </summary>
        private List<KrInclude> _includes = new List<KrInclude>();

        [XmlElement("include")]
        public List<KrInclude> Includes
        {
            get { return _includes; }
            set { _includes = value; }
        }

        private List<KrView> _views = new List<KrView>();

        [XmlElement("view")]
        public List<KrView> Views
        {
            get { return _views; }
            set { _views = value; }
        }

        private List<KrPreview> _previews = new List<KrPreview>();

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

        private List<KrHotspot> _hotspots = new List<KrHotspot>();

        [XmlElement("hotspot")]
        public List<KrHotspot> Hotspots
        {
            get { return _hotspots; }
            set { _hotspots = value; }
        }

        private List<KrScene> _scenes = new List<KrScene>();

        [XmlElement("scene")]
        public List<KrScene> Scenes
        {
            get { return _scenes; }
            set { _scenes = value; }
        }

		/// <summary>
		/// Single child elements default to null and are left out on write until they are assigned.
		/// </summary>
		private KrAutorotate _autorotate = null;

        [XmlElement("autorotate")]
		public KrAutorotate Autorotate
		{
			get { return _autorotate; }
			set { _autorotate = value; }
		}

		private KrControl _control = null;

        [XmlElement("control")]
		public KrControl Control
		{
			get { return _control; }
			set { _control = value; }
		}

        /// <summary>
        /// Unlike the other lists, this one starts null. Code that adds plugins to a newly built
        /// Krpano must assign a list first, while reading a file that has plugin tags fills it in.
        /// </summary>
        private List<KrPlugin> _plugins = null;

		[XmlElement("plugin")]
		public List<KrPlugin> Plugins
		{
			get { return _plugins; }
			set { _plugins = value; }
		}

        private KrEvents _events = null;

        [XmlElement("events")]
		public KrEvents Events
		{
			get { return _events; }
			set { _events = value; }
		}

        private List<KrStyle> _styles = new List<KrStyle>();

        [XmlElement("style")]
        public List<KrStyle> Styles
        {
            get { return _styles; }
            set { _styles = value; }
        }
    }

   
}
