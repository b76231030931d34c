using System.ComponentModel;

namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    /// <summary>
    /// BBS信息类型
    /// </summary>
    public enum BBSInfoType
    {
        /// <summary>
        /// 全部
        /// </summary>
        [Description("全部")]
        All=0,
        /// <summary>
        /// 文章
        /// </summary>
        [Description("文章")]
        Article = 1,
        /// <summary>
        /// 活动
        /// </summary>
        [Description("活动")]
        Activity =2,
        /// <summary>
        /// 租房
        /// </summary>
        [Description("租房")]
        Rent = 3,
        /// <summary>
        /// 兼职
        /// </summary>
        [Description("兼职")]
        PartJob = 4,
        /// <summary>
        /// 投票
        /// </summary>
        [Description("投票")]
        Vote = 5,
    }
}
