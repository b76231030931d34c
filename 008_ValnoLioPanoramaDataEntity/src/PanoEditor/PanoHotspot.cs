/*
 * Describes one hotspot on a panorama point: the target point it links to by id and URL, the turn
 * angle to show, a style, imported ids and a master/slave flag. Every scalar setter compares the
 * incoming value with the stored one and ORs the result into IsChanged, so the flag stays set
 * until ResetMark clears it. IsAdded reads the id, so a hotspot counts as new until a nonzero
 * PanoHotspotId is assigned. Equals and GetHashCode rest on that id alone, so a hotspot loaded
 * twice matches itself inside collections.
 */
using System;

namespace ValnoLio.Panorama.DataEntity.PanoEditor
{
    /// <summary>
    /// 全景点热区实体类
    /// </summary>
    [Serializable]
    public class PanoHotspot : Frameworks.Data.NHibernateOrm.IDataEntity
    {
        #region private fields

        /// <summary>
        /// These are the dirty and pending-delete flags, and both start false; only the IsChanged
        /// setter, MarkAsDeleted and ResetMark write them.
        /// </summary>
        bool keyIsChanged;
        bool keyIsDeleted;

        long keyPanoHotspotId;
        long keyPanoramaPointId;
        string keyName;
        long keyLinkedPanoramaPointId;        //连接全景点Id
        string keyLinkedPanoramaPointUrl;      //连接全景点Url
        double keyDirection;                   //转向角度
        double keyoldDirection;                //原转向角度
        string keyStyle;                       //热区样式
        long keyIPanoramaInfoId;
        long keyILinkedPanoramaInfoId;         //连接全景点Id
        /// <summary>
        /// This is the back-reference to the owning point; its setter leaves IsChanged alone,
        /// unlike PanoramaPointId, so swapping only the object does not mark the hotspot changed.
        /// </summary>
        private PanoramaPoint keyPanoramaPoint;
        private bool keyMasterSlave;
        private long keyPanoramataskId;
        #endregion

        public PanoHotspot()
        {
            keyPanoHotspotId = 0;
            keyPanoramaPointId = 0;
            keyName = null;
            keyLinkedPanoramaPointId = 0;
            keyLinkedPanoramaPointUrl = null;
            keyDirection = 0;
            keyoldDirection = 0;
            keyPanoramataskId = 0;
            keyStyle = null;
            keyIPanoramaInfoId = 0;
            keyILinkedPanoramaInfoId = 0;
        }

        #region properties
        /// <summary>
        /// 热区Id
        /// </summary>
        public virtual long PanoHotspotId
        {
            get
            {
                return keyPanoHotspotId;
            }
            set
            {
                // ORing keeps an earlier change: setting the id from 0 to 5 and back to 0 still
                // leaves IsChanged true.
                IsChanged |= (keyPanoHotspotId != value);
                keyPanoHotspotId = value;
            }
        }
        /// <summary>
        /// 全景点Id
        /// </summary>

        public virtual long PanoramaPointId
        {
            get
            {
                return keyPanoramaPointId;
            }
            set
            {
                IsChanged |= (keyPanoramaPointId != value);
                keyPanoramaPointId = value;
            }
        }
        /// <summary>
        /// 热区名称
        /// </summary>

        public virtual string Name
        {
            get
            {
                return keyName;
            }
            set
            {
                // The check runs before the field or the flag is touched, so a rejected name
                // leaves both as they were; null and names up to 50 characters pass. The
                // exception's first argument carries the descriptive text, and its third carries
                // the rejected value.
                if (value != null && value.Length > 50)
                    throw new ArgumentOutOfRangeException("Name:名称无效!", value, value.ToString());

                IsChanged |= (keyName != value);
                keyName = value;
            }
        }
        /// <summary>
        /// 连接全景点Id
        /// </summary>

        public virtual long LinkedPanoramaPointId
        {
            get
            {
                return keyLinkedPanoramaPointId;
            }
            set
            {
                IsChanged |= (keyLinkedPanoramaPointId != value);
                keyLinkedPanoramaPointId = value;
            }
        }
        /// <summary>
        /// 连接全景点Url
        /// </summary>

        public virtual string LinkedPanoramaPointUrl
        {
            get
            {
                return keyLinkedPanoramaPointUrl;
            }
            set
            {
                // This follows the same pattern with a 500-character limit: a 501-character URL
                // throws, and nothing is stored.
                if (value != null && value.Length > 500)
                    throw new ArgumentOutOfRangeException("LinkedPanoramaPointUrl:连接全景点Url无效!", value, value.ToString());

                IsChanged |= (keyLinkedPanoramaPointUrl != value);
                keyLinkedPanoramaPointUrl = value;
            }
        }
        /// <summary>
        /// 转向角度
        /// </summary>

