/*
 * Holds one selectable panorama spot for the XML panorama map: an id, a parent, a name, a panorama
 * name and a select handler string. It keeps the same lasting change flag and delete mark as the
 * other entities. None of its members carry DataMember, and ParentId and IsChanged are excluded
 * from XML, so only the id, name, panoname and onselect attributes reach the XML that is written.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ValnoLio.Frameworks.Data.NHibernateOrm;

namespace ValnoLio.Panorama.DataEntity.Sqlite.Panorama
{
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(MapPosition))]
    public class PanoPosition : IDataEntity
    {
        #region Properties
        private Int64 k_Id;
        private Int64 k_ParentId;
        private string k_Name;

        private string k_PanoName;

        private string k_select;

        private bool k_IsChanged;
        private bool k_IsDeleted;

        [XmlAttribute(AttributeName = "id")]
        public virtual long Id
        {
            get { return k_Id; }
            set
            {
                IsChanged |= k_Id != value;
                k_Id = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps the parent link out of the XML, so positions read back from XML have a
        /// ParentId of 0.
        /// </summary>
        [XmlIgnore]
        public virtual long ParentId
        {
            get { return k_ParentId; }
            set
            {
                IsChanged |= k_ParentId != value;
                k_ParentId = value;
            }
        }

        [XmlAttribute(AttributeName = "name")]
        public virtual string Name
        {
            get { return k_Name; }
            set
            {
                // Only Name has a length limit here, 254 characters. PanoName and OnSelect accept
                // text of any length.
                if (value != null && value.Length > 254)
                    throw new ArgumentOutOfRangeException("名称无效!", value, value.ToString());
                IsChanged |= k_Name != value;
                k_Name = value;
            }
        }

        [XmlAttribute(AttributeName = "panoname")]
        public virtual string PanoName
        {
            get { return k_PanoName; }
            set
            {
                IsChanged |= k_PanoName != value;
                k_PanoName = value;
            }
        }

        [XmlAttribute(AttributeName = "onselect")]
        public virtual string OnSelect
        {
            get { return k_select; }
            set
            {
                IsChanged |= k_select != value;
                k_select = value;
            }
        }
        #endregion

        #region Constructors

        public PanoPosition()
        {
            k_Id = 0L;
            k_ParentId = 0L;
            // Name and PanoName start as empty strings rather than null, so a new position writes
            // them as empty attributes. OnSelect starts null, and XmlSerializer leaves it out.
            k_Name = string.Empty;
            k_PanoName = string.Empty;
        }
        #endregion

        #region IDataEntity Members

        public virtual bool IsAdded
        {
            // An Id of 0 marks a position that is not yet stored, and the Id setter raises
            // IsChanged whenever the Id changes.
            get { return k_Id == 0L ? true : false; }
        }

        [XmlIgnore]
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
            // Deleting also raises IsChanged, and ResetMark lowers both flags together.
            k_IsDeleted = true;
            k_IsChanged = true;
        }

        public virtual void ResetMark()
        {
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

            var other = (PanoPosition)obj;
            return k_Id != 0L && other.Id == k_Id;
        }

        public override int GetHashCode()
        {
            return GetType().FullName.GetHashCode();
        }
        #endregion
    }
}
