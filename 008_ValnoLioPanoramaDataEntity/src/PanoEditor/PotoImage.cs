/*
 * Carries one raw image, plus the rotation, flip and correction options that go with it, across a
 * data-contract service boundary. Every property is a DataMember under the given contract
 * namespace, which both ends must share.
 */
using System.Drawing;
using System.Runtime.Serialization;

namespace ValnoLio.Panorama.DataEntity.PanoEditor
{
    [DataContract(Namespace = "http://ValnoLio.Panorama.Business.ImageProcessing")]
    public class PotoImage
    {
        [DataMember]
        public byte[] Image { get; set; }
        [DataMember]
        public double Rotation { get; set; }
        [DataMember]
        public double FlipAngle { get; set; }
        [DataMember]
        public RotateFlipType CameraRotateFlipType { get; set; }
        [DataMember]
        public string TemplateName { get; set; }
        [DataMember]
        public bool IsCorrection { get; set; }
        [DataMember]
        public bool IsOriginal { get; set; }

        public PotoImage()
        {
        }
        public PotoImage(byte[] image)
        {
            Image = image;
        }
        /// <summary>
        /// Chains to the byte-array constructor, so Image is set before the camera orientation.
        /// </summary>
        public PotoImage(byte[] image, RotateFlipType cameraRotateFlipType) : this(image)
        {
            CameraRotateFlipType = cameraRotateFlipType;
        }
    }
}
