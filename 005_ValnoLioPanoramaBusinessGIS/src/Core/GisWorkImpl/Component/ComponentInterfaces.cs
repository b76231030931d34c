/*
 * IFeatureOperator turns one panorama point into a list of spatial features of its GeoEntityType.
 * IDrawProgressMonitor counts drawn items through UpdateCurrentNumber and reports the current
 * progress.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;
using ValnoLio.Panorama.DataEntity.PanoEditor;

namespace ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl.Component
{
    /// <summary>
    /// 要素操作者：由全景点创建空间要素
    /// </summary>
    public interface IFeatureOperator
    {
        Type GeoEntityType { get; }

        IList<IGeoSpatialBaseInfo> Create(PanoramaPoint node);
    }

    /// <summary>
    /// 绘制进度监视器
    /// </summary>
    public interface IDrawProgressMonitor
    {
        int CurrentProgress { get; }

        int UpdateCurrentNumber();
    }
}
