/*
 * Declares the WCF contract for the image stitching service, whose one operation takes an array of
 * PotoImage and returns a byte array. It also declares the callback signature used when a
 * SpliceProxy worker finishes, receiving that worker and its result item (the KmakeMultires and
 * PanoramaImage ones are declared beside those classes).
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
    /// 拼接任务完成事件代理
    /// </summary>
    /// <param name="worker"></param>
    /// <param name="result"></param>
    public delegate void SpliceCompletedEventHandler(SpliceProxy worker, SpliceItem result);
    #endregion

}
