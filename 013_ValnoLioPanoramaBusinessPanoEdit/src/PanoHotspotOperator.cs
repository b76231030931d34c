/*
 * Creates, updates and deletes the hotspots that let a viewer jump from one panorama point to
 * another, and keeps each point's generated viewer XML in step with them. Single saves look up a
 * hotspot by its source and linked point ids and reuse it, or else create one with a fresh name.
 * Batch saves and deletes group by source point and regenerate each point's XML once. The pair
 * methods compute compass bearings between two points and keep the raw bearing in OldDirection and
 * the bearing minus the point's Yaw in Direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.DataAccess.PanoEditor;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.Business.GIS;
using ValnoLio.Panorama.Business.GIS.Extension;

namespace ValnoLio.Panorama.Business.PanoEditor
{
    /// <summary>
    /// 全景点热点操作类
    /// </summary>
    public class PanoHotspotOperator
    {
        /// <summary>
        /// Upserts one hotspot. The given Direction is kept in OldDirection and stored relative to
        /// the source point's Yaw: a bearing of 90 with Yaw 30 stores 60, and a bearing of 10 with
        /// Yaw 30 stores -20, with no wrap into 0–360. Passing false skips the XML step so a batch
        /// can do it once.
        /// </summary>
        public static void Save(PanoHotspot panoHotspot, bool IsSyncXml = true)
        {
            if (panoHotspot.PanoramaPoint == null)
            {
                // The source point must be loaded because its task id, Yaw and panorama info id
                // are read below.
                panoHotspot.PanoramaPoint = GenericProvider<PanoramaPoint>.FindById(panoHotspot.PanoramaPointId, true);
            }
            PanoHotspot dbPanoHotspot = PanoHotspotProvider.FindByLinkedId(panoHotspot.PanoramaPointId, panoHotspot.LinkedPanoramaPointId);
            if (dbPanoHotspot == null)
            {
                dbPanoHotspot = new PanoHotspot();
                // A new hotspot is named "a" plus the GUID's 32 hex digits, 33 characters that
                // always start with a letter.
                dbPanoHotspot.Name = "a" + Guid.NewGuid().ToString().Replace("-", "");
            }
            var curPanoramaPoint = panoHotspot.PanoramaPoint;
            // The linked point is always read by id, so its Url and info id come from that read,
            // not from the caller's object.
            var linkedPanoramaPoint = GenericProvider<PanoramaPoint>.FindById(panoHotspot.LinkedPanoramaPointId, true);
            dbPanoHotspot.PanoramataskId = curPanoramaPoint.PanoramaTaskId;
            dbPanoHotspot.PanoramaPoint = panoHotspot.PanoramaPoint;
            dbPanoHotspot.IPanoramaInfoId = panoHotspot.PanoramaPoint.IPanoramaInfoId;
            dbPanoHotspot.OldDirection = panoHotspot.Direction;
            dbPanoHotspot.Direction = panoHotspot.Direction - curPanoramaPoint.Yaw;
            dbPanoHotspot.Style = "streetview_gotopano";
            dbPanoHotspot.MasterSlave = panoHotspot.MasterSlave;
            dbPanoHotspot.LinkedPanoramaPointId = linkedPanoramaPoint.PanoramaPointId;
            dbPanoHotspot.LinkedPanoramaPointUrl = linkedPanoramaPoint.Url;
            dbPanoHotspot.ILinkedPanoramaInfoId = linkedPanoramaPoint.IPanoramaInfoId;
            GenericProvider<PanoHotspot>.Save(dbPanoHotspot);
            if (IsSyncXml)
            {
                // Read back, as the batch save does, so that the point's hotspots include the one just saved.
                PanoramaPointSync.SyncXml(PanoramaPointOperator.FindPanoramaById(curPanoramaPoint.PanoramaPointId, false));
            }
        }

        /// <summary>
        /// Deletes every hotspot of a task through the provider without regenerating any point's
        /// XML.
        /// </summary>
        public static void DeleteHotspotByTaskId(long taskId)
        {
            PanoHotspotProvider.DeleteHotspotByTaskId(taskId);
        }

        /// <summary>
        /// With one argument, C# picks this overload over the one with the optional bool, because
        /// this one needs no default filled in. Unlike that overload, it stores Direction and
        /// OldDirection exactly as given and links to the linked point's EditerUrl rather than its
        /// Url. It also sets no task id, regenerates no XML and returns the hotspot's name.
        /// </summary>
        public static string Save(PanoHotspot panoHotspot)
        {
            if (panoHotspot.PanoramaPoint == null)
            {
                panoHotspot.PanoramaPoint = GenericProvider<PanoramaPoint>.FindById(panoHotspot.PanoramaPointId, true);
            }
            PanoHotspot dbPanoHotspot = PanoHotspotProvider.FindByLinkedId(panoHotspot.PanoramaPointId, panoHotspot.LinkedPanoramaPointId);
            if (dbPanoHotspot == null)
            {
                dbPanoHotspot = new PanoHotspot();
                dbPanoHotspot.Name = "a" + Guid.NewGuid().ToString().Replace("-", "");
            }
            var curPanoramaPoint = panoHotspot.PanoramaPoint;
            var linkedPanoramaPoint = GenericProvider<PanoramaPoint>.FindById(panoHotspot.LinkedPanoramaPointId, true);
            dbPanoHotspot.PanoramaPoint = panoHotspot.PanoramaPoint;
            dbPanoHotspot.IPanoramaInfoId = panoHotspot.PanoramaPoint.IPanoramaInfoId;
            dbPanoHotspot.OldDirection = panoHotspot.OldDirection;
            dbPanoHotspot.Direction = panoHotspot.Direction;
            dbPanoHotspot.Style = "streetview_gotopano";
            dbPanoHotspot.MasterSlave = panoHotspot.MasterSlave;
            dbPanoHotspot.LinkedPanoramaPointId = linkedPanoramaPoint.PanoramaPointId;
            dbPanoHotspot.LinkedPanoramaPointUrl = linkedPanoramaPoint.EditerUrl;
            dbPanoHotspot.ILinkedPanoramaInfoId = linkedPanoramaPoint.IPanoramaInfoId;
            GenericProvider<PanoHotspot>.Save(dbPanoHotspot);
            return dbPanoHotspot.Name;
        }

        public static void Save(List<PanoHotspot> panoHotspots)
        {
            // Grouping by source point lets each point's XML be regenerated once, after all its
            // hotspots are saved, rather than once per hotspot.
            var groupHotspots = panoHotspots.GroupBy(n => n.PanoramaPointId).ToList();
            foreach (var group in groupHotspots)
            {
                foreach (var panoHotspot in group)
                {
                    Save(panoHotspot, false);
                }

                //刷新点的URL信息
                var panoramaPoint = PanoramaPointOperator.FindPanoramaById(group.Key, false);
                // The XML is built from the point read back just above, after all of its group's
                // saves.
                PanoramaPointSync.SyncXml(panoramaPoint);//生成点的XML文件
            }
        }

        /// <summary>
        /// Creates a new two-way link: a MasterSlave hotspot on the current point facing the linked
        /// one, and a non-master hotspot on the linked point facing back, each with its own
        /// bearing. Both are added to the points' in-memory lists, which the analysis skip check
        /// reads, and are saved together. No existing hotspot is looked up and no XML is
        /// regenerated here.
        /// </summary>
        public static void Save(PanoramaPoint curPanoPoint, PanoramaPoint linkedPanoPoint)
        {
            var linkedCoord = new Ordinate(linkedPanoPoint.Longitude, linkedPanoPoint.Latitude);
            var curCoord = new Ordinate(curPanoPoint.Longitude, curPanoPoint.Latitude);
            PanoHotspot curPanoHotspot = new PanoHotspot();
            curPanoHotspot.PanoramaPointId = curPanoPoint.PanoramaPointId;
            curPanoHotspot.LinkedPanoramaPointId = linkedPanoPoint.PanoramaPointId;
            curPanoHotspot.PanoramaPoint = curPanoPoint;
            curPanoHotspot.Direction = curCoord.BearingTo(linkedCoord);
            curPanoHotspot.MasterSlave = true;

            curPanoHotspot.LinkedPanoramaPointId = linkedPanoPoint.PanoramaPointId;
            curPanoHotspot.LinkedPanoramaPointUrl = linkedPanoPoint.Url;
            curPanoHotspot.ILinkedPanoramaInfoId = linkedPanoPoint.IPanoramaInfoId;
            curPanoHotspot.PanoramataskId = curPanoPoint.PanoramaTaskId;
            curPanoHotspot.PanoramaPoint = curPanoPoint;
            curPanoHotspot.IPanoramaInfoId = curPanoPoint.IPanoramaInfoId;
            curPanoHotspot.OldDirection = curPanoHotspot.Direction;
            // Example: a bearing of 45 to the linked point with Yaw 100 gives a Direction of -55,
            // and 45 stays in OldDirection.
            curPanoHotspot.Direction = curPanoHotspot.Direction - curPanoPoint.Yaw;
            curPanoHotspot.Style = "streetview_gotopano";
            curPanoHotspot.Name = "a" + Guid.NewGuid().ToString().Replace("-", "");
            if (curPanoPoint.PanoHotspots == null)
            {
                curPanoPoint.PanoHotspots = new List<PanoHotspot>();
            }
            curPanoPoint.PanoHotspots.Add(curPanoHotspot);

            PanoHotspot linkedPanoHotspot = new PanoHotspot();
            linkedPanoHotspot.PanoramaPointId = linkedPanoPoint.PanoramaPointId;
            linkedPanoHotspot.LinkedPanoramaPointId = curPanoHotspot.PanoramaPointId;
            linkedPanoHotspot.PanoramaPoint = linkedPanoPoint;
            linkedPanoHotspot.Direction = linkedCoord.BearingTo(curCoord);
            linkedPanoHotspot.MasterSlave = false;

            linkedPanoHotspot.LinkedPanoramaPointId = curPanoPoint.PanoramaPointId;
            linkedPanoHotspot.LinkedPanoramaPointUrl = curPanoPoint.Url;
            linkedPanoHotspot.ILinkedPanoramaInfoId = curPanoPoint.IPanoramaInfoId;
            linkedPanoHotspot.PanoramataskId = linkedPanoPoint.PanoramaTaskId;
            linkedPanoHotspot.PanoramaPoint = linkedPanoPoint;
            linkedPanoHotspot.IPanoramaInfoId = linkedPanoPoint.IPanoramaInfoId;
            linkedPanoHotspot.OldDirection = linkedPanoHotspot.Direction;
            linkedPanoHotspot.Direction = linkedPanoHotspot.Direction - linkedPanoPoint.Yaw;
            linkedPanoHotspot.Style = "streetview_gotopano";
            linkedPanoHotspot.Name = "a" + Guid.NewGuid().ToString().Replace("-", "");
            if (linkedPanoPoint.PanoHotspots == null)
            {
                linkedPanoPoint.PanoHotspots = new List<PanoHotspot>();
            }
            linkedPanoPoint.PanoHotspots.Add(linkedPanoHotspot);
            GenericProvider<PanoHotspot>.Save(new List<PanoHotspot>() { curPanoHotspot, linkedPanoHotspot });
        }

        /// <summary>
        /// Finds the existing hotspot on each side of the pair, matching either id field, and
        /// recomputes both bearings from the points' current coordinates. It stores them the same
        /// way the pair Save does, so moving a point refreshes its links without creating new ones.
        /// No XML is regenerated.
        /// </summary>
        public static void Update(PanoramaPoint curPanoPoint, PanoramaPoint linkedPanoPoint)
        {
            var curPanoHotspot = curPanoPoint.PanoHotspots.Where(n => n.PanoramaPointId == linkedPanoPoint.PanoramaPointId || n.LinkedPanoramaPointId == linkedPanoPoint.PanoramaPointId).FirstOrDefault();
            var linkedCoord = new Ordinate(linkedPanoPoint.Longitude, linkedPanoPoint.Latitude);
            var curCoord = new Ordinate(curPanoPoint.Longitude, curPanoPoint.Latitude);
            curPanoHotspot.OldDirection = curCoord.BearingTo(linkedCoord);
            curPanoHotspot.Direction = curPanoHotspot.OldDirection - curPanoPoint.Yaw;
            var linkedPanoHotspot = linkedPanoPoint.PanoHotspots.Where(n => n.PanoramaPointId == curPanoPoint.PanoramaPointId || n.LinkedPanoramaPointId == curPanoPoint.PanoramaPointId).FirstOrDefault();
            linkedPanoHotspot.OldDirection = linkedCoord.BearingTo(curCoord);
            linkedPanoHotspot.Direction = linkedPanoHotspot.OldDirection - linkedPanoPoint.Yaw;
            GenericProvider<PanoHotspot>.Update(curPanoHotspot);
            GenericProvider<PanoHotspot>.Update(linkedPanoHotspot);
        }


        /// <summary>
        /// With IsSyncXml false the hotspot is deleted only from the database and stays in the
        /// point's in-memory list. The batch Delete instead builds the XML from the point it reads
        /// by id.
        /// </summary>
        public static void Delete(PanoHotspot panoHotspot, bool IsSyncXml = true)
        {
            var curPanoramaPoint = panoHotspot.PanoramaPoint;
            GenericProvider<PanoHotspot>.Delete(panoHotspot);
            if (IsSyncXml)
            {
                curPanoramaPoint.PanoHotspots.Remove(panoHotspot);
                PanoramaPointSync.SyncXml(curPanoramaPoint);
            }
        }

        public static void Delete(List<PanoHotspot> panoHotspots)
        {
            // As with the batch save, each source point's XML is regenerated once, after all of
            // its hotspots in the group are deleted.
            var groupHotspots = panoHotspots.GroupBy(n => n.PanoramaPointId).ToList();
            foreach (var group in groupHotspots)
            {
                foreach (var panoHotspot in group)
                {
                    Delete(panoHotspot, false);
                }

                //刷新点的URL信息
                var panoramaPoint = GenericProvider<PanoramaPoint>.FindById(group.Key, false);
                PanoramaPointSync.SyncXml(panoramaPoint);//生成点的XML文件
            }
        }


        public static PanoHotspot FindByLinkedId(long PanoramaPointId, long LinkedPanoramaPointId, bool IsSessionClose)
        {
            return PanoHotspotProvider.FindByLinkedId(PanoramaPointId, LinkedPanoramaPointId, IsSessionClose);
        }


        /// <summary>
        /// Hands the hotspot to the generic Save as given. No direction or link field is
        /// recalculated and no XML is regenerated.
        /// </summary>
        public static void Update(PanoHotspot panoHotspot)
        {
            GenericProvider<PanoHotspot>.Save(panoHotspot);
        }
    }//end c
}
