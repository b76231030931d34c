/*
 * Holds a manager record and a separate query object for searching managers. The record tracks
 * storage state like the other records: setters check text length (100 characters for each
 * string), raise IsChanged only on a real change, and leave identity to ManagerId. The query class
 * is a plain bag of filter values and paging settings, with no checks and no tracking. It has no
 * manager id, and its fields start at the language defaults.
 */
using System;
using ValnoLio.Frameworks.Data.NHibernateOrm;


namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    /// <summary>
    /// Model : SA_Manager
    /// <para>管理人员表</para>
    /// </summary>
    [Serializable]
    public class SysManager : ValnoLio.Frameworks.Data.NHibernateOrm.IDataEntity
    {
        /// <summary>
        /// Change and delete flags: a change flag that stays set once raised, and a delete flag
        /// that only MarkAsDeleted sets.
        /// </summary>
        private bool keyIsChanged;
        private bool keyIsDeleted;
        /// <summary>
        /// Identity key. Zero means not yet stored, and it alone drives IsAdded, Equals and
        /// GetHashCode.
        /// </summary>
        private long keyManagerId;
        private string keyOpenId;
        private string keyNickName;
        private bool keySex;
        private long keyCampusId;
        private long keyAcademyId;
        private string keyTelephone;
        private string keyEmail;
        private string keyQQ;
        private DateTime keyRegistDate;

        /// <summary>
        /// Constructor
        /// </summary>
        public SysManager()
        {
            // Each field is given its start value directly, so no setter runs and no flag is
            // raised during construction.
            this.keyManagerId = 0;
            this.keyOpenId = null;
            this.keyNickName = null;
            this.keySex = false;
            this.keyCampusId = 0;
            this.keyAcademyId = 0;
            this.keyTelephone = null;
            this.keyEmail = null;
            this.keyQQ = null;
            // DateTime.MinValue stands for no date yet. Setting it to MinValue again later is not
            // a change.
            this.keyRegistDate = DateTime.MinValue;
        }

        /// <summary>
        /// 属性: 管理人员编号
        /// </summary>
        public virtual long ManagerId
        {
            get { return this.keyManagerId; }
            set
            {
                // Changing the id also flips IsAdded: going from 0 to 5 makes IsAdded false and
                // sets IsChanged.
                this.IsChanged |= (this.keyManagerId == value ? false : true);
                this.keyManagerId = value;
            }
        }

        /// <summary>
        /// 属性: 对服务号关注的唯一标识
        /// </summary>
        public virtual string OpenId
        {
            get { return this.keyOpenId; }
            set
            {
                // Checked before anything is written. A 101-character value throws and leaves the
                // old value in place, while null is accepted.
                if (value != null)
                    if (value.Length > 100)
                        throw new ArgumentOutOfRangeException("OpenId:对服务号关注的唯一标识无效!", value, value.ToString());
                this.IsChanged |= (this.keyOpenId == value ? false : true);
                this.keyOpenId = value;
            }
        }

        /// <summary>
        /// 属性: 昵称
        /// </summary>
        public virtual string NickName
        {
            get { return this.keyNickName; }
            set
            {
                if (value != null)
                    if (value.Length > 100)
                        throw new ArgumentOutOfRangeException("NickName:昵称无效!", value, value.ToString());
                this.IsChanged |= (this.keyNickName == value ? false : true);
                this.keyNickName = value;
            }
        }

        /// <summary>
        /// 属性: 性别
        /// </summary>
        public virtual bool Sex
        {
            get { return this.keySex; }
            set
            {
                // Only a real flip between true and false raises the change flag.
                this.IsChanged |= (this.keySex == value ? false : true);
                this.keySex = value;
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
                // Only the ids are stored here. No campus or academy record is loaded or checked.
                this.IsChanged |= (this.keyCampusId == value ? false : true);
                this.keyCampusId = value;
            }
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
        /// 属性: 手机
        /// </summary>
        public virtual string Telephone
        {
            get { return this.keyTelephone; }
            set
            {
                // The same 100-character cap applies to the phone, email and QQ text. Their
                // content is not checked, only their length.
                if (value != null)
                    if (value.Length > 100)
                        throw new ArgumentOutOfRangeException("Telephone:手机无效!", value, value.ToString());
                this.IsChanged |= (this.keyTelephone == value ? false : true);
                this.keyTelephone = value;
            }
        }

        /// <summary>
        /// 属性: 邮箱
        /// </summary>
        public virtual string Email
        {
            get { return this.keyEmail; }
            set
            {
                if (value != null)
                    if (value.Length > 100)
                        throw new ArgumentOutOfRangeException("Email:邮箱无效!", value, value.ToString());
                this.IsChanged |= (this.keyEmail == value ? false : true);
                this.keyEmail = value;
            }
        }

        /// <summary>
        /// 属性: QQ
        /// </summary>
        public virtual string QQ
        {
            get { return this.keyQQ; }
            set
            {
                if (value != null)
                    if (value.Length > 100)
                        throw new ArgumentOutOfRangeException("QQ:QQ号无效!", value, value.ToString());
                this.IsChanged |= (this.keyQQ == value ? false : true);
                this.keyQQ = value;
            }
        }

        /// <summary>
        /// 属性: 注册日期
        /// </summary>
        public virtual DateTime RegistDate
        {
            get { return this.keyRegistDate; }
            set
            {
                // DateTime equality compares ticks only, so the same instant with a different Kind
                // is not seen as a change.
                this.IsChanged |= (this.keyRegistDate == value ? false : true);
                this.keyRegistDate = value;
            }
        }

        /// <summary>
        /// 数据记录是否是添加时创建的
        /// </summary>
        public virtual bool IsAdded
        {
            // A new SysManager reads as added until a nonzero ManagerId is assigned.
            get { return ((this.keyManagerId == 0) ? true : false); }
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
            // Sets both flags, so the record reads as changed and deleted until ResetMark.
            this.keyIsDeleted = true;
            this.keyIsChanged = true;
        }

        /// <summary>
        /// 重置数据记录标记
        /// </summary>
        public virtual void ResetMark()
        {
            // Leaves the ids and values as they are; only the two flags are cleared.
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
            // Returns false for null or for any other runtime type, including subclasses, before
            // the cast.
            if ((obj == null) || (obj.GetType() != this.GetType()))
                return false;
            SysManager castObj = (SysManager)obj;
            return ((castObj != null) &&
                    (this.keyManagerId == castObj.ManagerId));
        }

        /// <summary>
        /// 获取哈希值
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            int hash = 57;
            // Manager id 3 gives 27 * 57 * 3 = 4617. Unsaved managers all hash to 0 and are all
            // equal.
            hash = 27 * hash * this.keyManagerId.GetHashCode();
            return hash;
        }
    }

    /// <summary>
    /// Query条件 : SA_Manager
    /// <para>管理人员表</para>
    /// </summary>
    public class SysManagerQuery
    {
        /// <summary>
        /// Filter values with no length checks and no change flags. Unset fields keep the defaults
        /// 0, null, false or DateTime.MinValue.
        /// </summary>
        private string keyOpenId;
        private string keyNickName;
        private bool keySex;
        private long keyCampusId;
        private long keyAcademyId;
        private string keyTelephone;
        private string keyEmail;
        private string keyQQ;
        private DateTime keyRegistDate;

        /// <summary>
        /// Paging settings. Without a constructor, CurrentIndex and PageSize start at 0 and isPage
        /// starts false.
        /// </summary>
        private int keyCurrentIndex;
        private bool keyisPage;
        private int keyPageSize;

        /// <summary>
        /// 属性: 对服务号关注的唯一标识
        /// </summary>
        public string OpenId
        {
            get { return this.keyOpenId; }
            set { this.keyOpenId = value; }
        }

        /// <summary>
        /// 属性: 昵称
        /// </summary>
        public string NickName
        {
            get { return this.keyNickName; }
            set { this.keyNickName = value; }
        }

        /// <summary>
        /// 属性: 性别
        /// </summary>
        public bool Sex
        {
            get { return this.keySex; }
            set { this.keySex = value; }
        }

        /// <summary>
        /// 属性: 校区编号
        /// </summary>
        public long CampusId
        {
            get { return this.keyCampusId; }
            set { this.keyCampusId = value; }
        }

        /// <summary>
        /// 属性: 院系编号
        /// </summary>
        public long AcademyId
        {
            get { return this.keyAcademyId; }
            set { this.keyAcademyId = value; }
        }

        /// <summary>
        /// 属性: 手机
        /// </summary>
        public string Telephone
        {
            get { return this.keyTelephone; }
            set { this.keyTelephone = value; }
        }

        /// <summary>
        /// 属性: 邮箱
        /// </summary>
        public string Email
        {
            get { return this.keyEmail; }
            set { this.keyEmail = value; }
        }

        /// <summary>
        /// 属性: QQ
        /// </summary>
        public string QQ
        {
            get { return this.keyQQ; }
            set { this.keyQQ = value; }
        }

        /// <summary>
        /// 属性: 注册日期
        /// </summary>
        public DateTime RegistDate
        {
            get { return this.keyRegistDate; }
            set { this.keyRegistDate = value; }
        }

        /// <summary>
        /// 属性：当前页码
        /// </summary>
        public int CurrentIndex
        {
            get { return this.keyCurrentIndex; }
            set { this.keyCurrentIndex = value; }
        }

        /// <summary>
        /// 属性：是否分页查询
        /// </summary>
        public bool isPage
        {
            // A plain flag: setting it does not check or change CurrentIndex or PageSize.
            get { return this.keyisPage; }
            set { this.keyisPage = value; }
        }

        /// <summary>
        /// 属性：每页显示记录数
        /// </summary>
        public int PageSize
        {
            // Any int is accepted, including 0 or a negative number. Nothing here checks the
            // range.
            get { return this.keyPageSize; }
            set { this.keyPageSize = value; }
        }


    }
}
