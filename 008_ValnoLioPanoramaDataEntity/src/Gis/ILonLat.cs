namespace ValnoLio.Panorama.DataEntity.Gis
{
    /// <summary>
    /// 几何要素
    /// </summary>
    public interface ILonLat
    {
        /// <summary>
        /// X轴
        /// </summary>
        double Lat { get; set; }

        /// <summary>
        /// Y轴
        /// </summary>
        double Lon { get; set; }

        /// <summary>
        /// 坐标系
        /// </summary>
        string CoordSys { get; }

    }
}
