/*
 * Base class for a drawing job that runs one work item. DoWork(object) casts the argument and asks
 * the subclass to accept it through CheckWorkType. It then calls Init to get a GIS engine and
 * empty node and line operator lists, and sizes a progress monitor from GetTotalNumber. After
 * marking the result as in progress, it hands off to the subclass's DoWork(GisWorkItem).
 * Subclasses fill the operator lists in Init, and the draw and delete helpers here count a
 * progress step and raise ProgressChanged before each engine call. Completion or an exception is
 * reported through WorkCompleted with the item's result, and Dispose closes the engine's layers
 * and releases it.
 */
using ValnoLio.Panorama.Business.Base.Log;
using System;
using ValnoLio.Panorama.Business.GIS.GeoSpatialHelper;
using ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl.Component;
using ValnoLio.Panorama.Business.GIS.Core.GISWork;
using System.Collections.Generic;
using ValnoLio.Panorama.Business.GIS.Provider;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;
using ValnoLio.Panorama.DataEntity.PanoEditor;
//***************************************************************************
//  命名空间：  ValnoLio.Panorama.Business.GIS.Core.GISWork.GisWorkImpl
//  文件名  ：  GisWorker.cs
//  文件描述：  Gis绘制任务辅助类
//
//  创建时间：  2012-04-24
//********************************************************************************

namespace ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl
{
    /// <summary>
    /// GIS绘制任务的抽象方法
    /// </summary>
    internal abstract class GisWorker : IGisWorker
    {
        #region 成员变量

        /// <summary>
        /// Backing delegates for the two events; the Raise methods and the failure path in DoWork
        /// invoke them directly, so subscribers get every progress and completion notice for this
        /// worker's item.
        /// </summary>
        private WorkCompletedEventHandler m_WorkCompleted;
        private ProgressChangedEventHandler m_ProgressChanged;

        private bool m_ReportsProgress;
        /// <summary>
        /// Assigned by DoWork from its argument; every state, message, time and percentage update
        /// below is written into this item's Result.
        /// </summary>
        private GisWorkItem m_WorkItem;

        /// <summary>
        /// Both lists are created empty by base Init and then filled by the subclass's Init; node
        /// operators turn a PanoramaPoint into features, and both lists supply the entity types
        /// whose tables the delete helpers clear.
        /// </summary>
        private IList<IFeatureOperator> m_NodeFeatureOperators;
        private IList<IFeatureOperator> m_LineFeatureOperators;
        /// <summary>
        /// Null until InitProgressMonitor runs after Init; UpdateProgress and RaiseProgressChanged
        /// check for that.
        /// </summary>
        private IDrawProgressMonitor m_progressMonitor;
        #endregion

        #region 构造方法

