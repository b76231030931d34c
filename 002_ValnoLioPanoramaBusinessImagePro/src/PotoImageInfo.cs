/*
 * WCF data contract carrying one photo's panorama number and its yaw, pitch and roll. All four
 * members are serialized under the given namespace.
 */
using System.Runtime.Serialization;

namespace ValnoLio.Panorama.Business.ImageProcessing.Stitch
{
    /// <summary>
    /// 照片信息
    /// </summary>
    [DataContract(Namespace = "http://ValnoLio.Panorama.Business.ImageProcessing")]
    public class PotoImageInfo
    {
        private string keyPanoramaNumber = null;
        /// <summary>
        /// 获取或设置 PanoramaNumber
        /// </summary>
        [DataMember]
        public virtual string PanoramaNumber
        {
            set { keyPanoramaNumber = value; }
            get { return keyPanoramaNumber; }
        }
        /// <summary>
        /// The initializers set the same values as the type defaults. This matters because the
        /// data-contract serializer skips field initializers when deserialising, so a missing
        /// member still ends up 0 or null.
        /// </summary>
        private double keyYaw = 0;
        /// <summary>
        /// 获取或设置 Yaw
        /// </summary>
        [DataMember]
        public virtual double Yaw
        {
            set { keyYaw = value; }
            get { return keyYaw; }
        }
        private double keyPitch = 0;
        /// <summary>
        /// 获取或设置 Pitch
        /// </summary>
        [DataMember]
        public virtual double Pitch
        {
            set { keyPitch = value; }
            get { return keyPitch; }
        }
        private double keyRoll = 0;
        /// <summary>
        /// 获取或设置 Roll
        /// </summary>
        [DataMember]
        public virtual double Roll
        {
            set { keyRoll = value; }
            get { return keyRoll; }
        }
    }
}
