/*
 * Declares the WCF contract for the image stitching service, whose one operation takes an array of
 * PotoImage and returns a byte array. It also declares the callback signatures used when a
 * KmakeMultires, SpliceProxy or PanoramaImage worker finishes, each receiving that worker and its
 * result item.
 */
using System.ServiceModel;

using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.Wcf.Contracts;

namespace ValnoLio.Model.Business.Panorama.Commons
{
    #region 拼接服务契约
    /// <summary>
    /// 图片拼接服务契约
    /// </summary>
    [ServiceContract(Namespace = "http://ValnoLio.Panorama.StitchWcfServiceHost")]
    public interface IStitchService
    {
        [OperationContract]
        byte[] GetPanoramaImage(PotoImage[] potos);
    }
    #endregion

    #region 定义所需C#的委托
    /// <summary>
    /// 任务完成事件代理
    /// </summary>
    /// <param name="worker"></param>
    /// <param name="result"></param>
    public delegate void WorkCompletedEventHandler(KmakeMultires worker, KmakeItem result);

    /// <summary>
    /// 拼接任务完成事件代理
    /// </summary>
    /// <param name="worker"></param>
    /// <param name="result"></param>
    public delegate void SpliceCompletedEventHandler(SpliceProxy worker, SpliceItem result);

    /// <summary>
    /// 图片转换完成事件代理
    /// </summary>
    /// <param name="worker"></param>
    /// <param name="result"></param>
    public delegate void ImageCompletedEventHandler(PanoramaImage worker, PanoramaItem result);
    #endregion

}
