using System;

namespace ValnoLio.Panorama.Business.GIS.Core.GISWork
{
    /// <summary>
    /// 工作内容项
    /// </summary>
    public class WorkContentItemInfo
    {

        /// <summary>
        /// 从属于某种特殊的类型
        /// </summary>
        public WorkCondition WorkType { get; set; }

        /// <summary>
        /// 工作项的名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 数据实体的ID
        /// </summary>
        public Int64 EntityId { get; set; }

    }
}
