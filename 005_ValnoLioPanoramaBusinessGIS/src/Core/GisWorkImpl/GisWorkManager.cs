/*
 * Accepts drawing jobs and rejects one that conflicts with a pending job. An accepted job starts
 * at once on the shared thread pool, or waits in a queue once the running count reaches the
 * configured maximum. Every submitted item stays in workItemList, which backs the running count,
 * the conflict check, result queries and the full listing. When a worker raises WorkCompleted, its
 * handlers are removed, the next queued item is started and the worker is disposed, so queued
 * items only move as running ones finish. Init must be called before any other member because it
 * sets the pool and creates both collections.
 */
using System;
using ValnoLio.Frameworks.Threading.ThreadPool;
using ValnoLio.Panorama.Business.GIS.Core.GISWork;
using System.Linq;
using System.Collections.Generic;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Panorama.Business.GIS.Provider;
using ValnoLio.Frameworks.Collections;
using ValnoLio.Frameworks.Commons.Utility;

/***************************************************************************
//  命名空间：  ValnoLio.Panorama.Business.GIS.Core.GISWork.GisWorkImpl
//  文件名  ：  GisWorkManager.cs
//  文件描述：  Gis绘制任务管理类
//
//  创建时间：  2012-04-24
//********************************************************************************/

namespace ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl
{
    /// <summary>
    /// Gis绘制任务管理类
    /// </summary>
    internal class GisWorkManager : IGisWorkManager
    {
        #region 成员

        private IThreadPool threadPool = null;
        private QueuePlus<GisWorkItem> workQueue = null;
        /// <summary>
        /// Items are never removed, so finished, failed and rejected jobs stay queryable; reads
        /// and adds take this list's lock.
        /// </summary>
        private List<GisWorkItem> workItemList = null;

        #endregion

        #region 属性

        /// <summary>
        /// 获取还未完成的任务数量
        /// </summary>
        public int WorkItemCount
        {
            get
            {
                lock (workItemList)
                {
                    // Only items in Progress count; queued items are in the Queue state, so they
                    // do not use up the limit.
                    return workItemList.Where(r => r.Result.State == WorkState.Progress).Count();
                }
            }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            //初始化数据
            threadPool = CustomThreadPool.Instance;
            workQueue = new QueuePlus<GisWorkItem>();
            workItemList = new List<GisWorkItem>();
        }

        /// <summary>
        /// 根据绘制任务项，创建绘图的任务，完成绘制工作。
        /// </summary>
        /// <param name="workItem">GIS绘制任务项</param>
        /// <returns>绘制完成后的工作结果</returns>
        public bool DoWork(GisWorkItem workItem)
        {
            // The item is recorded before the conflict check, so even a rejected job can be found
            // later with its Error result. The add takes the list's lock, as the reads do.
            lock (workItemList)
            {
                workItemList.Add(workItem);
            }
            if (Verify(workItem))
            {
                //符合条件的则可直接通过线程池处理，否则放入队列
                if (WorkItemCount < GisConfigProvider.GetMaxWorkItemCount())
                {
                    // A job starts now only while fewer than the configured maximum are in
                    // Progress; e.g. with a maximum of 2 and two running, a third goes to the
                    // queue.
                    QueueWorkItem(workItem);
                }
                else
                {
                    workQueue.Enqueue(workItem);
                    workItem.Result.State = WorkState.Queue;
                }
            }
            else
            {
                //设置结果的信息
                workItem.Result.EndTime = DateTime.Now;
                // A conflicting job ends here with an Error state and end time; it is never queued
                // or started.
                workItem.Result.State = WorkState.Error;
                workItem.Result.MessageContent = "错误：绘制任务未成功，原因：\r\n可能与当前进行中的绘制任务冲突，请稍后再次尝试操作.";
            }

            // True is returned for started, queued and rejected jobs alike; the outcome is in the
            // item's Result.
            return true;
        }

