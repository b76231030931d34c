/*
 * Holds the live progress of one stitching job: task and template ids, names, start time, and the
 * shot's pitch and roll. The constructor seeds MontageState with the not-yet-run text, so a fresh
 * item never reports null.
 */
using System;

namespace ValnoLio.Panorama.DataEntity.PanoEditor
{
    // 任务状态信息数据结构
    public class WorkItemState
    {
        public WorkItemState()
        {
            montageState = "未执行";
        }

        //全景检查状态
        public bool PanoramaCheck { get; set; }
        //当前任务状态
        public long PanoramaTask { get; set; }
        //全景
        public string PanoramaNumber { get; set; }
        //模板
        public long TemplateName { get; set; }
        //执行状态
        private string montageState;
        public string MontageState
        {
            get { return montageState; }
            set { montageState = value; }

        }
        //原始图片
        public string ImageName { get; set; }
        //开始执行时间
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// Unlike in the display rows, pitch and roll stay decimals and ExposureName is an int
        /// here.
        /// </summary>
        public decimal Pitch { get; set; }
        public decimal Roll { get; set; }
        public int SerialNum { get; set; }
        public int ExposureName { get; set; }
    }
}
