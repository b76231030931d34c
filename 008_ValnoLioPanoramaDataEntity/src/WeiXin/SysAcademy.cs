/*
 * Holds one academy record, tied to a campus by id, and tracks its own storage state. Each setter
 * checks text length where there is a limit, then sets IsChanged if the value differs. IsAdded (id
 * zero), IsChanged and IsDeleted then tell the storage layer whether to insert, update or delete.
 * Equality and hashing use only the id.
 */
using System;


namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    /// <summary>
    /// Model : SA_Academy
    /// <para>院系表</para>
    /// </summary>
    [Serializable]
    public class SysAcademy : ValnoLio.Frameworks.Data.NHibernateOrm.IDataEntity
    {
        /// <summary>
        /// The setters only ever OR true into this flag, so only ResetMark or a direct IsChanged
        /// assignment clears it.
        /// </summary>
        private bool keyIsChanged;
        private bool keyIsDeleted;
        private long keyAcademyId;
        private long keyCampusId;
        private string keyAcademyName;

        /// <summary>
        /// Constructor
        /// </summary>
        public SysAcademy()
        {
            // Fields are written directly rather than through the properties, so a new instance
            // starts with IsChanged false and, because its id is 0, IsAdded true.
            this.keyAcademyId = 0;
            this.keyCampusId = 0;
            this.keyAcademyName = null;
        }

        /// <summary>
        /// 属性: 院系编号
        /// </summary>
        public virtual long AcademyId
        {
            get { return this.keyAcademyId; }
            set
            {
                this.IsChanged |= (this.keyAcademyId == value ? false : true);
                this.keyAcademyId = value;
            }
        }

        /// <summary>
        /// 属性: 校区编号
        /// </summary>
        public virtual long CampusId
        {
            get { return this.keyCampusId; }
            set
            {
                this.IsChanged |= (this.keyCampusId == value ? false : true);
                this.keyCampusId = value;
            }
        }

        /// <summary>
        /// 属性: 院系名称
        /// </summary>
        public virtual string AcademyName
        {
            get { return this.keyAcademyName; }
            set
            {
                // Null is allowed. A 101-character name throws before the field or flag is
                // touched, while exactly 100 characters is accepted.
                if (value != null)
                    if (value.Length > 100)
                        throw new ArgumentOutOfRangeException("AcademyName:院系名称无效!", value, value.ToString());
                this.IsChanged |= (this.keyAcademyName == value ? false : true);
                this.keyAcademyName = value;
            }
        }

        /// <summary>
        /// 数据记录是否是添加时创建的
        /// </summary>
        public virtual bool IsAdded
        {
            get { return ((this.keyAcademyId == 0) ? true : false); }
        }

        /// <summary>
        /// 数据记录是否发生更改
        /// </summary>
        public virtual bool IsChanged
        {
            get { return this.keyIsChanged; }
            set { this.keyIsChanged = value; }
        }

        /// <summary>
        /// 数据记录是否删除
        /// </summary>
        public virtual bool IsDeleted
        {
            get { return this.keyIsDeleted; }
        }

        /// <summary>
        /// 标记为删除
        /// </summary>
        public virtual void MarkAsDeleted()
        {
            this.keyIsDeleted = true;
            this.keyIsChanged = true;
        }

        /// <summary>
        /// 重置数据记录标记
        /// </summary>
        public virtual void ResetMark()
        {
            this.keyIsDeleted = false;
            this.keyIsChanged = false;
        }

        /// <summary>
        /// 判断两者是否相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Only the id is compared once the exact runtime types match, so two unsaved records
            // that both have id 0 are equal. An instance of a derived type never equals a base
            // instance.
            if (this == obj)
                return true;
            if ((obj == null) || (obj.GetType() != this.GetType()))
                return false;
            SysAcademy castObj = (SysAcademy)obj;
            return ((castObj != null) &&
                    (this.keyAcademyId == castObj.AcademyId));
        }

        /// <summary>
        /// 获取哈希值
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            int hash = 57;
            // Id 1 gives 27 * 57 * 1 = 1539, and id 0 always gives 0. Equal ids give equal hashes,
            // which matches Equals.
            hash = 27 * hash * this.keyAcademyId.GetHashCode();
            return hash;
        }
    }
}
