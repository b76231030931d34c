/*
 * Carries the filters and paging settings for a reply query as plain auto-properties with no
 * logic. Unset numbers stay 0, Content stays null and ReplyTime stays DateTime.MinValue.
 */
namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    using System;
    /// <summary>
    /// No constructor is declared, so the compiler supplies the default one and no member gets a
    /// starting value other than its type default.
    /// </summary>
    public class BBSReplyQuery
    {
        /// <summary>
        /// 信息ID,0表示查询为查询全部
        /// </summary>
        public long InfoId { get; set; }

        /// <summary>
        /// 回复ID,0表示查询为查询全部
        /// </summary>
        public long ReplyId { get; set; }

        /// <summary>
        /// 回复父ID,0表示查询为查询全部
        /// </summary>
        public long ReplyParentid { get; set; }

        /// <summary>
        /// 回复人ID
        /// </summary>
        public long ManagerId { get; set; }

        /// <summary>
        /// 发布内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 回复时间
        /// </summary>
        public DateTime ReplyTime { get; set; }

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
