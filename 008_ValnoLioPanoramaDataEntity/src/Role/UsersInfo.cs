/*
 * Defines a user account record with login and display names, a password field, a stored delete
 * flag and a creation time, tracked for storage like the other entities. Setters check length,
 * then OR a changed-value test into IsChanged. IsAdded is true while UserId is 0, and Equals and
 * GetHashCode use UserId only. The class is marked Serializable only and has no data-contract
 * attributes.
 */
using System;
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.NHibernateOrm;


namespace ValnoLio.Panorama.DataEntity.Role
{
    [Serializable]
    public class UsersInfo : IDataEntity
    {
        private bool keyIsChanged;
        private bool keyIsDeleted;

        #region   字段变量
        private long keyUserId;
        private string keyLoginName;
        private string keyPassWord;
        private string keyUserName;
        /// <summary>
        /// Stored flag with its own tracked setter. It is separate from keyIsDeleted, which only
        /// MarkAsDeleted sets.
        /// </summary>
        private bool keyIsDelete;
       
        private System.DateTime keyCreationTime;
        #endregion


        /// <summary>
        /// Strings start empty rather than null, and CreationTime takes the local clock at
        /// construction, so an object built long before saving keeps that earlier time. Fields are
        /// written directly, which leaves IsChanged false.
        /// </summary>
        public UsersInfo()
        {
            keyUserId = 0;
            keyUserName = String.Empty;
            keyPassWord = String.Empty;
            keyIsDelete = false;
            keyLoginName = String.Empty;          
            keyCreationTime = DateTime.Now;
        }


        #region   属性

        public virtual long UserId
        {
            get
            {
                return keyUserId;
            }
            set
            {
                IsChanged |= (keyUserId != (value));
                keyUserId = value;
            }
        }

        public virtual string UserName
        {
            get
            {
                return keyUserName;
            }
            set
            {
                if (value != null)
                {
                    // Display names allow at most 20 characters, and null passes the check.
                    if (value.Length > 20)
                    {
                        throw new ArgumentOutOfRangeException("UserName:用户名称无效！超过最大长度", value, value.ToString());
                    }
                }

                IsChanged |= (keyUserName != value);

                keyUserName = value;
            }
        }

        public virtual string LoginName
        {
            get
            {
                return keyLoginName;
            }
            set
            {
                if (value != null)
                {
                    // Same 20-character cap as UserName: 21 characters throw and leave the old
                    // login name in place.
                    if (value.Length > 20)
                    {
                        throw new ArgumentOutOfRangeException("LoginName:登录名称无效！超过最大长度", value, value.ToString());
                    }
                }

                IsChanged |= (keyLoginName != value);

                keyLoginName = value;
            }
        }

        public virtual string PassWord
        {
            get
            {
                return keyPassWord;
            }
            set
            {
                if (value != null)
                {
                    // Caps the value at 6 characters, so a 7-character string throws before the
                    // field or IsChanged changes.
                    if (value.Length > 6)
                    {
                        throw new ArgumentOutOfRangeException("PassWord:用户密码无效！超过最大长度", value.Length, "PassWord:用户密码无效！超过最大长度");
                    }
                }

                IsChanged |= (keyPassWord != value);

                keyPassWord = value;
            }
        }



       
        /// <summary>
        /// Setting this changes a stored column and marks the record dirty, but IsDeleted stays
        /// false; only MarkAsDeleted sets that.
        /// </summary>
        public virtual bool IsDelete
        {
            get
            {
                return keyIsDelete;
            }
            set
            {
                IsChanged |= (keyIsDelete != (value));
                keyIsDelete = value;
            }
        }
      
        public virtual DateTime CreationTime
        {
            get
            {
                return keyCreationTime;
            }
            set
            {
                IsChanged |= (keyCreationTime != (value));
                keyCreationTime = value;
            }
        }
        


        #region IDataEntity 成员
        public virtual bool IsAdded
        {
            get
            {
                // An account is new while UserId is 0. The constructor sets 0, so every fresh
                // account starts as added.
                return keyUserId == 0;
            }
        }

        public virtual bool IsChanged
        {
            get
            {
                return keyIsChanged;
            }
            set
            {
                keyIsChanged = value;
            }
        }

        public virtual bool IsDeleted
        {
            get
            {
                return keyIsDeleted;
            }
        }

        public virtual void MarkAsDeleted()
        {
            keyIsDeleted = true;
            keyIsChanged = true;
        }

        public virtual void ResetMark()
        {
            keyIsDeleted = false;
            keyIsChanged = false;
        }

        #endregion

        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            if ((obj == null) || (obj.GetType() != this.GetType()))
                return false;

            UsersInfo castObj = (UsersInfo)obj;

            // Identity is UserId alone, so two unsaved accounts compare equal.
            return (castObj != null) &&
                (this.keyUserId == castObj.keyUserId);
        }
        public override int GetHashCode()
        {
            int hash = 57;

            // The result is 1539 times the id's hash, so UserId 10 gives 15390.
            hash = 27 * hash * this.keyUserId.GetHashCode();

            return hash;
        }

        #endregion




    }
}
