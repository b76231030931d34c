/*
 * Describes one panorama point: its image URL, shooting time, GPS longitude and latitude, yaw,
 * pitch and roll orientation, sequence number, region and task ids, and the hotspots that leave
 * it. Most scalar setters OR a comparison into IsChanged, so the flag stays set until ResetMark,
 * which also clears every hotspot in PanoHotspots. IsReference on the data contract makes
 * DataContractSerializer keep object identity. The hotspot list and the task reference are left
 * out of both data-contract and JavaScriptSerializer output. TaskName, ProjectName, MapType,
 * TemplateType and ProjectID read through PanoramaTask to its PanoramaBrowse when those are
 * attached, and fall back to fixed values otherwise.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValnoLio.Frameworks.Data.NHibernateOrm;

namespace ValnoLio.Panorama.DataEntity.PanoEditor
{
    /// <summary>
    /// 全景点实体类
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(PanoramaPoint))]
    public class PanoramaPoint : IDataEntity
    {
        #region private fields

        /// <summary>
        /// These are the ORM tracking flags, and both start false.
        /// </summary>
        bool keyIsChanged;
        bool keyIsDeleted;

        long keyPanoramaPointId;
        long keyVersion;
        double keyLongitude;
        double keyLatitude;
        /// <summary>
        /// This is distinct from keyIsDeleted: IsDelete is a data-contract property whose change
        /// marks the point dirty, while keyIsDeleted is set only through MarkAsDeleted.
        /// </summary>
        bool keyIsDelete;
        string keyUrl;
        long keyPanoramaTaskId;
        /// <summary>
        /// The constructor does not set this field, so it holds DateTime.MinValue until a shooting
        /// time is assigned.
        /// </summary>
        DateTime keyShootTime;        //拍摄时间

        private PanoramaTask keyPanoramaTask;
        long keyIPanoramaInfoId;      //导入的图片信息点ID
        long keyIShootWorkId;         //导入的拍摄作业ID

        string keyName;
        double keyYaw;
        double keyPitch;
        double keyRoll;

        private bool keyIsRemove;//用于平面图上点对应
        long keyXh;//全景点有序号码作为名称

        long keyPanoramaRegionId;//区域ID，全景点属于哪个区域，wpf作为显示区域使用

        /// <summary>
        /// These five fields cache values read from the attached task and project; the getters
        /// below overwrite them on every read while that chain is present.
        /// </summary>
        private string taskname;//临时属性不存于数据库
        private string projectname;//临时属性不存于数据库
        private string maptype;//临时属性不存于数据库
        private string templatetype;//临时属性不存于数据库
        private long projectid;//临时属性不存于数据库
        private string keyAlias; //别名
        private string keyEditerUrl;
        /// <summary>
        /// Starts as an empty list; the setter may swap in another list or null, and ResetMark
        /// copes with both.
        /// </summary>
        private IList<PanoHotspot> keyPanoHotspot = new List<PanoHotspot>();
        #endregion

        /// <summary>
        /// Name, Alias, ShootTime, the orientation angles and the region and task ids are not set
        /// here, so they keep their type defaults: null, DateTime.MinValue and 0.
        /// </summary>
        public PanoramaPoint()
        {
            keyPanoramaPointId = 0;
            keyVersion = 0;
            keyLongitude = 0;
            keyLatitude = 0;
            keyIsDelete = false;
            keyUrl = null;
            keyXh = 0;
            keyIsRemove = false;
            keyEditerUrl = string.Empty;
            keyIPanoramaInfoId = 0;
        }

        #region properties
        /// <summary>
        /// 全景点Id
        /// </summary>
        [DataMember]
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
        /// 序号(基于任务顺序)
        /// </summary>
        [DataMember]
        public virtual long Xh
        {
            get
            {
                return keyXh;
            }
            set
            {
                IsChanged |= (keyXh != value);
                keyXh = value;
            }
        }
        /// <summary>
        /// 版本号(冗余属性)
        /// </summary>
        [DataMember]
        public virtual long Version
        {
            get
            {
                return keyVersion;
            }
            set
            {
                IsChanged |= (keyVersion != value);
                keyVersion = value;
            }
        }
        /// <summary>
        /// 全景点名称
        /// </summary>
        [DataMember]
        public virtual string Name
        {
            get
            {
                return keyName;
            }
            set
            {
                // The check runs before anything is stored: null and names up to 500 characters
                // pass, and a longer name throws while the field and IsChanged stay untouched.
                if (value != null && value.Length > 500)
                    throw new ArgumentOutOfRangeException("Name:全影点名称无效!", value, value.ToString());

                IsChanged |= (keyName != value);
                keyName = value;
            }
        }

        /// <summary>
        /// 全景点别名
        /// </summary>
        [DataMember]
        public virtual string Alias
        {
            get
            {
                return keyAlias;
            }
            set
            {
                if (value != null && value.Length > 500)
                    throw new ArgumentOutOfRangeException("Alias:全景点别名无效!", value, value.ToString());

                IsChanged |= (keyAlias != value);
                keyAlias = value;
            }
        }

        /// <summary>
        /// 经度
        /// </summary>
        [DataMember]
        public virtual double Longitude
        {
            get
            {
                return keyLongitude;
            }
            set
            {
                // Moving from 0 to 116.4 marks the point changed; writing 116.4 again leaves
                // IsChanged as it was, and writing NaN always marks it, because NaN never equals
                // itself.
                IsChanged |= (keyLongitude != value);
                keyLongitude = value;
            }
        }
        /// <summary>
        /// 纬度
        /// </summary>
        [DataMember]
        public virtual double Latitude
        {
            get
            {
                return keyLatitude;
            }
            set
            {
                IsChanged |= (keyLatitude != value);
                keyLatitude = value;
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        [DataMember]
        public virtual bool IsDelete
        {
            get
            {
                return keyIsDelete;
            }
            set
            {
                IsChanged |= (keyIsDelete != value);
                keyIsDelete = value;
            }
        }
        /// <summary>
        /// 区域id
        /// </summary>
        [DataMember]
        public virtual long PanoramaRegionId
        {
            get
            {
                return keyPanoramaRegionId;
            }
            // Unlike its neighbours, this setter leaves IsChanged alone, so reassigning the region
            // by itself does not mark the point changed. PanoramaTaskId, IsRemove, EditerUrl and
            // the two imported ids behave the same way.
            set
            {
                keyPanoramaRegionId = value;
            }
        }

        /// <summary>
        /// Url地址
        /// </summary>
        [DataMember]
        public virtual string Url
        {
            get
            {
                return keyUrl;
            }
            set
            {
                if (value != null && value.Length > 500)
                    throw new ArgumentOutOfRangeException("Url:Url地址无效!", value, value.ToString());

                IsChanged |= (keyUrl != value);
                keyUrl = value;
            }
        }
        /// <summary>
        /// 拍摄时间
        /// </summary>
        [DataMember]
        public virtual DateTime ShootTime
        {
            get
            {
                return keyShootTime;
            }
            set
            {
                // DateTime inequality compares ticks only, so a value that differs only in Kind
                // does not mark the point changed.
                IsChanged |= (keyShootTime != value);
                keyShootTime = value;
            }
        }
        /// <summary>
        /// 水平
        /// </summary>
        [DataMember]
        public virtual double Yaw
        {
            get
            {
                return keyYaw;
            }
            set
            {
                IsChanged |= (keyYaw != value);
                keyYaw = value;
            }
        }
        /// <summary>
        /// 垂直
        /// </summary>
        [DataMember]
        public virtual double Pitch
        {
            get
            {
                return keyPitch;
            }
            set
            {
                IsChanged |= (keyPitch != value);
                keyPitch = value;
            }
        }
        /// <summary>
        /// 滚动
        /// </summary>
        [DataMember]
        public virtual double Roll
        {
            get
            {
                return keyRoll;
            }
            set
            {
                IsChanged |= (keyRoll != value);
                keyRoll = value;
            }
        }
        /// <summary>
        /// 任务Id
        /// </summary>
        [DataMember]
        public virtual long PanoramaTaskId
        {
            get
            {
                return keyPanoramaTaskId;
            }
            set
            {
                keyPanoramaTaskId = value;
            }
        }

        /// <summary>
        /// 是否移除
        /// </summary>
        public virtual bool IsRemove
        {
            get { return keyIsRemove; }
            // This is not a data member, so the data-contract serializer drops it, and every copy
            // that serializer builds has it false.
            set { keyIsRemove = value; }
        }
        /// <summary>
        /// 编辑器Url
        /// </summary>
        [DataMember]
        public virtual string EditerUrl
        {
            get { return keyEditerUrl; }
            set { keyEditerUrl = value; }
        }
        #endregion

        #region Relationship

        /// <summary>
        /// 热区集合
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        [IgnoreDataMember]
        public virtual IList<PanoHotspot> PanoHotspots
        {
            get
            {
                return keyPanoHotspot;
            }
            set
            {
                keyPanoHotspot = value;
            }
        }

        /// <summary>
        /// Both serializers skip this reference, so a serialized point carries only PanoramaTaskId
        /// and TaskName as its link to the task.
        /// </summary>
        [IgnoreDataMember]
        [System.Web.Script.Serialization.ScriptIgnore]
        public virtual PanoramaTask PanoramaTask
        {
            get
            {
                return keyPanoramaTask;
            }
            set
            {
                keyPanoramaTask = value;
            }
        }

        /// <summary>
        /// //导入的拍摄作业ID
        /// </summary>
        public virtual long IShootWorkId
        {
            get
            {
                return keyIShootWorkId;
            }
            set
            {
                keyIShootWorkId = value;
            }
        }

        /// <summary>
        /// //导入的图片信息点ID
        /// </summary>
        public virtual long IPanoramaInfoId
        {
            get
            {
                return keyIPanoramaInfoId;
            }
            set
            {
                keyIPanoramaInfoId = value;
            }
        }

        [DataMember]
        public virtual string TaskName
        {
            // With a task attached, returns the task's Name and caches it in taskname. Without
            // one, returns whatever was last cached or assigned, so a point deserialized without
            // its task still reports the name captured when it was serialized.
            get
            {
                if (this.PanoramaTask != null)
                {
                    taskname = this.PanoramaTask.Name;
                    return taskname;
                }
                else
                    return taskname;
            }
            set
            {
                taskname = value;
            }
        }

        public virtual string TemplateType
        {
            // Needs both the task and its project; if either is null, it returns an empty string
            // and ignores any value assigned through the setter.
            get
            {
                if (this.PanoramaTask != null && this.PanoramaTask.PanoramaBrowse != null)
                {
                    templatetype = this.PanoramaTask.PanoramaBrowse.TemplateType;
                    return templatetype;
                }
                else
                    return "";
            }
            set
            {
                templatetype = value;
            }
        }

        public virtual string ProjectName
        {
            get
            {
                if (this.PanoramaTask != null && this.PanoramaTask.PanoramaBrowse != null)
                {
                    projectname = this.PanoramaTask.PanoramaBrowse.ProjectName;
                    return projectname;
                }
                else
                    return "";
            }
            set
            {
                projectname = value;
            }
        }
        public virtual string MapType
        {
            get
            {
                // With no task or project attached, it returns "room" rather than the stored
                // field, so a value assigned while detached is never read back.
                if (this.PanoramaTask != null && this.PanoramaTask.PanoramaBrowse != null)
                {
                    maptype = this.PanoramaTask.PanoramaBrowse.MapType;
                    return maptype;
                }
                else
                    return "room";
            }
            set
            {
                maptype = value;
            }
        }

        public virtual long ProjectID
        {
            get
            {
                // Yields the project's Id when the chain is present and 0 otherwise; since 0 is
                // also an unsaved project's Id, a result of 0 does not show whether a project is
                // attached.
                if (this.PanoramaTask != null && this.PanoramaTask.PanoramaBrowse != null)
                {
                    projectid = this.PanoramaTask.PanoramaBrowse.Id;
                    return projectid;
                }
                else
                    return 0;
            }
            set
            {
                projectid = value;
            }
        }
        #endregion

        #region Membership methods

        public virtual bool IsAdded //No magic values to identify such condition, return TRUE if new instance
        {
            // True while PanoramaPointId is 0; assigning a nonzero id through its setter also
            // marks the point changed.
            get { return keyPanoramaPointId == 0 ? true : false; }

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
        /// <summary>
        /// Also sets IsChanged, so a marked point reports both flags; its hotspots are not marked.
        /// </summary>
        public virtual void MarkAsDeleted()
        {
            keyIsDeleted = true;
            keyIsChanged = true;
        }
        public virtual void ResetMark()
        {
            keyIsDeleted = false;
            keyIsChanged = false;

            // Cascading means one call leaves the point and every hotspot in the list with no
            // pending change. The null check covers a list replaced with null through the setter.
            if (PanoHotspots != null)
            {
                foreach (PanoHotspot item in PanoHotspots)
                {
                    item.ResetMark();
                }
            }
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

            // The exact runtime type is required, so a subclass instance never equals a plain
            // PanoramaPoint with the same id.
            if (obj == null || obj.GetType() != this.GetType())
                return false;

            PanoramaPoint objDataEntity = (PanoramaPoint)obj;

            // Ids alone decide the result, so two unsaved points, both with id 0, compare equal.
            if (objDataEntity != null && this.keyPanoramaPointId == objDataEntity.PanoramaPointId)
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

            // Uses the same scheme as PanoHotspot: id 12 gives 27 × 57 × 12 = 18468, and id 0
            // gives 0.
            result = 27 * result * keyPanoramaPointId.GetHashCode();

            return result;
        }

        #endregion
    }
}
