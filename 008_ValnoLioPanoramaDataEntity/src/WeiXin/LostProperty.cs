/*
 * Holds one lost-and-found post as a change-tracked record for saving. Setters raise a shared
 * dirty flag only when a value really changes, and the three text fields are length-checked before
 * storing. LostPropertyId decides whether the record is new and drives equality and hashing, while
 * MarkAsDeleted and ResetMark set or clear the deleted and dirty flags together. A new post starts
 * as Type 0 and not found.
 */
namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    #region ======= Using =======

    using System;
    using ValnoLio.Frameworks.Data.NHibernateOrm;

    #endregion

    /// <summary>
    /// 失物招领
    /// </summary>
    [Serializable]
    public class LostProperty:IDataEntity
	{
        #region ======= Fields =======

        /// <summary>
        /// Shared dirty flag; setters only raise it, and it falls only through ResetMark or a
        /// direct set of IsChanged.
        /// </summary>
        private bool keyIsChanged;
		private bool keyIsDeleted;

		/// <summary>
		/// 失物主键
		/// </summary>
		private long keyLostPropertyId;

		/// <summary>
		/// 发布人ID
		/// </summary>
		private long keyManagerId;

		/// <summary>
		/// 校园Id
		/// </summary>
		private long keyCampusId;

		/// <summary>
		/// 主题
		/// </summary>
		private string keyTheme;

		/// <summary>
		/// 地点
		/// </summary>
		private string keyPlace;

		/// <summary>
		/// 内容描述
		/// </summary>
		private string keyContent;

		/// <summary>
		/// 类型 0：寻物；1：招领
		/// </summary>
		private int keyType;

		/// <summary>
		/// 发布时间
		/// </summary>
		private DateTime keyPublishDate;

		/// <summary>
		/// 是否已找到
		/// </summary>
		private bool keyIsFound;

		#endregion


		#region ======= Constructors =======

		/// <summary>
		/// Create a new instance of LostProperty.cs Entity
		/// </summary>
		public LostProperty()
		{
			// Assigning fields directly keeps a new post's IsChanged false.
			this.keyLostPropertyId = 0;
			this.keyManagerId = 0;
			this.keyCampusId = 0;
			this.keyTheme = null;
			this.keyPlace = null;
			this.keyContent = null;
			// Type starts at 0 and IsFound at false for every new post.
			this.keyType = 0;
			this.keyPublishDate = DateTime.MinValue;
			this.keyIsFound = false;
		}

		#endregion


		#region ======= Properties =======

		/// <summary>
		/// Maps to MM_LostProperty.LostPropertyId 失物主键
		/// </summary>
		virtual public long LostPropertyId
		{
			get { return this.keyLostPropertyId; }
			set
			{
				// Setting a non-zero key also makes IsAdded false.
				if (this.keyLostPropertyId != value) this.IsChanged = true;
				this.keyLostPropertyId = value;
			}
		}

		/// <summary>
		/// Maps to MM_LostProperty.ManagerId 发布人ID
		/// </summary>
		virtual public long ManagerId
		{
			get { return this.keyManagerId; }
			set
			{
				if (this.keyManagerId != value) this.IsChanged = true;
				this.keyManagerId = value;
			}
		}

		/// <summary>
		/// Maps to MM_LostProperty.CampusId 校园Id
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
		/// Maps to MM_LostProperty.Theme 主题
		/// </summary>
		virtual public string Theme
		{
            get { return this.keyTheme; }
            set
            {
                // Null passes; 200 characters are accepted and 201 throw, with no change made.
                if (value != null && value.Length > 200)
                    throw new ArgumentOutOfRangeException("Theme:主题无效!", value, value.ToString());
                this.IsChanged |= this.keyTheme != value;
                this.keyTheme = value;
            }
		}

		/// <summary>
		/// Maps to MM_LostProperty.Place 地点
		/// </summary>
		virtual public string Place
		{
            get { return this.keyPlace; }
            set
            {
                // Same 200-character rule as Theme.
                if (value != null && value.Length > 200)
                    throw new ArgumentOutOfRangeException("Place:地点无效!", value, value.ToString());
                this.IsChanged |= this.keyPlace != value;
                this.keyPlace = value;
            }
		}

		/// <summary>
		/// Maps to MM_LostProperty.Content 内容描述
		/// </summary>
		virtual public string Content
		{
            get { return this.keyContent; }
            set
            {
                // Up to 2000 characters; a longer value throws before the field or the flag
                // changes.
                if (value != null && value.Length > 2000)
                    throw new ArgumentOutOfRangeException("Content:内容描述无效!", value, value.ToString());
                this.IsChanged |= this.keyContent != value;
                this.keyContent = value;
            }
		}

		/// <summary>
		/// Maps to MM_LostProperty.Type 类型 0：寻物；1：招领
		/// </summary>
		virtual public int Type
		{
			get { return this.keyType; }
			set
			{
				// Any int is stored without a range check, not just 0 and 1; only a different
				// value sets the flag.
				if (this.keyType != value) this.IsChanged = true;
				this.keyType = value;
			}
		}

		/// <summary>
		/// Maps to MM_LostProperty.PublishDate 发布时间
		/// </summary>
		virtual public DateTime PublishDate
		{
			get { return this.keyPublishDate; }
			set
			{
				// Only a different instant raises the flag, and |= keeps an earlier true.
				this.IsChanged |= this.keyPublishDate != value;
				this.keyPublishDate = value;
			}
		}

		/// <summary>
		/// Maps to MM_LostProperty.IsFound 是否已找到
		/// </summary>
		virtual public bool IsFound
		{
			get { return this.keyIsFound; }
			set
			{
				// Marking the item found or not found counts as a change, so that switch alone
				// makes the record dirty.
				if (this.keyIsFound != value) this.IsChanged = true;
				this.keyIsFound = value;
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
                // A key of 0 means the post has not been saved.
                return (this.keyLostPropertyId == 0 ? true : false);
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
			this.keyIsDeleted = true;
			// Raising the dirty flag with the deleted flag lets saves that check IsChanged pick up
			// the deletion.
			this.keyIsChanged = true;
		}

		/// <summary>
		/// Set IsDeleted = false.
		/// </summary>
		virtual public void ResetMark()
		{
			// Lowers both flags; nothing else clears IsDeleted.
			this.keyIsDeleted = false;
			this.keyIsChanged = false;
		}


		/// <summary>
		/// 主键相等比较
		/// </summary>
		public override bool Equals(object obj)
		{
			if (this == obj) return true;
			// The runtime types must match exactly, so an instance of a derived type never equals
			// a base instance with the same key.
			if (obj == null || GetType() != obj.GetType()) return false;

			LostProperty tmpObj = (LostProperty)obj;
			if (tmpObj == null) return false;

			// Equality is by key alone, so two unsaved posts, both with key 0, are equal.
			return (this.keyLostPropertyId == tmpObj.LostPropertyId);
		}

		/// <summary>
		/// 以主键生成哈希码
		/// </summary>
		public override int GetHashCode()
		{
			int result = 57;
			// The hash is 1539 × key hash, so key 2 gives 3078 and key 0 gives 0; large keys wrap
			// in an unchecked context.
			result = 27 * result * this.keyLostPropertyId.GetHashCode();

			return result;
		}

		#endregion
	}
}
