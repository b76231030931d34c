/*
 * Runs the image-saving stage one job at a time. DoWork records every PanoramaItem in
 * workItemList. If no item is in Progress, it starts the item on the shared thread pool; otherwise
 * it marks the item Queue and puts it in workQueue. When a PanoramaImage worker raises
 * WorkCompleted, work_WorkCompleted stamps the end time, builds a KmakeItem from the number, URL
 * and client id, and passes it to KmakeMultiresManage.Instance.DoWork. It then dequeues and starts
 * the next waiting item. Finished items stay in workItemList, so the query methods report them
 * until a clear call removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Frameworks.Threading.ThreadPool;
using ValnoLio.Frameworks.Collections;

namespace ValnoLio.Model.Business.Panorama.Commons
{
    /// <summary>
    /// 全景图像处理类
    /// </summary>
    public class PanoramaImageManage
    {
        /// <summary>
        /// The shared CustomThreadPool instance. Only the Progress check in DoWork and the chaining
        /// in work_WorkCompleted keep this stage to one job at a time.
        /// </summary>
        private IThreadPool threadPool = null;
        private QueuePlus<PanoramaItem> workQueue = null;
        /// <summary>
        /// Holds every item added through DoWork, whatever its state. Only
        /// ClearWorkByPanoramaNumber and ClearWorkItem remove entries.
        /// </summary>
        private List<PanoramaItem> workItemList = null;
        /// <summary>
        /// Created eagerly when the type is first used. The public constructor can still build
        /// separate managers, each with its own list and queue.
        /// </summary>
        private static PanoramaImageManage instance = new PanoramaImageManage();
        public static PanoramaImageManage Instance
        {
            get
            {
                return instance;
            }
        }
        public PanoramaImageManage()
        {
            this.threadPool = CustomThreadPool.Instance;
            this.workQueue = new QueuePlus<PanoramaItem>();
            this.workItemList = new List<PanoramaItem>();
        }
        public int WorkItemCount
        {
            get
            {
                // Counts only items in Progress, so NewItem, Queue and finished items are ignored.
                // For example, one running and two queued items give 1.
                lock (this.workItemList)
                    return this.workItemList.Count(item => item.State == KmakeState.Progress);
            }
        }

        /// <summary>
        /// 根据全景编号清除任务
        /// </summary>
        public void ClearWorkByPanoramaNumber(string panoramaNumber)
        {
            // Trims only the argument; stored numbers are compared exactly as they are. For
            // example, " P01 " removes items numbered "P01" but not " P01". Entries are removed
            // from workItemList only, so a matching item in workQueue is still dequeued and run
            // later. A null argument throws at Trim.
            lock (this.workItemList)
                this.workItemList.RemoveAll(s => s.praInfo.PanoramaNumber == panoramaNumber.Trim());
        }
        public int GetQueueCount()
        {
            return this.workQueue.Count;
        }
        /// <summary>
        /// 清除任务
        /// </summary>
        public void ClearWorkItem()
        {
            // Empties workItemList only; items waiting in workQueue are still started as earlier
            // jobs complete.
            lock (this.workItemList)
                this.workItemList.Clear();
        }

        #region 添加任务
        /// <summary>
        /// Always returns true, whether the item started at once or was queued.
        /// </summary>
        public bool DoWork(PanoramaItem workItem)
        {
            // The item is listed before the check, but its NewItem state keeps it out of
            // WorkItemCount, so it does not block itself.
            lock (this.workQueue.SyncRoot)
            {
                lock (this.workItemList)
                    this.workItemList.Add(workItem);
                workItem.State = KmakeState.NewItem;
                // With no item in Progress and none waiting the item starts now; with one running,
                // the count is 1 and the item waits in the queue, as it does behind waiting items.
                if (WorkItemCount < 1 && this.workQueue.Count == 0) // 可以执行
                {
                    this.QueueWorkItem(workItem);
                }
                else // 否则添加到队列，等待执行
                {
                    workItem.State = KmakeState.Queue;
                    this.workQueue.Enqueue(workItem);
                }
            }
            return true;

        }
        #endregion

        #region 添加任务
        /// <summary>
        /// 添加任务
        /// </summary>
        private void QueueWorkItem(PanoramaItem workItem)
        {
            // Progress is set before the item goes to the pool, so any DoWork call from now on
            // sees a running item and queues behind it.
            workItem.State = KmakeState.Progress;
            workItem.StartTime = DateTime.Now;
            // Each job gets a new worker, so each subscription has exactly one owner, and
            // work_WorkCompleted removes it.
            PanoramaImage worker = new PanoramaImage();
            worker.WorkCompleted += new ImageCompletedEventHandler(work_WorkCompleted);
            // SaveImage runs on a pool thread with the item as its state argument; the result
            // comes back only through WorkCompleted.
            this.threadPool.QueueWorkItem(new WorkItemCallback(worker.SaveImage), workItem);
        }
        #endregion

       
        #region DoWork 任务结束时触发
        /// <summary>
        /// 任务完成
        /// </summary>
        private void work_WorkCompleted(PanoramaImage worker, PanoramaItem result)
        {
            // A new delegate instance still removes the handler, because delegates with the same
            // target and method compare equal.
            worker.WorkCompleted -= new ImageCompletedEventHandler(work_WorkCompleted);
            result.EndTime = DateTime.Now;
            // StartTime here is the time of handoff to the next stage, not when this item began.
            KmakeItem item = new KmakeItem();
            item.PanoramaNumber = result.praInfo.PanoramaNumber;
            item.ImageUrl = result.ImageUrl;
            item.StartTime = DateTime.Now;
            item.ClientId = result.ClientId;
            // The next stage is fed before the next queued item starts, so its items arrive in the
            // order this stage completes them.
            KmakeMultiresManage.Instance.DoWork(item);
            // Runs on the pool thread that completed the job, which keeps items moving in FIFO
            // order without a separate dispatcher.
            this.ActionNextWorkItem();
        }
        #endregion
        #region ActionNextWorkItem 处理下一个任务
        /// <summary>
        /// 处理下一个任务
        /// </summary>
        private void ActionNextWorkItem()
        {
            PanoramaItem workItem;
            // Holding SyncRoot keeps the count check and the Dequeue together. With an empty queue
            // nothing starts, and the next DoWork call decides by WorkItemCount.
            lock (this.workQueue.SyncRoot)
            {
                if (this.workQueue.Count > 0)
                {
                    workItem = this.workQueue.Dequeue();
                    QueueWorkItem(workItem);
                }
            }
        }
        #endregion
        #region  获取队列
        /// <summary>
        /// 获取队列
        /// </summary>
        public List<PanoramaItem> GetQueue()
        {
            // Returns a snapshot of waiting items in queue order; changing the returned list does
            // not touch the queue.
            List<PanoramaItem> list = new List<PanoramaItem>();
            lock (this.workQueue.SyncRoot)
            {
                list.AddRange(this.workQueue);
            }
            return list;
        }
        #endregion
        #region 获取所有任务
        /// <summary>
        /// 获取所有任务
        /// </summary>
        public List<PanoramaItem> GetAllWorkItem()
        {
            // Snapshot of all recorded items, finished ones included, in the order they were
            // added.
            List<PanoramaItem> list = new List<PanoramaItem>();
            lock (this.workItemList)
            {
                list.AddRange(this.workItemList);
            }
            return list;
        }
        #endregion

        /// <summary>
        /// 根据编号 查出任务
        /// </summary>
        public PanoramaItem GetWorkItemByNumber(string PanoramaNumber)
        {
            // Copies the list under the lock and searches the copy outside it. Matching is exact
            // and case-sensitive, with no trimming. It returns the first match in insertion order,
            // or null if none match.
            List<PanoramaItem> list = new List<PanoramaItem>();
            lock (this.workItemList)
            {
                 list.AddRange(this.workItemList);
            }
            return list.Where(p => p.praInfo.PanoramaNumber.Equals(PanoramaNumber) ).FirstOrDefault();
        }

        /// <summary>
        /// Empty: the manager releases nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// 全景图像处理过程中的工作单元类
    /// </summary>
    public class PanoramaItem
    {
        /// <summary>
        /// Only PanoramaNumber is read from this in the manager.
        /// </summary>
        private PanoramaInfo panoramaInfo;
        /// <summary>
        /// 图片数据
        /// </summary>
        private byte[] panoramaImage;
        private DateTime startTime;
        private string imageUrl;
        /// <summary>
        /// Holds KmakeState values as strings.
        /// </summary>
        private string state;
        private DateTime endTime;
        private string message;
        private string clientId;

        public PanoramaInfo praInfo
        {
            get { return this.panoramaInfo; }
            set { this.panoramaInfo = value; }
        }

        public byte[] praImg
        {
            get { return this.panoramaImage; }
            set { this.panoramaImage = value; }
        }
        public DateTime StartTime
        {
            get { return this.startTime; }
            set { this.startTime = value; }
        }
        public string ImageUrl
        {
            get { return this.imageUrl; }
            set { this.imageUrl = value; }
        }

        public string State
        {
            get { return this.state; }
            set { this.state = value; }
        }
        public DateTime EndTime
        {
            get { return this.endTime; }
            set { this.endTime = value; }
        }
        public string Message
        {
            get { return this.message; }
            set { this.message = value; }
        }
        /// <summary>
        /// Copied into the KmakeItem so the next stage keeps the requesting client.
        /// </summary>
        public string ClientId
        {
            get { return this.clientId; }
            set { this.clientId = value; }
        }
    } 
  
}
