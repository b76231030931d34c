/*
 * SpliceItem carries one stitching job: the source photos go in and the merged image comes out,
 * along with state, times, message and client id. SpliceProxy sets PotoImage to null once the
 * remote call ends and SpliceManage sets OutImage to null after handoff, so the large arrays are
 * dropped from the item as it moves on.
 */
using System;
using ValnoLio.Model.Business.Panorama.DataEntity;

namespace ValnoLio.Model.Business.Panorama.Commons
{
    public class SpliceItem
    {
        /// <summary>
        /// 图片编号
        /// </summary>
        private string panoramaNumber; // 图片编号

        /// <summary>
        /// Key used by SpliceManage for lookup (exact match) and for clearing (trimmed argument).
        /// </summary>
        public string PanoramaNumber
        {
            get { return panoramaNumber; }
            set { panoramaNumber = value; }
        }
        /// <summary>
        /// 拼接照片集合
        /// </summary>
        private PotoImage[] potoImage;
        /// <summary>
        /// 输出图片
        /// </summary>
        private byte[] outImage;

        /// <summary>
        /// Set to null by SpliceProxy after the call, on success and on failure alike.
        /// </summary>
        public PotoImage[] PotoImage
        {
            get { return potoImage; }
            set { potoImage = value; }
        }

        /// <summary>
        /// Null after a failed stitch, and set back to null once SpliceManage has handed the bytes
        /// on.
        /// </summary>
        public byte[] OutImage
        {
            get { return outImage; }
            set { outImage = value; }
        }
        /// <summary>
        /// 任务状态
        /// </summary>
        private string state;

        /// <summary>
        /// Holds KmakeState values: NewItem, then Queue or Progress, then Completed or Exception.
        /// </summary>
        public string State
        {
            get { return this.state; }
            set { this.state = value; }
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime startTime;

        public DateTime StartTime
        {
            get { return this.startTime; }
            set { this.startTime = value; }
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        private DateTime endTime;

        public DateTime EndTime
        {
            get { return this.endTime; }
            set { this.endTime = value; }
        }
        /// <summary>
        /// 任务消息
        /// </summary>
        private string message;

        /// <summary>
        /// Set only when the stitch fails; it holds the exception message.
        /// </summary>
        public string Message
        {
            get { return this.message; }
            set { this.message = value; }
        }

        /// <summary>
        /// 图片名称
        /// </summary>
        private string imageName;

        public string ImageName
        {
            get { return this.imageName; }
            set { this.imageName = value; }
        }

        private string clientId;

        /// <summary>
        /// Copied to the PanoramaItem built on completion.
        /// </summary>
        public string ClientId
        {
            get { return this.clientId; }
            set { this.clientId = value; }
        }
    }
}
