/*
 * Turns redraw requests for capture tasks or panorama points into system work items and runs them
 * synchronously through GISService.Current. Each public method builds an item with CreateWorkItem
 * and sets three things on it. The condition says how the ids are read, by task or by panorama.
 * The work type defaults to ReDraw. The ids go into WorkContent as strings. The call blocks until
 * the service returns, and it reports true only when the result state is Completed.
 */
using System.Collections.Generic;
using ValnoLio.Panorama.Business.GIS.Provider;
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Panorama.Business.GIS.Exceptions;
using ValnoLio.Panorama.DataAccess;
using NHibernate;
using NHibernate.Criterion;
using ValnoLio.Frameworks.Commons.Utility;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;
using ValnoLio.Panorama.Business.GIS.Core;
using ValnoLio.Panorama.Business.GIS.Core.GISWork;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.DataEntity;

namespace ValnoLio.Panorama.Business.GIS
{ 
    /// <summary>
    /// GIS模块便捷接口
    /// </summary>
    public static class GISHelper
    {
        /// <summary>
        /// 以任务号绘制该任务拍摄点和全景点空间数据 (原则上重绘)
        /// (做删除操作时最好同步刷新空间数据)
        /// </summary>
        /// <param name="taskId"></param>
        public static bool DrawTask(long taskId, WorkItemType workType=WorkItemType.ReDraw)
        {
            PanoramaTask task = GenericProvider<PanoramaTask>.FindById(taskId);

            GisWorkItem workItem = CreateWorkItem("系统同步绘制拍摄工作");
            workItem.Condition = WorkCondition.ByTask;
            workItem.WorkType=workType;
            // The single id is added as a string, which gives the same content shape as the list
            // overloads.
            workItem.WorkContent.Add(taskId.ToString());

            GisWorkResult workResult = GISService.Current.SyncDoWork(workItem);

            // Every state other than Completed, including partial results, yields false.
            return workResult.State == WorkState.Completed;
        }

        /// <summary>
        /// 以任务号集合绘制其拍摄点和全景点空间数据  (原则上重绘)
        /// (做删除操作时最好同步刷新空间数据)
        /// </summary>
        /// <param name="taskIds"></param>
        public static bool DrawTask(List<string> taskIds, WorkItemType workType = WorkItemType.ReDraw)
        {
            GisWorkItem workItem = CreateWorkItem("系统同步绘制拍摄工作");
            workItem.Condition = WorkCondition.ByTask;
            workItem.WorkType = workType;
            // The caller's list is handed to the work item as its content.
            workItem.WorkContent = taskIds;

            GisWorkResult workResult = GISService.Current.SyncDoWork(workItem);

            return workResult.State == WorkState.Completed;
        }

        /// <summary>
        /// 以全景点集合绘制其拍摄点和全景点空间数据   (原则上重绘)
        /// (做删除操作时最好同步刷新空间数据)
        /// </summary>
        /// <param name="panoIds"></param>
        public static bool DrawPanorama(List<string> panoIds, WorkItemType workType = WorkItemType.ReDraw)
        {
            GisWorkItem workItem = CreateWorkItem("系统同步绘制全景点工作");
            // ByPanorama tells the service to read WorkContent as panorama ids rather than task
            // ids.
            workItem.Condition = WorkCondition.ByPanorama;
            workItem.WorkType = workType;
            workItem.WorkContent =panoIds;

            GisWorkResult workResult = GISService.Current.SyncDoWork(workItem);

            return workResult.State == WorkState.Completed;
        }

        /// <summary>
        /// Every item is marked TaskType.System and carries the same fixed content description.
        /// Only the name tells task work apart from panorama work.
        /// </summary>
        private static GisWorkItem CreateWorkItem( string name="")
        {
            return new GisWorkItem(TaskType.System) { Name = name, WorkContentInfo = "系统自动同步空间数据绘制。" };
        }
    }

}
