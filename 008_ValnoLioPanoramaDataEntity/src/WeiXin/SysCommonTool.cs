/*
 * Holds one common-tool record, made of an id, a display name and a link. Both strings are limited
 * in length, and a value over the limit throws from its setter before anything is stored. Setters
 * flag the record as changed only for a value that differs. The id decides IsAdded, Equals and
 * GetHashCode, so a record keeps its identity while its name or link are edited.
 */
using System;


namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    /// <summary>
    /// Model : SA_CommonTool
    /// <para>常用工具表</para>
    /// </summary>
    [Serializable]
    public class SysCommonTool : ValnoLio.Frameworks.Data.NHibernateOrm.IDataEntity
    {
        private bool keyIsChanged;
        private bool keyIsDeleted;
        private long keyToolId;
        private string keyToolName;
        private string keyToolUrl;

        /// <summary>
        /// Constructor
        /// </summary>
        public SysCommonTool()
        {
            // Written to the fields, not the properties, so a fresh instance is not flagged as
            // changed.
            this.keyToolId = 0;
            this.keyToolName = null;
            this.keyToolUrl = null;
        }

        /// <summary>
        /// 属性: 常用工具ID
        /// </summary>
        public virtual long ToolId
        {
            get { return this.keyToolId; }
            set
            {
                // A ternary that yields false on an equal value, so OR-ing it in can only raise
                // the flag, never lower it.
                this.IsChanged |= (this.keyToolId == value ? false : true);
                this.keyToolId = value;
            }
        }

        /// <summary>
        /// 属性: 常用工具名称
        /// </summary>
        public virtual string ToolName
        {
            get { return this.keyToolName; }
            set
            {
                // The name limit is 40 characters: 40 passes, 41 throws. Null skips the check.
                if (value != null)
                    if (value.Length > 40)
                        throw new ArgumentOutOfRangeException("ToolName:常用工具名称无效!", value, value.ToString());
                // String equality here is ordinal and case-sensitive, so changing "Map" to "map"
                // counts as a change.
                this.IsChanged |= (this.keyToolName == value ? false : true);
                this.keyToolName = value;
            }
        }

        /// <summary>
        /// 属性: 网站链接
        /// </summary>
        public virtual string ToolUrl
        {
            get { return this.keyToolUrl; }
            set
            {
                // The link limit is 400 characters. Null is accepted and clears the link, which
                // counts as a change if a link was set.
                if (value != null)
                    if (value.Length > 400)
                        throw new ArgumentOutOfRangeException("ToolUrl:网站链接无效!", value, value.ToString());
                this.IsChanged |= (this.keyToolUrl == value ? false : true);
                this.keyToolUrl = value;
            }
        }

        /// <summary>
        /// 数据记录是否是添加时创建的
        /// </summary>
        public virtual bool IsAdded
        {
            // Any nonzero id, even one set by hand on a new object, makes the record read as
            // already stored.
            get { return ((this.keyToolId == 0) ? true : false); }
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
            // Deletion is one-way here: IsDeleted has no setter, and only ResetMark returns it to
            // false.
            this.keyIsDeleted = true;
            this.keyIsChanged = true;
        }

        /// <summary>
        /// 重置数据记录标记
        /// </summary>
        public virtual void ResetMark()
        {
            // Clears both flags together, so a record marked deleted and then reset no longer
            // reads as changed or deleted.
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
            // Null or a different runtime type returns false before the cast, so the cast cannot
            // fail.
            if ((obj == null) || (obj.GetType() != this.GetType()))
                return false;
            SysCommonTool castObj = (SysCommonTool)obj;
            return ((castObj != null) &&
                    (this.keyToolId == castObj.ToolId));
        }

        /// <summary>
        /// 获取哈希值
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            int hash = 57;
            // For id 2 the result is 27 * 57 * 2 = 3078.
            hash = 27 * hash * this.keyToolId.GetHashCode();
            return hash;
        }
    }
}
