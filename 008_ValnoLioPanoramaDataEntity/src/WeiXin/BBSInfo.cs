/*
 * Defines a bulletin-board post record: campus and manager ids, author name, title, body, post
 * type, sort number and publish date. Every setter is tracked and ORs a changed-value test into
 * IsChanged, and the string setters reject overlong text first. IsAdded is true while InfoId is 0,
 * and MarkAsDeleted and ResetMark handle the delete mark. Equals and GetHashCode rest on InfoId
 * alone.
 */
using System;
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.NHibernateOrm;


namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    [Serializable]
    public class BBSInfo : IDataEntity
    {
        /// <summary>
        /// Dirty flag raised by any setter that receives a different value. Only ResetMark or the
        /// IsChanged setter lowers it.
        /// </summary>
        private bool keyIsChanged;
        private bool keyIsDeleted;

        #region   字段变量
        private long keyInfoId;
        private long keyCampusId;
        private long keyManagerId;
        private string keyManagerName;
        private string keyTitle;
        private string keyContent;
        private BBSInfoType keyType;
        private long keyOrderNum;
        private DateTime keyPublishDate;
        #endregion


        /// <summary>
        /// Fields are assigned directly, so a new post starts clean. Type starts at BBSInfoType.All
        /// and PublishDate at MinValue until they are set.
        /// </summary>
        public BBSInfo()
        {
            keyInfoId = 0;
            keyCampusId = 0;
            keyManagerId = 0;
            keyManagerName = null;
            keyTitle = null;
            keyContent = null;
            keyType = BBSInfoType.All;
            keyOrderNum = 0;
            keyPublishDate = DateTime.MinValue;
        }


        #region   属性

        public virtual long InfoId
        {
            get
            {
                return keyInfoId;
            }
            set
            {
                // Giving a new post its id both marks it changed and turns IsAdded false: going
                // from 0 to 15 sets IsChanged.
                IsChanged |= (keyInfoId != (value));
                keyInfoId = value;
            }
        }

        public virtual long CampusId
        {
            get
            {
                return keyCampusId;
            }
            set
            {
                IsChanged |= (keyCampusId != (value));
                keyCampusId = value;
            }
        }

        public virtual long ManagerId
        {
            get
            {
                return keyManagerId;
            }
            set
            {
                IsChanged |= (keyManagerId != (value));
                keyManagerId = value;
            }
        }

        public virtual string ManagerName
        {
            get
            {
                return keyManagerName;
            }
            set
            {
                if (value != null)
                {
                    // Author names may be null or up to 100 characters. A 101-character name
                    // throws and the old name is kept.
                    if (value.Length > 100)
                    {
                        throw new ArgumentOutOfRangeException("ManagerName:用户名称无效!", value, value.ToString());
                    }
                }

                IsChanged |= (keyManagerName != value);

                keyManagerName = value;
            }
        }

        public virtual string Title
        {
            get
            {
                return keyTitle;
            }
            set
            {
                if (value != null)
                {
                    // Titles allow 200 characters, so a 201-character title throws.
                    if (value.Length > 200)
                    {
                        throw new ArgumentOutOfRangeException("Title:标题无效!", value, value.ToString());
                    }
                }

                IsChanged |= (keyTitle != value);

                keyTitle = value;
            }
        }

        public virtual string Content
        {
            get
            {
                return keyContent;
            }
            set
            {
                if (value != null)
                {
                    // Body text allows up to 2000 characters. Anything longer throws before the
                    // field or IsChanged changes.
                    if (value.Length > 2000)
                    {
                        throw new ArgumentOutOfRangeException("Content:发布内容无效!", value, value.ToString());
                    }
                }

                // String != compares characters, so assigning the same text again leaves the flag
                // alone.
                IsChanged |= (keyContent != value);

                keyContent = value;
            }
        }

        public virtual BBSInfoType Type
        {
            get
            {
                return keyType;
            }
            set
            {
                // Enum values compare by their underlying number, so switching to a different type
                // marks the post changed.
                IsChanged |= (keyType != (value));
                keyType = value;
            }
        }

        public virtual long OrderNum
        {
            get
            {
                return keyOrderNum;
            }
            set
            {
                // Reordering marks only the posts whose number actually changes; setting the same
                // number again does not.
                IsChanged |= (keyOrderNum != (value));
                keyOrderNum = value;
            }
        }

        public virtual DateTime PublishDate
        {
            get
            {
                return keyPublishDate;
            }
            set
            {
                IsChanged |= (keyPublishDate != (value));
                keyPublishDate = value;
            }
        }


        #region IDataEntity 成员
        public virtual bool IsAdded
        {
            get
            {
                return keyInfoId == 0;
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

        /// <summary>
        /// Also raises IsChanged, so a deleted post is dirty even if no field was edited.
        /// </summary>
        public virtual void MarkAsDeleted()
        {
            keyIsDeleted = true;
            keyIsChanged = true;
        }

        /// <summary>
        /// Clears both marks and leaves field values as they are.
        /// </summary>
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

            BBSInfo castObj = (BBSInfo)obj;

            // Reads the other post's id through InfoId, which returns its field, so the test is
            // plain id equality and two unsaved posts are equal.
            return (castObj != null) &&
                (this.keyInfoId == castObj.InfoId);
        }
        public override int GetHashCode()
        {
            int hash = 57;

            // The result is 1539 times the id's hash, so InfoId 4 gives 6156.
            hash = 27 * hash * this.keyInfoId.GetHashCode();

            return hash;
        }

        #endregion

    }
}
