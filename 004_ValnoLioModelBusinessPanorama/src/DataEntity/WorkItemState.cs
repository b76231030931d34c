/*
 * WorkItemState is a status record for one panorama across three stages: stitching (montage),
 * image saving and multiresolution processing. The stage states, times and name are plain strings,
 * so their format is set by whoever assigns them. A new instance starts all three stage states at
 * the same initial text, and every other field is null.
 */
namespace ValnoLio.Model.Business.Panorama.DataEntity
{
    /// <summary>
    /// 当前任务状态
    /// </summary>
    public class WorkItemState
    {
        /// <summary>
        /// Gives all three stage states the same starting text, so an unset stage never reads as
        /// null.
        /// </summary>
        public WorkItemState()
        {
            this.saveImageState = "未执行";
            this.multiresState = "未执行";
            this.montageState = "未执行";
        }
        /// <summary>
        /// 全景编号
        /// </summary>
        string panoramaNumber;
        /// <summary>
        /// 全景编号
        /// </summary>
        public string PanoramaNumber
        {
            get { return panoramaNumber; }
            set { panoramaNumber = value; }
        }
        /// <summary>
        /// 拼接 
        /// </summary>
       string montageState;

        /// <summary>
       /// 拼接状态
       /// </summary>
        public string MontageState
        {
            get { return montageState; }
            set { montageState = value; }
        }

        /// <summary>
        /// 图片存储状态
        /// </summary>
        string saveImageState;
        public string SaveImageState
        {
            get { return saveImageState; }
            set { saveImageState = value; }
        }

       

        /// <summary>
        /// 多开处理
        /// </summary>
        string multiresState;
        public string MultiresState
        {
            get { return multiresState; }
            set { multiresState = value; }
        }

        /// <summary>
        /// Held as a string rather than DateTime, so sorting or comparing it depends on the format
        /// the assigner uses.
        /// </summary>
        string beginDateTime;

        /// <summary>
        /// 开始时间
        /// </summary>
        public string BeginDateTime
        {
            get { return beginDateTime; }
            set { beginDateTime = value; }
        }
        string endDateTime;

        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndDateTime
        {
            get { return endDateTime; }
            set { endDateTime = value; }
        }


        string imageName;

        /// <summary>
        /// 图片名称
        /// </summary>
        public string ImageName
        {
            get { return imageName; }
            set { imageName = value; }
        }

        /// <summary>
        /// Identifies the requesting client, matching the ClientId carried by the work items.
        /// </summary>
        string clientId;

        /// <summary>
        /// 客户端id
        /// </summary>
        public string ClientId
        {
            get { return clientId; }
            set { clientId = value; }
        }
    }
}
