/*
 * Declares a request-reply WCF contract. Query operations read programs, shoot works and panorama
 * infos, either all of them or by id or parent id. Save operations persist one entity or a batch.
 * The remaining operations take in images and report or clear the processing state. Every
 * operation has an out string, which WCF sends back in the reply next to any result, so callers
 * get it even from void methods.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using ValnoLio.Frameworks.Data;
using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.Commons;

namespace ValnoLio.Model.Business.Panorama.Wcf.Contracts
{
    /// <summary>
    /// The explicit Name sets the contract name published in metadata, so renaming the interface
    /// does not change what clients bind to.
    /// </summary>
    [ServiceContract(Name = "PanoramaProviderService")]
    public interface IPanoramaProviderService
    {
        #region Query Methods

        [OperationContract]
        IList<PanoramaInfo> GetAllInfos(out string returnMsg);

        [OperationContract]
        IList<PanoramaProgram> GetAllPanoramaPrograms(out string returnMsg);

        [OperationContract]
        PanoramaProgram GetPanoramaProgramById(long panoramaProgramId, out string returnMsg);

        [OperationContract]
        IList<ShootWork> GetAllShootWorks(out string returnMsg);

        [OperationContract]
        IList<ShootWork> GetShootWorksByProgramId(long panoramaProgramId, out string returnMsg);

        [OperationContract]
        ShootWork GetShootWorkById(long shootWorkId, out string returnMsg);

        [OperationContract]
        IList<PanoramaInfo> GetInfosByShootWorkId(long shootId, out string returnMsg);

        [OperationContract]
        PanoramaInfo GetPanoramaInfoById(long panoramaInfoId, out string returnMsg);


        #endregion

        #region Save Methods

        /// <summary>
        /// No operation is marked one-way, so a caller waits until the save returns and the reply
        /// brings returnMsg back.
        /// </summary>
        [OperationContract]
        void SavePanoramaProgram(PanoramaProgram panoramaProgram, out string returnMsg);

        [OperationContract]
        void SavePanoramaPrograms(IEnumerable<PanoramaProgram> panoramaPrograms, out string returnMsg);

        [OperationContract]
        void SaveShootWork(ShootWork shootWork, out string returnMsg);

        [OperationContract]
        void SaveShootWorks(IEnumerable<ShootWork> ShootWorks, out string returnMsg);

        [OperationContract]
        void SavePanoramaInfo(PanoramaInfo panoramaInfo, out string returnMsg);

        [OperationContract]
        void SavePanoramaInfos(IEnumerable<PanoramaInfo> panoramaInfos, out string returnMsg);

        #endregion
        /// <summary>
        /// The images come as an array, with one image name passed separately; the bool result and
        /// returnMsg report the outcome.
        /// </summary>
        [OperationContract]
        bool PanoramaHandle(string clientId, PanoramaInfo panoramaInfo, PotoImage[] potoImage, string imageName, out string returnMsg);

        [OperationContract]
        PanoramaItem GetWorkItemByNumber(string PanoramaNumber, out string returnMsg);

        [OperationContract]
        int GetWorkItemCount(out string returnMsg);
        /// <summary>
        /// 获取工作项的状态，传进来clientId
        /// </summary>
        [OperationContract]
        IList<WorkItemState> GetWorkItemState(string clientId, out string returnMsg);

        [OperationContract]
        int GetSpliceCount(out string returnMsg);
        /// <summary>
        /// Takes no clientId, unlike GetWorkItemState, so its parameters do not limit the clearing
        /// to one client.
        /// </summary>
        [OperationContract]
        void ClearWorkItem(out string returnMsg);
    }
}
