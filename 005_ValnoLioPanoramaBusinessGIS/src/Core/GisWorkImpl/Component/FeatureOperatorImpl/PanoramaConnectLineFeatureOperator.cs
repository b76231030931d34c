/*
 * Builds connection-line features for one panorama point, one two-point line per hotspot flagged
 * MasterSlave whose linked point can be loaded. Each line runs from this point's longitude and
 * latitude to the linked point's, carries the hotspot id as its index and records both point ids
 * and the task id.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;
using ValnoLio.Panorama.DataEntity.PanoEditor;

namespace ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl.Component.FeatureOperatorImpl
{
    /// <summary>
    /// 全景连接线实体封装
    /// </summary>
    internal class PanoramaConnectLineFeatureOperator : FeatureOperator<PanoramaConnectLineGeoEntity>
    {

        #region IFeatureOperator<PanoramaPointFeature> 成员

        public override IList<IGeoSpatialBaseInfo> Create(PanoramaPoint node)
        {
            List<IGeoSpatialBaseInfo> listResult = new List<IGeoSpatialBaseInfo>();
            //node为传入的参数，为全景点
            if (node == null)
            {
                throw new ArgumentException("创建全景连接线空间图形，传入参数错误，应为PanoramaPoint", "node");
            }
            var PanoHotspots = node.PanoHotspots;
            PanoramaConnectLineGeoEntity geolineResult;

            //单线
            foreach (PanoHotspot item in PanoHotspots)
            {
                // Hotspots with MasterSlave false yield no line.
                if (item.MasterSlave)
                {
                // One lookup by id per flagged hotspot; a point with many links queries many
                // times.
                PanoramaPoint queryPanoramaPointNode = DataAccess.GenericProvider<PanoramaPoint>.FindById(item.LinkedPanoramaPointId);
                if (queryPanoramaPointNode == null)
                {
                    // A missing linked point is logged and skipped rather than thrown, so the
                    // result may hold fewer lines than flagged hotspots.
                    Business.Base.Log.GisLog.Logger.Info(string.Format("绘制连接线时根据线LinkedPanoramaPointId查找全景点时返回为空值，全景点Id:{0},连接线Id:{1}", item.LinkedPanoramaPointId, item.PanoHotspotId));
                }
                else
                {
                    geolineResult = new PanoramaConnectLineGeoEntity();
                    geolineResult.IndexId = item.PanoHotspotId;
                    geolineResult.PanoramaPointId = node.PanoramaPointId;
                    geolineResult.PanoramaTaskId = node.PanoramaTaskId;
                    geolineResult.MasterSlave = item.MasterSlave;
                    geolineResult.LinkedPanoramaPointId = item.LinkedPanoramaPointId;
                    // Order matters: the first coordinate is this point and the second the linked
                    // point, each as longitude then latitude.
                    geolineResult.OrdinateCollection.Add(new Ordinate(node.Longitude, node.Latitude));
                    geolineResult.OrdinateCollection.Add(new Ordinate(queryPanoramaPointNode.Longitude, queryPanoramaPointNode.Latitude));
                    listResult.Add(geolineResult);
                }
                }
            }
            return listResult;
        }

        #endregion
    }
}
