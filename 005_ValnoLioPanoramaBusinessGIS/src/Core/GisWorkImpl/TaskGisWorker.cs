/*
 * Processes a work request keyed by survey-project IDs. Each ID in the item's work content is
 * loaded as a PanoramaTask, and then either its map features are removed by a project-ID filter or
 * its connect lines and photo points are drawn. Init registers the line and point operators that
 * drawing walks, so it must run before DoWork. GetTotalNumber sizes the progress total from the
 * same ID list. A failure is logged, appended to the result's message and rethrown, which stops
 * the loop before the completed state and event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl.Component;
using ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl.Component.FeatureOperatorImpl;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.Business.GIS.Provider;
using ValnoLio.Panorama.Business.GIS.Core.GISWork;
using ValnoLio.Panorama.Business.GIS.Core;


namespace ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl
{
    /// <summary>
    /// 专门用来生成图层的类
    /// 并见原始数据写入ArcgisSDE中
    /// </summary>
    internal class TaskGisWorker : GisWorker
    {

        /// <summary>
        /// Accepts only items whose condition is ByTask. Otherwise it marks the current work item's
        /// result as Error, stores and logs the message, and returns false.
        /// </summary>
        public override bool CheckWorkType(GisWorkItem workItem)
        {
            var isByTask = workItem.Condition == WorkCondition.ByTask;
            if (!isByTask)
            {
                var message = "绘制条件不是按照全景工程绘制，TaskGisWorker无法进行绘制！";
                WorkItem.Result.State = WorkState.Error;
                WorkItem.Result.MessageContent = message;
                GisLog.Logger.Error(message);
            }
            return isByTask;
        }

        /// <summary>
        /// base.Init runs first, then one connect-line operator and one point operator are added.
        /// DrawPanoramaProject walks every registered line operator over the project's points.
        /// </summary>
        public override void Init()
        {
            base.Init();
            //加载连接线的绘制类
            LineFeatureOperators.Add(new PanoramaConnectLineFeatureOperator());
            //加载全景点的绘制类，后面可以加入全景点编辑信息的绘制类
            NodeFeatureOperators.Add(new PanoramaPointFeatureOperator());
        }

        public override GisWorkResult DoWork(GisWorkItem item)
        {
            // Each entry must parse as a long project ID, and a bad entry throws inside the try
            // and ends the whole run. With an empty list the item goes straight to Completed.
            foreach (var itemId in WorkItem.WorkContent)
            {
                try
                {
                    var panoramaTask = GenericProvider<PanoramaTask>.FindById(long.Parse(itemId));

                    if (WorkItem.WorkType == WorkItemType.Delete)
                    {
                        DeletePanoramaProject(panoramaTask);
                    }
                    if (WorkItem.WorkType == WorkItemType.Draw || WorkItem.WorkType == WorkItemType.ReDraw)
                    {
                        DrawPanoramaProject(panoramaTask);
                    }
                }
                catch (System.Exception ex)
                {
                    GisLog.Logger.Error(ex);
                    Result.MessageInfo += ex.Message;
                    throw; //避免吞并异常，导致绘制任务状态为“绘制中”
                }
            }
            // Reached only after every ID succeeded, since any failure rethrows above.
            WorkItem.Result.State = WorkState.Completed;
            //触发事件
            RaiseWorkCompleted();
            return Result;
        }

        protected override long GetTotalNumber()
        {
            var totalnumber = base.GetTotalNumber();
            // Delete adds one unit per project ID. ReDraw adds the points and hotspots across all
            // listed projects, e.g. 30 points and 12 hotspots give base + 42.
            if (WorkItem.WorkType == WorkItemType.Delete)
            {
                totalnumber = totalnumber + WorkItem.WorkContent.Count;
            }
            else if (WorkItem.WorkType == WorkItemType.ReDraw)
            {
                var lstTaskId = new List<long>();
                // Convert.ToInt64 throws on a non-numeric entry, the same as long.Parse in DoWork.
                WorkItem.WorkContent.ForEach(s => lstTaskId.Add(Convert.ToInt64(s)));

                totalnumber = totalnumber + TopoDataProvider.GetPanoramaPointCountByTaskId(lstTaskId);

                totalnumber = totalnumber + TopoDataProvider.GetPanoHotspotSpotCountByTaskId(lstTaskId);
            }
            else
            {
                throw new NotImplementedException();
            }
            return totalnumber;
        }

        /// <summary>
        /// 绘制全景工程
        /// </summary>
        /// <param name="panoramaTask"></param>
        private void DrawPanoramaProject(PanoramaTask panoramaTask)
        {
            // Points flagged as deleted are excluded from both lines and nodes.
            var lstPano = new List<PanoramaPoint>();
            lstPano.AddRange(panoramaTask.PanoramaPoints.Where(n => n.IsDelete == false));

            if (LineFeatureOperators != null && lstPano.Count != 0)
            {
                IList<IGeoSpatialBaseInfo> lstOrdInfo;
                // Operators form the outer loop, so each operator covers every point before the
                // next starts, and all lines are written before any node.
                foreach (var lineFeatureOperator in LineFeatureOperators)
                {
                    // Points with a latitude or longitude of exactly 0 get no connect lines, yet
                    // they still go to DrawNode below.
                    foreach (var pano in lstPano)
                    {
                        //绘制连接线（这里会将梳理好的线路数据绘制到图层中）
                        if (pano != null && pano.Latitude != 0 && pano.Longitude != 0)
                        {
                            //绘制连接线（这里会将梳理好的线路数据绘制到图层中）
                            lstOrdInfo = lineFeatureOperator.Create(pano);
                            DrawFeatures(lstOrdInfo);
                        }
                    }
                }
            }

            //绘制全景点( 因为现在的数据量没有那么大，就不用把全景转换和连接线绘制分开了.)
            foreach (var pano in lstPano)
            {
                 DrawNode(pano);
            }

        }

        private void DeletePanoramaProject(PanoramaTask panoramaTask)
        {
            var lstPano = new List<PanoramaPoint>();
            lstPano.AddRange(panoramaTask.PanoramaPoints);
            var whereclause = string.Empty;

            #region 组织 Delete条件
            
            
            // The filter names the project-ID column that both the point and connect-line entities
            // map, e.g. "PANORAMATASKID = 42".
            whereclause = string.Format("PANORAMATASKID = {0}", panoramaTask.PanoramaTaskId);
            #endregion
            var descption = string.Format("正在删除任务");
            DeleteFeatures(whereclause, descption);
        }
    }
}