        public virtual double Direction
        {
            get
            {
                return keyDirection;
            }
            set
            {
                // Doubles are compared with !=, so assigning NaN always marks the hotspot changed,
                // because NaN never equals itself; assigning the same finite angle again does not.
                IsChanged |= (keyDirection != value);
                keyDirection = value;
            }
        }
        /// <summary>
        /// 原转向角度
        /// </summary>

        public virtual double OldDirection
        {
            get
            {
                return keyoldDirection;
            }
            set
            {
                IsChanged |= (keyoldDirection != value);
                keyoldDirection = value;
            }
        }
        /// <summary>
        /// 热区样式
        /// </summary>

        public virtual string Style
        {
            get
            {
                return keyStyle;
            }
            set
            {
                if (value != null && value.Length > 50)
                    throw new ArgumentOutOfRangeException("Style:样式无效!", value, value.ToString());

                IsChanged |= (keyStyle != value);
                keyStyle = value;
            }
        }
        /// <summary>
        /// 任务ID
        /// </summary>
        public virtual long PanoramataskId
        {
            get
            {
                return keyPanoramataskId;
            }
            set
            {
                IsChanged |= (keyPanoramataskId != value);
                keyPanoramataskId = value;
            }
        }
        /// <summary>
        /// 原始热区点ID
        /// </summary>
        public virtual long IPanoramaInfoId
        {
            get
            {
                return keyIPanoramaInfoId;
            }
            set
            {
                IsChanged |= (keyIPanoramaInfoId != value);
                keyIPanoramaInfoId = value;
            }
        }
        /// <summary>
        /// 原始热区链接点ID
        /// </summary>
        public virtual long ILinkedPanoramaInfoId
        {
            get
            {
                return keyILinkedPanoramaInfoId;
            }
            set
            {
                IsChanged |= (keyILinkedPanoramaInfoId != value);
                keyILinkedPanoramaInfoId = value;
            }
        }

        /// <summary>
        /// 主从 1 主 0从
        /// </summary>
        public virtual bool MasterSlave
        {
            // The constructor does not set this field, so a new hotspot starts as false.
            get { return keyMasterSlave; }
            set
            {
                IsChanged |= (keyMasterSlave != value);
                keyMasterSlave = value;
            }
        }

        #endregion

        #region Relationship

        public virtual PanoramaPoint PanoramaPoint
        {
            get
            {
                return keyPanoramaPoint;
            }
            set
            {
                keyPanoramaPoint = value;
            }
        }

        #endregion

        #region Membership methods

        /// <summary>
        /// The value is derived rather than stored: a constructed hotspot has id 0 and counts as
        /// added, and any nonzero id, even one set by hand, makes it count as existing.
        /// </summary>
        public virtual bool IsAdded //No magic values to identify such condition, return TRUE if new instance
        {
            get { return keyPanoHotspotId == 0 ? true : false; }

        }
        public virtual bool IsChanged
        {
            get { return keyIsChanged; }
            set { keyIsChanged = value; }
        }
        /// <summary>
        /// This is read-only; MarkAsDeleted is the only way to set it, and ResetMark the only way
        /// to clear it.
        /// </summary>
        public virtual bool IsDeleted
        {
            get { return keyIsDeleted; }
        }
        /// <summary>
        /// Also sets IsChanged, so a deleted hotspot reports itself as changed as well.
        /// </summary>
        public virtual void MarkAsDeleted()
        {
            keyIsDeleted = true;
            keyIsChanged = true;
        }
        /// <summary>
        /// Clears both flags whatever the id is; PanoramaPoint.ResetMark calls this for every
        /// hotspot in its list.
        /// </summary>
        public virtual void ResetMark()
        {
            keyIsDeleted = false;
            keyIsChanged = false;
        }
        /// <summary>
        /// 根据对象的业务ID判断两对象是否相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // The reference check comes first, so the same instance is equal without reading any
            // field.
            if (this == obj)
                return true;

            // An exact runtime type match is required, so a subclass instance never equals a plain
            // PanoHotspot with the same id.
            if (obj == null || obj.GetType() != this.GetType())
                return false;

            PanoHotspot objDataEntity = (PanoHotspot)obj;

            // Ids alone decide the result, so two unsaved hotspots, both with id 0, compare equal.
            if (objDataEntity != null && this.keyPanoHotspotId == objDataEntity.PanoHotspotId)
                return true;

            return false;
        }

        /// <summary>
        /// 取hash值
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            int result = 57;

            // For id 5, long.GetHashCode gives 5 and the result is 27 × 57 × 5 = 7695; id 0 hashes
            // to 0. Equal ids always give equal hashes, which keeps this consistent with Equals.
            result = 27 * result * keyPanoHotspotId.GetHashCode();

            return result;
        }

        #endregion
    }
}
