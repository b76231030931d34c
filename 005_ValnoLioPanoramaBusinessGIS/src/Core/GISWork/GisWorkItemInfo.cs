/*
 * Holds a settable copy of a work item's identity, type, condition, progress, messages and timing,
 * with content entries carried as typed WorkContentItemInfo records holding a name and a numeric
 * entity ID instead of raw ID strings.
 */
using System;
using System.Collections.Generic;

namespace ValnoLio.Panorama.Business.GIS.Core.GISWork
{
    /// <summary>
    /// Unlike GisWorkItem, where WorkContent is the ID list, here the list is WorkContentItemInfo
    /// and WorkContent is the string description.
    /// </summary>
    public class GisWorkItemInfo : IGisWorkItemInfo
    {

        /// <summary>
        /// 获取工作项的id
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// 获取或设置工作内容的绘制类型
        /// </summary>
        public WorkItemType WorkType { get; set; }
        /// <summary>
        /// 获取或设置进度信息
        /// </summary>
        public WorkState State { get; set; }

        /// <summary>
        /// 获取或设置工作项的名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 获取或设置绘制的条件
        /// </summary>
        public WorkCondition Condition { get; set; }

        /// <summary>
        /// 获取或设置工作的内容ID列表(如LineGUID)
        /// </summary>
        public List<WorkContentItemInfo> WorkContentItemInfo { get; set; }

        /// <summary>
        /// 对工作内容的描述，形如JSON格式
        /// 
        /// Delete:如果是Delete按区域来，那么是一个范围
        /// Delete:如果是Delete按现场点或者线路来，那么是按照一个三维矩阵来删除
        /// </summary>
        public string WorkContent { get; set; }

        /// <summary>
        /// 获取或设置进度值
        /// </summary>
        public int ProgressPercentage { get; set; }
        /// <summary>
        /// 获取或设置提示信息
        /// </summary>
        public string MessageContent { get; set; }
        /// <summary>
        /// 获取或设置错误信息
        /// </summary>
        public string MessageInfo { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

    }
}
