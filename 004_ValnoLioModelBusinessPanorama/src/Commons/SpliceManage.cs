/*
 * Runs the stitching stage, the first in the chain, one job at a time. It follows the same pattern
 * as the image-saving manager. DoWork records each SpliceItem and either starts it through a new
 * SpliceProxy on the thread pool or queues it while another item is in Progress. On
 * SpliceWorkCompleted, work_WorkCompleted wraps the output bytes in a PanoramaItem, feeds
 * PanoramaImageManage, and then starts the next queued item. Unlike the image stage, ClearWorkItem
 * here empties the queue as well as the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoLio.Frameworks.Threading.ThreadPool;
using ValnoLio.Frameworks.Collections;
using ValnoLio.Model.Business.Panorama.DataEntity;

namespace ValnoLio.Model.Business.Panorama.Commons
{   
    /// <summary>
    /// 任务与任务队列管理类
    /// </summary>
    public class SpliceManage
    {
        private IThreadPool threadPool = null;
        private QueuePlus<SpliceItem> workQueue = null;
        /// <summary>
        /// Every item added, whatever its state. Finished items remain until a clear call removes
        /// them.
        /// </summary>
        private List<SpliceItem> workItemList = null;
        private static SpliceManage instance = new SpliceManage();
        public static SpliceManage Instance
        {
            get
            {
                return instance;
            }
        }
        public SpliceManage()
        {
            this.threadPool = CustomThreadPool.Instance;
            this.workQueue = new QueuePlus<SpliceItem>();
            this.workItemList = new List<SpliceItem>();
        }
        #region 当前执行和等待执行的任务数
        /// <summary>
        /// 当前执行和等待执行的任务数
        /// </summary>
        public int WorkItemCount
        {
            get
            {
                // Counts only Progress items; new and queued items are not included, so DoWork's
                // own newly added item does not count.
                lock (this.workItemList)
                    return this.workItemList.Count(item => item.State == KmakeState.Progress);
            }
        }
        #endregion

        /// <summary>
        /// 根据全景编号清除任务
        /// </summary>
        public void ClearWorkByPanoramaNumber(string panoramaNumber)
        {
            // Trims the argument but not stored numbers, and removes from workItemList only; a
            // queued match still runs when dequeued. A null argument throws at Trim.
            lock (this.workItemList)
                this.workItemList.RemoveAll(s => s.PanoramaNumber == panoramaNumber.Trim());
        }

        #region 清除任务
        /// <summary>
        /// 清除任务
        /// </summary>
        public void ClearWorkItem()
        {
            // Clearing the queue too means waiting jobs never start; only the running job, if any,
            // will still complete and hand off.
            lock (this.workItemList)
            {
                this.workQueue.Clear();
                this.workItemList.Clear();
            }
        }
        #endregion

        #region 添加任务
        public bool DoWork(SpliceItem workItem)
        {
            lock (this.workItemList)
            {
                // Listed with NewItem state so it is visible to queries but ignored by WorkItemCount.
                this.workItemList.Add(workItem);
                workItem.State = KmakeState.NewItem;
                // For example, with one stitch running the count is 1, so this item is marked Queue
                // and waits.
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
        private void QueueWorkItem(SpliceItem workItem)
        {
            // Marked Progress before submission so concurrent DoWork calls queue behind it.
            workItem.State = KmakeState.Progress;
            workItem.StartTime = DateTime.Now;
            // A new proxy per job, so each job opens its own service channel and its handler is
            // removed when the job completes.
            SpliceProxy worker = new SpliceProxy();
            worker.SpliceWorkCompleted += new SpliceCompletedEventHandler(work_WorkCompleted);
            this.threadPool.QueueWorkItem(new WorkItemCallback(worker.Splice), workItem);
        }
        #endregion

        #region work_WorkCompleted 任务结束时触发
        /// <summary>
        /// 任务完成
        /// </summary>
        private void work_WorkCompleted(SpliceProxy worker, SpliceItem result)
        {
            // Removes the handler from this job's proxy; delegates with the same target and method
            // compare equal.
            worker.SpliceWorkCompleted -= new SpliceCompletedEventHandler(work_WorkCompleted);
            result.EndTime = DateTime.Now;
            // The state is not checked here. After a failed stitch OutImage is null, and the image
            // stage receives an item with a null praImg.
            PanoramaItem item = new PanoramaItem();
            // A fresh PanoramaInfo with only the number set; other fields stay at their defaults.
            PanoramaInfo info = new PanoramaInfo();
            info.PanoramaNumber = result.PanoramaNumber;
            item.praInfo = info;
            item.praImg = result.OutImage;
            item.StartTime = DateTime.Now;
            item.ClientId = result.ClientId;
            // Handoff happens before the next stitch starts, so image jobs are enqueued in
            // stitch-completion order.
            PanoramaImageManage.Instance.DoWork(item);
            // Drops the SpliceItem's reference; the PanoramaItem still holds the same array.
            result.OutImage = null;
            this.ActionNextWorkItem();
        }
        #endregion
        #region ActionNextWorkItem 处理下一个任务
        /// <summary>
        /// 处理下一个任务
        /// </summary>
        private void ActionNextWorkItem()
        {
            SpliceItem workItem;
            // The count check and Dequeue happen under one lock; an empty queue starts nothing.
            lock (this.workItemList)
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
        #region 获取队列
        public List<SpliceItem> GetQueue()
        {
            // Snapshot of waiting items in queue order.
            List<SpliceItem> list = new List<SpliceItem>();
            lock (this.workItemList)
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
        public List<SpliceItem> GetAllWorkItem()
        {
            // Snapshot of all items, finished ones included.
            List<SpliceItem> list = new List<SpliceItem>();
            lock (this.workItemList)
            {
                list.AddRange(this.workItemList);
            }
            return list;
        }
        #endregion


        /// <summary>
        /// 获取正在排队等待处理的任务的个数
        /// </summary>
        public int GetQueueCount()
        {
            // Counts only waiting items, not the running one.
            return this.workQueue.Count;
        }

        /// <summary>
        /// 根据编号查出任务
        /// </summary>
        public SpliceItem GetWorkItemByNumber(string panoramaNumber)
        {
            // Searches a copy outside the lock. Matching is exact with no trimming; it returns the
            // first match or null, and throws if a stored number is null.
            List<SpliceItem> list = new List<SpliceItem>();
            lock (this.workItemList)
            {
                list.AddRange(this.workItemList);
            }
            return list.Where(p => p.PanoramaNumber.Equals(panoramaNumber)).FirstOrDefault();
        }

        /// <summary>
        /// Empty: nothing is released.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
