/*
 * Maps one plugin element's attributes to string properties for XmlSerializer. Every value is held
 * as raw text, including sizes, positions, flags and event scripts, so it round-trips unchanged
 * and nothing is parsed or checked here. A null property leaves its attribute out, and an empty
 * string writes it with an empty value. Attributes in a file that no property maps are dropped on
 * read.
 */
using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    /// <summary>
    /// 插件
    /// </summary>
    public class KrPlugin
    {
        /// <summary>
        /// Written as the name attribute. This class keeps no uniqueness rule, so duplicate names
        /// among plugins pass through as they are.
        /// </summary>
        private string _krname;

        [XmlAttribute("name")]
        public string Krname
        {
            get { return _krname; }
            set { _krname = value; }
        }

        private string _krtype;

        [XmlAttribute("type")]
        public string Krtype
        {
            get { return _krtype; }
            set { _krtype = value; }
        }

        /// <summary>
        /// url and alturl are separate attributes; setting one never fills in the other.
        /// </summary>
        private string _krurl;

        [XmlAttribute("url")]
        public string Krurl
        {
            get { return _krurl; }
            set { _krurl = value; }
        }

        private string _kralturl;

        [XmlAttribute("alturl")]
        public string Kralturl
        {
            get { return _kralturl; }
            set { _kralturl = value; }
        }

        /// <summary>
        /// Flag-like attributes such as keep, visible, enabled and handcursor are plain strings
        /// too, so "true", "1" or any other text is stored exactly as given.
        /// </summary>
        private string _krkeep;

        [XmlAttribute("keep")]
        public string Krkeep
        {
            get { return _krkeep; }
            set { _krkeep = value; }
        }

        private string _krdevices;

        [XmlAttribute("devices")]
        public string Krdevices
        {
            get { return _krdevices; }
            set { _krdevices = value; }
        }

        /// <summary>
        /// Holds only the text of the parent attribute; nothing here resolves it to another
        /// KrPlugin object.
        /// </summary>
        private string _krparent;

        [XmlAttribute("parent")]
        public string Krparent
        {
          
            get { return _krparent; }
            set { _krparent = value; }
        }

        private string _krvisible;

        [XmlAttribute("visible")]
        public string Krvisible
        {
            get { return _krvisible; }
            set { _krvisible = value; }
        }

        private string _krenabled;

        [XmlAttribute("enabled")]
        public string Krenabled
        {
            get { return _krenabled; }
            set { _krenabled = value; }
        }

        private string _krhandcursor;

        [XmlAttribute("handcursor")]
        public string Krhandcursor
        {
            get { return _krhandcursor; }
            set { _krhandcursor = value; }
        }

        /// <summary>
        /// maskchildren and scalechildren are independent strings; setting one leaves the other
        /// null and so absent from the output.
        /// </summary>
        private string _krmaskchildren;

        [XmlAttribute("maskchildren")]
        public string Krmaskchildren
        {
            get { return _krmaskchildren; }
            set { _krmaskchildren = value; }
        }

        private string _krscalechildren;

        [XmlAttribute("scalechildren")]
        public string Krscalechildren
        {
            get { return _krscalechildren; }
            set { _krscalechildren = value; }
        }

        /// <summary>
        /// zorder is text, so comparing two values as strings puts "10" before "9"; parse them
        /// before ordering numerically.
        /// </summary>
        private string _krzorder;

        [XmlAttribute("zorder")]
        public string Krzorder
        {
            get { return _krzorder; }
            set { _krzorder = value; }
        }

        /// <summary>
        /// Only the style name text is stored; no link to a KrStyle object is made here.
        /// </summary>
        private string _krstyle;

        [XmlAttribute("style")]
        public string Krstyle
        {
            get { return _krstyle; }
            set { _krstyle = value; }
        }

        private string _kralign;

        [XmlAttribute("align")]
        public string Kralign
        {
            get { return _kralign; }
            set { _kralign = value; }
        }

        private string _kredge;

        [XmlAttribute("edge")]
        public string Kredge
        {
            get { return _kredge; }
            set { _kredge = value; }
        }

        /// <summary>
        /// Krx and Kry map to the x and y attributes and keep their text as written.
        /// </summary>
        private string _krx;

        [XmlAttribute("x")]
        public string Krx
        {
            get { return _krx; }
            set { _krx = value; }
        }

        private string _kry;

        [XmlAttribute("y")]
        public string Kry
        {
            get { return _kry; }
            set { _kry = value; }
        }

        private string _krrotate;

        [XmlAttribute("rotate")]
        public string Krrotate
        {
            get { return _krrotate; }
            set { _krrotate = value; }
        }

        /// <summary>
        /// Width, height, scale and alpha keep any text as written; for example "50%" stays "50%"
        /// with no conversion.
        /// </summary>
        private string _krwidth;

        [XmlAttribute("width")]
        public string Krwidth
        {
            get { return _krwidth; }
            set { _krwidth = value; }
        }

        private string _krheight;

        [XmlAttribute("height")]
        public string Krheight
        {
            get { return _krheight; }
            set { _krheight = value; }
        }

        private string _krscale;

        [XmlAttribute("scale")]
        public string Krscale
        {
            get { return _krscale; }
            set { _krscale = value; }
        }

        private string _kralpha;

        [XmlAttribute("alpha")]
        public string Kralpha
        {
            get { return _kralpha; }
            set { _kralpha = value; }
        }

        /// <summary>
        /// crop and its onovercrop and ondowncrop companions are three independent strings;
        /// clearing crop leaves the other two in place.
        /// </summary>
        private string _krcrop;

        [XmlAttribute("crop")]
        public string Krcrop
        {
            get { return _krcrop; }
            set { _krcrop= value; }
        }

        private string _kronovercrop;

        [XmlAttribute("onovercrop")]
        public string Kronovercrop
        {
            get { return _kronovercrop; }
            set { _kronovercrop = value; }
        }

        private string _krondowncrop;

        [XmlAttribute("ondowncrop")]
        public string Krondowncrop
        {
            get { return _krondowncrop; }
            set { _krondowncrop = value; }
        }

        /// <summary>
        /// bgcolor, bgalpha and bgcapture are kept as text, so a color such as "0x000000" reads
        /// back as the same string.
        /// </summary>
        private string _krbgcolor;

        [XmlAttribute("bgcolor")]
        public string Krbgcolor
        {
            get { return _krbgcolor; }
            set { _krbgcolor = value; }
        }

        private string _krbgalpha;

        [XmlAttribute("bgalpha")]
        public string Krbgalpha
        {
            get { return _krbgalpha; }
            set { _krbgalpha = value; }
        }

        private string _krbgcapture;

        [XmlAttribute("bgcapture")]
        public string Krbgcapture
        {
            get { return _krbgcapture; }
            set { _krbgcapture = value; }
        }

        /// <summary>
        /// Event attributes from onover to onloaded hold script text verbatim. An empty string
        /// writes the attribute with an empty value, which differs from null, which omits it.
        /// </summary>
        private string _kronover;

        [XmlAttribute("onover")]
        public string Kronover
        {
            get { return _kronover; }
            set { _kronover = value; }
        }

        private string _kronhover;

        [XmlAttribute("onhover")]
        public string Kronhover
        {
            get { return _kronhover; }
            set { _kronhover = value; }
        }

        private string _kronout;

        [XmlAttribute("onout")]
        public string Kronout
        {
            get { return _kronout; }
            set { _kronout = value; }
        }

        private string _kronclick;

        [XmlAttribute("onclick")]
        public string Kronclick
        {
            get { return _kronclick; }
            set { _kronclick = value; }
        }

        private string _krondown;

        [XmlAttribute("ondown")]
        public string Krondown
        {
            get { return _krondown; }
            set { _krondown = value; }
        }

        private string _kronup;

        [XmlAttribute("onup")]
        public string Kronup
        {
            get { return _kronup; }
            set { _kronup = value; }
        }

        private string _kronloaded;

        [XmlAttribute("onloaded")]
        public string Kronloaded
        {
            get { return _kronloaded; }
            set { _kronloaded = value; }
        }
    }
}
