/*
 * Holds one capture-station work record as plain get and set pairs: a work number, a name, an IP,
 * two state strings, a version, a capture time and a numeric id. Unlike the other records here, it
 * implements no IDataEntity contract, tracks no new, changed or deleted state and carries no
 * serialization attributes. Whatever saves it must therefore decide for itself whether it needs
 * writing. Its properties are not virtual, so NHibernate cannot build a lazy-loading proxy that
 * overrides them.
 */
using System;

namespace ValnoLio.Panorama.DataEntity.PanoEditor
{
    /// <summary>
    /// 全景采集
    /// </summary>
    public class PanoCloud
    {
        #region private fields

        private string cloudWorkNo;
        private string cloudWorkName;
        private string cloudWorkIP;
        private string cloudWorkState;
        /// <summary>
        /// Both state strings take any value, null included, because no setter here checks what it
        /// is given.
        /// </summary>
        private string workState;
        private string version;
        /// <summary>
        /// No constructor sets this field, so a fresh record holds DateTime.MinValue until a
        /// capture time is assigned.
        /// </summary>
        private DateTime takeDateTime;
        /// <summary>
        /// Starts at 0, and nothing in this class treats 0 as meaning unsaved, unlike IsAdded in
        /// the tracked records.
        /// </summary>
        private long cloudWorkId;
        #endregion

        #region properties
        /// <summary>
        /// 工作单号
        /// </summary>
        public string CloudWorkNo
        {
            get
            {
                return cloudWorkNo;
            }
            set
            {
                cloudWorkNo = value;
            }
        }
        /// <summary>
        /// 工作名称
        /// </summary>
        public string CloudWorkName
        {
            get
            {
                return cloudWorkName;
            }
            set
            {
                cloudWorkName = value;
            }
        }
        /// <summary>
        /// 工作IP
        /// </summary>
        public string CloudWorkIP
        {
            get
            {
                return cloudWorkIP;
            }
            set
            {
                cloudWorkIP = value;
            }
        }
        /// <summary>
        /// 工作状态(锁定|空闲)
        /// </summary>
        public string CloudWorkState
        {
            get
            {
                return cloudWorkState;
            }
            set
            {
                cloudWorkState = value;
            }
        }
        /// <summary>
        /// 工作类型(RoomByRoom或RoomByPoint)
        /// </summary>
        public string WorkState
        {
            get
            {
                return workState;
            }
            set
            {
                workState = value;
            }
        }
        /// <summary>
        /// 版本
        /// </summary>
        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }
        /// <summary>
        /// 采集工作时间
        /// </summary>
        public DateTime TakeDateTime
        {
            get
            {
                return takeDateTime;
            }
            set
            {
                takeDateTime = value;
            }
        }
        public long CloudWorkId
        {
            get { return cloudWorkId; }
            set { cloudWorkId = value; }
        }
        #endregion
    }
}
