/*
 * Carries the filter and paging settings for a forum-post query from the caller to whatever builds
 * the query. It is a plain holder with no logic, so every value reaches that builder exactly as
 * set.
 */
namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    /// <summary>
    /// Every member is an auto-property with no checks, so 0, null and false stay as defaults until
    /// set; Type takes values of any enum type, and one array may mix enum types.
    /// </summary>
    public class BBSInfoQuery
    {
        /// <summary>
        /// 信息ID,0表示查询为查询全部
        /// </summary>
        public long InfoId { get; set; }

        /// <summary>
        /// 校园ID
        /// </summary>
        public long CampusId { get; set; }

        /// <summary>
        /// 信息标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 发布人ID
        /// </summary>
        public long ManagerId { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public System.Enum[] Type { get; set; }

        /// <summary>
        /// 查询开始页数，0表示不设置
        /// </summary>
        public int CurrentIndex { get; set; }

        /// <summary>
        /// 查询时是否分页，0表示不设置
        /// </summary>
        public bool isPage { get; set; }

        /// <summary>
        /// 查询时每页的记录数，0表示不设置
        /// </summary>
        public int PageSize { get; set; }
    }
}
