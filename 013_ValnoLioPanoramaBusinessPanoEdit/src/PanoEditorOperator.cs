/*
 * Reads every panorama from the central panorama database through its proxy, and builds test
 * hotspots between stored points. The test path links each point to the one after it, in the order
 * FindAll returns them. It saves them through the hotspot batch save, which also regenerates each
 * source point's XML.
 */
using System.Collections.Generic;
using System.Linq;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.DataAccess.PanoEditor;
using ValnoLio.Model.Business.Panorama;
using ValnoLio.Model.Business.Panorama.Proxy;
using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.DataAccess;

namespace ValnoLio.Panorama.Business.PanoEditor
{
    /// <summary>
    /// 全景编辑数据服务帮助类
    /// </summary>
    public class PanoEditorOperator
    {
        #region 实景数据库

        /// <summary>
        /// 获取实景数据库中所有全景
        /// </summary>
        /// <returns>还原到当前端所需的类型</returns>
        public static List<PanoramaInfo> GetAllKrPanos()
        {
            PanoramaProviderProxy ppp = new PanoramaProviderProxy();
            // ToList materialises the proxy's results into a List for the caller.
            return ppp.GetAllInfos().ToList();
        }

        /// <summary>
        /// 添加热点
        /// </summary>
        /// <param name="Key">实景数据库中的全景id</param>
        /// <param name="panoHotspot"></param>
        public static void AddKrHotspot(int Key, PanoHotspot panoHotspot)
        {
        }

        #endregion

        public static void TestDataEntity()
        {
            TestPanoHotspotDataEntity();
        }

        public static void TestPanoHotspotDataEntity()
        {
            //根据点创建热点
            List<PanoHotspot> panoHotspots = new List<PanoHotspot>();
            var points = GenericProvider<PanoramaPoint>.FindAll();
            // Both loops cover the same consecutive pairs in the same direction, once with
            // MasterSlave true and once with false. So three points give four hotspots: 1→2 and
            // 2→3, twice each.
            for (int i = 1; i < points.Count; i++)
            {
                PanoHotspot panoHotspot = new PanoHotspot();
                panoHotspot.PanoramaPointId = points[i - 1].PanoramaPointId;
                panoHotspot.LinkedPanoramaPointId = points[i].PanoramaPointId;
                // Direction is a fixed 180 here, not a bearing computed from coordinates.
                panoHotspot.Direction = 180;
                panoHotspot.MasterSlave = true;
                panoHotspots.Add(panoHotspot);
            }
            for (int i = 0; i < points.Count - 1; i++)
            {
                PanoHotspot panoHotspot = new PanoHotspot();
                panoHotspot.PanoramaPointId = points[i].PanoramaPointId;
                panoHotspot.LinkedPanoramaPointId = points[i + 1].PanoramaPointId;
                panoHotspot.Direction = 180;
                panoHotspot.MasterSlave = false;
                panoHotspots.Add(panoHotspot);
            }
            PanoHotspotOperator.Save(panoHotspots);
        }
    }
}
