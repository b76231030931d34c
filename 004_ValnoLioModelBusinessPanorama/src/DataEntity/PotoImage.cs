/*
 * PotoImage is the data contract for one source photo sent to the stitching service: its raw bytes
 * plus orientation hints. Only members marked DataMember are serialized, under the given contract
 * namespace, which the service side must share for the values to bind.
 */
using System.Runtime.Serialization;
using System.Drawing;
namespace ValnoLio.Model.Business.Panorama.DataEntity

{
    /// <summary>
    /// 照片图象数据对象
    /// </summary>
    [DataContract(Namespace = "http://ValnoLio.Panorama.StitchWcfServiceHost")]
    public class PotoImage
    {
        /// <summary>
        /// Backing field serialized through the Image property.
        /// </summary>
        private byte[] image;

        public PotoImage() { }

        public PotoImage(byte[] image)
        {
            this.Image = image;
        }

        /// <summary>
        /// Chains to the byte constructor. Rotation and FlipAngle stay at 0 unless set afterwards.
        /// </summary>
        public PotoImage(byte[] image, RotateFlipType cameraRotateFlipType)
            : this(image)
        {
            this.CameraRotateFlipType = cameraRotateFlipType;
        }
        /// <summary>
        /// 照片二进制数据流
        /// </summary>
        [DataMember]
        public byte[] Image
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
            }
        }

        /// <summary>
        /// 指定的拍摄图像相对于标准方向的水平视线旋转角度(正数表示顺时针旋转)。
        /// </summary>
        [DataMember]
        public double Rotation
        {
            get;
            set;
        }

        /// <summary>
        /// 指定的拍摄图像相对于标准方向的垂直视线旋转角度(正数表示顺时针旋转)。
        /// </summary>
        [DataMember]
        public double FlipAngle
        {
            get;
            set;
        }

        /// <summary>
        /// 指出拍摄图像镜像方向。
        /// </summary>
        [DataMember]
        public RotateFlipType CameraRotateFlipType
        {
            get;
            set;
        }
    }
}
