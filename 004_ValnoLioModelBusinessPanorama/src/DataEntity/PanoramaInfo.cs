/*
 * Holds one panorama point as an NHibernate-mapped entity that also travels over WCF as a data
 * contract. Every setter compares the new value with the stored one and ORs the result into
 * IsChanged. The flag is therefore sticky: only ResetMark or a direct assignment clears it. String
 * setters reject overlong text before anything changes. IsAdded, IsDeleted and MarkAsDeleted let
 * callers tell new, edited and deleted points apart. Equality and hashing rest on PanoramaInfoId
 * alone.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using ValnoLio.Frameworks.Data.NHibernateOrm;
/* ***********************************************
 * 功能描述：全景信息
 * ***********************************************
*/
namespace ValnoLio.Model.Business.Panorama.DataEntity
{
	/// <summary>
    /// PanoramaInfo数据实体
	/// <summary>
	[Serializable,DataContract(IsReference = true),KnownType(typeof(PanoramaInfo))]
	public class PanoramaInfo:IDataEntity
	{
        /// <summary>
        /// The change and delete flags are data members, so a client's edits and deletion marks
        /// travel with the entity over WCF.
        /// </summary>
        [DataMember]
        private bool keyIsChanged = false;
        [DataMember]
        private bool keyIsDeleted = false;
        /// <summary>
        /// keyVersion backs Version. Unlike the other backing fields, it is declared here and
        /// serialized directly.
        /// </summary>
        [DataMember]
        private long keyVersion = 0;

        #region Model
        /// <summary>
        /// 全景信息唯一编码Id
        /// </summary>
        [DataMember]
        public virtual long PanoramaInfoId
        {
            get { return keyPanoramaInfoId; }
            set
            {
                // Changing the id also marks the entity changed. Setting it back to 0 makes
                // IsAdded true again.
                IsChanged |= (keyPanoramaInfoId != value);
                keyPanoramaInfoId = value;
            }
        }
        
        /// <summary>
        /// 拍摄工作的唯一编码Id，用于外键连接到拍摄项目中
        /// </summary>
        [DataMember]
        public virtual long ShootWorkId
        {
            get { return keyShootWorkId; }
            set
            {
                // Only the key value is set here. The ShootWork navigation reference is not
                // updated to match, and setting that reference does not change this key.
                IsChanged |= (keyShootWorkId != value);
                keyShootWorkId = value;
            }
        }
        
        /// <summary>
        /// 并发标识
        /// </summary>
        [DataMember]
        public virtual long Version
        {
            get { return keyVersion; }
            set
            {
                IsChanged |= ( keyVersion != value);
                keyVersion = value;
            }
        }
        
        /// <summary>
        /// 前景唯一编号
        /// </summary>
        [DataMember]
        public virtual string PanoramaNumber
        {
            get { return keyPanoramaNumber; }
            set
            {
                // Null is allowed. A value longer than 64 characters throws before the field or
                // IsChanged is touched, so a rejected value leaves the entity as it was. For
                // example, a 65-character number throws, while a 64-character one is stored.
                if (value != null) { if (value.Length > 64) throw new ArgumentOutOfRangeException("PanoramaNumber:前景唯一编号!",value,value.ToString()); }				                 
                IsChanged |= (keyPanoramaNumber != value);
                keyPanoramaNumber = value;
            }
        }
        
        /// <summary>
        /// 全景点名称
        /// </summary>
        [DataMember]
        public virtual string Name
        {
            get { return keyName; }
            set
            {
                // The same rule applies with a 256-character limit. A rejected name neither
                // replaces the old one nor marks the entity changed.
                if (value != null) { if (value.Length > 256) throw new ArgumentOutOfRangeException("Name:全景点名称!",value,value.ToString()); }				                 
                IsChanged |= (keyName != value);
                keyName = value;
            }
        }
        
        /// <summary>
        /// 改全景的XmlUrl路径
        /// </summary>
        [DataMember]
        public virtual string XmlUrl
        {
            get { return keyXmlUrl; }
            set
            {
                // The same rule applies with a 512-character limit, checked before any state
                // changes.
                if (value != null) { if (value.Length > 512) throw new ArgumentOutOfRangeException("XmlUrl:改全景的XmlUrl路径!",value,value.ToString()); }				                 
                IsChanged |= (keyXmlUrl != value);
                keyXmlUrl = value;
            }
        }
        
        /// <summary>
        /// 经度
        /// </summary>
        [DataMember]
        public virtual double Longitude
        {
            get { return keyLongitude; }
            set
            {
                // Doubles are compared with !=, so assigning NaN always marks the entity changed,
                // because NaN never equals itself. The same holds for every double property below.
                IsChanged |= ( keyLongitude != value);
                keyLongitude = value;
            }
        }
        
        /// <summary>
        /// 纬度
        /// </summary>
        [DataMember]
        public virtual double Latitude
        {
            get { return keyLatitude; }
            set
            {
                IsChanged |= ( keyLatitude != value);
                keyLatitude = value;
            }
        }
        
        /// <summary>
        /// 标高
        /// </summary>
        [DataMember]
        public virtual double Altitude
        {
            get { return keyAltitude; }
            set
            {
                IsChanged |= ( keyAltitude != value);
                keyAltitude = value;
            }
        }
        
        /// <summary>
        /// 水平偏移角度
        /// </summary>
        [DataMember]
        public virtual double Horizontal
        {
            get { return keyHorizontal; }
            set
            {
                IsChanged |= ( keyHorizontal != value);
                keyHorizontal = value;
            }
        }
        
