namespace ValnoLio.Panorama.Business.GIS.Attribute
{
    /// <summary>
    /// 几何类型（Point 为未指定类型时的默认值）
    /// </summary>
    public enum GeometryType
    {
        Point,
        Line
    }
}
