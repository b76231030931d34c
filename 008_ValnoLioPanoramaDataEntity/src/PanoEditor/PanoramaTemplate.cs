/*
 * Defines a layout template record holding an id, a display name and a file name, with the same
 * dirty and delete tracking as the other entities here. Each setter checks length, then ORs a
 * changed-value test into IsChanged. IsAdded is true while the id is 0, and Equals and GetHashCode
 * rest on the id alone. The template has no child records, so ResetMark clears only its own two
 * flags.
 */
using System;
using ValnoLio.Frameworks.Data;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using System.Runtime.Serialization;

namespace ValnoLio.Panorama.DataEntity.PanoEditor
{
    /// <summary>
    /// IsReference = true lets DataContractSerializer write a template shared by several objects
    /// once and point back to it after that.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(PanoramaTemplate))]
    [Serializable]
    public class PanoramaTemplate : IDataEntity
    {
        private bool keyIsChanged;
        private bool keyIsDeleted;

        #region   字段变量
        private long keyPanoramaTemplateId;
        private string keyPanoramaTemplateName;
        private string keyPanoramaTemplateFileName;
        #endregion


        /// <summary>
        /// Writing the fields directly keeps a new template's IsChanged false.
        /// </summary>
        public PanoramaTemplate()
        {
            keyPanoramaTemplateId = 0;
            keyPanoramaTemplateName = null;
            keyPanoramaTemplateFileName = null;
        }


        #region   属性
        [DataMember]
        public virtual long PanoramaTemplateId
        {
            get
            {
                return keyPanoramaTemplateId;
            }
            set
            {
                IsChanged |= (keyPanoramaTemplateId != (value));
                keyPanoramaTemplateId = value;
            }
        }

        [DataMember]
        public virtual string PanoramaTemplateName
        {
            get
            {
                return keyPanoramaTemplateName;
            }
            set
            {
                if (value != null)
                {
                    // Names may be null or up to 50 characters. A longer one throws before
                    // anything is stored.
                    if (value.Length > 50)
                    {
                        throw new ArgumentOutOfRangeException("PanoramaTemplateName:模板名称无效!", value, value.ToString());
                    }
                }

                IsChanged |= (keyPanoramaTemplateName != value);

                keyPanoramaTemplateName = value;
            }
        }

        [DataMember]
        public virtual string PanoramaTemplateFileName
        {
            get
            {
                return keyPanoramaTemplateFileName;
            }
            set
            {
                if (value != null)
                {
                    // File names get twice the room of names, at most 100 characters, so a
                    // 101-character value throws.
                    if (value.Length > 100)
                    {
                        throw new ArgumentOutOfRangeException("PanoramaTemplateFileName:模板名称无效!", value, value.ToString());
                    }
                }

                IsChanged |= (keyPanoramaTemplateFileName != value);

                keyPanoramaTemplateFileName = value;
            }
        }

        #region IDataEntity 成员
        public virtual bool IsAdded
        {
            get
            {
                // There is no separate new flag: an id of 0 means the row has not been stored yet.
                return keyPanoramaTemplateId == 0;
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

        /// <summary>
        /// Clears both marks without touching any field, so values set earlier stay in place.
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

            PanoramaTemplate castObj = (PanoramaTemplate)obj;

            return (castObj != null) &&
                (this.keyPanoramaTemplateId == castObj.keyPanoramaTemplateId);
        }
        public override int GetHashCode()
        {
            int hash = 57;

            // The result is 1539 times the id's hash, so id 3 yields 4617 and an unsaved template
            // yields 0.
            hash = 27 * hash * this.keyPanoramaTemplateId.GetHashCode();

            return hash;
        }

        #endregion

    }
}
