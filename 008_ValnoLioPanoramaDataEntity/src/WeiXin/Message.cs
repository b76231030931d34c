/*
 * Holds one principal's-mailbox message as a change-tracked record for saving. Setters raise a
 * shared dirty flag only on a real change, and OpenId and Content are length-checked before
 * storing. MessageId decides whether the record is new and drives equality and hashing, and IsDeal
 * records whether the message has been handled. MarkAsDeleted and ResetMark set or clear the
 * deleted and dirty flags together.
 */
namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    #region ======= Using =======

    using System;
    using ValnoLio.Frameworks.Data.NHibernateOrm;

    #endregion

    /// <summary>
    /// 校长信箱
    /// </summary>
    [Serializable]
    public class Message:IDataEntity
	{
        #region ======= Fields =======

        private bool keyIsChanged;
		private bool keyIsDeleted;

		/// <summary>
		/// 留言ID
		/// </summary>
		private long keyMessageId;

		/// <summary>
		/// 微信openid
		/// </summary>
		private string keyOpenId;

		/// <summary>
		/// 内容
		/// </summary>
		private string keyContent;

		/// <summary>
		/// 留言时间
		/// </summary>
		private DateTime keyContactDate;

		/// <summary>
		/// 是否已处理
		/// </summary>
		private bool keyIsDeal;

		#endregion


		#region ======= Constructors =======

		/// <summary>
		/// Create a new instance of Message.cs Entity
		/// </summary>
		public Message()
		{
			this.keyMessageId = 0;
            // OpenId starts as an empty string rather than null, unlike every other text field in
            // these records; Content still starts null.
            this.keyOpenId = string.Empty;
			this.keyContent = null;
			this.keyContactDate = DateTime.MinValue;
			this.keyIsDeal = false;
		}

		#endregion


		#region ======= Properties =======

		/// <summary>
		/// Maps to MM_Message.MessageId 留言ID
		/// </summary>
		virtual public long MessageId
		{
			get { return this.keyMessageId; }
			set
			{
				if (this.keyMessageId != value) this.IsChanged = true;
				this.keyMessageId = value;
			}
		}

		/// <summary>
		/// Maps to MM_Message.OpenId 微信openid
		/// </summary>
		virtual public string OpenId
		{
            get { return this.keyOpenId; }
            set
            {
                // Null passes; 150 characters are accepted and 151 throw, with nothing stored.
                if (value != null && value.Length > 150)
                    throw new ArgumentOutOfRangeException("OpenId:内容无效!", value, value.ToString());
                // An empty string and null are different values here, so moving between them sets
                // the flag.
                this.IsChanged |= this.keyOpenId != value;
                this.keyOpenId = value;
            }
		}

		/// <summary>
		/// Maps to MM_Message.Content 内容
		/// </summary>
		virtual public string Content
		{
            get { return this.keyContent; }
            set
            {
                // Up to 2000 characters; a longer value throws before anything is stored.
                if (value != null && value.Length > 2000)
                    throw new ArgumentOutOfRangeException("Content:内容无效!", value, value.ToString());
                this.IsChanged |= this.keyContent != value;
                this.keyContent = value;
            }
		}

		/// <summary>
		/// Maps to MM_Message.ContactDate 留言时间
		/// </summary>
		virtual public DateTime ContactDate
		{
			get { return this.keyContactDate; }
			set
			{
				this.IsChanged |= this.keyContactDate != value;
				this.keyContactDate = value;
			}
		}

		/// <summary>
		/// Maps to MM_Message.IsDeal 是否已处理
		/// </summary>
		virtual public bool IsDeal
		{
			get { return this.keyIsDeal; }
			set
			{
				// Changing the handled state alone is enough to mark the message changed.
				if (this.keyIsDeal != value) this.IsChanged = true;
				this.keyIsDeal = value;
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
				// A MessageId of 0 means the message has not been saved.
				return (this.keyMessageId == 0 ? true : false);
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
			// Deleting raises the dirty flag too, so change-driven saves see it.
			this.keyIsDeleted = true;
			this.keyIsChanged = true;
		}

		/// <summary>
		/// Set IsDeleted = false.
		/// </summary>
		virtual public void ResetMark()
		{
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
			// a base instance.
			if (obj == null || GetType() != obj.GetType()) return false;

			Message tmpObj = (Message)obj;
			if (tmpObj == null) return false;

			// Only the key is compared, so two unsaved messages, both with key 0, are equal.
			return (this.keyMessageId == tmpObj.MessageId);
		}

		/// <summary>
		/// 以主键生成哈希码
		/// </summary>
		public override int GetHashCode()
		{
			int result = 57;
			// The hash is 1539 × key hash; key 0 gives 0 and large keys wrap in an unchecked
			// context.
			result = 27 * result * this.keyMessageId.GetHashCode();

			return result;
		}

		#endregion
	}
}
