/*
 * Builds exactly one point feature for a panorama point, copying its identifying, display and
 * state fields and its longitude and latitude; the result list always has a single element.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;
using System.Linq;

namespace ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl.Component.FeatureOperatorImpl
{
    /// <summary>
    /// 全景点要素操作者，创建全景点要素实体对象
    /// </summary>
    internal class PanoramaPointFeatureOperator : FeatureOperator<PanoramaPointGeoEntity>
    {
        #region IFeatureOperator<PanoramaPointFeature> 成员

        public override IList<IGeoSpatialBaseInfo> Create(DataEntity.PanoEditor.PanoramaPoint node)
        {
            List<IGeoSpatialBaseInfo> listResult = new List<IGeoSpatialBaseInfo>();
            //node为传入的参数，为全景点，
            if (node == null)
            {
                throw new ArgumentException("创建全景点空间图形，传入参数错误，应为PanoramaPoint", "node");
            }
            string strLinkIds = string.Empty;

            // Linked ids are sorted ascending and joined with commas, duplicates kept: hotspots
            // linking 12, 5 and 12 give "5,12,12", and no hotspots give an empty string.
            strLinkIds = string.Join<long>(",", node.PanoHotspots.OrderBy(n => n.LinkedPanoramaPointId).Select<DataEntity.PanoEditor.PanoHotspot, long>(p => p.LinkedPanoramaPointId));
            

            PanoramaPointGeoEntity geoResult = new PanoramaPointGeoEntity();

                // The feature's index is the panorama point id, so there is one feature per point.
                geoResult.IndexId = node.PanoramaPointId;
                geoResult.IsDelete = node.IsDelete;
                geoResult.PanoramaTaskId = node.PanoramaTaskId;
                geoResult.URL = node.Url;
                geoResult.Name = node.Name;
                geoResult.ConnectPoint = strLinkIds;
                geoResult.Xh = node.Xh;
                geoResult.Yaw = node.Yaw;
                //获取消隐码需要写入数据库
                geoResult.EditerUrl = node.EditerUrl;
                geoResult.IsRemove = node.IsRemove;
                // A single coordinate, longitude first, matches the Point geometry type of this
                // entity.
                geoResult.OrdinateCollection.Add(new Ordinate(node.Longitude, node.Latitude));

            listResult.Add(geoResult);

            return listResult;
        }


        #endregion
    }
}
