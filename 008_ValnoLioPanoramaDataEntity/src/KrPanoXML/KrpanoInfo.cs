/*
 * Plain record that pairs a configuration file path with a geographic position and a capture date;
 * it has no XML mapping attributes.
 */
using System;


namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    public class KrpanoInfo
    {
        private string keyKey;
        private string keyXmlPath;
		private double keyLongitude;
		private double keyLatitude;
		private DateTime keyAcquisitionDate;

        public KrpanoInfo()
        {
        }

        /// <summary>
        /// Taken from the path string's hash, so two records with the same XmlPath get the same
        /// Key. XmlPath must be set before this is read.
        /// </summary>
        public int Key
        {
            get
            {
                return keyXmlPath.GetHashCode();
            }
        }
        public string XmlPath
        {
            get { return keyXmlPath; }
            set { keyXmlPath = value; }
        }

		public virtual double Longitude
        {
            get { return keyLongitude; }
            set { keyLongitude = value; }
        }

		public virtual double Latitude
        {
            get { return keyLatitude; }
            set { keyLatitude = value; }
        }

        /// <summary>
        /// 获取或设置 实景创建日期
        /// </summary>
        public DateTime AcquisitionDate
        {
            get { return keyAcquisitionDate; }
            set { keyAcquisitionDate = value; }
        }
    }
}