        /// <summary>
        /// 垂直偏移角度
        /// </summary>
        [DataMember]
        public virtual double Vertical
        {
            get { return keyVertical; }
            set
            {
                IsChanged |= ( keyVertical != value);
                keyVertical = value;
            }
        }
        
        /// <summary>
        /// Yaw
        /// </summary>
        [DataMember]
        public virtual double Yaw
        {
            get { return keyYaw; }
            set
            {
                IsChanged |= ( keyYaw != value);
                keyYaw = value;
            }
        }
        
        /// <summary>
        /// Pitch
        /// </summary>
        [DataMember]
        public virtual double Pitch
        {
            get { return keyPitch; }
            set
            {
                IsChanged |= ( keyPitch != value);
                keyPitch = value;
            }
        }
        
        /// <summary>
        /// Roll
        /// </summary>
        [DataMember]
        public virtual double Roll
        {
            get { return keyRoll; }
            set
            {
                IsChanged |= ( keyRoll != value);
                keyRoll = value;
            }
        }
        
        /// <summary>
        /// 拍摄时间
        /// </summary>
        [DataMember]
        public virtual DateTime ShootTime
        {
            get { return keyShootTime; }
            set
            {
                // The comparison is exact to the tick. The field starts at DateTime.MinValue, so
                // setting any other time marks a new entity changed.
                IsChanged |= (keyShootTime != value);
                keyShootTime = value;
            }
        }
        
        /// <summary>
        /// 状态
        /// </summary>
        [DataMember]
        public virtual int Status
        {
            get { return keyStatus; }
            set
            {
                // Status starts at 1, the value GetAllInfos and GetPanoramaInfoById require.
                // UpdatePanoramaInfoState changes the stored status without going through this
                // setter.
                IsChanged |= (keyStatus != value);
                keyStatus = value;
            }
        }
        
        /// <summary>
        /// 备注
        /// </summary>
        [DataMember]
        public virtual string Remark
        {
            get { return keyRemark; }
            set
            {
                // The same 512-character limit as XmlUrl, checked before any state changes.
                if (value != null) { if (value.Length > 512) throw new ArgumentOutOfRangeException("Remark:备注!",value,value.ToString()); }				                 
                IsChanged |= (keyRemark != value);
                keyRemark = value;
            }
        }
        
        /// <summary>
        /// 排序
        /// </summary>
        [DataMember]
        public virtual long Xh
        {
            get { return keyXh; }
            set
            {
                IsChanged |= (keyXh != value);
                keyXh = value;
            }
        }
        #endregion
        
        #region Navigation
        private ShootWork keyShootWork;
        /// <summary>
        /// This is not a data member, so a loaded ShootWork is dropped when the entity crosses WCF,
        /// and only ShootWorkId remains. Setting it does not mark IsChanged.
        /// </summary>
        [IgnoreDataMember]
        public virtual ShootWork ShootWork
        {
            get { return this.keyShootWork; }
            set { this.keyShootWork = value; }
        }
        #endregion

        #region IDataEntity 成员
        //是否新增(只需要判断Id是否为0)
        public virtual bool IsAdded
        {
            // An id of 0, the field's starting value, means the point has not been stored yet.
            get { return PanoramaInfoId == 0; }
        }
        public virtual bool IsChanged
        {
            get { return keyIsChanged; }
            // The property setters only ever set this flag to true, so this setter and ResetMark
            // are the ways to clear it.
            set { keyIsChanged = value; }
        }
        public virtual bool IsDeleted
        {
            get { return keyIsDeleted; }
        }
        public virtual void MarkAsDeleted()
        {
            // Deletion also sets IsChanged, so a caller that checks only IsChanged still sees that
            // the entity needs work.
            keyIsDeleted = true;
            keyIsChanged = true;
        }
        public virtual void ResetMark()
        {
            // Both flags are cleared, but Version and every data value are kept.
            keyIsDeleted = false;
            keyIsChanged = false;
        }
        #endregion

        #region Attribute
        private long keyPanoramaInfoId = 0;
        private long keyShootWorkId = 0;
        private string keyPanoramaNumber = null;
        private string keyName = null;
        private string keyXmlUrl = null;
        private double keyLongitude = 0;
        private double keyLatitude = 0;
        private double keyAltitude = 0;
        private double keyHorizontal = 0;
        private double keyVertical = 0;
        private double keyYaw = 0;
        private double keyPitch = 0;
        private double keyRoll = 0;
        private DateTime keyShootTime = DateTime.MinValue;
        private long keyXh = 0;
        /// <summary>
        /// New points start with Status 1, so they appear in the status-filtered queries until
        /// their status is changed.
        /// </summary>
        private int keyStatus = 1;
        private string keyRemark = null;
        #endregion

        public override bool Equals(object obj)
        {
            // The same reference is equal at once. Otherwise the exact runtime types must match
            // before ids are compared.
            if (this == obj) return true;
            if (obj == null || obj.GetType() != GetType()) return false;
       
            PanoramaInfo other = (PanoramaInfo)obj;
            // Only ids are compared, so two different unsaved points, both with id 0, count as
            // equal.
            return (other != null) && PanoramaInfoId == other.PanoramaInfoId;
        }

        public override int GetHashCode()
        {
           int hash = 57; 
           // Worked number: 27 * 57 = 1539, so id 2 hashes to 3078 and every id 0 hashes to 0.
           // This agrees with Equals, which compares ids only.
           hash = 27 * hash * PanoramaInfoId.GetHashCode();
           return hash;
        }
	} 
}
