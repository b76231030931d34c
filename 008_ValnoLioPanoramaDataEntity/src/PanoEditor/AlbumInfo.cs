/*
 * Stored album record for the editor that links a content string to a browse record and tracks
 * pending edits with three flags. Setting AlbumId or AlbumContent to a different value turns
 * IsChanged on; callers set the flags directly otherwise. Members are virtual so NHibernate can
 * subclass the entity for proxies.
 */
using System.Web.Script.Serialization;
using ValnoLio.Frameworks.Data.NHibernateOrm;

namespace ValnoLio.Panorama.DataEntity.PanoEditor
{
    public class AlbumInfo : IDataEntity
    {
        private long? key_albumId;
        private string key_albumContent;
        private bool key_isChanged;
        private bool key_isAdded;
        private bool key_isDeleted;
        private long? keyBrowsid;
        private PanoramaBrowse keyPanoramaBrowse;

        public AlbumInfo()
        {
            // AlbumId starts at 0, not null, and content starts empty, so assigning those same
            // values later does not mark the record changed.
            key_albumId = 0;
            key_isChanged = false;
            key_isAdded = false;
            key_isDeleted = false;
            key_albumContent = string.Empty;
        }

        #region IObject members
        public virtual long? AlbumId
        {
            get
            {
                return key_albumId;
            }
            set
            {
                // The OR keeps the flag on once it is set. For example, changing content from ""
                // to "a" and back to "" leaves IsChanged true.
                IsChanged |= (key_albumId != value);
                key_albumId = value;
            }
        }
        #endregion

        /// <summary>
        /// 漫游图片目录
        /// </summary>
        public virtual string AlbumContent
        {
            get
            {
                return key_albumContent;
            }
            set
            {
                IsChanged |= (key_albumContent != value);
                key_albumContent = value;
            }
        }

        /// <summary>
        /// 关联实体-漫游ID
        /// </summary>
        public virtual long? BrowseId
        {
            get
            {
                return keyBrowsid;
            }
            // Does not touch IsChanged, and PanoramaBrowse is not updated to match.
            set
            {
                keyBrowsid = value;
            }
        }

        /// <summary>
        /// 关联实体-漫游集合
        /// </summary>
        [ScriptIgnore]
        public virtual PanoramaBrowse PanoramaBrowse
        {
            // ScriptIgnore leaves this out of JavaScriptSerializer output, so serialized albums
            // carry only BrowseId for the link.
            get
            {
                return keyPanoramaBrowse;
            }
            set
            {
                keyPanoramaBrowse = value;
            }
        }


        public virtual bool IsAdded
        {
            get
            {
                return key_isAdded;
            }
            set
            {
                key_isAdded = value;
            }
        }

        public virtual bool IsChanged
        {
            get
            {
                return key_isChanged;
            }
            set
            {
                key_isChanged = value;
            }
        }

        public virtual bool IsDeleted
        {
            get
            {
                return key_isDeleted;
            }
            set
            {
                key_isDeleted = value;
            }
        }

        public virtual void ResetMark()
        {

        }
    }
}
