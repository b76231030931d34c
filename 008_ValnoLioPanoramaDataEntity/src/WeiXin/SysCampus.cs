/*
 * Holds one campus record, made of an id and a name, with the same flags as the other records.
 * Setters mark the record changed only when the new value differs. A zero id means the record has
 * not been stored yet. Deletion is only flagged through MarkAsDeleted, and both flags are cleared
 * through ResetMark.
 */
using System;


namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    /// <summary>
    /// Model : SA_Campus
    /// <para>学校注册表</para>
    /// </summary>
    [Serializable]
    public class SysCampus : ValnoLio.Frameworks.Data.NHibernateOrm.IDataEntity
    {
        private bool keyIsChanged;
        private bool keyIsDeleted;
        private long keyCampusId;
        private string keyCampusName;

        /// <summary>
        /// Constructor
        /// </summary>
        public SysCampus()
        {
            // Set directly so that construction leaves IsChanged false.
            this.keyCampusId = 0;
            this.keyCampusName = null;
        }

        /// <summary>
        /// 属性: 校区编号
        /// </summary>
        public virtual long CampusId
        {
            get { return this.keyCampusId; }
            set
            {
                // Assigning the current id again leaves the flag as it was, and assigning a new id
                // sets it for good.
                this.IsChanged |= (this.keyCampusId == value ? false : true);
                this.keyCampusId = value;
            }
        }

        /// <summary>
        /// 属性: 学校名称
        /// </summary>
        public virtual string CampusName
        {
            get { return this.keyCampusName; }
            set
            {
                // The name may be null or up to 100 characters. Any longer value throws and leaves
                // the old name and the flags unchanged.
                if (value != null)
                    if (value.Length > 100)
                        throw new ArgumentOutOfRangeException("CampusName:学校名称无效!", value, value.ToString());
                this.IsChanged |= (this.keyCampusName == value ? false : true);
                this.keyCampusName = value;
            }
        }

        /// <summary>
        /// 数据记录是否是添加时创建的
        /// </summary>
        public virtual bool IsAdded
        {
            // Depends only on the id, so ResetMark never changes it.
            get { return ((this.keyCampusId == 0) ? true : false); }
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
            // Also sets IsChanged, so code that only checks IsChanged still picks up a pending
            // delete.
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
            if (this == obj)
                return true;
            // The exact type check means subclasses never compare equal to this class, even with
            // the same id.
            if ((obj == null) || (obj.GetType() != this.GetType()))
                return false;
            SysCampus castObj = (SysCampus)obj;
            return ((castObj != null) &&
                    (this.keyCampusId == castObj.CampusId));
        }

        /// <summary>
        /// 获取哈希值
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            int hash = 57;
            // Like the other records, this is 1539 times the id's hash, so every unsaved record
            // hashes to 0.
            hash = 27 * hash * this.keyCampusId.GetHashCode();
            return hash;
        }
    }
}
