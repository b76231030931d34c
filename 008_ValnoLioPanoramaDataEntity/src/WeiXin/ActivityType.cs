using System;
using System.ComponentModel;

namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    /// <summary>
    /// 活动类型
    /// </summary>
    [Flags]
    public enum ActivityType
    {
        /// <summary>
        /// 全部
        /// </summary>
        [Description("全部")]
        All = 0,
        /// <summary>
        /// 讲座
        /// </summary>
        [Description("讲座")]
        Chair = 1,
        /// <summary>
        /// 歌舞比赛
        /// </summary>
        [Description("歌舞比赛")]
        SingAnDance = 2,
        /// <summary>
        /// 路演
        /// </summary>
        [Description("路演")]
        RoadShow = 3,
        /// <summary>
        /// 体育赛事
        /// </summary>
        [Description("体育赛事")]
        SportsEvents = 4,
    }
}
