/*
 * Holds one campus news item as a change-tracked record for saving. Setters raise a shared dirty
 * flag only on a real change, and Title and Content are length-checked before they are stored.
 * NewsId decides whether the record is new and drives equality and hashing, while MarkAsDeleted
 * and ResetMark manage the deleted and dirty flags together.
 */
namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    #region ======= Using =======

    using System;
    using ValnoLio.Frameworks.Data.NHibernateOrm;

    #endregion

    /// <summary>
    /// 校园新闻
    /// </summary>
    [Serializable]
    public class CampusNews:IDataEntity
	{
        #region ======= Fields =======

        /// <summary>
        /// Dirty flag set by every setter on a real change and cleared only by ResetMark or a
        /// direct set of IsChanged.
        /// </summary>
        private bool keyIsChanged;
		private bool keyIsDeleted;

		/// <summary>
		/// 新闻ID
		/// </summary>
		private long keyNewsId;

		/// <summary>
		/// 校园ID
		/// </summary>
		private long keyCampusId;

		/// <summary>
		/// 标题
		/// </summary>
		private string keyTitle;

		/// <summary>
		/// 内容
		/// </summary>
		private string keyContent;

		/// <summary>
		/// 发表时间
		/// </summary>
		private DateTime keyPublishDate;

		/// <summary>
		/// 排序编号
		/// </summary>
		private long keyOrderNum;

		#endregion


		#region ======= Constructors =======

		/// <summary>
		/// Create a new instance of CampusNews.cs Entity
		/// </summary>
		public CampusNews()
		{
			// Assigning the fields directly keeps IsChanged false on a new instance.
			this.keyNewsId = 0;
			this.keyCampusId = 0;
			this.keyTitle = null;
            this.keyContent = null;
			this.keyPublishDate = DateTime.MinValue;
			this.keyOrderNum = 0;
		}

		#endregion


		#region ======= Properties =======

		/// <summary>
		/// Maps to MM_Campus_News.NewsId 新闻ID
		/// </summary>
		virtual public long NewsId
		{
			get { return this.keyNewsId; }
			set
			{
				// Setting a non-zero NewsId also makes IsAdded false.
				if (this.keyNewsId != value) this.IsChanged = true;
				this.keyNewsId = value;
			}
		}

		/// <summary>
		/// Maps to MM_Campus_News.CampusId 校园ID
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
		/// Maps to MM_Campus_News.Title 标题
		/// </summary>
		virtual public string Title
		{
            get { return this.keyTitle; }
            set
            {
                // Null passes; 200 characters are accepted and 201 throw, with nothing changed.
                if (value != null && value.Length > 200)
                    throw new ArgumentOutOfRangeException("Title:标题无效!", value, value.ToString());
                this.IsChanged |= this.keyTitle != value;
                this.keyTitle = value;
            }
		}

		/// <summary>
		/// Maps to MM_Campus_News.Content 内容
		/// </summary>
		virtual public string Content
		{
            get { return this.keyContent; }
            set
            {
                // Up to 2000 characters; a longer value throws before the flag or the field is
                // touched.
                if (value != null && value.Length > 2000)
                    throw new ArgumentOutOfRangeException("Content::内容无效!", value, value.ToString());
                // Content comparison, not reference comparison, decides whether the flag rises; |=
                // never lowers it.
                this.IsChanged |= this.keyContent != value;
                this.keyContent = value;
            }
		}

		/// <summary>
		/// Maps to MM_Campus_News.PublishDate 发表时间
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
		/// Maps to MM_Campus_News.OrderNum 排序编号
		/// </summary>
		virtual public long OrderNum
		{
			get { return this.keyOrderNum; }
			set
			{
				// Any long is stored; only a different value sets the flag.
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
				// A NewsId of 0 marks a record that has not been saved.
				return (this.keyNewsId == 0 ? true : false);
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
			// Deleting raises the dirty flag too, so change-driven saves include the deletion.
			this.keyIsDeleted = true;
			this.keyIsChanged = true;
		}

		/// <summary>
		/// Set IsDeleted = false.
		/// </summary>
		virtual public void ResetMark()
		{
			// Both flags go back to false; nothing else clears IsDeleted.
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

			CampusNews tmpObj = (CampusNews)obj;
			if (tmpObj == null) return false;

			// Only the key is compared, so two unsaved items, both with key 0, are equal.
			return (this.keyNewsId == tmpObj.NewsId);
		}

		/// <summary>
		/// 以主键生成哈希码
		/// </summary>
		public override int GetHashCode()
		{
			int result = 57;
			// The hash is 1539 × the key's hash, so key 2 gives 3078 and key 0 gives 0; the
			// product wraps for large keys in an unchecked context.
			result = 27 * result * this.keyNewsId.GetHashCode();

			return result;
		}

		#endregion
	}
}
