/*
 * Process-wide manager that runs tiling jobs one at a time. DoWork records every job in
 * workItemList and either starts it at once on the shared custom thread pool or parks it in
 * workQueue when a job is already in progress. Each started job gets its own KmakeMultires, whose
 * WorkCompleted event stamps the end time and starts the next queued job, so the queue drains by
 * completion chaining rather than by a polling thread. workItemList keeps finished jobs too, so a
 * job's status can be looked up by panorama number until it is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoLio.Frameworks.Collections;
using ValnoLio.Frameworks.Threading.ThreadPool;

namespace ValnoLio.Model.Business.Panorama.Commons
{
    public class KmakeMultiresManage
    {
        /// <summary>
        /// Created eagerly when the type is first used; Instance returns this one shared object.
        /// </summary>
        private static KmakeMultiresManage instance = new KmakeMultiresManage();
        public static KmakeMultiresManage Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// 线程池
        /// </summary>
        IThreadPool threadPool = null;
        /// <summary>
        /// 队列
        /// </summary>
        QueuePlus<KmakeItem> workQueue = null;


        /// <summary>
        /// 工作任务集合处理列表
        /// </summary>
        List<KmakeItem> workItemList = null;
        /// <summary>
        /// 初始化kmake拆分瓦块队列
        /// </summary>
        public KmakeMultiresManage()
        {
            threadPool = ValnoLio.Frameworks.Threading.ThreadPool.CustomThreadPool.Instance;
            workQueue = new QueuePlus<KmakeItem>();
            workItemList = new List<KmakeItem>();
        }


        /// <summary>
        /// 通过照片编码清空工作任务
        /// </summary>
        /// <param name="panoramaNumber"></param>
        public void ClearWorkByPanoramaNumber(string panoramaNumber)
        {
            // Removes every tracked entry with that number, finished or not; workQueue is
            // untouched, so a queued item removed here can still be dequeued and run.
            lock (workItemList)
            {
                workItemList.RemoveAll(s => s.PanoramaNumber == panoramaNumber);
            }
        }
        /// <summary>
        /// 获取队列数
        /// </summary>
        /// <returns></returns>
        public int GetQueueCount()
        {
            return workQueue.Count;
        }
        /// <summary>
        /// 清空工作任务
        /// </summary>
        public void ClearWorkItem()
        {
            // Clears only the tracking list; items still waiting in workQueue keep running as jobs
            // finish.
            lock (workItemList)
            {
                workItemList.Clear();
            }
        }

        /// <summary>
        /// 获取正在工作的任务
        /// </summary>
        public int WorkItemCount
        {
            get
            {
                lock (workItemList)
                {
                    // Counts only items whose state is exactly KmakeState.Progress; new, queued,
                    // completed and failed items are ignored.
                    return workItemList.Count(s => s.State == KmakeState.Progress);
                }
            }
        }
        /// <summary>
        /// 工作事务
        /// </summary>
        /// <param name="workItem">工作事务</param>
        /// <returns></returns>
        public bool DoWork(KmakeItem workItem)
        {
            // The item is tracked before its state is set, so it appears in lookups even when it
            // ends up queued.
            lock (this.workItemList)
            {
                this.workItemList.Add(workItem);
            }
            workItem.State = KmakeState.NewItem;
            // The limit is one running job. Example: the first call finds 0 in progress and starts
            // its job; a second call while that job runs finds 1 and queues, as does a call that
            // finds jobs waiting.
            lock (workQueue.SyncRoot)
            {
                if (WorkItemCount < 1 && workQueue.Count == 0)//判断线程是否忙限额
                {
                    QueueWorkItem(workItem);
                }
                else
                {
                    workItem.State = KmakeState.Queue;
                    workQueue.Enqueue(workItem);
                }
            }
            return true;
        }
        /// <summary>
        /// 队列事务
        /// </summary>
        /// <param name="workItem">拆分瓦块工作事务</param>
        private void QueueWorkItem(KmakeItem workItem)
        {
            // Set before the callback runs, so WorkItemCount counts the job as busy at once and a
            // following DoWork queues instead of starting a second job.
            workItem.State = KmakeState.Progress;
            workItem.StartTime = DateTime.Now;
            KmakeMultires multires = new KmakeMultires();
            //工作完成出发
            multires.WorkCompleted += new WorkCompletedEventHandler(work_WorkCompleted);
            // ToMultires runs on a pool thread with workItem as its state argument; completion
            // comes back through work_WorkCompleted.
            threadPool.QueueWorkItem(new WorkItemCallback(multires.ToMultires), workItem);

        }

        /// <summary>
        /// 拆分瓦块工作结束事件
        /// </summary>
        private void work_WorkCompleted(KmakeMultires worker, KmakeItem result)
        {
            // Removing with a new delegate instance works because delegate removal matches on
            // target and method; the finished worker is left with no handlers.
            worker.WorkCompleted -= new WorkCompletedEventHandler(work_WorkCompleted);

            result.EndTime = DateTime.Now;
            // Runs on the pool thread that finished the job, so the next job is queued from there.
            ActionNextWorkItem();
        }
        /// <summary>
        /// 激发下一个任务
        /// </summary>
        private void ActionNextWorkItem()
        {
            // Dequeue and start happen together under SyncRoot, so two completions cannot take the
            // same item.
            lock (workQueue.SyncRoot)
            {
                if (workQueue.Count > 0)
                {
                    KmakeItem workItem = workQueue.Dequeue();
                    QueueWorkItem(workItem);
                }
            }
        }

        /// <summary>
        /// 获取队列
        /// </summary>
        /// <returns></returns>
        public List<KmakeItem> GetQueue()
        {
            List<KmakeItem> workItemList = new List<KmakeItem>();
            lock (workQueue.SyncRoot)
            {
                // Copies only the waiting jobs into a new list, so changes to the result do not
                // affect workQueue.
                workItemList.AddRange(workQueue);
            }
            return workItemList;
        }
        /// <summary>
        /// 获取所有工作项
        /// </summary>
        /// <returns></returns>
        public List<KmakeItem> GetAllWorkItem()
        {
            List<KmakeItem> workItemList = new List<KmakeItem>();
            lock (this.workItemList)
            {
                // Returns a snapshot copy of all tracked jobs, including finished ones, so callers
                // can enumerate it while the manager keeps changing workItemList.
                workItemList.AddRange(this.workItemList);
            }
            return workItemList;
        }

        /// <summary>
        /// 通过全景编码获取工作项
        /// </summary>
        /// <param name="panoramaNumber"></param>
        /// <returns></returns>
        public KmakeItem GetWorkItemByNumber(string panoramaNumber)
        {
            lock (workItemList)
            {
                List<KmakeItem> items = new List<KmakeItem>();
                items.AddRange(this.workItemList);
                // Returns the first match or null; a tracked item with a null PanoramaNumber
                // throws here, because Equals is called on it.
                return items.Where(p => p.PanoramaNumber.Equals(panoramaNumber)).FirstOrDefault();
            }
        }


        /// <summary>
        /// 释放瓦块匹配器
        /// </summary>
        public void Dispose()
        {

        }
    }
}
