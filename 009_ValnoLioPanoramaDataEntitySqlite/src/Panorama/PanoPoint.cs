/*
 * Holds one panorama shot point: its identity and shoot work, a number, a name and an XML path, a
 * geographic position with altitude, orientation angles, shoot time, status, an xh value, a remark
 * and an integer delete marker. Strings over their limit throw before anything changes, and every
 * setter ORs a value comparison into IsChanged. Unlike MapPosition, this class sends its change
 * and delete flags and its version as data contract members, so that tracking state travels with a
 * copy. Equality and hashing rest only on PanoramaInfoId, which also decides IsAdded.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using ValnoLio.Frameworks.Data.NHibernateOrm;
namespace ValnoLio.Panorama.DataEntity.Sqlite.Panorama
{
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(PanoPoint))]
    public class PanoPoint : IDataEntity
    {
        #region Members

        /// <summary>
        /// DataMember on these private fields puts the tracking flags on the wire, so a copy
        /// received through the data contract serializer keeps whether the point was changed or
        /// marked deleted.
        /// </summary>
        [DataMember]
        private bool keyIsChanged = false;
        [DataMember]
        private bool keyIsDeleted = false;
        private Int64 keyPanoramaInfoId = 0;
        private Int64 keyShootWorkId = 0;
        private string keyPanoramaNumber = null;
        private string keyName = null;
        private string keyXmlUrl = null;
        private double keyLongitude = 0.0;
        private double keyLatitude = 0.0;
        private double keyAltitude = 0.0;
        private double keyHorizontal = 0.0;
        private double keyVertical = 0.0;
        private double keyYaw = 0.0;
        private double keyPitch = 0.0;
        private double keyRoll = 0.0;
        [DataMember]
        private Int64 keyVersion = 0;
        private Int64 keyXh = 0;
        /// <summary>
        /// This field is left unassigned, so it holds DateTime.MinValue until the setter runs.
        /// </summary>
        private DateTime keyShootTime;
        /// <summary>
        /// Status starts at 1 through the field initializer, which bypasses the setter, so a fresh
        /// point reports status 1 without raising IsChanged.
        /// </summary>
        private int keyStatus = 1;
        private string keyRemark = null;
        /// <summary>
        /// This integer delete marker is separate from IsDeleted. Setting it does not touch
        /// keyIsDeleted, and MarkAsDeleted does not change it. Its setter raises IsChanged the same
        /// way every other setter does.
        /// </summary>
        private int keyIsDelete = 0;
        #endregion

        #region Properties

        [DataMember]
        [XmlAttribute(AttributeName = "id")]
        public virtual Int64 PanoramaInfoId
        {
            get { return keyPanoramaInfoId; }
            set
            {
                // This id decides IsAdded, Equals and the hash. Once a point sits in a hashed
                // collection, changing the id leaves it stored under its old hash.
                IsChanged |= keyPanoramaInfoId != value; keyPanoramaInfoId= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "shootworkid")]
        public virtual Int64 ShootWorkId
        {
            get { return keyShootWorkId; }
            set
            {
                IsChanged |= keyShootWorkId != value; keyShootWorkId= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "version")]
        public virtual Int64 Version
        {
            get { return keyVersion; }
            set
            {
                IsChanged |= keyVersion != value; keyVersion= value;
            }
        }
        [XmlAttribute(AttributeName = "panoramanumber")]
        [DataMember]
        public virtual string PanoramaNumber
        {
            get { return keyPanoramaNumber; }
            set
            {
                // The limits differ per field: 64 characters for the number, 256 for the name, and
                // 512 for XmlUrl and Remark. Text exactly at the limit passes, and null always
                // passes.
                if (value != null && value.Length > 64)
                    throw new ArgumentOutOfRangeException("PanoramaNumber:前景唯一编号!", value, value.ToString());
                IsChanged |= keyPanoramaNumber != value; keyPanoramaNumber= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "name")]
        public virtual string Name
        {
            get { return keyName; }
            set
            {
                if (value != null && value.Length > 256)
                    throw new ArgumentOutOfRangeException("Name:全景点名称!", value, value.ToString());
                IsChanged |= keyName != value; keyName= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "xmlurl")]
        public virtual string XmlUrl
        {
            get { return keyXmlUrl; }
            set
            {
                if (value != null && value.Length > 512)
                    throw new ArgumentOutOfRangeException("XmlUrl:改全景的XmlUrl路径!", value, value.ToString());
                IsChanged |= keyXmlUrl != value; keyXmlUrl= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "lon")]
        public virtual double Longitude
        {
            get { return keyLongitude; }
            set
            {
                IsChanged |= keyLongitude != value; keyLongitude= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "lat")]
        public virtual double Latitude
        {
            get { return keyLatitude; }
            set
            {
                IsChanged |= keyLatitude != value; keyLatitude= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "altitude")]
        public virtual double Altitude
        {
            get { return keyAltitude; }
            set
            {
                IsChanged |= keyAltitude != value; keyAltitude= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "horizonal")]
        public virtual double Horizontal
        {
            get { return keyHorizontal; }
            set
            {
                IsChanged |= keyHorizontal != value; keyHorizontal= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "vertical")]
        public virtual double Vertical
        {
            get { return keyVertical; }
            set
            {
                IsChanged |= keyVertical != value; keyVertical= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "yaw")]
        public virtual double Yaw
        {
            get { return keyYaw; }
            set
            {
                IsChanged |= keyYaw != value; keyYaw= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "pitch")]
        public virtual double Pitch
        {
            get { return keyPitch; }
            set
            {
                IsChanged |= keyPitch != value; keyPitch= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "roll")]
        public virtual double Roll
        {
            get { return keyRoll; }
            set
            {
                IsChanged |= keyRoll != value; keyRoll= value;
            }
        }
        /// <summary>
        /// ShootTime and Status have no XmlAttribute, so XmlSerializer writes them as child
        /// elements, while the data contract still includes them.
        /// </summary>
        [DataMember]
        public virtual DateTime ShootTime
        {
            get { return keyShootTime; }
            set
            {
                IsChanged |= keyShootTime != value; keyShootTime= value;
            }
        }
        [DataMember]
        public virtual int Status
        {
            get { return keyStatus; }
            set
            {
                IsChanged |= keyStatus != value; keyStatus= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "remark")]
        public virtual string Remark
        {
            get { return keyRemark; }
            set
            {
                if (value != null && value.Length > 512)
                    throw new ArgumentOutOfRangeException("Remark:备注!", value, value.ToString());
                IsChanged |= keyRemark != value; keyRemark= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "xh")]
        public virtual Int64 Xh
        {
            get { return keyXh; }
            set
            {
                IsChanged |= keyXh != value; keyXh= value;
            }
        }
        [DataMember]
        [XmlAttribute(AttributeName = "IsDelete")]
        public virtual int IsDelete
        {
            get { return keyIsDelete; }
            set
            {
                IsChanged |= keyIsDelete != value; keyIsDelete = value;
            }
        }
        #endregion

        #region Constructors

        public PanoPoint()
        {
        }
        #endregion

        #region Overrides

        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj == null || obj.GetType() != GetType()) return false;

            var other = (PanoPoint)obj;
            // Two points are equal when their PanoramaInfoId values match, so any two unsaved
            // points with id 0 compare equal. The type check above keeps subclasses and other
            // types from matching.
            return other != null &&
                PanoramaInfoId == other.PanoramaInfoId;
        }

        public override int GetHashCode()
        {
            // For a PanoramaInfoId of 2 the long hash is 2, which gives 27 × 57 × 2 = 3078. An id
            // of 0 always yields 0. Equal ids give equal hashes, which keeps the hash consistent
            // with Equals.
            int result = 57;
            result = 27 * result * PanoramaInfoId.GetHashCode();
            return result;
        }
        #endregion

        #region IDataEntity Members
        public virtual bool IsAdded
        {
            // IsAdded depends on PanoramaInfoId alone, not on the xh value or the version.
            get { return PanoramaInfoId == 0L ? true : false; }
        }

        public virtual bool IsChanged
        {
            get { return keyIsChanged; }
            set { keyIsChanged = value; }
        }

        public virtual bool IsDeleted
        {
            get { return keyIsDeleted; }
        }

        public virtual void MarkAsDeleted()
        {
            // Marking the point deleted raises IsChanged too. ResetMark clears both flags, and
            // neither method touches the integer IsDelete field.
            keyIsDeleted = true;
            keyIsChanged = true;
        }

        public virtual void ResetMark()
        {
            keyIsDeleted = false;
            keyIsChanged = false;
        }
        #endregion
    }
}
