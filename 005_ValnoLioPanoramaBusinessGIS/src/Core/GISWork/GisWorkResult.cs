/*
 * Tracks the state, progress percentage, messages and timing of one work item. The internal
 * constructor ties it to its item and starts progress at 0.
 */
using System;

namespace ValnoLio.Panorama.Business.GIS.Core.GISWork
{
    public class GisWorkResult
    {
        internal GisWorkResult(GisWorkItem item)
        {
            GisWork = item;
            // 进度值
            ProgressPercentage = 0;
        }

        public Guid WorkItemId
        {
            // Returns Guid.Empty if the result was constructed with a null item.
            get { return GisWork == null ? Guid.Empty : GisWork.Id; }
        }

        public GisWorkItem GisWork { get; private set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public WorkState State { get; set; }
        public int ProgressPercentage { get; set; }
        public string MessageContent { get; set; }
        public string MessageInfo { get; set; }
    }
}
