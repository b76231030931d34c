/*
 * Holds one second-hand listing: who posted it (manager id), where (campus id), its type, title,
 * content, picture link, sort order, publish time and sold-out state. Each setter checks length
 * where there is a limit, then raises IsChanged only if the value differs. The flags and the id
 * together tell the storage layer whether to insert, update or delete. Identity and hashing rest
 * on UsedPropertyId alone.
 */
using System;


namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    /// <summary>
    /// Model : BBS_UsedProperty
    /// <para>二手信息</para>
    /// </summary>
    [Serializable]
    public class UsedProperty : ValnoLio.Frameworks.Data.NHibernateOrm.IDataEntity
    {
        /// <summary>
        /// Change and delete flags start false. Both are cleared only by ResetMark, or the change
        /// flag by assigning IsChanged directly.
        /// </summary>
        private bool keyIsChanged;
        private bool keyIsDeleted;
        private long keyUsedPropertyId;
        private long keyCampusId;
        private long keyManagerId;
        private int keyType;
        private string keyTitle;
        private string keyContent;
        private string keyPictureUrl;
        private long keyOrderNum;
        private DateTime keyPublishDate;
        private bool keyIsSoldOut;

        /// <summary>
        /// Constructor
        /// </summary>
        public UsedProperty()
        {
            // Fields are filled directly so that a new listing is not flagged as changed, and it
            // reads as added because its id is 0.
            this.keyUsedPropertyId = 0;
            this.keyCampusId = 0;
            this.keyManagerId = 0;
            this.keyType = 0;
            this.keyTitle = null;
            this.keyContent = null;
            this.keyPictureUrl = null;
            this.keyOrderNum = 0;
            // MinValue stands in for no publish time, and IsSoldOut starts false.
            this.keyPublishDate = DateTime.MinValue;
            this.keyIsSoldOut = false;
        }

        /// <summary>
        /// 属性: 二手信息编号
        /// </summary>
        public virtual long UsedPropertyId
        {
            get { return this.keyUsedPropertyId; }
            set
            {
                // Assigning a new id makes IsAdded false from then on, because IsAdded looks only
                // at this field.
                this.IsChanged |= (this.keyUsedPropertyId == value ? false : true);
                this.keyUsedPropertyId = value;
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
        /// 属性: 管理人员编号
        /// </summary>
        public virtual long ManagerId
        {
            get { return this.keyManagerId; }
            set
            {
                this.IsChanged |= (this.keyManagerId == value ? false : true);
                this.keyManagerId = value;
            }
        }

        /// <summary>
        /// 属性: 类型
        /// </summary>
        public virtual int Type
        {
            get { return this.keyType; }
            set
            {
                // Type is a raw int with no range check, so any value is stored as given.
                this.IsChanged |= (this.keyType == value ? false : true);
                this.keyType = value;
            }
        }

        /// <summary>
        /// 属性: 标题
        /// </summary>
        public virtual string Title
        {
            get { return this.keyTitle; }
            set
            {
                // The title limit is 200 characters: 200 passes and 201 throws. A null title skips
                // the check.
                if (value != null)
                    if (value.Length > 200)
                        throw new ArgumentOutOfRangeException("Title:标题无效!", value, value.ToString());
                this.IsChanged |= (this.keyTitle == value ? false : true);
                this.keyTitle = value;
            }
        }

        /// <summary>
        /// 属性: 内容
        /// </summary>
        public virtual string Content
        {
            get { return this.keyContent; }
            set
            {
                // Content allows up to 2000 characters. An over-long value throws before the field
                // or flag changes.
                if (value != null)
                    if (value.Length > 2000)
                        throw new ArgumentOutOfRangeException("Content:内容无效!", value, value.ToString());
                this.IsChanged |= (this.keyContent == value ? false : true);
                this.keyContent = value;
            }
        }

        /// <summary>
        /// 属性: 图片链接
        /// </summary>
        public virtual string PictureUrl
        {
            get { return this.keyPictureUrl; }
            set
            {
                // The picture link has the same 2000-character limit. Only its length is checked,
                // not its form.
                if (value != null)
                    if (value.Length > 2000)
                        throw new ArgumentOutOfRangeException("PictureUrl:图片链接无效!", value, value.ToString());
                this.IsChanged |= (this.keyPictureUrl == value ? false : true);
                this.keyPictureUrl = value;
            }
        }

        /// <summary>
        /// 属性: 排序
        /// </summary>
        public virtual long OrderNum
        {
            get { return this.keyOrderNum; }
            set
            {
                // Any long is accepted. A value equal to the current one leaves the flag alone.
                this.IsChanged |= (this.keyOrderNum == value ? false : true);
                this.keyOrderNum = value;
            }
        }

        /// <summary>
        /// 属性: 发布时间
        /// </summary>
        public virtual DateTime PublishDate
        {
            get { return this.keyPublishDate; }
            set
            {
                // DateTime equality compares ticks, so setting the same instant again does not
                // mark a change.
                this.IsChanged |= (this.keyPublishDate == value ? false : true);
                this.keyPublishDate = value;
            }
        }

        /// <summary>
        /// 属性: 是否已售出
        /// </summary>
        public virtual bool IsSoldOut
        {
            get { return this.keyIsSoldOut; }
            set
            {
                // Changing sold-out from false to true raises IsChanged. Setting true again when
                // it is already true does not.
                this.IsChanged |= (this.keyIsSoldOut == value ? false : true);
                this.keyIsSoldOut = value;
            }
        }

        /// <summary>
        /// 数据记录是否是添加时创建的
        /// </summary>
        public virtual bool IsAdded
        {
            // A listing built in code reads as added until a nonzero id is assigned.
            get { return ((this.keyUsedPropertyId == 0) ? true : false); }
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
            // Raises IsChanged too, so checking IsChanged alone still finds records marked for
            // deletion.
            this.keyIsDeleted = true;
            this.keyIsChanged = true;
        }

        /// <summary>
        /// 重置数据记录标记
        /// </summary>
        public virtual void ResetMark()
        {
            // The field values stay as they are; only the two flags go back to false.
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
            // Only an object of exactly this runtime type passes. After that, only the ids are
            // compared, so two unsaved listings are equal.
            if ((obj == null) || (obj.GetType() != this.GetType()))
                return false;
            UsedProperty castObj = (UsedProperty)obj;
            return ((castObj != null) &&
                    (this.keyUsedPropertyId == castObj.UsedPropertyId));
        }

        /// <summary>
        /// 获取哈希值
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            int hash = 57;
            // Id 10 gives 27 * 57 * 10 = 15390, and equal ids always hash alike.
            hash = 27 * hash * this.keyUsedPropertyId.GetHashCode();
            return hash;
        }
    }
}