        /// <summary>
        /// Both handlers are attached before the item is handed to the pool, so a worker that
        /// finishes quickly still reaches worker_WorkCompleted.
        /// </summary>
        private void QueueWorkItem(GisWorkItem workItem)
        {
            //根据任务类型，获取对绘制任务对象
            IGisWorker worker = GisWorkFactory.GetWorker(workItem);

            //注册绘制的事件
            worker.ProgressChanged += worker_ProgressChanged;
            worker.WorkCompleted += worker_WorkCompleted;

            // Progress before the job is handed on, so WorkItemCount includes it at once and a job that
            // finishes fast keeps its Completed.
            workItem.Result.State = WorkState.Progress;
            //处理任务
            threadPool.QueueWorkItem(worker.DoWork, workItem);
        }

        private void worker_WorkCompleted(IGisWorker worker, GisWorkResult result)
        {
            // Handlers are removed first so the disposed worker keeps no reference back to this
            // manager.
            worker.ProgressChanged -= worker_ProgressChanged;
            worker.WorkCompleted -= worker_WorkCompleted;

            GisWorkItem gisWorkItem;
            // The dequeue and the start of the next item happen under the queue's lock, so two
            // workers that finish together do not both dequeue the same item.
            lock (workQueue.SyncRoot)
            {
                if (workQueue.Count > 0)
                {
                    //出队下一个Gis绘制任务项
                    gisWorkItem = workQueue.Dequeue();
                    //将任务放入到线程池中处理
                    QueueWorkItem(gisWorkItem);
                }
            }

            //释放工作对象
            worker.Dispose();
        }

        /// <summary>
        /// Empty: progress reaches callers only through the item's Result, which the worker updates
        /// and QueryWork returns.
        /// </summary>
        private void worker_ProgressChanged(IGisWorker worker, int progressPercentage, object state)
        {
        }
        #endregion

        #region 任务锁
        /// <summary>
        /// 验证新的工作项
        /// </summary>
        public bool Verify(GisWorkItem item)
        {
            lock (workItemList)
            {
                // Only other items still NewItem, Progress or Queue are considered; finished or errored
                // items never block a new job.
                var taskList = from workItem in workItemList
                               where workItem != item
                               where workItem.Result.State == WorkState.NewItem ||
                               workItem.Result.State == WorkState.Progress ||
                               workItem.Result.State == WorkState.Queue
                               select workItem;

                switch (item.Condition)
                {

                    default:
                        //判断 条件 ：任务号 里面的内容是否有交集
                        foreach (GisWorkItem taskItem in taskList)
                        {
                            if (taskItem.WorkContent.Intersect(item.WorkContent).Count() > 0) return false;
                        }
                        break;
                }

                // With no pending item sharing an id, a new job is accepted.
                return true;
            }
        }

        #endregion

        #region 查询任务
        /// <summary>
        /// 根据绘制任务的ID，查询当前Gis绘制任务的绘制结果。
        /// </summary>
        /// <param name="workItemId">绘制任务的ID</param>
        /// <returns>绘制任务的结果.</returns>
        public GisWorkResult QueryWork(string workItemId)
        {
            lock (workItemList)
            {
                // Ids are compared as strings, so workItemId must equal item.Id.ToString()
                // exactly.
                var items = from item in workItemList where workItemId == item.Id.ToString() select item;
                if (items.Count() > 0)
                {
                    return items.FirstOrDefault().Result;
                }
                else
                {
                    // An unknown id gets a new result with -1 progress and a not-found message
                    // instead of null.
                    GisWorkResult result = new GisWorkResult(null);
                    result.ProgressPercentage = -1;
                    if (items.Count() == 0)
                        result.MessageContent = "找不到此Id对应的GIS绘制任务项。ID：" + workItemId;
                    else
                        result.MessageContent = "查询失败，请联系管理员，详情请查询日志文件";

                    return result;
                }
            }
        }
        #endregion

        #region 获取所有任务
        public List<GisWorkItem> GetAllGisWorkItem()
        {
            lock (workItemList)
            {
                // Built while the list's lock is held, so no item is added partway through; the
                // two log lines record the returned count next to the live list's count.
                var result = CloneFactory.ShallowCloneCollection(workItemList);
                GisLog.Logger.Info("GisWorkManager返回任务总数量为：" + result.Count);
                GisLog.Logger.Info("workItemList任务总数量为：" + workItemList.Count);

                return result;
            }
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Nothing is released here; each worker is disposed by worker_WorkCompleted when it
        /// finishes.
        /// </summary>
        public void Dispose()
        {

        }

        #endregion
    }
}
