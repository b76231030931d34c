/*
 * Each test builds its own task through Databases.Task under its own code. FivePoints gives the
 * paging tests five points at one spot: p2 is soft-deleted through UpdateStatus and p4 is marked
 * IsRemove through a generic update. That leaves p1, p3 and p5 as the only live points. The other
 * tests check the area search at its exact corners, a save whose hotspot refers to an unsaved
 * point, and a task deletion that also clears folders on disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataAccess.PanoEditor;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using Xunit;

namespace ValnoLio.Tests.DataAccess
{
    /// <summary>The rules the point and task jobs rest on: paging, the page holding a point, the area
    /// search, soft deletion, the deletion of a task with everything under it, and a failing write.</summary>
    [Collection("DataAccess")]
    public class RuleTests
    {
        private static PanoramaTask FivePoints(string code)
        {
            var task = Databases.Task(code, ("p1", 120, 30), ("p2", 120, 30), ("p3", 120, 30), ("p4", 120, 30), ("p5", 120, 30));
            PanoramaPointProvider.UpdateStatus(task.PanoramaPoints[1].PanoramaPointId, 1);
            PanoramaPoint removed = task.PanoramaPoints[3];
            removed.IsRemove = true;
            GenericProvider<PanoramaPoint>.Update(removed);
            return task;
        }

        [Fact]
        public void PagesCountFromOneInNameOrderAndFilterDeletedOrRemovedPoints()
        {
            PanoramaTask task = FivePoints("paging");
            int count;

            // The first filter, "false", keeps points that are not deleted, and the null second
            // filter ignores removal. That leaves p1, p3, p4 and p5 in name order, so page 2 of
            // size 2 is p4 and p5, and count is the filtered total, 4.
            Assert.Equal(new[] { "p4", "p5" }, PanoramaPointProvider.FindByTaskId(task.PanoramaTaskId, 2, 2, "false", null, out count).Select(p => p.Name));
            Assert.Equal(4, count);
            // "true" for the second filter keeps only removed points, so p4 alone is left: page 1
            // holds it and count is 1.
            Assert.Equal(new[] { "p4" }, PanoramaPointProvider.FindByTaskId(task.PanoramaTaskId, 1, 2, "false", "true", out count).Select(p => p.Name));
            Assert.Equal(1, count);
            // With no filters all five points count. Page 4 of size 2 starts past the fifth point,
            // so the page is empty while count stays 5.
            Assert.Empty(PanoramaPointProvider.FindByTaskId(task.PanoramaTaskId, 4, 2, null, null, out count));
            Assert.Equal(5, count);
        }

        [Fact]
        public void ThePageHoldingAPointCountsOnlyLivePoints()
        {
            PanoramaTask task = FivePoints("holding");
            int page, count;

            // Only p1, p3 and p5 are live, so count is 3. p5 is the third live point, which at 2
            // per page falls on page 2 and is returned alone.
            Assert.Equal(new[] { "p5" }, PanoramaPointProvider.FindByTaskId(task.PanoramaTaskId, task.PanoramaPoints[4].PanoramaPointId, 2, out page, out count).Select(p => p.Name));
            Assert.Equal((2, 3), (page, count));
            // p2 is deleted and so is not among the live points; page comes back 0, and the first
            // page, p1 and p3, is returned.
            Assert.Equal(new[] { "p1", "p3" }, PanoramaPointProvider.FindByTaskId(task.PanoramaTaskId, task.PanoramaPoints[1].PanoramaPointId, 2, out page, out count).Select(p => p.Name));
            Assert.Equal(0, page);
        }

        [Fact]
        public void TheAreaSearchIncludesItsEdgesAndLeavesSoftDeletedPointsOut()
        {
            var task = Databases.Task("area", ("edge-sw", 100.25, 10.25), ("edge-ne", 100.75, 10.75), ("inside", 100.5, 10.5), ("outside", 100.8, 10.5));
            // The three-argument UpdateStatus with status 1 soft-deletes "inside", the only point
            // strictly within the box.
            PanoramaPointProvider.UpdateStatus((int)task.PanoramaPoints[2].PanoramaPointId, 0L, 1);

            // Points exactly on the south-west and north-east corners are included, while
            // "outside" at longitude 100.8 lies east of 100.75.
            Assert.Equal(new[] { "edge-ne", "edge-sw" }, PanoramaPointProvider.FindByRang(100.25, 100.75, 10.25, 10.75, true).Select(p => p.Name).OrderBy(n => n));
            // The soft-deleted point still exists and is listed by FindByTaskId with IsDelete set.
            Assert.Contains(PanoramaPointProvider.FindByTaskId(task.PanoramaTaskId, true), p => p.Name == "inside" && p.IsDelete);
        }

        [Fact]
        public void AFailedWriteIsLoggedAndRethrownWithItsCause()
        {
            // Its point is not saved.
            var orphan = new PanoHotspot { PanoramaPoint = new PanoramaPoint(), Name = "orphan" };

            // Saving a hotspot whose point has no row fails, and the provider throws a plain
            // Exception carrying the message shown, with the underlying failure as InnerException.
            var error = Assert.Throws<Exception>(() => GenericProvider<PanoHotspot>.Save(orphan));
            Assert.Equal("保存PanoHotspot Save()", error.Message);
            Assert.NotNull(error.InnerException);
            // The same message is written to Log/PanoEditorLog.log under the output directory.
            Assert.Contains("保存PanoHotspot Save()", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "PanoEditorLog.log")));
        }

        [Fact]
        public void DeletingATaskDeletesItsPointsTheirHotspotsAndTheirFolders()
        {
            var task = Databases.Task("cascade", ("cas1", 120, 30), ("cas2", 120.1, 30));
            var other = Databases.Task("cascade-other", ("cas3", 120.2, 30));
            var own = new PanoHotspot { PanoramaPoint = task.PanoramaPoints[0], LinkedPanoramaPointId = task.PanoramaPoints[1].PanoramaPointId, PanoramataskId = task.PanoramaTaskId };
            // This hotspot belongs to the other task but links into the first task's point cas1,
            // so deleting the first task must leave it in place.
            var into = new PanoHotspot { PanoramaPoint = other.PanoramaPoints[0], LinkedPanoramaPointId = task.PanoramaPoints[0].PanoramaPointId, PanoramataskId = other.PanoramaTaskId };
            GenericProvider<PanoHotspot>.Save(new[] { own, into }.ToList());
            // The folder root ends with a slash, and each point has a folder named after it; cas1
            // also holds a nested tiles folder.
            string panoPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cascade") + "/";
            Directory.CreateDirectory(panoPath + "cas1/tiles");
            Directory.CreateDirectory(panoPath + "cas2");

            // A non-numeric id, "x", is passed alongside the real one, and the call is still
            // expected to delete the task.
            PanoramaTaskProvider.DeletePanoramaTask(new[] { "x", task.PanoramaTaskId.ToString() }, panoPath);

            Assert.Null(GenericProvider<PanoramaTask>.FindById(task.PanoramaTaskId, true));
            Assert.Empty(PanoramaPointProvider.FindByTaskId(task.PanoramaTaskId, true));
            Assert.Null(GenericProvider<PanoHotspot>.FindById(own.PanoHotspotId, true));
            Assert.NotNull(GenericProvider<PanoHotspot>.FindById(into.PanoHotspotId, true));
            // The other task keeps its single point.
            Assert.Single(GenericProvider<PanoramaTask>.FindById(other.PanoramaTaskId, true).PanoramaPoints);
            // The folders can outlast the call, so the test polls up to 50 × 100 ms = 5 s before
            // asserting that the root is empty.
            for (int i = 0; i < 50 && Directory.GetDirectories(panoPath).Length > 0; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Empty(Directory.GetDirectories(panoPath));
        }
    }
}
