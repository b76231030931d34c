/*
 * Walks the live points of a set in Xh order. For each neighbouring pair closer than a threshold,
 * it creates a two-way hotspot pair through PanoHotspotOperator and regenerates both points'
 * viewer XML. A static lock makes concurrent calls run one after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.DataAccess.PanoEditor;
using ValnoLio.Panorama.Business.GIS;
using ValnoLio.Panorama.Business.GIS.Extension;

namespace ValnoLio.Panorama.Business.PanoEditor
{
    /// <summary>
    /// 热点分析
    /// </summary>
    public class HotspotAnalysis
    {
        private static object lockObj = new object();

        public static void AnalysisMinDistance(IList<PanoramaPoint> PanoramaPoints, double ExperienceValue = 50)//体验值可设置
        {
            lock (lockObj)
            {
                // Removed or deleted points are skipped, and sorting by Xh decides which point
                // counts as the next one.
                var points = PanoramaPoints.Where(n => n.IsRemove == false && n.IsDelete == false).OrderBy(n => n.Xh).ToList();

                for (int i = 0; i < points.Count; i++)
                {
                    var curPoint = points[i];
                    // The last point has no successor, so it only has its XML regenerated. A
                    // single point gets just that, and an empty list does nothing.
                    if (i == points.Count - 1)
                    {
                        //修改最后一个点的Xml
                        PanoramaPointSync.SyncXml(curPoint);
                        break;
                    }
                    var nextPoint = points[i + 1];
                    //已存在连到下一个点的热点则跳过
                    if (curPoint.PanoHotspots != null && curPoint.PanoHotspots.Where(n => n.Style == "streetview_gotopano" && n.LinkedPanoramaPointId == nextPoint.PanoramaPointId).Count() > 0)
                    {
                        // Skipping also leaves the current point's XML as it was in this run.
                        continue;
                    }
                    var curCoord = new Ordinate(curPoint.Longitude, curPoint.Latitude);
                    var nextCoord = new Ordinate(nextPoint.Longitude, nextPoint.Latitude);
                    double distance = curCoord.distVincenty(nextCoord);
                    // The test is strict: with the default 50, a distance of 49.9 links the points
                    // and exactly 50 does not.
                    if (distance < ExperienceValue)
                    {
                        PanoHotspotOperator.Save(curPoint, nextPoint);
                        //更新下一个点的位置热点
                        PanoramaPointSync.SyncXml(nextPoint);
                    }
                    //修改当前点的Xml
                    PanoramaPointSync.SyncXml(curPoint);
                }

            }
        }
    }
}
