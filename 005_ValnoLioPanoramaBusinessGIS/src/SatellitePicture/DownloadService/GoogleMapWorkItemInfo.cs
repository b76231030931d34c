using System;

namespace ValnoLio.Panorama.Business.GIS.SatellitePicture.DownloadService
{
    /// <summary>
    /// GoogleMapWorkItemInfo
    /// </summary>
    public class GoogleMapWorkItemInfo
    {
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 级别
        /// </summary>
        public int Zoom { get; set; }

        /// <summary>
        /// AllTiles
        /// </summary>
        public int AllTiles { get; set; }

        /// <summary>
        /// 成功的数量
        /// </summary>
        public int Successfuls { get; set; }

        /// <summary>
        /// 失败的数量
        /// </summary>
        public int Losses { get; set; }

        /// <summary>
        /// 进度
        /// </summary>
        public int Progress { get; set; }

    }
}