        /// <summary>
        /// 初始化GISWorker类的新实例
        /// </summary>
        public GisWorker()
        {
            WorkItem = null;
            // Progress events are on by default; RaiseProgressChanged also needs at least one
            // subscriber before it writes anything.
            ReportsProgress = true;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 完成绘制任务时，会调用此事件
        /// </summary>
        public event WorkCompletedEventHandler WorkCompleted
        {
            add { m_WorkCompleted += value; }
            remove { m_WorkCompleted -= value; }
        }

        /// <summary>
        /// 当更新任务处理进度时，会触发此事件。
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged
        {
            add { m_ProgressChanged += value; }
            remove { m_ProgressChanged -= value; }
        }

        /// <summary>
        /// 获取或设置当前任务是否报告处理进度
        /// </summary>
        public bool ReportsProgress
        {
            get { return m_ReportsProgress; }
            set { m_ReportsProgress = value; }
        }

        /// <summary>
        /// 获取操作GIS引擎的实例
        /// </summary>
        public IGISEngine GISEngineImpl
        {
            get
            {
                return m_GISEngine;
            }
        }
        /// <summary>
        /// Null until Init asks GisEngineProvider for an engine and null again after Dispose, so
        /// engine calls only work between those two.
        /// </summary>
        private IGISEngine m_GISEngine = null; 

        /// <summary>
        /// 获取绘制任务结果
        /// </summary>
        public GisWorkResult Result
        {
            get
            {
                // Null until DoWork has assigned an item of the right type.
                return WorkItem != null ? WorkItem.Result : null;
            }
        }

        /// <summary>
        /// 获取或设置绘制的任务项
        /// </summary>
        protected GisWorkItem WorkItem
        {
            get { return m_WorkItem; }
            set { m_WorkItem = value; }
        }

        /// <summary>
        /// 获取或设置节点相关的要素操作者实例集合
        /// </summary>
        protected IList<IFeatureOperator> NodeFeatureOperators
        {
            get
            {
                return m_NodeFeatureOperators;
            }
            private set
            {
                m_NodeFeatureOperators = value;
            }
        }

        /// <summary>
        /// 获取或设置线相关的要素操作者实例集合
        /// </summary>
        protected IList<IFeatureOperator> LineFeatureOperators
        {
            get
            {
                return m_LineFeatureOperators;
            }
            private set
            {
                m_LineFeatureOperators = value;
            }
        }

        /// <summary>
        /// 获取或设置制图的监控
        /// </summary>
        protected IDrawProgressMonitor progressMonitor
        {
            get { return m_progressMonitor; }
            private set { m_progressMonitor = value; }
        }
        #endregion

        #region 基类方法
        /// <summary>
        /// 初始化GIS配置
        /// </summary>
        public virtual void Init()
        {
            //创建GIS引擎的实例对象
            m_GISEngine = GisEngineProvider.GetGISEngine();

            //创建几何要素的含义，如管点则是对应的管点操作者
            LineFeatureOperators = new List<IFeatureOperator>();
            NodeFeatureOperators = new List<IFeatureOperator>();
        }

        /// <summary>
        /// 根据任务项，执行具体的绘制
        /// </summary>
        /// <param name="workItem">绘制任务项</param>
        /// <returns>绘制任务结果</returns>
        public object DoWork(object workItem)
        {
            try
            {
                // An argument of another type becomes null here and is rejected before any result
                // is touched; the catch then skips its result update because there is no item.
                WorkItem = workItem as GisWorkItem;

                if (WorkItem == null)
                {
                    ArgumentException ex = new ArgumentException("参数类型必须为GisWorkItem或子类", "workItem");
                    GisLog.Logger.Error(ex);
                    throw ex;
                }

                //判读任务是否符合任务类型
                if (CheckWorkType(WorkItem))
                {
                    //初始化绘制配置
                    Init();
                    // 初始化工作项的制图监控
                    InitProgressMonitor();

                    //标记任务开始
                    WorkItem.Result.State = WorkState.Progress;
                    // The start time is stamped only after Init and the monitor are ready;
                    // InitProgressMonitor has to follow Init because GetTotalNumber reads
                    // NodeFeatureOperators, which Init creates and the subclass fills.
                    WorkItem.Result.StartTime = DateTime.Now;

                    // WorkItem is typed GisWorkItem, so this resolves to the abstract
                    // DoWork(GisWorkItem) overload, i.e. the subclass's drawing, not a recursive
                    // call.
                    return DoWork(WorkItem);
                }
                else
                {
                    GisLog.Logger.Error("任务校验任务类型失败。");

                    // A rejected item returns its result without raising WorkCompleted; the
                    // subclass's CheckWorkType sets that result's state and message.
                    return WorkItem.Result;
                }
            }
            catch (Exception ex)
            {
                if(WorkItem != null)
                {
                    // A percentage of -1 marks failure, the same value QueryWork gives for an
                    // unknown id.
                    WorkItem.Result.ProgressPercentage = -1;
                    //标记任务已完成
                    WorkItem.Result.State = WorkState.Exception;
                    WorkItem.Result.MessageContent = ex.Message;
                    WorkItem.Result.EndTime = DateTime.Now;
                    // Completion is raised on failure too (when subscribed; SyncDoWork is not), so the
                    // manager's handler detaches itself, starts the next queued item and disposes this worker.
                    m_WorkCompleted?.Invoke(this, WorkItem.Result);
                }

                GisLog.Logger.Error(ex);
                // After logging, the exception goes on to whoever invoked DoWork.
                throw ex;
            }
        }

        /// <summary>
        /// 根据任务项，获取子类实现它的具体。
        /// </summary>
        /// <param name="item">任务项.</param>
        /// <returns>GIS绘制任务结果</returns>
        public abstract GisWorkResult DoWork(GisWorkItem item);

        /// <summary>
        /// 获取绘制任务的总数量					  
        /// </summary>
        /// <returns>绘制任务的总数量。</returns>
        protected virtual long GetTotalNumber()
        {
            long totalCount = 0;
            //制图模式:添加或删除
            if (WorkItem.WorkType == WorkItemType.Add || WorkItem.WorkType == WorkItemType.Delete || WorkItem.WorkType == WorkItemType.ReDraw)
            {
                // Add, Delete and ReDraw jobs get one step per node operator per id, e.g. one
                // operator and 5 ids gives 5; other types give 0.
                totalCount = NodeFeatureOperators.Count * WorkItem.WorkContent.Count;
            }

            return totalCount;
        }

        /// <summary>
        /// 表示绘制进度发生变更的方法。
        /// </summary>
        /// <param name="state">若干字符串集合。</param>
        protected void RaiseProgressChanged(object state)
        {
            // Nothing is written to the result unless reporting is on and someone has subscribed;
            // otherwise the percentage and message stay unchanged.
            if (ReportsProgress && m_ProgressChanged != null)
            {
                int progressPercentage = 0;
                if (progressMonitor != null)
                {
                    // Before the monitor exists, the reported percentage stays 0.
                    progressPercentage = progressMonitor.CurrentProgress;
                }
                WorkItem.Result.ProgressPercentage = progressPercentage;
                // state must not be null because ToString is called on it; every caller here
                // passes a formatted message.
                WorkItem.Result.MessageContent = state.ToString();
                m_ProgressChanged(this, progressPercentage, WorkItem);
            }
        }

        /// <summary>
        /// 表示绘制任务已完成的方法。
        /// </summary>
        protected void RaiseWorkCompleted()
        {
            // With no subscriber nothing is stamped: the end time, message and 100 percent are
            // written only when the event fires; the subclass sets Completed before calling this.
            if (m_WorkCompleted != null)
            {
                WorkItem.Result.EndTime = DateTime.Now;
                WorkItem.Result.MessageContent = "绘制完成";
                WorkItem.Result.ProgressPercentage = 100;
                m_WorkCompleted(this, WorkItem.Result);
            }
        }

        /// <summary>
        /// 对节点进行绘图
        /// </summary>
        /// <param name="node">节点</param>
        protected virtual void DrawNode(PanoramaPoint node)
        {
            //更新进度
            UpdateProgress();

            // Each call counts as one progress step before anything is drawn, even when the node
            // turns out to be null.
            RaiseProgressChanged(string.Format("正在绘制节点"));

            if(node != null)
            {
                //创建要素
                IList<IGeoSpatialBaseInfo> features = null;
                // Every node operator builds its own feature list from the same point, and each
                // non-null list is written to the engine through DrawFeatures.
                foreach (IFeatureOperator spatialFeature in NodeFeatureOperators)
                {
                    features = spatialFeature.Create(node);
                    if (features != null)
                    {
                        //绘制该要素的节点
                        DrawFeatures(features);
                    }
                }
            }else
            {
                // A null node is only logged and skipped; the job continues.
                GisLog.Logger.Info(string.Format("经纬度为0，跳过此节点"));
            }
        }

        /// <summary>
        /// 删除线或节点
        /// </summary>
        /// <param name="condition">条件</param>
        /// <param name="messageFormat">状态信息格式</param>
        /// <returns>true为删除成功,否则删除失败</returns>
        protected virtual bool DeleteFeatures(string condition, string messageFormat)
        {
            if (string.IsNullOrEmpty(messageFormat))
            {
                // The default's {0} is later filled with the operator's feature table name in
                // DeleteFeature.
                messageFormat = "正在删除:{0}";
            }

            bool result;
            // Lines are removed before nodes, and the first failed deletion returns false at once,
            // leaving the remaining operators' tables untouched.
            if (LineFeatureOperators != null && LineFeatureOperators.Count > 0)
            {
                foreach (IFeatureOperator lineFeature in LineFeatureOperators)
                {
                    result = DeleteFeature(condition, messageFormat, lineFeature);
                    if (!result)
                    {
                        return false;
                    }
                }
            }

            if (NodeFeatureOperators != null && NodeFeatureOperators.Count > 0)
            {
                foreach (IFeatureOperator nodeFeature in NodeFeatureOperators)
                {
                    result = DeleteFeature(condition, messageFormat, nodeFeature);
                    if (!result)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 删除线
        /// </summary>
        /// <param name="condition">条件</param>
        /// <param name="messageFormat">状态信息格式</param>
        /// <returns>true为删除成功,否则删除失败</returns>
        protected virtual bool DeleteLineFeatures(string condition, string messageFormat)
        {
            if (string.IsNullOrEmpty(messageFormat))
            {
                messageFormat = "正在删除:{0}";
            }

            //删除线要素
            if (LineFeatureOperators != null && LineFeatureOperators.Count > 0)
            {
                bool result;
                // Same early-exit rule as DeleteFeatures but over line operators only; a null or
                // empty list counts as success.
                foreach (IFeatureOperator lineFeature in LineFeatureOperators)
                {
                    result = DeleteFeature(condition, messageFormat, lineFeature);
                    if (!result)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="condition">条件</param>
        /// <param name="messageFormat">状态信息格式</param>
        /// <returns>true为删除成功,否则删除失败</returns>
        protected virtual bool DeleteNodeFeatures(string condition, string messageFormat)
        {
            if (string.IsNullOrEmpty(messageFormat))
            {
                messageFormat = "正在删除:{0}"; ;
            }

            //删除节点要素
            bool result;
            // Unlike the line variant this list has no null check, so Init must have run first.
            foreach (IFeatureOperator nodeFeature in NodeFeatureOperators)
            {
                result = DeleteFeature(condition, messageFormat, nodeFeature);
                if (!result)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///删除要素
        /// </summary>
        /// <param name="condition">条件</param>
        /// <param name="messageFormat">状态信息格式</param>
        /// <param name="item">需删除的要素操作者实例</param>
        /// <returns>true为删除成功,否则删除失败</returns>
        protected bool DeleteFeature(string condition, string messageFormat, IFeatureOperator item)
        {
            // The table name comes from the operator's entity type and only fills the status
            // message; a format without {0} simply drops it.
            string geoSpatialTableName = GeoSpatialHelper.GeoSpatialHelper.GetGeoSpatialTable(item.GeoEntityType).ElementName;
            string message = string.Format(messageFormat, geoSpatialTableName);

            //更新进度
            UpdateProgress();

            RaiseProgressChanged(message);
            // The deletion is by condition on the operator's entity type, and the engine's boolean
            // is returned as is; the progress step and message are emitted before the call.
            bool result = GISEngineImpl.DeleteByCondition(item.GeoEntityType, condition);

            return result;
        }

        /// <summary>
        /// 绘制多条要素
        /// </summary>
        /// <param name="features">具有绘制要素的数据集合</param>
        protected virtual void DrawFeatures(IList<IGeoSpatialBaseInfo> features)
        {
            // Null or empty lists are ignored; features are created one at a time, so an engine
            // exception partway leaves the earlier ones already written.
            if (features != null && features.Count > 0)
            {
                foreach (IGeoSpatialBaseInfo block in features)
                {
                    GISEngineImpl.CreateFeature(
                        block
                        );
                }
            }
        }

        /// <summary>
        /// 更新进度
        /// </summary>
        protected void UpdateProgress()
        {
            // Does nothing until InitProgressMonitor has run.
            if (progressMonitor != null)
            {
                progressMonitor.UpdateCurrentNumber();
            }
        }
        #endregion

        #region 私有方法
        private void InitProgressMonitor()
        {
            // The total must already reflect the filled operator lists, which is why this runs
            // after Init.
            long totalNumber = GetTotalNumber();
            progressMonitor = new Component.DrawProgressMonitorImpl.DrawProgressMonitor(totalNumber, 100);
        }
        #endregion

        #region 属性IDisposable 成员

        /// <summary>
        /// Closes all layers before disposing the engine and clears the reference, so a second
        /// call, or a call before Init, does nothing.
        /// </summary>
        public void Dispose()
        {
            if (GISEngineImpl != null)
            {
                if (GISEngineImpl != null)
                {
                    GISEngineImpl.CloseAllLayer();
                    GISEngineImpl.Dispose();
                    m_GISEngine = null;
                }
            }
        }

        #endregion

        #region 抽象成员
        /// <summary>
        /// Decides whether this worker handles the item; on false, DoWork skips Init and drawing
        /// and returns the item's result.
        /// </summary>
        public abstract bool CheckWorkType(GisWorkItem workItem);
        #endregion
    }
}
