/*
 * Describes one region of a project: a name, creation time, floor-plan image URL and its clockwise
 * rotation, a sort order, the JSON that orders its points, and its first panorama. Scalar setters
 * follow the sticky IsChanged pattern, IsAdded reads the id, and Equals and GetHashCode use only
 * PanoramaRegionId. The back-reference to the project is kept out of both binary and
 * JavaScriptSerializer output.
 */
using System;
using ValnoLio.Frameworks.Data.NHibernateOrm;

namespace ValnoLio.Panorama.DataEntity.PanoEditor
{
    /// <summary>
    /// 全景区域实体类
    /// </summary>
    [Serializable]
    public class PanoramaRegion : IDataEntity
    {
        #region private fields

        /// <summary>
        /// These are the tracking flags, and both start false.
        /// </summary>
        bool keyIsChanged;
        bool keyIsDeleted;

        long keyPanoramaRegionId;
        long keyPanoramaTaskId;
        string keyName;
        DateTime keyCreateTime;
        string keyPanoramaLayerUrl;
        double keyLayerRotateAngle;
        long keyRoomSort;
        /// <summary>
        /// NonSerialized drops the project from binary serialization, so a copy made that way comes
        /// back with PanoramaBrowse null.
        /// </summary>
        [NonSerialized]
        private PanoramaBrowse keyPanoramaBrowse;
        private string keyPanoramaJson;
        private string keyFirstPano;
        #endregion

        public PanoramaRegion()
        {
            keyPanoramaRegionId = 0;
            keyPanoramaTaskId = 0;
            keyName = null;
            // Starts at MinValue rather than the current time, unlike PanoramaBrowse, so a
            // region's CreateTime stays MinValue until it is assigned.
            keyCreateTime = DateTime.MinValue;
            keyPanoramaLayerUrl = null;
            // PanoramaJson and FirstPano start as empty strings rather than null.
            keyPanoramaJson = string.Empty;
            keyLayerRotateAngle = 0;
            keyFirstPano = string.Empty;
            keyRoomSort = 0;
        }

        #region properties
        /// <summary>
        /// 区域Id
        /// </summary>
        public virtual long PanoramaRegionId
        {
            get
            {
                return keyPanoramaRegionId;
            }
            set
            {
                IsChanged |= (keyPanoramaRegionId != value);
                keyPanoramaRegionId = value;
            }
        }
       
        /// <summary>
        /// 排序
        /// </summary>
        public virtual long RoomSort
        {
            get
            {
                return keyRoomSort;
            }
            set
            {
                IsChanged |= (keyRoomSort != value);
                keyRoomSort = value;
            }
        }

        /// <summary>
        /// 区域名称
        /// </summary>
        public virtual string Name
        {
            get
            {
                return keyName;
            }
            set
            {
                // The length check comes first, with 100 characters at most: a 101-character name
                // throws before the field or IsChanged changes, and null passes.
                if (value != null && value.Length > 100)
                    throw new ArgumentOutOfRangeException("Name:区域名称无效!", value, value.ToString());

                IsChanged |= (keyName != value);
                keyName = value;
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public virtual DateTime CreateTime
        {
            get
            {
                return keyCreateTime;
            }
            set
            {
                IsChanged |= (keyCreateTime != value);
                keyCreateTime = value;
            }
        }
        /// <summary>
        /// 区域渲染图
        /// </summary>
        public virtual string PanoramaLayerUrl
        {
            get
            {
                return keyPanoramaLayerUrl;
            }
            set
            {
                if (value != null && value.Length > 500)
                    throw new ArgumentOutOfRangeException("PanoramaLayerUrl:平面图路径无效!", value, value.ToString());

                IsChanged |= (keyPanoramaLayerUrl != value);
                keyPanoramaLayerUrl = value;
            }
        }

        /// <summary>
        /// 顺时针旋转角度
        /// </summary>
        public virtual double LayerRotateAngle
        {
            get { return keyLayerRotateAngle; }
            set
            {
                // Any new angle, such as 90 after 0, marks the region changed; the value is stored
                // as given, with no wrapping into a 0–360 range.
                IsChanged |= (keyLayerRotateAngle != value);
                keyLayerRotateAngle = value;
            }
        }
        #endregion

        #region Relationship
        [System.Web.Script.Serialization.ScriptIgnore]
        public virtual PanoramaBrowse PanoramaBrowse
        {
            get
            {
                return keyPanoramaBrowse;
            }
            set
            {
                keyPanoramaBrowse = value;
            }
        }

        /// <summary>
        /// 区域对应的全景点排序
        /// </summary>
        public virtual string PanoramaJson
        {
            get
            {
                return keyPanoramaJson;
            }
            set
            {
                // Unlike the scalar properties, PanoramaJson and FirstPano are set without
                // touching IsChanged, so editing only the point order leaves the region reported
                // as unchanged.
                keyPanoramaJson = value;
            }
        }
        /// <summary>
        /// 第一个全景点
        /// </summary>
        public virtual string FirstPano
        {
            get
            {
                return keyFirstPano;
            }
            set
            {
                keyFirstPano = value;
            }
        }
        #endregion

        #region Membership methods

        public virtual bool IsAdded //No magic values to identify such condition, return TRUE if new instance
        {
            // A constructed region has id 0 and counts as added until a nonzero PanoramaRegionId
            // is assigned, and that assignment also marks it changed.
            get { return keyPanoramaRegionId == 0 ? true : false; }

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
            keyIsDeleted = true;
            keyIsChanged = true;
        }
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
            if (this == obj)
                return true;

            if (obj == null || obj.GetType() != this.GetType())
                return false;

            PanoramaRegion objDataEntity = (PanoramaRegion)obj;

            // Two unsaved regions, both with id 0, compare equal; the type check above has already
            // rejected any subclass instance.
            if (objDataEntity != null && this.keyPanoramaRegionId == objDataEntity.PanoramaRegionId)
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

            // Region 3 hashes to 27 × 57 × 3 = 4617, and region 0 hashes to 0.
            result = 27 * result * keyPanoramaRegionId.GetHashCode();

            return result;
        }

        #endregion

        public virtual string DispCreateTime
        {
            get
            {
                // Formats with the current culture's default date and time pattern; a region that
                // was never given a time shows DateTime.MinValue in that pattern.
                return this.CreateTime.ToString();
            }
        }
    }
}
