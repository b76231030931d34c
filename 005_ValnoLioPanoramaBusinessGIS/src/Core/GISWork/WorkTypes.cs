/*
 * Holds the enumerations for GIS drawing work items and the IGisWorkItemInfo contract that reports
 * one item: its kind of drawing, how the IDs in WorkContent are read, its state, timing, progress
 * and messages. In WorkItemType, 点 has the same value as ReDraw, so code that sees only the number
 * cannot tell them apart. Enum.ToString or a switch on that value may give either name.
 */
using System;
using System.Collections.Generic;

namespace ValnoLio.Panorama.Business.GIS.Core.GISWork
{
    /// <summary>
    /// 工作内容的绘制类型
    /// </summary>
    public enum WorkItemType
    {
        Add,
        Delete,
        Draw,
        ReDraw,
        /// <summary>
        /// 绘制新导入任务的点和连接线：与 ReDraw 同值，由 TaskGisWorker 的绘制分支处理
        /// </summary>
        点 = ReDraw
    }

    /// <summary>
    /// 绘制条件：WorkContent 中的ID按任务或按全景点读取
    /// </summary>
    public enum WorkCondition
    {
        None,
        ByTask,
        ByPanorama
    }

    /// <summary>
    /// 工作项状态
    /// </summary>
    public enum WorkState
    {
        NewItem,
        Queue,
        Progress,
        Completed,
        Error,
        Exception
    }

    /// <summary>
    /// 工作项的发起类型
    /// </summary>
    public enum TaskType
    {
        System
    }

    /// <summary>
    /// 工作项信息
    /// </summary>
    public interface IGisWorkItemInfo
    {
        Guid Id { get; set; }
        WorkItemType WorkType { get; set; }
        WorkState State { get; set; }
        string Name { get; set; }
        WorkCondition Condition { get; set; }
        List<WorkContentItemInfo> WorkContentItemInfo { get; set; }
        string WorkContent { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        int ProgressPercentage { get; set; }
        string MessageContent { get; set; }
        string MessageInfo { get; set; }
    }
}
