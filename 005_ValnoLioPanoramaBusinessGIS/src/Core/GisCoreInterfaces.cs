/*
 * Contracts of the GIS drawing core. An engine (IGISEngine) queries extents, renders print boxes
 * and deletes or creates features. A service (IGISService) exposes an engine and takes work items
 * either queued, where DoWork returns only a bool, or synchronously, where SyncDoWork returns the
 * result. A manager (IGisWorkManager) holds the work items and answers queries by ID. Workers
 * (IGisWorker) run one item and report through WorkCompleted and ProgressChanged. Engine, manager
 * and worker are IDisposable, and engine and manager expose Init.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.Business.GIS.Core.GISWork;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;

namespace ValnoLio.Panorama.Business.GIS.Core
{
    /// <summary>
    /// GIS图形引擎的创建模式
    /// </summary>
    public enum GisEngineMode
    {
        SingleCall,
        Singleton
    }

    /// <summary>
    /// GIS图形引擎（类型名由 GisConfig 的 GISEngine 指定）
    /// </summary>
    public interface IGISEngine : IDisposable
    {
        void Init();

        Bounds GetExtent<T>(string sqlWhere) where T : IGeoSpatialBaseInfo;

        byte[] GetPrintBox(List<Bounds> boxList, string bbox, float width, float height, int pageIndex);

        bool DeleteByCondition(Type geoEntityType, string condition);

        void CreateFeature(IGeoSpatialBaseInfo feature);

        void CloseAllLayer();
    }

    /// <summary>
    /// GIS服务
    /// </summary>
    public interface IGISService
    {
        bool IsBusy { get; }

        int WorkItemCount { get; }

        IGISEngine GISEngine { get; }

        bool DoWork(GisWorkItem workItem);

        GisWorkResult SyncDoWork(GisWorkItem workItem);

        GisWorkResult QueryWork(string workItemId);

        List<IGisWorkItemInfo> GetAllWorkItemInfos();

        Bounds GetExtent<T>(string sqlWhere) where T : IGeoSpatialBaseInfo;

        byte[] GetPrintBox(List<Bounds> boxList, string bbox, float width, float height, int pageIndex);
    }

    /// <summary>
    /// GIS绘制任务管理
    /// </summary>
    public interface IGisWorkManager : IDisposable
    {
        int WorkItemCount { get; }

        void Init();

        bool DoWork(GisWorkItem workItem);

        GisWorkResult QueryWork(string workItemId);

        List<GisWorkItem> GetAllGisWorkItem();
    }

    /// <summary>
    /// The worker is passed along with the result, so one handler can serve many workers and still
    /// know which one finished.
    /// </summary>
    public delegate void WorkCompletedEventHandler(IGisWorker worker, GisWorkResult result);

    public delegate void ProgressChangedEventHandler(IGisWorker worker, int progressPercentage, object state);

    /// <summary>
    /// GIS绘制任务
    /// </summary>
    public interface IGisWorker : IDisposable
    {
        event WorkCompletedEventHandler WorkCompleted;

        event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Takes and returns object, so callers cast both the work item and the result.
        /// </summary>
        object DoWork(object workItem);
    }
}
