/*
 * Holds one visitor registration: name, mobile number, email, favourites, another favourite, a
 * message, an authorisation code and the registration time. Each setter checks the length first
 * and then ORs a value comparison into IsChanged, so the flag stays raised until ResetMark runs.
 * Deletion is not tracked: IsDeleted is fixed to false, and ResetMark only clears the change flag.
 * IsAdded depends only on whether Id is 0.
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
    public class RegistInfo : IDataEntity
    {
        #region Constructors
        /// <summary>
        /// The constructor leaves RegistTime unassigned, so a new registration holds
        /// DateTime.MinValue until its setter runs. Assigning a real time then raises IsChanged.
        /// </summary>
        public RegistInfo()
        {
            k_Id = 0L;
            k_Name = null;
            k_Mobile = null;
            k_Email = null;
            k_Favorite = null;
            k_AuthCode = null;
            k_OtherFav = null;
            k_Message = null;
        }
        #endregion

        #region Members
        private Int64 k_Id;
        private string k_Name;
        private string k_Mobile;
        private string k_Email;
        private string k_Favorite;
        private DateTime k_RegistTime;
        private string k_AuthCode;
        private bool k_IsChanged;
        private string k_OtherFav;
        private string k_Message;
        #endregion

        #region Properties

        [XmlAttribute(AttributeName = "id")]
        [DataMember]
        public virtual Int64 Id
        {
            get { return k_Id; }
            set
            {
                // Any change to Id raises IsChanged, including the move from 0 to a stored id, so
                // a record filled in one property at a time reports as changed until ResetMark
                // runs.
                IsChanged |= k_Id != value;
                k_Id = value;
            }
        }

        /// <summary>
        /// IsChanged has no DataMember, so the data contract form of a registration carries no
        /// change state.
        /// </summary>
        public virtual bool IsChanged
        {
            get { return k_IsChanged; }
            set { k_IsChanged = value; }
        }

        [XmlAttribute(AttributeName = "name")]
        [DataMember]
        public virtual string Name
        {
            get { return k_Name; }
            set
            {
                // Name, Message, OtherFav and AuthCode allow up to 100 characters, while Email,
                // Favorite and Mobile allow up to 1000. A 101-character name throws and leaves the
                // old name and the flag in place.
                if (value != null && value.Length > 100)
                    throw new ArgumentOutOfRangeException("名称无效!", value, value.ToString());
                IsChanged |= k_Name != value;
                k_Name = value;
            }
        }

        [DataMember]
        [XmlAttribute(AttributeName = "message")]
        public virtual string Message
        {
            get { return k_Message; }
            set
            {
                if (value != null && value.Length > 100)
                    throw new ArgumentOutOfRangeException("名称无效!", value, value.ToString());
                IsChanged |= k_Message != value;
                k_Message = value;
            }
        }

        [XmlAttribute(AttributeName = "otherFav")]
        [DataMember]
        public virtual string OtherFav
        {
            get { return k_OtherFav; }
            set
            {
                if (value != null && value.Length > 100)
                    throw new ArgumentOutOfRangeException("名称无效!", value, value.ToString());
                IsChanged |= k_OtherFav != value;
                k_OtherFav = value;
            }
        }

        [DataMember]
        [XmlAttribute(AttributeName = "email")]
        public virtual string Email
        {
            get { return k_Email; }
            set
            {
                if (value != null && value.Length > 1000)
                    throw new ArgumentOutOfRangeException("无效!", value, value.ToString());
                IsChanged |= k_Email != value;
                k_Email = value;
            }
        }

        [DataMember]
        [XmlAttribute(AttributeName = "favorite")]
        public virtual string Favorite
        { 
            get { return k_Favorite; }
            set
            {
                if(value != null && value.Length > 1000)
                    throw new ArgumentOutOfRangeException("无效!", value, value.ToString());
                IsChanged |= k_Favorite != value;
                k_Favorite = value;
            }
        }

        [DataMember]
        [XmlAttribute(AttributeName = "mobile")]
        public virtual string Mobile
        {
            get { return k_Mobile; }
            set
            {
                if(value != null && value.Length > 1000)
                    throw new ArgumentOutOfRangeException("无效!", value, value.ToString());
                IsChanged |= k_Mobile != value;
                k_Mobile = value;
            }
        }
        
        [XmlAttribute(AttributeName = "authcode")]
        [DataMember]
        public virtual string AuthCode
        {
            get { return k_AuthCode; }
            set
            {
                if (value != null && value.Length > 100)
                    throw new ArgumentOutOfRangeException("无效!", value, value.ToString());
                IsChanged |= k_AuthCode != value;
                k_AuthCode = value;
            }
        }

        /// <summary>
        /// XmlSerializer writes the time as an XML attribute in its standard date-time form.
        /// </summary>
        [XmlAttribute(AttributeName = "registTime")]
        [DataMember]
        public virtual DateTime RegistTime
        {
            get { return k_RegistTime; }
            set
            {
                IsChanged |= k_RegistTime != value;
                k_RegistTime = value;
            }
        }

        #endregion

        #region IDataEntity Members

        public virtual bool IsAdded
        {
            // An Id of 0 means the record is not yet stored, and any nonzero Id counts as
            // existing.
            get { return k_Id == 0L; }
        }

        public virtual bool IsDeleted
        {
            // Always false, because this class has no delete flag, so a registration never reports
            // itself as deleted.
            get { return false; }
        }

        public virtual void ResetMark()
        {
            // Only the change flag needs clearing, because no delete state exists here.
            k_IsChanged = false;
        }

        #endregion
    }
}
