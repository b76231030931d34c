using ValnoLio.Panorama.DataEntity.Gis;

namespace ValnoLio.Panorama.Business.GIS
{
    /// <summary>
    /// 坐标点：与 DataEntity.Gis.ILonLat 同一契约（Lat、Lon、CoordSys）
    /// </summary>
    public interface IOrdinate : ILonLat
    {
    }
}
