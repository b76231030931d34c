/*
 * Chooses whether downloaded tiles go to file storage or plain files.
 */
namespace ValnoLio.Panorama.Business.GIS.SatellitePicture.DownloadService
{
    /// <summary>
    /// 瓦块图保存方式
    /// </summary>
    public enum SaveType
    {
        FileStorage,
        File
    }
}
