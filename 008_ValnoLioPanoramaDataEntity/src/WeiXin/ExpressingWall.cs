/*
 * Holds one confession-wall entry as a change-tracked record for saving. Setters raise a shared
 * dirty flag only on a real change, and the two names and the content are length-checked before
 * storing. ExpressingId decides whether the record is new and drives equality and hashing.
 * MarkAsDeleted and ResetMark are the only way to change the deleted flag, and IsDisplay starts
 * false, so a new entry is hidden until it is set.
 */
namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    #region ======= Using =======

    using System;
    using ValnoLio.Frameworks.Data.NHibernateOrm;

    #endregion

    /// <summary>
    /// 告白墙
    /// </summary>
    [Serializable]
    public class ExpressingWall:IDataEntity
	{
        #region ======= Fields =======

        /// <summary>
        /// Dirty flag set by the setters; they never lower it, so assigning the original value back
        /// still leaves the record marked changed.
        /// </summary>
        private bool keyIsChanged;
		private bool keyIsDeleted;

		/// <summary>
		/// 表白主键ID,0表示自动生成
		/// </summary>
		private long keyExpressingId;

		/// <summary>
		/// 校园ID
		/// </summary>
		private long keyCampusId;

		/// <summary>
		/// 表白人姓名
		/// </summary>
		private string keyFromManagerName;

		/// <summary>
		/// 表白接收人姓名
		/// </summary>
		private string keyToManagerName;

		/// <summary>
		/// 表白内容
		/// </summary>
		private string keyContent;

		/// <summary>
		/// 表白时间
		/// </summary>
		private DateTime keyExpressingDate;

		/// <summary>
		/// 是否显示
		/// </summary>
		private bool keyIsDisplay;

		#endregion


		#region ======= Constructors =======

		/// <summary>
		/// Create a new instance of ExpressingWall.cs Entity
		/// </summary>
		public ExpressingWall()
		{
			// Fields are set directly, so a new entry has IsChanged false and IsAdded true.
			this.keyExpressingId = 0;
			this.keyCampusId = 0;
			this.keyFromManagerName = null;
			this.keyToManagerName = null;
			this.keyContent = null;
			this.keyExpressingDate = DateTime.MinValue;
			// New entries start hidden.
			this.keyIsDisplay = false;
		}

		#endregion


		#region ======= Properties =======

		/// <summary>
		/// Maps to MM_ExpressingWall.ExpressingId 表白主键ID,0表示自动生成
		/// </summary>
		virtual public long ExpressingId
		{
			get { return this.keyExpressingId; }
			set
			{
				// A different key sets the flag and also changes what IsAdded reports.
				if (this.keyExpressingId != value) this.IsChanged = true;
				this.keyExpressingId = value;
			}
		}

		/// <summary>
		/// Maps to MM_ExpressingWall.CampusId 校园ID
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
		/// Maps to MM_ExpressingWall.FromManagerName 表白人姓名
		/// </summary>
		virtual public string FromManagerName
		{
            get { return this.keyFromManagerName; }
            set
            {
                // Null passes; 100 characters are accepted and 101 throw, leaving the stored name
                // and the flag as they were.
                if (value != null && value.Length > 100)
                    throw new ArgumentOutOfRangeException("FromManagerName:表白人姓名无效!", value, value.ToString());
                this.IsChanged |= this.keyFromManagerName != value;
                this.keyFromManagerName = value;
            }
		}

		/// <summary>
		/// Maps to MM_ExpressingWall.ToManagerName 表白接收人姓名
		/// </summary>
		virtual public string ToManagerName
		{
            get { return this.keyToManagerName; }
            set
            {
                // Same 100-character rule as the sender's name.
                if (value != null && value.Length > 100)
                    throw new ArgumentOutOfRangeException("ToManagerName:接收人姓名无效!", value, value.ToString());
                this.IsChanged |= this.keyToManagerName != value;
                this.keyToManagerName = value;
            }
		}

		/// <summary>
		/// Maps to MM_ExpressingWall.Content 表白内容
		/// </summary>
		virtual public string Content
		{
            get { return this.keyContent; }
            set
            {
                // Up to 2000 characters; a longer value throws before anything is stored.
                if (value != null && value.Length > 2000)
                    throw new ArgumentOutOfRangeException("Content:表白内容无效!", value, value.ToString());
                this.IsChanged |= this.keyContent != value;
                this.keyContent = value;
            }
		}

		/// <summary>
		/// Maps to MM_ExpressingWall.ExpressingDate 表白时间
		/// </summary>
		virtual public DateTime ExpressingDate
		{
			get { return this.keyExpressingDate; }
			set
			{
				// Only a different instant raises the flag; |= keeps an earlier true.
				this.IsChanged |= this.keyExpressingDate != value;
				this.keyExpressingDate = value;
			}
		}

		/// <summary>
		/// Maps to MM_ExpressingWall.IsDisplay 是否显示
		/// </summary>
		virtual public bool IsDisplay
		{
			get { return this.keyIsDisplay; }
			set
			{
				// Toggling visibility counts as a change, so a display switch alone is enough to
				// get the record saved.
				if (this.keyIsDisplay != value) this.IsChanged = true;
				this.keyIsDisplay = value;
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
				// An ExpressingId of 0 means unsaved.
				return (this.keyExpressingId == 0 ? true : false);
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
			// The dirty flag goes up with the deleted flag, so saves that check IsChanged see the
			// deletion.
			this.keyIsDeleted = true;
			this.keyIsChanged = true;
		}

		/// <summary>
		/// Set IsDeleted = false.
		/// </summary>
		virtual public void ResetMark()
		{
			// Clears both flags; IsDeleted has no setter, so this is the only way back to false.
			this.keyIsDeleted = false;
			this.keyIsChanged = false;
		}


		/// <summary>
		/// 主键相等比较
		/// </summary>
		public override bool Equals(object obj)
		{
			if (this == obj) return true;
			// The exact runtime types must match, so an instance of a derived type is never equal
			// to a base instance.
			if (obj == null || GetType() != obj.GetType()) return false;

			ExpressingWall tmpObj = (ExpressingWall)obj;
			if (tmpObj == null) return false;

			// Only the key is compared, so two unsaved entries, both with key 0, are equal.
			return (this.keyExpressingId == tmpObj.ExpressingId);
		}

		/// <summary>
		/// 以主键生成哈希码
		/// </summary>
		public override int GetHashCode()
		{
			int result = 57;
			// The hash is 27 × 57 × key hash; key 2 gives 3078 and key 0 gives 0, and large keys
			// wrap in an unchecked context.
			result = 27 * result * this.keyExpressingId.GetHashCode();

			return result;
		}

		#endregion
	}
}
