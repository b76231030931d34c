/*
 * Holds one campus activity as a change-tracked record for saving. Each setter raises a shared
 * dirty flag only when the value really changes, and string setters reject values over their
 * column length before storing anything. The int Id decides both whether the record is new and how
 * equality and hashing work. MarkAsDeleted and ResetMark are the only ways to change the deleted
 * flag. Unlike the other records, the key is an int while CampusId and OrderNum are long.
 */
namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    #region ======= Using =======

    using System;
    using ValnoLio.Frameworks.Data.NHibernateOrm;

    #endregion

    /// <summary>
    /// 校方活动
    /// </summary>
    [Serializable]
    public class CampusActivity:IDataEntity
	{
        #region ======= Fields =======

        /// <summary>
        /// Shared dirty flag; setters only ever raise it, and only ResetMark or a direct set of
        /// IsChanged lowers it.
        /// </summary>
        private bool keyIsChanged;
		private bool keyIsDeleted;

		/// <summary>
		/// 活动ID
		/// </summary>
		private int keyId;

		/// <summary>
		/// 类型
		/// </summary>
		private ActivityType keyActivityType;

		/// <summary>
		/// 活动时间
		/// </summary>
		private DateTime keyActivityDate;

		/// <summary>
		/// 主题
		/// </summary>
		private string keySubject;

		/// <summary>
		/// 发表时间
		/// </summary>
		private DateTime keyPublishDate;

		/// <summary>
		/// 地点
		/// </summary>
		private string keySite;

		/// <summary>
		/// 主讲人/主持人
		/// </summary>
		private string keyCompere;

		/// <summary>
		/// 举办单位
		/// </summary>
		private string keyHostCompany;

		/// <summary>
		/// 活动内容
		/// </summary>
		private string keyContent;

        /// <summary>
        /// 校园ID
        /// </summary>
        private long keyCampusId;
        
        /// <summary>
        /// 排序编号
        /// </summary>
        private long keyOrderNum;

		#endregion


		#region ======= Constructors =======

		/// <summary>
		/// Create a new instance of CampusActivity.cs Entity
		/// </summary>
		public CampusActivity()
		{
			this.keyId = 0;
			// New activities start with the ActivityType.All value rather than the enum's default.
			this.keyActivityType = ActivityType.All;
            this.keyCampusId = 0;
			this.keyActivityDate = DateTime.MinValue;
			this.keySubject = null;
			this.keyPublishDate = DateTime.MinValue;
			this.keySite = null;
			this.keyCompere = null;
			this.keyHostCompany = null;
            this.keyContent = null;
            // No field is set through its property here, so construction leaves IsChanged false.
            this.keyOrderNum = 0;
        }

		#endregion


		#region ======= Properties =======

		/// <summary>
		/// Maps to MM_CampusActivity.Id 活动ID
		/// </summary>
		virtual public int Id
		{
			get { return this.keyId; }
			set
			{
				// Changing the key also changes IsAdded, since that test looks at this field.
				if (this.keyId != value) this.IsChanged = true;
				this.keyId = value;
			}
		}

        /// <summary>
        /// Maps to MM_CampusActivity.CampusId 校园ID
        /// </summary>
        virtual public long CampusId
        {
            get { return this.keyCampusId; }
            set
            {
                if (this.keyCampusId != value) this.IsChanged = true;
                this.keyCampusId = value;
            }
        }

		/// <summary>
		/// Maps to MM_CampusActivity.ActivityType 类型
		/// </summary>
        virtual public ActivityType ActivityType
		{
			get { return this.keyActivityType; }
			set
			{
				if (this.keyActivityType != value) this.IsChanged = true;
				this.keyActivityType = value;
			}
		}

		/// <summary>
		/// Maps to MM_CampusActivity.ActivityDate 活动时间
		/// </summary>
		virtual public DateTime ActivityDate
		{
			get { return this.keyActivityDate; }
			set
			{
				// DateTime != compares the stored ticks, so only a different instant sets the
				// flag; |= keeps an earlier true.
				this.IsChanged |= this.keyActivityDate != value;
				this.keyActivityDate = value;
			}
		}

		/// <summary>
		/// Maps to MM_CampusActivity.Subject 主题
		/// </summary>
		virtual public string Subject
		{
            get { return this.keySubject; }
            set
            {
                // Null passes; 100 characters are accepted and 101 throw, leaving the old value
                // and the flag unchanged.
                if (value != null && value.Length > 100)
                    throw new ArgumentOutOfRangeException("Subject:活动主题无效!", value, value.ToString());
                this.IsChanged |= this.keySubject != value;
                this.keySubject = value;
            }
		}

		/// <summary>
		/// Maps to MM_CampusActivity.PublishDate 发表时间
		/// </summary>
		virtual public DateTime PublishDate
		{
			get { return this.keyPublishDate; }
			set
			{
				this.IsChanged |= this.keyPublishDate != value;
				this.keyPublishDate = value;
			}
		}

		/// <summary>
		/// Maps to MM_CampusActivity.Site 地点
		/// </summary>
		virtual public string Site
		{
            get { return this.keySite; }
            set
            {
                // Same 100-character limit as Subject.
                if (value != null && value.Length > 100)
                    throw new ArgumentOutOfRangeException("Site:活动地点无效!", value, value.ToString());
                this.IsChanged |= this.keySite != value;
                this.keySite = value;
            }
		}

		/// <summary>
		/// Maps to MM_CampusActivity.Compere 主讲人/主持人
		/// </summary>
		virtual public string Compere
		{
            get { return this.keyCompere; }
            set
            {
                // Compere has the tightest limit at 30 characters; 31 throws.
                if (value != null && value.Length > 30)
                    throw new ArgumentOutOfRangeException("Compere:主讲人/主持人无效!", value, value.ToString());
                this.IsChanged |= this.keyCompere != value;
                this.keyCompere = value;
            }
		}

		/// <summary>
		/// Maps to MM_CampusActivity.HostCompany 举办单位
		/// </summary>
		virtual public string HostCompany
		{
            get { return this.keyHostCompany; }
            set
            {
                // Accepts up to 200 characters.
                if (value != null && value.Length > 200)
                    throw new ArgumentOutOfRangeException("HostCompany:举办单位无效!", value, value.ToString());
                this.IsChanged |= this.keyHostCompany != value;
                this.keyHostCompany = value;
            }
		}

		/// <summary>
		/// Maps to MM_CampusActivity.Content 活动内容
		/// </summary>
		virtual public string Content
		{
            get { return this.keyContent; }
            set
            {
                // Accepts up to 4000 characters, twice the Content limit of the other records.
                if (value != null && value.Length > 4000)
                    throw new ArgumentOutOfRangeException("Content:活动内容无效!", value, value.ToString());
                this.IsChanged |= this.keyContent != value;
                this.keyContent = value;
            }
		}
        
        /// <summary>
        /// Maps to MM_CampusActivity.OrderNum 排序编号
        /// </summary>
        virtual public long OrderNum
        {
            get { return this.keyOrderNum; }
            set
            {
                // Any long is accepted, negatives included; only a real change sets the flag.
                if (this.keyOrderNum != value) this.IsChanged = true;
                this.keyOrderNum = value;
            }
        }

		#endregion


		#region ======= Public Methods =======

		/// <summary>
		/// Check entity is new added.
		/// </summary>
		virtual public bool IsAdded
		{
			get
			{
                // An Id of 0 means not yet saved.
                return (this.keyId == 0 ? true : false);
			}
		}

		/// <summary>
		/// Check entity data is changed.
		/// </summary>
		virtual public bool IsChanged
		{
			get
			{
				return this.keyIsChanged;
			}
			set
			{
				this.keyIsChanged = value;
			}
		}

		/// <summary>
		/// Check entity is deleted.
		/// </summary>
		virtual public bool IsDeleted
		{
			get
			{
				return this.keyIsDeleted;
			}
		}

		/// <summary>
		/// Set IsDeleted = true.
		/// </summary>
		virtual public void MarkAsDeleted()
		{
			// Setting the dirty flag with the deleted flag means a save step that checks only
			// IsChanged still sees the deletion.
			this.keyIsDeleted = true;
			this.keyIsChanged = true;
		}

		/// <summary>
		/// Set IsDeleted = false.
		/// </summary>
		virtual public void ResetMark()
		{
			// Lowers both flags together, typically once the store has taken the record.
			this.keyIsDeleted = false;
			this.keyIsChanged = false;
		}


		/// <summary>
		/// 主键相等比较
		/// </summary>
		public override bool Equals(object obj)
		{
			// == here is reference equality, since the class does not overload it.
			if (this == obj) return true;
			// The exact runtime types must match, so an instance of a derived type never equals a
			// base instance with the same Id.
			if (obj == null || GetType() != obj.GetType()) return false;

			CampusActivity tmpObj = (CampusActivity)obj;
			if (tmpObj == null) return false;

			// Only the Id is compared, so two unsaved activities, both with Id 0, are equal.
			return (this.keyId == tmpObj.Id);
		}

		/// <summary>
		/// 以主键生成哈希码
		/// </summary>
		public override int GetHashCode()
		{
			int result = 57;
			// int.GetHashCode returns the value itself, so Id 3 gives 27 × 57 × 3 = 4617 and Id 0
			// gives 0; large Ids wrap in an unchecked context.
			result = 27 * result * this.keyId.GetHashCode();

			return result;
		}

		#endregion
	}
}
