/*
 * Stored record for one cloud stitching machine, holding its name, number, address and state,
 * usable with both WCF data contracts and NHibernate. Identity is the numeric id: a zero id means
 * the record is not yet saved, and Equals and GetHashCode both use only that id. Deletion is a
 * mark, not an action: MarkAsDeleted raises the deleted and changed flags, and ResetMark clears
 * both.
 */
using System;
using System.Runtime.Serialization;
using ValnoLio.Frameworks.Data.NHibernateOrm;


namespace ValnoLio.Panorama.DataEntity.PanoEditor
{
    /// <summary>
    /// 云合成机
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(CloudWork))]
    [Serializable]
	public class CloudWork : IDataEntity
	{
        /// <summary>
        /// Only the IsChanged setter, MarkAsDeleted and ResetMark change these flags; the data
        /// property setters leave them alone.
        /// </summary>
        private bool keyIsChanged;
        private bool keyIsDeleted;
        private long keyCloudWorkId = 0;
        private string keyCloudWorkName = null;
        private int keyCloudWorkNo = 0;
        private string keyCloudWorkIP = null;
        private bool keyCloudWorkState = false;

        public CloudWork()
        {
            keyCloudWorkId = 0;
            keyCloudWorkName = null;
            keyCloudWorkNo = 0;
            keyCloudWorkIP = null;
            keyCloudWorkState = false;
        }

        [DataMember]
        public virtual long CloudWorkId
        {
            get
            {
                return keyCloudWorkId;
            }
            set
            {
                keyCloudWorkId = value;
            }
        }

        [DataMember]
        public virtual string CloudWorkName
        {
            get
            {
                return keyCloudWorkName;
            }
            set
            {
                keyCloudWorkName = value;
            }
        }

        [DataMember]
        public virtual int CloudWorkNo
        {
            get
            {
                return keyCloudWorkNo;
            }
            set
            {
                keyCloudWorkNo = value;
            }
        }

        [DataMember]
        public virtual string CloudWorkIP
        {
            get
            {
                return keyCloudWorkIP;
            }
            set
            {
                keyCloudWorkIP = value;
            }
        }

        [DataMember]
        public virtual bool CloudWorkState
        {
            get
            {
                return keyCloudWorkState;
            }
            set
            {
                keyCloudWorkState = value;
            }
        }

        public virtual bool IsAdded
        {
            get
            {
                // Derived, not stored: true exactly while the id is 0, so assigning an id turns a
                // record from added to existing.
                return keyCloudWorkId == 0 ? true : false;
            }
        }

        public virtual bool IsChanged
        {
            get
            {
                return keyIsChanged;
            }
            set
            {
                keyIsChanged = value;
            }
        }

        public virtual bool IsDeleted
        {
            get
            {
                return keyIsDeleted;
            }
        }

        public virtual void MarkAsDeleted()
        {
            this.keyIsDeleted = true;
            this.keyIsChanged = true;
        }

        public virtual void ResetMark()
        {
            this.keyIsDeleted = false;
            this.keyIsChanged = false;
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;

            // Requires the exact same runtime type, so an instance of a subclass never equals a
            // plain CloudWork with the same id.
            if ((obj == null) || (obj.GetType() != this.GetType()))
            {
                return false;
            }

            CloudWork typeValue = (CloudWork)obj;

            // Two unsaved machines both have id 0 and therefore compare equal.
            return (typeValue != null)
                    && (this.keyCloudWorkId == typeValue.keyCloudWorkId);
        }

        public override int GetHashCode()
        {
            int result = 57;
            // Scales the id's hash by 27 * 57 = 1539. Id 5 hashes to 5 and gives 7695, and id 0
            // gives 0; large products wrap around in int arithmetic.
            result = 27 * result * (this.keyCloudWorkId.GetHashCode());
            return result;
        }
	}
}
