/*
 * Holds the ath and atv attribute pair as strings.
 */
using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    /// <summary>
    /// 坐标
    /// </summary>
    public class KrPoint
    {
        /// <summary>
        /// Both default to "0", so a new point writes ath="0" atv="0". Reading an element that
        /// lacks either attribute leaves that value at "0", not null.
        /// </summary>
        public KrPoint()
        {
            _ath = "0";
            _atv = "0";

        }

        private string _ath;

        [XmlAttribute("ath")]
        public string Ath
        {
            get { return _ath; }
            set { _ath = value; }
        }

        private string _atv;

        [XmlAttribute("atv")]
        public string Atv
        {
            get { return _atv; }
            set { _atv = value; }
        }
    }
}
