/*
 * Holds one serializable tiling job. It names the panorama, the source image and the working
 * folder, and holds the status and message text that KmakeMultires writes back while it runs the
 * job.
 */
using System;

namespace ValnoLio.Panorama.Business.ImageProcessing.Stitch
{
    /// <summary>
    /// 　拆分工作项

    /// </summary>
    [Serializable]
    public class KmakeItem
    {
        private string panoramaNumber;
        ///<summary>
        ///全景号
        /// </summary>
        public string PanoramaNumber
        {
            get { return panoramaNumber; }
            set { panoramaNumber = value; }
        }

        /// <summary>
        /// KmakeMultires passes this path to the batch tool as a single quoted argument, with any
        /// double quotes removed. A null path becomes an empty argument.
        /// </summary>
        private string imageUrl;
        /// <summary>
        ///图片绝对路径
        /// </summary>
        public string ImageUrl
        {
            get { return imageUrl; }
            set { imageUrl = value; }
        }
        /// <summary>
        /// This folder must hold the tool's &lt;point name&gt;.html output, the six marked source
        /// photos and PTGuiTemplate.pts. The whole folder is zipped next to itself and deleted
        /// after a successful upload.
        /// </summary>
        private string subWorkingDir;
        /// <summary>
        ///拆图工作的子文件夹必选 //指定的图片文件夹、将处理后的文件，放当前文件夹
        /// </summary>
        public string SubWorkingDir
        {
            get { return subWorkingDir; }
            set { subWorkingDir = value; }
        }
        /// <summary>
        /// State holds one of the KmakeState strings. Because it is a plain string, compare it
        /// against those fields.
        /// </summary>
        private string state;
        /// <summary>
        /// 工作状态
        /// </summary>
        public string State
        {
            get { return state; }
            set { state = value; }
        }

        private DateTime startTime;
        /// <summary>
        /// 工作开始时间
        /// </summary>
        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }
        private DateTime endTime;
        /// <summary>
        /// 工作完成时间
        /// </summary>
        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }
        /// <summary>
        /// On failure, KmakeMultires overwrites Message with the image path and the exception text.
        /// </summary>
        private string message;
        /// <summary>
        /// 拆分过程信息

        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
        private string clientId;
        /// <summary>
        /// 工作完成客户端ID
        /// </summary>
        public string ClientId
        {
            get { return clientId; }
            set { clientId = value; }
        }
    }
}
