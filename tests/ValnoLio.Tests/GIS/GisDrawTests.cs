/*
 * Tests drawing stored panorama tasks into GIS layers, and the features that result. Each test
 * stores a task whose two points a and b are joined by a master hotspot. It then asks GISHelper or
 * GISService.Current to draw, redraw or delete, and reads the PanoramaPoint and
 * PANORAMACONNECTLINE layers filtered by task id. GISHelper calls are asserted on straight away,
 * while work handed to DoWork is polled with Wait. The work-manager test locks the task table over
 * a direct MySQL connection, which holds jobs in progress so that queueing and clash refusal can
 * be observed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using MySql.Data.MySqlClient;
using ValnoLio.Frameworks.Data;
using ValnoLio.Panorama.Business.GIS;
using ValnoLio.Panorama.Business.GIS.Core;
using ValnoLio.Panorama.Business.GIS.Core.GISWork;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;
using ValnoLio.Panorama.Business.GIS.Provider;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Stubs.GisEngine;
using ValnoLio.Tests.DataAccess;
using Xunit;

namespace ValnoLio.Tests.GIS
{
    /// <summary>
    /// Drawing on points stored in the editor database; the features land in the GIS engine stand-in
    /// that GisConfig.xml names.
    /// </summary>
    [Collection("DataAccess")]
    public class GisDrawTests
    {
        /// <summary>
        /// These are the layer names the features are kept under: points in PanoramaPoint, lines in
        /// PANORAMACONNECTLINE.
        /// </summary>
        private const string Points = "PanoramaPoint", Lines = "PANORAMACONNECTLINE";

        private static List<GisEngineStandIn.Feature> Kept(string layer, long taskId)
        {
            // Features carry their task id in the PANORAMATASKID field, boxed as long, so one
            // test's features can be picked out of a shared layer.
            return GisEngineStandIn.Layer(layer).Where(f => (long)f.Fields["PANORAMATASKID"] == taskId).ToList();
        }

        /// <summary>A stored task with points a (116.39, 39.90) and b (116.40, 39.91) and a master hotspot a → b.</summary>
        private static PanoramaTask TaskWithLine(string code)
        {
            var task = Databases.Task(code, ("a", 116.39, 39.90), ("b", 116.40, 39.91));
            GenericProvider<PanoHotspot>.Save(new PanoHotspot
            {
                PanoramaPoint = task.PanoramaPoints[0], LinkedPanoramaPointId = task.PanoramaPoints[1].PanoramaPointId,
                PanoramataskId = task.PanoramaTaskId, MasterSlave = true
            });
            return task;
        }

        private static GisWorkItem Item(WorkItemType type, long taskId)
        {
            // ByTask means WorkContent holds task ids as strings, and each item built here carries
            // exactly one.
            var item = new GisWorkItem(TaskType.System) { Name = "queued " + taskId, Condition = WorkCondition.ByTask, WorkType = type };
            item.WorkContent.Add(taskId.ToString());
            return item;
        }

        private static bool Wait(Func<bool> done)
        {
            // Polls every 100 ms for up to 300 tries, about 30 s, then checks once more so that
            // the result reflects the final state.
            for (int i = 0; i < 300 && !done(); i++) Thread.Sleep(100);
            return done();
        }

        [Fact]
        public void Points_and_lines_of_a_task_and_a_panorama_drawn_redrawn_and_deleted()
        {
            var task = TaskWithLine("gis-draw");
            long id = task.PanoramaTaskId, a = task.PanoramaPoints[0].PanoramaPointId, b = task.PanoramaPoints[1].PanoramaPointId;

            // Drawing the points also draws the line from the master hotspot; MI_PRINX of each
            // point feature is that point's id.
            Assert.True(GISHelper.DrawTask(id, WorkItemType.点));
            Assert.Equal(new[] { a, b }, Kept(Points, id).Select(f => (long)f.Fields["MI_PRINX"]).OrderBy(x => x));
            // The line runs from a to b, with its ordinates flattened into lon, lat pairs.
            Assert.Equal(new[] { 116.39, 39.90, 116.40, 39.91 }, Kept(Lines, id).Single().Ordinates.SelectMany(o => new[] { o.Lon, o.Lat }));

            // Redrawing point a adds no copies: there are still two points and one line.
            Assert.True(GISHelper.DrawPanorama(new List<string> { a.ToString() }));
            Assert.Equal(2, Kept(Points, id).Count);
            Assert.Single(Kept(Lines, id));

            // Deleting a removes its point and the line drawn from it, leaving b.
            Assert.True(GISHelper.DrawPanorama(new List<string> { a.ToString() }, WorkItemType.Delete));
            Assert.Equal(new[] { b }, Kept(Points, id).Select(f => (long)f.Fields["MI_PRINX"]));
            Assert.Empty(Kept(Lines, id));
        }

        [Fact]
        public void Queued_drawing_reports_its_status()
        {
            var task = TaskWithLine("gis-queue");
            IGISService gis = GISService.Current;
            GisWorkItem item = Item(WorkItemType.ReDraw, task.PanoramaTaskId);

            Assert.True(gis.DoWork(item));
            // DoWork only hands the item over, so the test waits until QueryWork by id reports
            // Completed.
            Assert.True(Wait(() => gis.QueryWork(item.Id.ToString()).State == WorkState.Completed));
            IGisWorkItemInfo info = gis.GetAllWorkItemInfos().Single(i => i.Id == item.Id);
            Assert.Equal((WorkState.Completed, 100, item.Name), (info.State, info.ProgressPercentage, info.Name));
            Assert.False(gis.IsBusy);
            Assert.Equal(2, Kept(Points, task.PanoramaTaskId).Count);
        }

        [Fact]
        public void Extent_and_print_image_of_drawn_features()
        {
            var task = TaskWithLine("gis-print");
            Assert.True(GISHelper.DrawTask(task.PanoramaTaskId));

            // GetExtent takes a filter on the point layer's fields; here the extent is the
            // bounding box of a and b.
            Bounds extent = GISService.Current.GetExtent<PanoramaPointGeoEntity>("PANORAMATASKID = " + task.PanoramaTaskId);
            Assert.Equal(new[] { 116.39, 39.90, 116.40, 39.91 }, new[] { extent.Left, extent.Bottom, extent.Right, extent.Top });

            // A 200 × 200 image of the box 116.385..116.405 by 39.895..39.915 has 0.0001° per
            // pixel. Point a lands at x = (116.39 − 116.385) / 0.0001 = 50 and y = (39.915 −
            // 39.90) / 0.0001 = 150 from the top. The line's middle, (116.395, 39.905), lands at
            // 100, 100.
            byte[] png = GISService.Current.GetPrintBox(new List<Bounds>(), "116.385,39.895,116.405,39.915", 200, 200, 0);
            using (var image = new Bitmap(new MemoryStream(png)))
            {
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(50, 150).ToArgb()); // point a
                Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(100, 100).ToArgb()); // middle of the line a → b
                Assert.Equal(Color.White.ToArgb(), image.GetPixel(20, 20).ToArgb());
            }
        }

        [Fact]
        public void Deleting_a_panorama_or_a_task_removes_only_the_features_its_condition_names()
        {
            var first = TaskWithLine("gis-delete-1");
            var second = TaskWithLine("gis-delete-2");
            Assert.True(GISHelper.DrawTask(new List<string> { first.PanoramaTaskId.ToString(), second.PanoramaTaskId.ToString() }));

            // A panorama: its point (MI_PRINX) and the lines drawn from it (PANORAMAPOINTID).
            long b = second.PanoramaPoints[1].PanoramaPointId;
            // The line a → b was drawn from a, so deleting b keeps it; only b's point goes.
            Assert.True(GISHelper.DrawPanorama(new List<string> { b.ToString() }, WorkItemType.Delete));
            Assert.Single(Kept(Points, second.PanoramaTaskId));
            Assert.Single(Kept(Lines, second.PanoramaTaskId));

            // A task: everything with its PANORAMATASKID.
            Assert.True(GISHelper.DrawTask(first.PanoramaTaskId, WorkItemType.Delete));
            Assert.Empty(Kept(Points, first.PanoramaTaskId).Concat(Kept(Lines, first.PanoramaTaskId)));
            Assert.Single(Kept(Points, second.PanoramaTaskId));
        }

        [Fact]
        public void Work_manager_queues_past_the_maximum_and_refuses_a_job_clashing_with_a_pending_one()
        {
            IGISService gis = GISService.Current;
            // The editor database's connection string is read from the NHibernate configuration,
            // so the lock falls on the database the jobs read.
            string editor = IocHelper.GetNHibernateCFG(Databases.Facility, "nh.facility.default").Properties["connection.connection_string"];
            // There are as many jobs as the manager runs at once, each deleting its own new task.
            var running = Enumerable.Range(0, GisConfigProvider.GetMaxWorkItemCount()).Select(i => Item(WorkItemType.Delete, Databases.Task("gis-busy").PanoramaTaskId)).ToList();
            // This job names the same task as one of the running jobs.
            GisWorkItem clash = Item(WorkItemType.Delete, long.Parse(running[1].WorkContent[0]));
            // Queued jobs that finish fast, as soon as they start.
            var queued = Enumerable.Range(0, 6).Select(i => Item(WorkItemType.Delete, Databases.Task("gis-queued").PanoramaTaskId)).ToList();

            // The task table is locked, so the jobs stay in progress reading their task.
            (WorkState, WorkState, bool) whileLocked;
            using (var connection = new MySqlConnection(editor))
            {
                connection.Open();
                // The write lock held by this connection makes the jobs' reads of PANORAMATASK
                // wait, so no job can finish while the lock is held.
                new MySqlCommand("LOCK TABLES PANORAMATASK WRITE", connection).ExecuteNonQuery();
                try
                {
                    running.ForEach(item => gis.DoWork(item));
                    gis.DoWork(clash);
                    queued.ForEach(item => gis.DoWork(item));
                    // The states are captured before the unlock: the clashing job must already be
                    // refused, every queued job must be waiting, and the manager must be busy.
                    whileLocked = (clash.Result.State, queued.Select(item => item.Result.State).Distinct().Single(), gis.IsBusy);
                }
                finally
                {
                    // Releasing the lock in finally lets the blocked jobs, and later tests, go on
                    // even if DoWork throws.
                    new MySqlCommand("UNLOCK TABLES", connection).ExecuteNonQuery();
                }
            }
            Assert.Equal((WorkState.Error, WorkState.Queue, true), whileLocked);
            // Once the table is unlocked, the queued jobs run to completion and the manager
            // becomes idle.
            Assert.True(Wait(() => queued.All(item => item.Result.State == WorkState.Completed)));
            Assert.True(Wait(() => !gis.IsBusy));
        }

        [Fact]
        public void A_failing_synchronous_draw_hands_its_error_to_the_caller()
        {
            // "not-an-id" cannot be parsed as a point id, and the FormatException reaches the
            // caller of DrawPanorama instead of being swallowed.
            Assert.Throws<FormatException>(() => GISHelper.DrawPanorama(new List<string> { "not-an-id" }));
        }
    }
}
