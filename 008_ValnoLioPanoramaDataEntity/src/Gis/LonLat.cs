/*
 * A plain point holding longitude and latitude as doubles. The parameterless constructor leaves
 * both at zero, and the coordinate system is always reported as the fixed code "EPSG:4326".
 */
using System;

namespace ValnoLio.Panorama.DataEntity.Gis
{
    /// <summary>
    /// 采用WGS84坐标系经纬度方式的点实体，范围以内的点
    /// </summary>
    [Serializable]
    public class LonLat : ILonLat
    {

        private double _lat;

        private double _lon;

        /// <summary>
        /// Arguments come longitude first and latitude second, the reverse of the order in which
        /// the fields are assigned.
        /// </summary>
        public LonLat(double lon, double lat)
        {
            Lat = lat;
            Lon = lon;
        }

        public LonLat()
        {

        }

        /// <summary>
        /// 纬度
        /// </summary>
        public double Lat
        {
            get { return _lat; }
            set { _lat = value; }
        }

        /// <summary>
        /// 经度
        /// </summary>
        public double Lon
        {
            get { return _lon; }
            set { _lon = value; }
        }

        ///<summary>
        /// 坐标系
        /// </summary>
        public string CoordSys
        {
            get { return "EPSG:4326"; }
        }
    }
}
