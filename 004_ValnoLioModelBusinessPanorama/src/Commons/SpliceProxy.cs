/*
 * SpliceProxy is a WCF client for IStitchService that also serves as the thread-pool callback.
 * Splice takes the SpliceItem, calls GetPanoramaImage to get the merged bytes from the remote
 * service, and records either the image and Completed or a message and Exception. In finally it
 * drops the source photos and raises SpliceWorkCompleted, so the manager hears about every job,
 * failed or not, on the pool thread.
 */
using System;
using System.ServiceModel;
using ValnoLio.Model.Business.Panorama.DataEntity;

namespace ValnoLio.Model.Business.Panorama.Commons
{
    public class SpliceProxy : ClientBase<IStitchService>, IStitchService
    {
        #region 事件定义
        public event SpliceCompletedEventHandler SpliceWorkCompleted;
        #endregion
        private SpliceItem workItem;
        /// <summary>
        /// 工作实体
        /// </summary>
        public SpliceItem WorkItem
        {
            get { return workItem; }
            set { workItem = value; }
        }
        /// <summary>
        /// The object parameter and return value fit WorkItemCallback; the return value is always
        /// true.
        /// </summary>
        public object Splice(object workItem)
        {
            // The `as` cast gives null for anything that is not a SpliceItem, and the next line
            // then throws.
            this.WorkItem = workItem as SpliceItem;
            this.WorkItem.State = KmakeState.Progress;
            // Locks on the item object itself for the whole call, including the completion event.
            lock (workItem)
            {
                try
                {
                    PotoImage[] poto = this.WorkItem.PotoImage;
                    byte[] mergedPic = GetPanoramaImage(poto);
                    // Ends this job's session at the stitch service; each job has its own proxy.
                    Close();
                    this.WorkItem.OutImage = mergedPic;
                    this.WorkItem.State = KmakeState.Completed;
                }
                catch (Exception e)
                {
                    // A refused call ends its session too, and a faulted channel is released;
                    // a proxy that never opened has none.
                    if (State == CommunicationState.Opened || State == CommunicationState.Faulted)
                    {
                        Abort();
                    }
                    this.WorkItem.OutImage = null;
                    this.WorkItem.Message = string.Format("调用拼接服务失败，失败原因:{0}", e.Message);
                    this.WorkItem.State = KmakeState.Exception;
                }
                finally
                {
                    this.WorkItem.PotoImage = null;
                    // Raised from finally on success and failure alike. The handler runs on this
                    // pool thread while the item lock is still held.
                    SpliceWorkCompleted(this, this.WorkItem);
                }
            }
            return true;
        }
        public byte[] GetPanoramaImage(PotoImage[] potos)
        {
            byte[] image = null;
            try
            {
                // Opens the channel on first use; a proxy that is already open reuses it.
                if (State != CommunicationState.Opened)
                {
                    Open();
                }
                image = Channel.GetPanoramaImage(potos);
               
                return image;
            }
            catch (Exception ex)
            {
                // Rethrows with the same message and the original as InnerException; Splice
                // catches it and records only the message.
                throw new Exception(ex.Message, ex);
            }
        }
    }
}
