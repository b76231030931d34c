/*
 * Defines a stitching task record that an NHibernate data layer loads and saves, with its own
 * dirty and delete marks. Tracked setters compare the new value with the old one and OR the result
 * into IsChanged, so the flag only rises until ResetMark clears it. IsAdded (id still 0),
 * IsChanged and IsDeleted together tell a new, edited or removed record apart. ResetMark also
 * walks the task's shots, so one call clears the whole graph. Equals and GetHashCode use the task
 * id alone.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using System.Runtime.Serialization;

namespace ValnoLio.Panorama.DataEntity.PanoEditor
{
    /// <summary>
    /// IsReference = true makes DataContractSerializer write a shared instance once and refer back
    /// to it after that. Every public member is virtual, which NHibernate needs in order to build
    /// lazy-loading proxies.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(PanoramaTask))]
    [Serializable]
    public class PanoramaTask : IDataEntity
    {
        /// <summary>
        /// Dirty flag. A tracked setter raises it when the value differs, and only ResetMark or the
        /// IsChanged setter lowers it.
        /// </summary>
        private bool keyIsChanged;
        /// <summary>
        /// Delete mark. It has no public setter and changes only through MarkAsDeleted and
        /// ResetMark.
        /// </summary>
        private bool keyIsDeleted;

        #region   字段变量
        private long keyPanoramaTaskId;
        private long keyVersion;
        private string keyCode;
        private string keyName;
        private DateTime keyCreateTime;
        private System.Nullable<long> keyBrowsid;
        private string keyRemark;
        private long keyIPanoramaProgramId;
        private long keyIShootWorkId;

        /// <summary>
        /// Starts as an empty list, so a fresh task can take shots without a null check. ResetMark
        /// still guards against null because the setter may store one.
        /// </summary>
        private IList<PanoramaPoint> keyPanoramaPoint = new List<PanoramaPoint>();

        /// <summary>
        /// NonSerialized keeps the viewer out of binary serialization, and with no DataMember it is
        /// left out of data contracts too, so a deserialized task has a null viewer.
        /// </summary>
        [NonSerialized]
        private PanoramaBrowse keyPanoramaBrowse = null;
        #endregion


        /// <summary>
        /// Fields are set directly rather than through the setters, so a new task starts with
        /// IsChanged false. The two foreign ids keep their default of 0.
        /// </summary>
        public PanoramaTask()
        {
            keyBrowsid = default(System.Nullable<long>);
            keyPanoramaTaskId = 0;
            keyVersion = 0;
            keyCode = null;
            keyName = null;
            keyCreateTime = DateTime.MinValue;
            keyRemark = null;

        }


        #region   属性
        [DataMember]
        public virtual long PanoramaTaskId
        {
            get
            {
                return keyPanoramaTaskId;
            }
            set
            {
                // Assigning a nonzero id turns IsAdded false and counts as an edit: going from 0
                // to 42 sets IsChanged.
                IsChanged |= (keyPanoramaTaskId != (value));
                keyPanoramaTaskId = value;
            }
        }

        [DataMember]
        public virtual long Version
        {
            get
            {
                return keyVersion;
            }
            set
            {
                IsChanged |= (keyVersion != (value));
                keyVersion = value;
            }
        }

        [DataMember]
        public virtual string Code
        {
            get
            {
                return keyCode;
            }
            set
            {
                if (value != null)
                {
                    // Null is accepted, and only a non-null value longer than 50 characters
                    // throws, so 50 is the maximum. The throw happens before the field or
                    // IsChanged is touched.
                    if (value.Length > 50)
                    {
                        throw new ArgumentOutOfRangeException("Code:项目编码无效!", value, value.ToString());
                    }
                }

                // String != compares content, so assigning an equal string again leaves IsChanged
                // as it was.
                IsChanged |= (keyCode != value);

                keyCode = value;
            }
        }

        [DataMember]
        public virtual string Name
        {
            get
            {
                return keyName;
            }
            set
            {
                if (value != null)
                {
                    if (value.Length > 50)
                    {
                        throw new ArgumentOutOfRangeException("Name:项目名称无效!", value, value.ToString());
                    }
                }

                IsChanged |= (keyName != value);

                keyName = value;
            }
        }

        [DataMember]
        public virtual DateTime CreateTime
        {
            get
            {
                return keyCreateTime;
            }
            set
            {
                IsChanged |= (keyCreateTime != (value));
                keyCreateTime = value;
            }
        }

        [DataMember]
        public virtual string Remark
        {
            get
            {
                return keyRemark;
            }
            set
            {
                if (value != null)
                {
                    // Same rule as Code but with a limit of 500, so a 501-character remark throws.
                    if (value.Length > 500)
                    {
                        throw new ArgumentOutOfRangeException("Remark:备注无效!", value, value.ToString());
                    }
                }

                IsChanged |= (keyRemark != value);

                keyRemark = value;
            }
        }

        [DataMember]
        public virtual long IPanoramaProgramId
        {
            get
            {
                return keyIPanoramaProgramId;
            }
            // This setter does not touch IsChanged, and neither do those of IShootWorkId,
            // BrowseId, PanoramaBrowse and PanoramaPoints. Editing only these leaves the task
            // looking unchanged.
            set
            {
                keyIPanoramaProgramId = value;
            }
        }

        [DataMember]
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
        /// Has no DataMember, so data-contract copies omit the viewer id.
        /// </summary>
        public virtual System.Nullable<long> BrowseId
        {
            get
            {
                return keyBrowsid;
            }

            set
            {
                keyBrowsid = value;
            }
        }

        [ScriptIgnore]
        public virtual PanoramaBrowse PanoramaBrowse
        {
            get { return keyPanoramaBrowse; }
            set { keyPanoramaBrowse = value; }
        }

        /// <summary>
        /// ScriptIgnore keeps the shots out of JavaScriptSerializer output, and with no DataMember
        /// they are left out of data contracts too.
        /// </summary>
        [ScriptIgnore]
        public virtual IList<PanoramaPoint> PanoramaPoints
        {
            get { return keyPanoramaPoint; }
            set { keyPanoramaPoint = value; }
        }

        

        #region IDataEntity 成员
        public virtual bool IsAdded
        {
            get
            {
                // A task counts as new exactly while its id is 0, so no separate flag is stored.
                return keyPanoramaTaskId == 0;
            }
        }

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

        public virtual bool IsDeleted
        {
            get
            {
                return keyIsDeleted;
            }
        }

        /// <summary>
        /// Raises IsChanged as well, so code that checks only the dirty flag still sees the
        /// removal.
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
            // Cascades to each shot, so one call leaves the task and all its shots clean. An empty
            // list just skips the loop.
            if (PanoramaPoints != null)
            {
                foreach (PanoramaPoint details in PanoramaPoints)
                {
                    details.ResetMark();
                }
            }
        }

        #endregion

        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            // The exact GetType comparison means an instance of a derived type never equals a
            // PanoramaTask, even with the same id.
            if ((obj == null) || (obj.GetType() != this.GetType()))
                return false;

            PanoramaTask castObj = (PanoramaTask)obj;

            // Equality rests on the id alone, so two unsaved tasks (both with id 0) compare equal
            // whatever their other fields hold.
            return (castObj != null) &&
                (this.keyPanoramaTaskId == castObj.keyPanoramaTaskId);
        }
        public override int GetHashCode()
        {
            int hash = 57;

            // The result is 1539 times the id's hash: id 2 gives 3078, and every unsaved task
            // hashes to 0. Large ids wrap in the default unchecked context.
            hash = 27 * hash * this.keyPanoramaTaskId.GetHashCode();

            return hash;
        }
        #endregion


        #region 映射字段
        public virtual string DispCreateTime
        {
            get
            {
                // Uses the current culture's default format. For a task never given a time, this
                // prints DateTime.MinValue.
                return CreateTime.ToString();
            }
        }
        #endregion


    }
}
