using ValnoLio.Panorama.DataEntity.PanoEditor;
using System.ServiceModel;

namespace ValnoLio.Panorama.Business.ImageProcessing.Stitch
{
    /// <summary>
    /// 缝合服务接口
    /// </summary>
    [ServiceContract(Namespace = "http://ValnoLio.Panorama.Business.ImageProcessing")]
    public interface IStitchService
    {
        /// <summary>
        ///  根据图片拼接
        /// </summary>
        /// <param name="potos"></param>
        /// <returns></returns> 
        [OperationContract]
        bool GetPanoramaImage(PotoImage[] potos, PanoramaPoint panoInfo,string addRess);
    }
}
