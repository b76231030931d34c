/*
 * Runs ByPanorama jobs, whose WorkContent holds panorama point ids. Init registers one
 * connecting-line operator and one point operator. Add and Delete jobs then remove, for each id,
 * the line features matched on PANORAMAPOINTID and the point features matched on MI_PRINX. ReDraw
 * jobs load each point, draw its lines when both coordinates are non-zero, and then draw the point
 * itself. On success the item is marked Completed and WorkCompleted fires; on failure the message
 * is appended and the exception goes back to the base DoWork, which records the exception state.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl.Component;
using ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl.Component.FeatureOperatorImpl;
using ValnoLio.Panorama.Business.GIS.Core.GISWork;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataEntity.PanoEditor;
//***************************************************************************
//  命名空间：  ValnoLio.Panorama.Business.GIS.Core.GISWork.GisWorkImpl
//  文件名  ：  PanoramaGisWorker.cs
//  文件描述：  全景的GIS绘制任务的具体实现
//********************************************************************************

namespace ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl
{
    /// <summary>
    /// 全景GIS绘制任务
    /// </summary>
    internal class PanoramaGisWorker : GisWorker
    {
        #region 重写方法

        /// <summary>
        /// 检查工作任务的绘制条件是否是按照全景工程图绘制
        /// </summary>
        /// <param name="workItem"></param>
        /// <returns></returns>
        public override bool CheckWorkType(GisWorkItem workItem)
        {
            bool isByPanorama = workItem.Condition == WorkCondition.ByPanorama;

            if (!isByPanorama)
            {
                string str = "绘制条件不是按照全景工程绘制，PanoramaGisWorker无法进行绘制！";
                // WorkItem is the same item as the parameter, because base DoWork assigns it
                // before calling this check.
                WorkItem.Result.State = WorkState.Error;
                WorkItem.Result.MessageContent = str;
                GisLog.Logger.Error(str);
            }

            return isByPanorama;
        }

        /// <summary>
        /// 初始化绘制的配置
        /// </summary>
        public override void Init()
        {
            // base.Init must run first; it creates the engine and the empty lists these Adds
            // depend on.
            base.Init();

            //添加创建线要素的操作者，现为管点连线操作者
            LineFeatureOperators.Add(new PanoramaConnectLineFeatureOperator());

            //添加创建节点要素的操作者，现为管点
            NodeFeatureOperators.Add(new PanoramaPointFeatureOperator());
        }

        /// <summary>
        /// 根据任务项，获取子类实现它的具体
        /// </summary>
        /// <param name="item">任务项.</param>
        /// <returns>GIS绘制任务结果</returns>
        public override GisWorkResult DoWork(GisWorkItem item)
        {
            try
            {
                //这里面可以是按照工井名称，或者按照一个工单进行制图
                IList<string> Ids = WorkItem.WorkContent;
                // Add and Delete both only delete here; drawing happens only for ReDraw, and any
                // other work type draws nothing but is still marked Completed.
                if (WorkItem.WorkType == WorkItemType.Add || WorkItem.WorkType == WorkItemType.Delete)
                {
                    DeletePanoramaProject(Ids);
                }

                if (WorkItem.WorkType == WorkItemType.ReDraw)
                {
                    DrawPanoramaProject(Ids);
                }
            }
            catch (Exception ex)
            {
                GisLog.Logger.Error(ex);
                // Result reads WorkItem.Result through the base property, so the text lands on the
                // item the manager queries.
                Result.MessageInfo += ex.Message;
                throw;
            }

            //标记任务已完成
            WorkItem.Result.State = WorkState.Completed;
            // 调用绘制完成的方法回调
            RaiseWorkCompleted();

            // Returns the same result object the completion event just carried.
            return Result;
        }

        #endregion

        /// <summary>
        /// 按照管点Id,绘制 管点， 管线，地面线的过程
        /// </summary>
        /// <param name="panosIds">工井的Id集合</param>
        private void DrawPanoramaProject(IList<string> panosIds)
        {
            //查询所有全景点
            for (int i = 0; i < panosIds.Count; i++)
            {
                // long.Parse throws on a non-numeric id, which ends the whole job through the
                // catch in DoWork; a null point is skipped.
                PanoramaPoint panoramaPoint = GenericProvider<PanoramaPoint>.FindById(long.Parse(panosIds[i]),true);
                if (LineFeatureOperators != null && panoramaPoint != null)
                {
                    foreach (IFeatureOperator spatialFeature in LineFeatureOperators)
                    {
                        // Lines are drawn only when both coordinates are non-zero; the point
                        // itself is drawn below whatever its coordinates are.
                        if (panoramaPoint != null && panoramaPoint.Latitude != 0 && panoramaPoint.Longitude != 0)
                        {
                            IList<IGeoSpatialBaseInfo> features = spatialFeature.Create(panoramaPoint);
                            //线根据连接管点的操作来绘制的就不能用该类中的DrawFeatures，同样的删除线也是，删除线只能按SQL条件式来删除
                            DrawFeatures(features);
                        }
                    }
                }

                if (panoramaPoint != null)
                {
                    // The point is drawn after its lines, and DrawNode also counts one progress
                    // step for it.
                    DrawNode(panoramaPoint);
                }
            }
        }

        /// <summary>
        /// 删除全景线和点
        /// </summary>
        /// <param name="panos">全景点</param>
        private void DeletePanoramaProject(IList<string> panos)
        {
            //注释：数据量会很大的情况，删除要用sql条件语句式删除。
            string pointCondition;
            string lineCondition;
            string messageFormat;
            foreach (string pano in panos)
            {
                long panoId;
                // Unlike a redraw, an id that does not parse as a number is skipped here instead
                // of failing the job.
                if (!long.TryParse(pano, out panoId))
                {
                    continue;
                }

                //每个全景都有删除要素的对应的条件
                messageFormat = "正在删除全景点";

                //PANORAMAPOINTID
                lineCondition = string.Format("PANORAMAPOINTID = {0} ",panoId);
                // Lines that reference the point are removed before the point's own features,
                // matched on a different key column.
                DeleteLineFeatures(lineCondition, messageFormat);

                //MI_PRINX
                pointCondition = string.Format("MI_PRINX = {0}", panoId);
                // The point's own features are matched on MI_PRINX equal to the same id; e.g. id
                // 42 gives MI_PRINX = 42.
                DeleteNodeFeatures(pointCondition, messageFormat);
            }
        }
    }
}
