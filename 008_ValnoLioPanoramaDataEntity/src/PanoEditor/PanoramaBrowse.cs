/*
 * Holds one tour project: its name, description, creation time, first panorama and first map,
 * playback template and arrow style, thumbnail and time-and-position display switches, and its
 * regions, tasks and album. Unlike the point, hotspot and region records, almost every setter here
 * writes straight to its field without touching IsChanged; only IsDelete feeds the dirty flag.
 * IsAdded is derived from Id being 0. Equals is not overridden, so two instances for the same
 * project compare by reference.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Frameworks.Data.NHibernateOrm;

namespace ValnoLio.Panorama.DataEntity.PanoEditor
{
    /// <summary>
    /// 项目实体类
    /// </summary>
    [Serializable]
    public class PanoramaBrowse : IDataEntity
    {
        #region private fields

        /// <summary>
        /// These are the tracking flags for the ORM contract; only the IsChanged setter, IsDelete
        /// and the membership methods raise them.
        /// </summary>
        bool keyIsChanged;
        bool keyIsDeleted;

        /// <summary>
        /// This is separate from keyIsDeleted: it backs the ordinary IsDelete property, while
        /// keyIsDeleted is the pending-delete mark set only by MarkAsDeleted.
        /// </summary>
        bool keyIsDelete;
        long id;
        bool keyShowThumbnails;
        string keyThumbnailsLocation;
        bool keyShowTimeLonLat;
        private string projectname;
        private DateTime createtime;
        private string describe;
        private string firstpano;
        private string mapType;
        private long firstMap;
        private string templateType;
        private string arrowsType;
        /// <summary>
        /// Both collections start as empty lists, so a new project can take regions and tasks at
        /// once; the setters can replace either with any list, null included.
        /// </summary>
        private IList<PanoramaRegion> keyRegion = new List<PanoramaRegion>();
        private IList<PanoramaTask> keyTasks = new List<PanoramaTask>();
        private AlbumInfo keyAlbumInfo;
        #endregion

        /// <summary>
        /// Takes the creation time from the local clock at construction, so a record built for
        /// loading holds that time until the stored value is assigned. Strings start empty except
        /// the project name, which starts null, and thumbnails are shown by default.
        /// </summary>
        public PanoramaBrowse()
        {
            id = 0;
            projectname = null;
            createtime = DateTime.Now;
            describe = "";
            keyIsDelete = false;
            firstpano = "";
            mapType = "";
            firstMap = 0;
            templateType = "";
            arrowsType = string.Empty;
            keyShowThumbnails = true;
            keyShowTimeLonLat = false;
            keyThumbnailsLocation = string.Empty;
        }

        #region properties
        /// <summary>
        /// 项目Id
        /// </summary>
        public virtual long Id
        {
            get
            {
                return id;
            }
            // Setting Id does not mark the project changed, but it does flip IsAdded, which is
            // true only while Id is 0.
            set
            {
                id = value;
            }
        }
        /// <summary>
        /// 项目名称
        /// </summary>
        public virtual string ProjectName
        {
            get
            {
                return projectname;
            }
            set
            {
                projectname = value;
            }
        }
        /// <summary>
        /// 项目创建时间
        /// </summary>
        public virtual DateTime CreateTime
        {
            get
            {
                return createtime;
            }
            set
            {
                createtime = value;
            }
        }
        /// <summary>
        /// 项目描述
        /// </summary>
        public virtual string Describe
        {
            get
            {
                return describe;
            }
            set
            {
                describe = value;
            }
        }
        /// <summary>
        /// 首全景
        /// </summary>
        public virtual string FirstPano
        {
            get
            {
                return firstpano;
            }
            set
            {
                firstpano = value;
            }
        }

        /// <summary>
        /// 地图类型
        /// </summary>
        public virtual string MapType
        {
            get
            {
                return mapType;
            }
            set
            {
                mapType = value;
            }
        }

        /// <summary>
        /// 首地图
        /// </summary>
        public virtual long FirstMap
        {
            get
            {
                return firstMap;
            }
            set
            {
                firstMap = value;
            }
        }

        /// <summary>
        /// 播放类型 过度鱼眼 无缝漫游
        /// </summary>
        public virtual string TemplateType
        {
            get
            {
                return templateType;
            }
            set
            {
                templateType = value;
            }
        }
        /// <summary>
        /// 箭头样式
        /// </summary>
        public virtual string ArrowsType
        {
            get
            {
                return arrowsType;
            }
            set
            {
                arrowsType = value;
            }
        }

        /// <summary>
        /// 任务集合
        /// </summary>
        public virtual IList<PanoramaTask> PanoramaTasks
        {
            get
            {
                return keyTasks;
            }
            // Replaces the list reference, so the list built in the field initializer is dropped
            // rather than merged.
            set
            {
                keyTasks = value;
            }
        }

        /// <summary>
        /// 项目缩略图
        /// </summary>
        public virtual bool ShowThumbnails
        {
            get { return keyShowThumbnails; }
            set
            {
                keyShowThumbnails = value;
            }
        }

        /// <summary>
        /// 显示时间和经纬度
        /// </summary>
        public virtual bool ShowTimeLonLat
        {
            get { return keyShowTimeLonLat; }
            set
            {
                keyShowTimeLonLat = value;
            }
        }
        /// <summary>
        /// 项目缩略图位置
        /// </summary>
        public virtual string ThumbnailsLocation
        {
            get { return keyThumbnailsLocation; }
            set
            {
                keyThumbnailsLocation = value;
            }
        }
        #endregion

        #region Relationship
        public virtual IList<PanoramaRegion> PanoramaRegions
        {
            get
            {
                return keyRegion;
            }
            set
            {
                keyRegion = value;
            }
        }

        public virtual AlbumInfo AlbumInfo
        {
            get
            {
                return keyAlbumInfo;
            }
            set
            {
                keyAlbumInfo = value;
            }
        }
        #endregion

        #region Membership methods
        /// <summary>
        /// This is the only setter in the class that feeds IsChanged: flipping false to true, or
        /// back, marks the project changed, while assigning the current value leaves the flag as it
        /// was.
        /// </summary>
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
        /// A new project has Id 0 and counts as added; any nonzero Id makes it count as existing.
        /// </summary>
        public virtual bool IsAdded //No magic values to identify such condition, return TRUE if new instance
        {
            get { return id == 0 ? true : false; }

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
        /// Also sets IsChanged, so a marked project reports both flags.
        /// </summary>
        public virtual void MarkAsDeleted()
        {
            keyIsDeleted = true;
            keyIsChanged = true;
        }
        /// <summary>
        /// Clears only this record's flags; unlike PanoramaPoint.ResetMark, it does not walk its
        /// regions or tasks.
        /// </summary>
        public virtual void ResetMark()
        {
            keyIsDeleted = false;
            keyIsChanged = false;
        }
        #endregion
    }
}
