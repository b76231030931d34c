/*
 * Serializable record that carries one tiling job through the queue: the panorama it belongs to,
 * the image path given to the external tool, its current state string, start and end times,
 * accumulated tool output or error text, and a client identifier.
 */
using System;

namespace ValnoLio.Model.Business.Panorama.Commons
{
    [Serializable]
    public class KmakeItem
    {

        string panoramaNumber;
        /// <summary>
        /// 对应全景编号
        /// </summary>
        public string PanoramaNumber
        {
            get { return panoramaNumber; }
            set { panoramaNumber = value; }
        }

        string imageUrl;
        /// <summary>
        /// 图片地址
        /// </summary>
        public string ImageUrl
        {
            get { return imageUrl; }
            set { imageUrl = value; }
        }

        /// <summary>
        /// Holds one of the KmakeState string constants; the manager and KmakeMultires overwrite it
        /// as the job moves from new to queued, in progress, completed or exception.
        /// </summary>
        string state;
        /// <summary>
        /// 事务状态
        /// </summary>
        public string State
        {
            get { return state; }
            set { state = value; }
        }

        DateTime startTime;
        /// <summary>
        /// 上传开始时间
        /// </summary>
        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        DateTime endTime;
        /// <summary>
        /// 上传结束时间
        /// </summary>
        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        /// <summary>
        /// Built up line by line by the process output handlers, and replaced with a failure text
        /// when starting the tool throws.
        /// </summary>
        string message;
        /// <summary>
        /// 消息
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }


        string clientId;
        /// <summary>
        /// 客户端标识
        /// </summary>
        public string ClientId
        {
            get { return clientId; }
            set { clientId = value; }
        }

    }
}
