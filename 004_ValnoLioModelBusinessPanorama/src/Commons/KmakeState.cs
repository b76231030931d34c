/*
 * String constants naming the states a tiling or image-save job passes through; KmakeItem.State
 * and PanoramaItem.State hold these values, and the manager compares them with ==.
 */
using System;
using System.Collections.Generic;

namespace ValnoLio.Model.Business.Panorama.Commons
{
    /// <summary>
    /// 瓦块匹配状态
    /// </summary>
    public class KmakeState
    {
        /// <summary>
        /// 新建事务
        /// </summary>
        public static readonly string NewItem = "新建任务";
        /// <summary>
        /// 完成
        /// </summary>
        public static readonly string Completed = "工作完成";
        /// <summary>
        /// 任务中
        /// </summary>
        public static readonly string Progress = "正在工作";
        /// <summary>
        /// 工作中
        /// </summary>
        public static readonly string Working = "工作中";
        /// <summary>
        /// 等待队列
        /// </summary>
        public static readonly string Queue = "队列中等待";

        /// <summary>
        /// Set when ToMultires or SaveImage catches an exception.
        /// </summary>
        public static readonly string Exception = "工作异常";

    }
}
