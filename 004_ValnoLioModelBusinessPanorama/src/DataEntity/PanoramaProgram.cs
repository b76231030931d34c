/*
 * Holds one shoot project as an NHibernate-mapped entity that also travels over WCF as a data
 * contract. It uses the same sticky change tracking as PanoramaInfo: each setter ORs old != new
 * into IsChanged, and string setters reject overlong text first. Identity rests on
 * PanoramaProgramId alone. Unlike PanoramaInfo, its backing fields are data members too, and it
 * carries its list of ShootWork sessions across the wire.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using ValnoLio.Frameworks.Data.NHibernateOrm;
/* ***********************************************
 * 功能描述：全景项目
 * ***********************************************
*/
namespace ValnoLio.Model.Business.Panorama.DataEntity
{
	/// <summary>
    /// PanoramaProgram数据实体
	/// <summary>
	[Serializable,DataContract(IsReference = true),KnownType(typeof(PanoramaProgram))]
	public class PanoramaProgram:IDataEntity
	{
        /// <summary>
        /// The flags are serialized with the project, so changes and deletion marks made on a WCF
        /// client reach the service.
        /// </summary>
        [DataMember]
        private bool keyIsChanged = false;
        [DataMember]
        private bool keyIsDeleted = false;
        [DataMember]
        private long keyVersion = 0;

        #region Model
        /// <summary>
        /// 拍摄项目唯一编码Id
        /// </summary>
        [DataMember]
        public virtual long PanoramaProgramId
        {
            get { return keyPanoramaProgramId; }
            set
            {
                // Any change of id marks the project changed. An id of 0 makes IsAdded true.
                IsChanged |= (keyPanoramaProgramId != value);
                keyPanoramaProgramId = value;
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
                // Version is tracked like any other value, so even a version bump alone sets
                // IsChanged.
                IsChanged |= (keyVersion != value);
                keyVersion = value;
            }
        }
        
        /// <summary>
        /// 拍摄项目编号
        /// </summary>
        [DataMember]
        public virtual string PanoramaProgramNum
        {
            get { return keyPanoramaProgramNum; }
            set
            {
                // Null passes. A number longer than 64 characters throws before the field or the
                // change flag is touched.
                if (value != null) { if (value.Length > 64) throw new ArgumentOutOfRangeException("PanoramaProgramNum:拍摄项目编号无效!",value,value.ToString()); }				                 
                IsChanged |= (keyPanoramaProgramNum != value);
                keyPanoramaProgramNum = value;
            }
        }
        
        /// <summary>
        /// 全景项目的名称
        /// </summary>
        [DataMember]
        public virtual string Name
        {
            get { return keyName; }
            set
            {
                // A name of up to 256 characters is accepted. Longer names throw and leave the old
                // name in place.
                if (value != null) { if (value.Length > 256) throw new ArgumentOutOfRangeException("Name:全景项目的名称!",value,value.ToString()); }				                 
                IsChanged |= (keyName != value);
                keyName = value;
            }
        }
        
        /// <summary>
        /// 工作创建时间
        /// </summary>
        [DataMember]
        public virtual DateTime CreateTime
        {
            get { return keyCreateTime; }
            set
            {
                // The field starts at DateTime.MinValue, so setting any real creation time marks a
                // new project changed.
                IsChanged |= (keyCreateTime != value);
                keyCreateTime = value;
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
                // The 512-character limit is checked before assignment, so a rejected remark
                // changes nothing.
                if (value != null) { if (value.Length > 512) throw new ArgumentOutOfRangeException("Remark:备注!",value,value.ToString()); }				                 
                IsChanged |= (keyRemark != value);
                keyRemark = value;
            }
        }

        #endregion
        
        #region Navigation
        /// <summary>
        /// The list starts empty, so ShootWorks is not null for a new project. Replacing the list
        /// through the setter does not mark IsChanged.
        /// </summary>
        [DataMember]
        private IList<ShootWork> keyShootWorks = new List<ShootWork>();
        /// <summary>
        /// Unlike PanoramaInfo.ShootWork, this is a data member, so the sessions travel with the
        /// project over WCF. IsReference on the contract keeps objects that are referenced more
        /// than once from being duplicated in the serialized form.
        /// </summary>
        [DataMember]
        public virtual IList<ShootWork> ShootWorks
        {
            get { return keyShootWorks; }
            set { keyShootWorks = value; }
        }
        #endregion

        #region IDataEntity 成员
        //是否新增(只需要判断Id是否为0)
        public virtual bool IsAdded
        {
            // An id of 0, the starting value of the backing field, means the project has not been
            // stored yet.
            get { return PanoramaProgramId == 0; }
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
            // Deleting also sets IsChanged, so code that checks only IsChanged still picks up the
            // deletion.
            keyIsDeleted = true;
            keyIsChanged = true;
        }
        public virtual void ResetMark()
        {
            // Both flags are cleared together. Version and all values stay as they are.
            keyIsDeleted = false;
            keyIsChanged = false;
        }
        #endregion

        #region Attribute
        /// <summary>
        /// The backing fields are marked as data members as well as the properties above, so each
        /// value appears in the serialized contract under both names.
        /// </summary>
        [DataMember]
        private long keyPanoramaProgramId = 0;
        [DataMember]
        private string keyPanoramaProgramNum = null;
        [DataMember]
        private string keyName = null;
        [DataMember]
        private DateTime keyCreateTime = DateTime.MinValue;
        [DataMember]
        private string keyRemark = null;
        #endregion

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            if (obj == null || obj.GetType() != GetType()) return false;
       
            PanoramaProgram other = (PanoramaProgram)obj;
            // Only ids decide equality, so two unsaved projects with id 0 are equal to each other.
            return (other != null) && PanoramaProgramId == other.PanoramaProgramId;
        }

        public override int GetHashCode()
        {
           int hash = 57; 
           // Worked number: 27 * 57 = 1539, so id 3 hashes to 4617 and id 0 hashes to 0. Projects
           // that are equal by id therefore share a hash.
           hash = 27 * hash * PanoramaProgramId.GetHashCode();
           return hash;
        }
	} 
}
