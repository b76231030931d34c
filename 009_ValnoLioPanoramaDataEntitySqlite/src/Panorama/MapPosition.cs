/*
 * Holds one map spot: a name, longitude and latitude, a panorama name, two URLs, a description and
 * the parent it belongs to. Every setter compares the new value with the stored one and ORs the
 * result into IsChanged, so the flag stays raised until ResetMark clears it. String setters first
 * reject text that is over their limit. IsAdded is derived from Id alone, and MarkAsDeleted and
 * ResetMark manage the rest of the tracking state. The same properties feed XmlSerializer through
 * their XmlAttribute names and the data contract serializer through DataMember.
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
    [KnownType(typeof(MapPosition))]
    public class MapPosition : IDataEntity
    {
        #region Members

        /// <summary>
        /// The change and delete flags carry no DataMember, so the data contract serializer leaves
        /// them out. That serializer runs no constructor, so a copy sent that way arrives with both
        /// flags false.
        /// </summary>
        private bool k_IsChanged;
        private bool k_IsDeleted;

        private Int64 k_Id;
        private Int64 k_ParentId;
        private string k_Name;
        private double k_Lon;
        private double k_Lat;
        private string k_XmlUrl;
        private string k_ImageUrl;
        private string k_Description;
        private string k_PanoName;

        #endregion

        #region Constructors

        public MapPosition()
        {
            k_Id = 0L;
            k_ParentId = 0L;
            k_Name = null;
            k_Lon = 0.0;
            k_Lat = 0.0;
            k_XmlUrl = null;
            k_ImageUrl = null;
            k_Description = null;
            k_PanoName = null;
        }

        #endregion

        #region Properties

        [XmlAttribute(AttributeName = "id")]
        [DataMember]
        public virtual Int64 Id
        {
            get { return k_Id; }
            set
            {
                // The OR-assignment keeps the flag raised once any change has happened: setting 5
                // over 3 raises it, and setting 3 back again leaves it true. Writing the value
                // that is already stored leaves the flag as it was.
                IsChanged |= k_Id != value;
                k_Id = value;
            }
        }

        /// <summary>
        /// ParentId and XmlUrl have no XmlAttribute, so XmlSerializer writes them as child elements
        /// rather than attributes.
        /// </summary>
        [DataMember]
        public virtual Int64 ParentId
        {
            get { return k_ParentId; }
            set
            {
                IsChanged |= k_ParentId != value;
                k_ParentId = value;
            }
        }

        [DataMember]
        [XmlAttribute(AttributeName = "name")]
        public virtual string Name
        {
            get { return k_Name; }
            set
            {
                // The length check runs before the flag and the field are touched, so a rejected
                // value leaves the record unchanged. Null passes the check and clears the name. A
                // name of 254 characters is accepted, and one of 255 throws.
                if (value != null && value.Length > 254)
                    throw new ArgumentOutOfRangeException("名称无效!", value, value.ToString());
                IsChanged |= k_Name != value;
                k_Name = value;
            }
        }

        [DataMember]
        public virtual string XmlUrl
        {
            get { return k_XmlUrl; }
            set
            {
                if (value != null && value.Length > 1000)
                    throw new ArgumentOutOfRangeException("无效!", value, value.ToString());
                IsChanged |= k_XmlUrl != value;
                k_XmlUrl = value;
            }
        }

        [DataMember]
        [XmlAttribute(AttributeName = "panoname")]
        public virtual string PanoName
        {
            get { return k_PanoName; }
            set
            {
                if (value != null && value.Length > 200)
                    throw new ArgumentOutOfRangeException("无效!", value, value.ToString());
                IsChanged |= k_PanoName != value;
                k_PanoName = value;
            }
        }

        [DataMember]
        [XmlAttribute(AttributeName = "imageurl")]
        public virtual string ImageUrl
        {
            get { return k_ImageUrl; }
            set
            {
                if (value != null && value.Length > 1000)
                    throw new ArgumentOutOfRangeException("无效!", value, value.ToString());
                IsChanged |= k_ImageUrl != value;
                k_ImageUrl = value;
            }
        }

        [DataMember]
        [XmlAttribute(AttributeName = "description")]
        public virtual string Description
        {
            get { return k_Description; }
            set
            {
                if (value != null && value.Length > 1000)
                    throw new ArgumentOutOfRangeException("无效!", value, value.ToString());
                IsChanged |= k_Description != value;
                k_Description = value;
            }
        }

        [DataMember]
        [XmlAttribute(AttributeName = "lon")]
        public virtual double Lon
        {
            get { return k_Lon; }
            set
            {
                IsChanged |= k_Lon != value;
                k_Lon = value;
            }
        }

        [DataMember]
        [XmlAttribute(AttributeName = "lat")]
        public virtual double Lat
        {
            get { return k_Lat; }
            set
            {
                IsChanged |= k_Lat != value;
                k_Lat = value;
            }
        }

        #endregion

        #region IDataEntity Members
        public virtual bool IsAdded
        {
            // An Id of 0 is read as not yet stored. Assigning any other Id makes the record count
            // as existing, and it also raises IsChanged through the Id setter.
            get { return k_Id == 0L ? true : false; }
        }

        public virtual bool IsChanged
        {
            get { return k_IsChanged; }
            set { k_IsChanged = value; }
        }

        public virtual bool IsDeleted
        {
            get { return k_IsDeleted; }
        }

        public virtual void MarkAsDeleted()
        {
            // Deleting also raises IsChanged, so a record marked deleted reports as changed as
            // well as deleted.
            k_IsDeleted = true;
            k_IsChanged = true;
        }

        public virtual void ResetMark()
        {
            // Clears both flags at once, so calling this after MarkAsDeleted also removes the
            // deletion mark.
            k_IsDeleted = false;
            k_IsChanged = false;
        }

        #endregion

        #region Overrides

        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }

            var other = (MapPosition)obj;
            return k_Id != 0L && other.k_Id == k_Id;
        }

        public override int GetHashCode()
        {
            return GetType().FullName.GetHashCode();
        }

        #endregion
    }
}
