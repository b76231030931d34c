/*
 * Process-wide GIS service reached through Current, which creates one instance, runs Init and
 * keeps it, because queued drawing jobs live only inside its work manager. Asynchronous jobs go
 * through DoWork to the work manager and are polled with QueryWork or listed with
 * GetAllWorkItemInfos, while SyncDoWork runs a worker directly on the calling thread. Extent and
 * print-image requests are passed to the GIS engine obtained at construction. Dispose marks the
 * service inactive, after which DoWork and QueryWork refuse requests.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.Business.GIS.Core.GISWork;
using ValnoLio.Panorama.Business.GIS.Provider;

namespace ValnoLio.Panorama.Business.GIS.Core
{
    /// <summary>
    /// GIS服务提供者，采用单例模式，因为该服务的绘制任务需要长时间保存内存中，
    /// 而且每次重新实例化该类后，其GisWorkManager内均被清空
    /// </summary>
    public class GISService : IGISService, IDisposable
    {
        private static GISService gisServiceImpl = null;
        private static object lockObj = new object();

        private IGISEngine gisEngine;

        public bool IsActive { get; private set; }

        public static IGISService Current
        {
            get
            {
                // The outer lock alone already serializes creation, so the instance is built and
                // Init has run before any caller receives it; the inner lock re-enters the same
                // monitor.
                lock (lockObj)
                {
                    if (null == gisServiceImpl)
                    {
                        lock (lockObj)
                        {
                            gisServiceImpl = new GISService();
                            gisServiceImpl.Init();
                        }
                    }
                    return gisServiceImpl;
                }
            }
        }

        private IGisWorkManager workManager;
        private GISService()
        {
            // The work manager is created fresh per instance, so a second instance would start
            // with no jobs.
            this.workManager = new ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl.GisWorkManager();
            this.gisEngine = GisEngineProvider.GetGISEngine(GisEngineMode.Singleton);
        }

        public bool IsBusy
        {
            get
            {
                // Busy once the queued job count reaches the configured maximum; with a maximum of
                // 5, four jobs give false and five give true.
                return this.workManager.WorkItemCount >= GisConfigProvider.GetMaxWorkItemCount();
            }
        }

        public int WorkItemCount
        {
            get { return this.workManager == null ? 0 : this.workManager.WorkItemCount; }
        }

        /// <summary>
        /// GIS引擎对象，某些情况下， GIS服务功能不够满足需求时，可使用GIS引擎
        /// </summary>
        public IGISEngine GISEngine
        {
            get
            {
                return this.gisEngine;
            }
        }

        /// <summary>
        /// Both components are initialized before IsActive turns true, so DoWork and QueryWork
        /// refuse work until Init has finished.
        /// </summary>
        public void Init()
        {
            this.workManager.Init();
            this.gisEngine.Init();
            IsActive = true;
        }

        public bool DoWork(GisWorkItem workItem)
        {
            // Returns false instead of queuing when the service is inactive or the work manager is
            // missing; otherwise the manager's own answer decides.
            return IsActive && this.workManager != null && this.workManager.DoWork(workItem);
        }

        /// <summary>
        /// 同步阻塞等待任务完成才返回
        /// </summary>
        /// <param name="workItem"></param>
        /// <returns></returns>
        public GisWorkResult SyncDoWork(GisWorkItem workItem)
        {
            // Bypasses the queue and IsActive: a worker chosen for this item runs on the calling
            // thread, its result is cast to GisWorkResult, and the worker is disposed before
            // returning.
            IGisWorker cellDivideWorker = ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl.GisWorkFactory.GetWorker(workItem);
            try
            {
                GisWorkResult result = (GisWorkResult)cellDivideWorker.DoWork(workItem);
                return result;
            }
            finally
            {
                cellDivideWorker.Dispose();
            }
        }

        public GisWorkResult QueryWork(string workItemId)
        {
            if (IsActive && this.workManager != null && !string.IsNullOrEmpty(workItemId))
            {
                return this.workManager.QueryWork(workItemId);
            }
            else
            {
                // ProgressPercentage -1 marks a rejected query; the message tells an empty id
                // apart from an inactive service.
                GisWorkResult gisResult = new GisWorkResult(null);
                gisResult.ProgressPercentage = -1;
                if (string.IsNullOrEmpty(workItemId))
                    gisResult.MessageContent = "绘制操作任务项ID不能为空。";
                else
                    gisResult.MessageContent = "当前GIS服务无法提供查询服务。";

                return gisResult;
            }
        }

        public List<IGisWorkItemInfo> GetAllWorkItemInfos()
        {
            List<IGisWorkItemInfo> listResult = new List<IGisWorkItemInfo>();
            // Each queued item is flattened into an info object, with end time, messages, progress
            // and state read from its Result, which therefore must be present.
            List<GisWorkItem> listWorkItems = this.workManager.GetAllGisWorkItem();
            IGisWorkItemInfo workItemResult;
            foreach (GisWorkItem item in listWorkItems)
            {
                workItemResult = new GisWorkItemInfo();
                workItemResult.Condition = item.Condition;
                workItemResult.Name = item.Name;
                workItemResult.WorkType = item.WorkType;
                workItemResult.StartTime = item.Launch;
                workItemResult.WorkContentItemInfo = GetWorkContentItemInfo(item.Condition, item.WorkContent);
                workItemResult.Id = item.Id;
                workItemResult.WorkContent = item.WorkContentInfo;
                workItemResult.EndTime = item.Result.EndTime;
                workItemResult.MessageContent = item.Result.MessageContent;
                workItemResult.MessageInfo = item.Result.MessageInfo;
                workItemResult.ProgressPercentage = item.Result.ProgressPercentage;
                workItemResult.State = item.Result.State;
                listResult.Add(workItemResult);
            }
            return listResult;
        }


        public Bounds GetLowAreaExtent(string lowAreaId)
        {
            return Bounds.Empty;
        }

        public Bounds GetExtent<T>(string sqlWhere) where T : ValnoLio.Panorama.Business.GIS.GeoSpatialEntity.IGeoSpatialBaseInfo
        {
            // A null or empty filter returns Empty without querying the engine.
            if(string.IsNullOrEmpty(sqlWhere )){
                return Bounds.Empty;
            }
            else
            {
                return this.gisEngine.GetExtent<T>(sqlWhere );
            }
        }

        /// <summary>
        /// 暂时未实现
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="postRequest"></param>
        /// <returns></returns>
        public GisResponse GetMap(System.Collections.Specialized.NameValueCollection parameters, string postRequest = "")
        {
            throw new NotImplementedException("暂未实现的方法，请使用MapServer CGI方式获取图像");
        }

        private List<ValnoLio.Panorama.Business.GIS.Core.GISWork.WorkContentItemInfo> GetWorkContentItemInfo(ValnoLio.Panorama.Business.GIS.Core.GISWork.WorkCondition workCondition, List<string> list)
        {
            List<ValnoLio.Panorama.Business.GIS.Core.GISWork.WorkContentItemInfo> workContentItemInfoList = new List<ValnoLio.Panorama.Business.GIS.Core.GISWork.WorkContentItemInfo>();

            switch (workCondition)
            {
                case ValnoLio.Panorama.Business.GIS.Core.GISWork.WorkCondition.None:
                    break;
                default:
                    break;
            }
            return workContentItemInfoList;
        }

        /// <summary>
        /// 获取专题图打印的图片
        /// </summary>
        /// <returns>封装返回的结果</returns>
        public byte[] GetPrintBox(List<Bounds> boxList, string bbox, float width, float height, int pageIndex)
        {
            // Passed straight to the GIS engine with all arguments unchanged.
            return this.gisEngine.GetPrintBox(boxList, bbox, width, height, pageIndex);
        }

        public void Dispose()
        {
            // IsActive goes false before the work manager is disposed, so DoWork and QueryWork
            // start refusing at once.
            IsActive = false;
            if (this.workManager != null)
            {
                this.workManager.Dispose();
            }
        }
    }
}
