/*
 * Holds one forum reply as a change-tracked record for saving. Each setter compares the new value
 * with the stored one and raises a shared dirty flag only on a real difference. The reply key
 * decides both whether the record counts as new and how equality and hashing work. MarkAsDeleted
 * and ResetMark are the only ways to change the deleted state, and ResetMark also clears the dirty
 * flag. Content is the only field with a length check.
 */
namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    #region ======= Using =======

    using System;
    using ValnoLio.Frameworks.Data.NHibernateOrm;

    #endregion

    /// <summary>
    /// 回复
    /// </summary>
    [Serializable]
    public class BBSReply:IDataEntity
	{
        #region ======= Fields =======

        /// <summary>
        /// Dirty flag shared by all setters; it only ever goes from false to true through them, so
        /// restoring an old value does not clear it.
        /// </summary>
        private bool keyIsChanged;
		private bool keyIsDeleted;

        /// <summary>
        /// 回复ID
        /// </summary>
        private long keyReplyId;

        /// <summary>
        /// 回复父ID,0表示为直接回复
        /// </summary>
        private long keyReplyParentiD;
        
        /// <summary>
		/// 信息ID
		/// </summary>
		private long keyInfoId;

		/// <summary>
		/// 回复人ID
		/// </summary>
		private long keyManagerId;

		/// <summary>
		/// 内容
		/// </summary>
		private string keyContent;

		/// <summary>
		/// 回复时间
		/// </summary>
		private DateTime keyReplyTime;

		#endregion


		#region ======= Constructors =======

		/// <summary>
		/// Create a new instance of BBSReply.cs Entity
		/// </summary>
		public BBSReply()
		{
			// Fields are assigned directly rather than through the properties, so a fresh instance
			// starts with IsChanged false while IsAdded is true.
			this.keyReplyId = 0;
			this.keyReplyParentiD = 0;			
			this.keyInfoId = 0;
			this.keyManagerId = 0;
			this.keyContent = null;
			this.keyReplyTime = DateTime.MinValue;
		}

		#endregion


		#region ======= Properties =======

        /// <summary>
        /// Maps to MM_BBS_InfoReply.ReplyId 回复ID
        /// </summary>
        virtual public long ReplyId
        {
            get { return this.keyReplyId; }
            set
            {
                // Flags a change only when the key really differs; assigning the same key again
                // leaves the flag as it was.
                if (this.keyReplyId != value) this.IsChanged = true;
                this.keyReplyId = value;
            }
        }

        /// <summary>
        /// Maps to MM_BBS_InfoReply.ReplyParentiD 回复父ID,0表示为直接回复
        /// </summary>
        virtual public long ReplyParentiD
        {
            get { return this.keyReplyParentiD; }
            set
            {
                // A parent of 0 marks a direct reply; any other value is stored without checking
                // that such a reply exists.
                if (this.keyReplyParentiD != value) this.IsChanged = true;
                this.keyReplyParentiD = value;
            }
        }

        /// <summary>
		/// Maps to MM_BBS_Info.InfoId 
		/// </summary>
		virtual public long InfoId
		{
			get { return this.keyInfoId; }
			set
			{
				if (this.keyInfoId != value) this.IsChanged = true;
				this.keyInfoId = value;
			}
		}

		/// <summary>
		/// Maps to MM_BBS_InfoReply.ManagerId 回复人ID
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
		/// Maps to MM_BBS_InfoReply.Content 内容
		/// </summary>
		virtual public string Content
		{
            get { return this.keyContent; }
            set
            {
                // Null is allowed and passes the check; a length of exactly 2000 is accepted and
                // 2001 throws before the field or the flag is touched.
                if (value != null && value.Length > 2000)
                    throw new ArgumentOutOfRangeException("Content:内容无效!", value, value.ToString());
                // String != compares contents, so assigning an equal copy does not set the flag;
                // |= keeps an earlier true.
                this.IsChanged |= this.keyContent != value;
                this.keyContent = value;
            }
		}

		/// <summary>
		/// Maps to MM_BBS_InfoReply.ReplyTime 回复时间
		/// </summary>
		virtual public DateTime ReplyTime
		{
			get { return this.keyReplyTime; }
			set
			{
				this.IsChanged |= this.keyReplyTime != value;
				this.keyReplyTime = value;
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
				// A key of 0 means the record has not been saved yet; setting ReplyId to any
				// non-zero value makes this false.
				return (this.keyReplyId == 0 ? true : false);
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
			// Deleting also sets the dirty flag, so a save step that looks only at IsChanged still
			// picks the record up.
			this.keyIsDeleted = true;
			this.keyIsChanged = true;
		}

		/// <summary>
		/// Set IsDeleted = false.
		/// </summary>
		virtual public void ResetMark()
		{
			// Clears both flags together; it is the only way to set IsDeleted back to false.
			this.keyIsDeleted = false;
			this.keyIsChanged = false;
		}


		/// <summary>
		/// 主键相等比较
		/// </summary>
		public override bool Equals(object obj)
		{
			// Reference check first, because the class does not overload ==.
			if (this == obj) return true;
			// The runtime types must match exactly, so an instance of a derived type never equals
			// a base instance that has the same key.
			if (obj == null || GetType() != obj.GetType()) return false;

			BBSReply tmpObj = (BBSReply)obj;
			if (tmpObj == null) return false;

			// Equality rests on the key alone, so two unsaved replies, both with key 0, compare
			// equal.
			return (this.keyReplyId == tmpObj.ReplyId);
		}

		/// <summary>
		/// 以主键生成哈希码
		/// </summary>
		public override int GetHashCode()
		{
			int result = 57;
            // The hash is 27 × 57 × key hash, which is 1539 × key hash; key 2 gives 3078 and key 0
            // gives 0. Large keys overflow int and wrap in an unchecked context.
            result = 27 * result * this.keyReplyId.GetHashCode();

			return result;
		}

		#endregion
	}
}
