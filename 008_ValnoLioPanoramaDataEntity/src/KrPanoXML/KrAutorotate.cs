/*
 * Holds autorotation settings as three strings that XmlSerializer writes as the enabled, waittime
 * and speed attributes. The values pass through unchanged, with no numeric or boolean checks.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    public class KrAutorotate
    {
        private string _enabled;

        private string _waittime;

        private string _speed;

        /// <summary>
        /// These defaults mean a new instance writes enabled="false" waittime="1.5" speed="10"
        /// instead of leaving the attributes out.
        /// </summary>
        public KrAutorotate()
        {
            _enabled = "false";

            _waittime = "1.5";

            _speed = "10";
        }
        /// <summary>
        /// 自动旋转
        /// </summary>
        [XmlAttribute(AttributeName = "enabled")]
        public string Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }

        }
        /// <summary>
        /// 开始播放的时间
        /// </summary>
        [XmlAttribute(AttributeName = "waittime")]
        public string Waittime
        {
            get { return _waittime; }
            set { _waittime = value; }

        }

        /// <summary>
        /// 播放速度
        /// </summary>
        [XmlAttribute(AttributeName = "speed")]
        public string Speed
        {
            get { return _speed; }
            set { _speed = value; }

        }
    }
}
