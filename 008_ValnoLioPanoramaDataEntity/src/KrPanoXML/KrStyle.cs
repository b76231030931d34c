/*
 * Maps a style element to string properties for XmlSerializer, covering identity, placement (ath,
 * atv, edge, scale), cropping, capture flags and event scripts. As with the plugin mapping, values
 * are raw text that round-trips unchanged. Null omits an attribute, an empty string writes it
 * empty, and attributes not listed here are dropped when a file is read.
 */
using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    public class KrStyle
    {
        /// <summary>
        /// Name is the only identifying value kept; duplicates are not detected here.
        /// </summary>
        private string _krname;

        [XmlAttribute("name")]
        public string Name
        {
            get { return _krname; }
            set { _krname = value; }
        }

        private string _krurl;

        [XmlAttribute("url")]
        public string Url
        {
            get { return _krurl; }
            set { _krurl = value; }
        }

        private string _krkeep;

        [XmlAttribute("keep")]
        public string Keep
        {
            get { return _krkeep; }
            set { _krkeep = value; }
        }

        private string _kredge;

        [XmlAttribute("edge")]
        public string Edge
        {
            get { return _kredge; }
            set { _kredge = value; }
        }

        /// <summary>
        /// ath and atv have no default here, unlike KrPoint, so a new style omits them until they
        /// are set.
        /// </summary>
        private string _krath;

        [XmlAttribute("ath")]
        public string Ath
        {
            get { return _krath; }
            set { _krath = value; }
        }

        private string _kratv;

        [XmlAttribute("atv")]
        public string Atv
        {
            get { return _kratv; }
            set { _kratv = value; }
        }

        private string _krscale;

        [XmlAttribute("scale")]
        public string Scale
        {
            get { return _krscale; }
            set { _krscale = value; }
        }

        private string _krdistorted;

        [XmlAttribute("distorted")]
        public string Distorted
        {
            get { return _krdistorted; }
            set { _krdistorted = value; }
        }

        /// <summary>
        /// crop, onovercrop and ondowncrop are independent; changing one never updates the others.
        /// </summary>
        private string _krcrop;

        [XmlAttribute("crop")]
        public string Crop
        {
            get { return _krcrop; }
            set { _krcrop = value; }
        }

        private string _kronovercrop;

        [XmlAttribute("onovercrop")]
        public string OnOverCrop
        {
            get { return _kronovercrop; }
            set { _kronovercrop = value; }
        }

        private string _krondowncrop;

        [XmlAttribute("ondowncrop")]
        public string OnDownCrop
        {
            get { return _krondowncrop; }
            set { _krondowncrop = value; }
        }

        /// <summary>
        /// capture, inverserotation and distorted are stored as text such as "true" or "false" and
        /// are not parsed.
        /// </summary>
        private string _krcapture;

        [XmlAttribute("capture")]
        public string Capture
        {
            get { return _krcapture; }
            set { _krcapture = value; }
        }

        private string _kriverserotation;

        [XmlAttribute("inverserotation")]
        public string InverseRotation
        {
            get { return _kriverserotation; }
            set { _kriverserotation = value; }
        }

        /// <summary>
        /// onclick, onover and onout hold script text as read. XmlSerializer escapes quotes and
        /// angle brackets on write and restores them on read.
        /// </summary>
        private string _kronclick;

        [XmlAttribute("onclick")]
        public string OnClick
        {
            get { return _kronclick; }
            set { _kronclick = value; }
        }

        private string _kronover;

        [XmlAttribute("onover")]
        public string OnOver
        {
            get { return _kronover; }
            set { _kronover = value; }
        }

        private string _kronout;

        [XmlAttribute("onout")]
        public string OnOut
        {
            get { return _kronout; }
            set { _kronout = value; }
        }

        /// <summary>
        /// Mapped to the streeview attribute exactly as spelled, so a file using any other spelling
        /// is not captured here.
        /// </summary>
        private string _krstreeview;

        [XmlAttribute("streeview")]
        public string StreeView
        {
            get { return _krstreeview; }
            set { _krstreeview = value; }
        }
    }
}
