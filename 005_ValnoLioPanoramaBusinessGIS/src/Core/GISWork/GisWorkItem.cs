/*
 * Describes one unit of GIS work. Creation sets a fresh GUID, the launch time and an empty ID
 * list, and builds a GisWorkResult that points back at the item, so the item and its result stay
 * paired for the item's lifetime. Callers fill in the work type, condition and content IDs, while
 * the task type can be set only through the constructor.
 */
using System;
using System.Collections.Generic;

namespace ValnoLio.Panorama.Business.GIS.Core.GISWork
{
    /// <summary>
    /// 引擎的工作项内容
    /// </summary>
    public class GisWorkItem
    {
        public GisWorkItem()
        {
            Id = Guid.NewGuid();
            Launch = DateTime.Now;
            // Starting with an empty list lets callers add IDs directly and lets workers loop over
            // it without null checks.
            WorkContent = new List<string>();
            Result = new GisWorkResult(this);
        }
        /// <summary>
        /// 根据绘制类型创建工作项
        /// </summary>
        /// <param name="taskType"></param>
        public GisWorkItem(TaskType taskType)
            : this()
        {
            TaskType = taskType;
        }

        /// <summary>
        /// 获取工作项的id
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// 获取或设置工作项的名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 操作该工作项的用户id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 工作项发起时间
        /// </summary>
        public DateTime Launch { get; private set; }

        /// <summary>
        /// 获取该工作项的绘制类型
        /// </summary>
        public TaskType TaskType { get; private set; }

        /// <summary>
        /// 获取或设置工作内容的绘制类型
        /// </summary>
        public WorkItemType WorkType { get; set; }

        /// <summary>
        /// 获取或设置绘制的条件
        /// </summary>
        public WorkCondition Condition { get; set; }

        /// <summary>
        /// 获取或设置工作的内容ID列表(如LineGUID)
        /// </summary>
        public List<string> WorkContent { get; set; }

        /// <summary>
        /// 对工作内容的描述，形如JSON格式
        /// 
        /// Delete:如果是Delete按区域来，那么是一个范围
        /// Delete:如果是Delete按现场点或者线路来，那么是按照一个三维矩阵来删除
        /// </summary>
        /// <value>
        /// The work content info.
        /// </value>
        public string WorkContentInfo { get; set; }

        /// <summary>
        /// Created once in the constructor and never replaced, so progress and messages written by
        /// a worker stay with this item.
        /// </summary>
        public GisWorkResult Result { get; private set; }


    }
}
