/*
 * Carries tile download settings as plain get/set properties. It does no validation and sets no
 * defaults beyond the language's own: the range and path start null, numbers start at 0,
 * IsOverwrite starts false and SaveType starts at its zero value. Whoever fills it is responsible
 * for consistent values.
 */
namespace ValnoLio.Panorama.Business.GIS.SatellitePicture.DownloadService
{
    /// <summary>
    /// 下载参数承载类
    /// <para>所有参数都可以在配置文件或界面中完成封装，在此集中放置</para>
    /// </summary>
    public class DownloadParam
    {
        /// <summary>
        /// Left null until assigned, and nothing here checks that a range is present before use.
        /// </summary>
        private WGS84DatumRange _WGS84DatumRange;
        /// <summary>
        /// No check ties MinZoom to MaxZoom, so a MinZoom greater than MaxZoom is accepted as
        /// given.
        /// </summary>
        private int _MinZoom;
        private int _MaxZoom;
        /// <summary>
        /// No unit is attached here, and the value is stored exactly as given.
        /// </summary>
        private int _DownloadInterval;
        private int _WorkItemCount;
        /// <summary>
        /// A value of 0 is accepted, and nothing here enforces a minimum.
        /// </summary>
        private int _RetryCount;
        private int _GoogleVersion;
        private SaveType _SaveType;
        /// <summary>
        /// Stored as given, with no existence check or path normalization.
        /// </summary>
        private string _SavePath;
        /// <summary>
        /// Starts at 0 and accepts any int, negatives included.
        /// </summary>
        private int _SkipCount;
        /// <summary>
        /// Defaults to false until set.
        /// </summary>
        private bool _IsOverwrite;

        public WGS84DatumRange WGS84DatumRange
        {
            get
            {
                return _WGS84DatumRange;
            }
            set
            {
                _WGS84DatumRange = value;
            }
        }

        public int MinZoom
        {
            get
            {
                return _MinZoom;
            }
            set
            {
                _MinZoom = value;
            }
        }

        public int MaxZoom
        {
            get
            {
                return _MaxZoom;
            }
            set
            {
                _MaxZoom = value;
            }
        }

        public int DownloadInterval
        {
            get
            {
                return _DownloadInterval;
            }
            set
            {
                _DownloadInterval = value;
            }
        }

        public int WorkItemCount
        {
            get
            {
                return _WorkItemCount;
            }
            set
            {
                _WorkItemCount = value;
            }
        }

        public int RetryCount
        {
            get
            {
                return _RetryCount;
            }
            set
            {
                _RetryCount = value;
            }
        }

        public int GoogleVersion
        {
            get
            {
                return _GoogleVersion;
            }
            set
            {
                _GoogleVersion = value;
            }
        }

        public SaveType SaveType
        {
            get
            {
                return _SaveType;
            }
            set
            {
                _SaveType = value;
            }
        }

        public string SavePath
        {
            get
            {
                return _SavePath;
            }
            set
            {
                _SavePath = value;
            }
        }

        public int SkipCount
        {
            get
            {
                return _SkipCount;
            }
            set
            {
                _SkipCount = value;
            }
        }

        public bool IsOverwrite
        {
            get
            {
                return _IsOverwrite;
            }
            set
            {
                _IsOverwrite = value;
            }
        }
    }
}
