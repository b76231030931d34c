/*
 * Shoot-session entity shared by NHibernate mapping and WCF transfer, holding the session's ids,
 * number, name, upload time, remark and its PanoramaInfo children, and tracking its own change
 * state. Every scalar setter raises IsChanged when the new value differs and never lowers it; only
 * ResetMark clears it. String setters reject values over their length limit before touching the
 * field. IsAdded treats a zero id as not yet stored, and MarkAsDeleted flags the entity for
 * removal. The change and delete flags are serialized through their private fields, so they
 * survive a trip to the service and back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using ValnoLio.Frameworks.Data.NHibernateOrm;

namespace ValnoLio.Model.Business.Panorama.DataEntity
{
    /// <summary>
    /// 本次拍摄实体类
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(ShootWork))]
    public class ShootWork : IDataEntity
    {
        #region 属性集

        private long keyShootWorkId = 0;

        /// <summary>
        ///本次拍摄Id:摄影信息(本次拍摄属性) 
        /// </summary>
        [DataMember]
        public virtual long ShootWorkId
        {
            get { return keyShootWorkId; }
            set { IsChanged |= keyShootWorkId != value; keyShootWorkId = value; }
        }

        private long keyPanoramaProgramId = 0;
        /// <summary>
        /// 全景Id
        /// </summary>
        [DataMember]
        public virtual long PanoramaProgramId
        {
            get { return keyPanoramaProgramId; }
            set { IsChanged |= keyPanoramaProgramId != value; keyPanoramaProgramId = value; }
        }

        [DataMember]
        private long keyVersion;
        /// <summary>
        /// Hibernate数据版本
        /// </summary>
        [DataMember]
        public virtual long Version
        {
            get { return keyVersion; }
            set { IsChanged |= keyVersion != value; keyVersion = value; }
        }

        private string keyShootWorkNum = null;
        /// <summary>
        /// 本次拍摄工程的编号
        /// </summary>
        [DataMember]
        public virtual string ShootWorkNum
        {
            get { return keyShootWorkNum; }
            set
            {
                // Null is accepted and clears the number; only a non-null value longer than 64
                // characters is refused.
                if (value != null)
                {
                    if (value.Length > 64)
                    {
                        // Thrown before the assignment, so a 65-character value leaves both the
                        // old number and IsChanged untouched; the value is reported both as
                        // ActualValue and as the message.
                        throw new ArgumentOutOfRangeException("ShootWorkNum:本次拍摄工程的编号!", value, value);
                    }
                }
                // For strings, != compares contents, so assigning an equal string from another
                // instance does not mark the entity changed.
                IsChanged |= keyShootWorkNum != value; keyShootWorkNum = value;
            }
        }

        private string keyName = null;
        /// <summary>
        /// 全景项目的名称
        /// </summary>
        [DataMember]
        public virtual string Name
        {
            get { return keyName; }
            set
            {
                if (value != null)
                {
                    if (value.Length > 256)
                    {
                        throw new ArgumentOutOfRangeException("Name:全景项目的名称!", value, value);
                    }
                }
                IsChanged |= keyName != value; keyName = value;
            }
        }

        private DateTime keyUploadTime;
        /// <summary>
        /// 上传时间
        /// </summary>
        [DataMember]
        public virtual DateTime UploadTime
        {
            get { return keyUploadTime; }
            set { IsChanged |= keyUploadTime != value; keyUploadTime = value; }
        }

        private string keyRemark = null;
        /// <summary>
        /// 备注
        /// </summary>
        [DataMember]
        public virtual string Remark
        {
            get { return keyRemark; }
            set
            {
                if (value != null)
                {
                    if (value.Length > 512)
                    {
                        throw new ArgumentOutOfRangeException("Remark:备注!", value, value);
                    }
                }
                IsChanged |= keyRemark != value; keyRemark = value;
            }
        }

        /// <summary>
        /// Excluded from the data contract, so after a WCF transfer this back-reference is null on
        /// the receiving side and only PanoramaProgramId links the session to its project.
        /// </summary>
        private PanoramaProgram keyPanoramaProgram;
        /// <summary>
        /// 外键反向属性--PanoramaProgram
        /// </summary>

        [IgnoreDataMember]
        public virtual PanoramaProgram PanoramaProgram
        {
            get { return keyPanoramaProgram; }
            set { keyPanoramaProgram = value; }
        }

        /// <summary>
        /// Starts as an empty list so items can be added to a new entity at once; the setter
        /// accepts any list, null included, and does not touch IsChanged.
        /// </summary>
        private IList<PanoramaInfo> keyPanoramaInfos = new List<PanoramaInfo>();
        /// <summary>
        /// 外键关系属性--PanoramaInfo
        /// </summary>

        [DataMember]
        public virtual IList<PanoramaInfo> PanoramaInfos
        {
            get { return keyPanoramaInfos; }
            set { keyPanoramaInfos = value; }
        }

        /// <summary>
        /// 判断元素是否处于新增状态！
        /// </summary>
        public virtual bool IsAdded
        {
            get
            {
                // A zero id, the field's initial value, counts as new; any other id, negative
                // included, counts as existing.
                return this.ShootWorkId == 0;
            }
        }

        /// <summary>
        /// 判断元素是否发生过属性值的改变
        /// </summary>
        [DataMember]
        private bool keyIsChanged = false;
        /// <summary>
        /// The setter is public, so outside code can raise or clear the flag directly; the property
        /// setters only ever set it to true.
        /// </summary>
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

        /// <summary>
        /// 判断元素是否处于删除状态！
        /// </summary>
        [DataMember]
        private bool keyIsDeleted = false;
        /// <summary>
        /// Read-only: the flag changes only through MarkAsDeleted and ResetMark, or when its
        /// private field is deserialized.
        /// </summary>
        public virtual bool IsDeleted
        {
            get
            {
                return keyIsDeleted;
            }
        }

        /// <summary>
        /// 将元素标记成删除状态
        /// </summary>
        public virtual void MarkAsDeleted()
        {
            keyIsDeleted = true;
            keyIsChanged = true;
        }

        /// <summary>
        /// 取消删除状态
        /// </summary>
        public virtual void ResetMark()
        {
            keyIsDeleted = false;
            // Clears IsChanged too, even if property values were changed before the entity was
            // marked deleted.
            keyIsChanged = false;
        }
        #endregion

        #region 重写Equals方法

        /// <summary>
        /// 重写Equals方法！
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            // Comparing with GetType means a subclass instance never equals a ShootWork, even with
            // the same id.
            if ((obj == null) || (obj.GetType() != this.GetType()))
                return false;
            ShootWork castObj = (ShootWork)obj;
            // Equality rests on ShootWorkId alone, so two unsaved entities, both with id 0,
            // compare equal.
            return (castObj != null) &&
                   (this.ShootWorkId == castObj.ShootWorkId);
        }

        /// <summary>
        /// 设置不同Hash值！
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            int hash = 57;
            // Works out to 1539 times the id's hash: for ShootWorkId 5 the hash is 27 * 57 * 5 =
            // 7695, and every entity with id 0 hashes to 0.
            hash = 27 * hash * ShootWorkId.GetHashCode();
            return hash;
        }
        #endregion
    }
}
