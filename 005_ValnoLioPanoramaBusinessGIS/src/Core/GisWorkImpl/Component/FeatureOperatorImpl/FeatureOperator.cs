/*
 * Base for operators that turn one PanoramaPoint into spatial features of type T; each subclass
 * supplies Create, and GeoEntityType reports typeof(T) so a caller can tell which entity class an
 * operator produces.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;
using ValnoLio.Panorama.DataEntity.PanoEditor;

namespace ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl.Component.FeatureOperatorImpl
{
    /// <summary>
    /// 要素操作者
    /// </summary>
    /// <typeparam name="T">要素类型</typeparam>
    internal abstract class FeatureOperator<T> : IFeatureOperator  where T : IGeoSpatialBaseInfo
    {
        protected List<IGeoSpatialBaseInfo> Features { get; set; }

        /// <summary>
        /// 创建IGeoEntity
        /// </summary>
        /// <param name="node">PanoramaPoint</param>
        /// <returns></returns>
        public abstract IList<IGeoSpatialBaseInfo> Create(PanoramaPoint node);

        public FeatureOperator()
        {
            // Features starts as an empty list; the Create overrides build and return their own
            // lists instead.
            this.Features = new List<IGeoSpatialBaseInfo>();
        }

        #region IFeatureOperator 成员

        public Type GeoEntityType
        {
            get
            {
                return typeof(T);
            }
        }

        #endregion
    }
}
