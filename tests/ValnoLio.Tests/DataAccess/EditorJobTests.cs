/*
 * Tests the editor database's providers one job at a time. Each test builds its own rows, mostly
 * through Databases.Task, which takes a task code and named points at given longitudes and
 * latitudes. It then reads the rows back through the provider's finders and checks names, ids and
 * counts. Rows are told apart by distinct codes and names, so finders that scan a whole table are
 * checked with Contains rather than equality. The DataAccess collection keeps xUnit from running
 * these tests in parallel with the other classes that share it. One test also drives
 * CloudWorkXmlProvider against a CloudWork.xml file in the output directory.
 */
using System;
using System.IO;
using System.Linq;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataAccess.PanoEditor;
using ValnoLio.Panorama.DataAccess.Role;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.DataEntity.Role;
using Xunit;

namespace ValnoLio.Tests.DataAccess
{
    /// <summary>The editor database's jobs (MariaDB standing in for Oracle), each through its provider.</summary>
    [Collection("DataAccess")]
    public class EditorJobTests
    {
        [Fact]
        public void GenericProviderSavesFindsUpdatesAndDeletes()
        {
            // Save fills PanoramaTemplateId, which the later find, list and delete steps all rely
            // on; the same object is then renamed and passed to Update.
            var template = new PanoramaTemplate { PanoramaTemplateName = "generic", PanoramaTemplateFileName = "generic.xml" };
            GenericProvider<PanoramaTemplate>.Save(template);
            template.PanoramaTemplateName = "generic2";
            GenericProvider<PanoramaTemplate>.Update(template);

            // FindById, given the id that Save assigned, must return the name set before Update,
            // so the update reached the stored row.
            Assert.Equal("generic2", GenericProvider<PanoramaTemplate>.FindById(template.PanoramaTemplateId, true).PanoramaTemplateName);
            Assert.Contains(GenericProvider<PanoramaTemplate>.FindAll(), t => t.PanoramaTemplateId == template.PanoramaTemplateId);
            GenericProvider<PanoramaTemplate>.Delete(template);
            // After Delete the same id finds nothing, and FindById reports this as null rather
            // than throwing.
            Assert.Null(GenericProvider<PanoramaTemplate>.FindById(template.PanoramaTemplateId, true));
        }

        [Fact]
        public void PointsAreFoundByTaskNameInfoIdAndArea()
        {
            // The points keep the order they are given in, so PanoramaPoints[0] is ptB at (120.2,
            // 30.2), even though ptA sorts first by name.
            var task = Databases.Task("pt-job", ("ptB", 120.2, 30.2), ("ptA", 120.1, 30.1));
            PanoramaPoint b = task.PanoramaPoints[0];

            // FindByTaskId lists the task's points by name, so ptA comes before ptB despite the
            // insertion order.
            Assert.Equal(new[] { "ptA", "ptB" }, PanoramaPointProvider.FindByTaskId(task.PanoramaTaskId, true).Select(p => p.Name));
            Assert.Equal(b.PanoramaPointId, PanoramaPointProvider.FindPanoramaByPanoName("ptB", true).PanoramaPointId);
            Assert.Equal(b.PanoramaPointId, PanoramaPointProvider.FindByPanoramaInfoId(b.IPanoramaInfoId, true).PanoramaPointId);
            // The range arguments run west, east, south, north: the box 120.05..120.15 by
            // 30.05..30.15 holds ptA at (120.1, 30.1) but not ptB at (120.2, 30.2).
            Assert.Equal(new[] { "ptA" }, PanoramaPointProvider.FindByRang(120.05, 120.15, 30.05, 30.15, true).Select(p => p.Name));
            Assert.Equal(task.PanoramaTaskId, PanoramaPointProvider.GetPanosTaskIdByPanosId(b.PanoramaPointId));
            int count;
            // With a null alias and the arguments 2 and 1, only ptB comes back, while count still
            // reports both points of the task; count is the total before paging.
            Assert.Equal(new[] { "ptB" }, PanoramaPointProvider.FindByTaskIdAndAlias(new[] { task.PanoramaTaskId.ToString() }, null, 2, 1, out count).Select(p => p.Name));
            Assert.Equal(2, count);
        }

        [Fact]
        public void PointRawSqlUpdatesAreReadBack()
        {
            var task = Databases.Task("raw-job", ("raw1", 120, 30));
            PanoramaPoint point = task.PanoramaPoints[0];
            // The raw SQL updaters take an int id, so the long id is narrowed; UpdateStatus is
            // then called in both its int and its long form.
            int id = (int)point.PanoramaPointId;

            PanoramaPointProvider.UpdateYaw(id, 45.5);
            PanoramaPointProvider.UpdateLonLat(id, 121.25, 31.5);
            // The three-argument UpdateStatus stores 7 as the point's PanoramaRegionId, which the
            // read-back below checks.
            PanoramaPointProvider.UpdateStatus(id, 7L, 0);
            // The two-argument form with 1 marks the point deleted, which GenericProvider then
            // reports as IsDelete.
            PanoramaPointProvider.UpdateStatus(point.PanoramaPointId, 1);

            // FindByPanoId reads the row after all four updates, so yaw, position and region must
            // all have been written.
            PanoramaPoint raw = PanoramaPointProvider.FindByPanoId(point.PanoramaPointId);
            Assert.Equal((45.5, 121.25, 31.5, 7L), (raw.Yaw, raw.Longitude, raw.Latitude, raw.PanoramaRegionId));
            Assert.True(GenericProvider<PanoramaPoint>.FindById(point.PanoramaPointId, true).IsDelete);
        }

        [Fact]
        public void TasksAreFoundPlacedAndAttachedToABrowse()
        {
            var task = Databases.Task("task-job", ("tk1", 120.1, 30.4), ("tk2", 120.3, 30.2));
            var browse = new PanoramaBrowse { ProjectName = "task-job-browse" };
            PanoramaBrowseProvider.SaveBrowse(browse);

            // Databases.Task gives the task the same string, "task-job", as name and code, so the
            // task is found by shoot-work id, by name and by code alike.
            Assert.Equal(task.PanoramaTaskId, PanoramaTaskProvider.FindByShootWorkId(task.IShootWorkId, true).PanoramaTaskId);
            Assert.Equal(task.PanoramaTaskId, PanoramaTaskProvider.FindByName("task-job", true).PanoramaTaskId);
            Assert.Equal(task.PanoramaTaskId, PanoramaTaskProvider.FindByCode("task-job", true).PanoramaTaskId);
            // FindRangById bounds the task's points. Left and right are the least and greatest
            // longitudes (120.1 from tk1, 120.3 from tk2). Bottom and top are the least and
            // greatest latitudes (30.2 from tk2, 30.4 from tk1).
            var scope = PanoramaTaskProvider.FindRangById(task.PanoramaTaskId);
            Assert.Equal((120.1, 120.3, 30.2, 30.4), (scope.Left, scope.Right, scope.Bottom, scope.Top));
            // Before UpdateTask the task has no browse, so it is among the projects
            // FindProjectNotBrowse lists.
            Assert.Contains(PanoramaBrowseProvider.FindProjectNotBrowse(true), t => t.PanoramaTaskId == task.PanoramaTaskId);

            // UpdateTask links the task to the saved browse; the link is then checked from both
            // sides, the task's BrowseId and the browse's PanoramaTasks.
            PanoramaTaskProvider.UpdateTask(task.PanoramaTaskId, browse);
            Assert.Equal(browse.Id, PanoramaTaskProvider.FindByPanoramaTaskId(task.PanoramaTaskId, true).BrowseId);
            Assert.Contains(PanoramaBrowseProvider.FindBrowseById(browse.Id, true).PanoramaTasks, t => t.PanoramaTaskId == task.PanoramaTaskId);
        }

        [Fact]
        public void BrowseRegionsAndAlbumAreStoredAndFound()
        {
            var browse = new PanoramaBrowse { ProjectName = "region-job" };
            PanoramaBrowseProvider.SaveBrowse(browse);
            browse.Describe = "described";
            // updateBrowse, with a lower-case u, writes the new Describe, which is read back by
            // project name below.
            PanoramaBrowseProvider.updateBrowse(browse);
            var first = new PanoramaRegion { Name = "hall", FirstPano = "region-job-p1", PanoramaBrowse = browse, CreateTime = DateTime.Now, PanoramaJson = "{}" };
            PanoramaRegionProvider.SavePanoramaRegion(first);
            // SavePanoramaRegionR returns the new region's id, whereas SavePanoramaRegion fills
            // PanoramaRegionId on the object passed in, as first.PanoramaRegionId below shows.
            long second = PanoramaRegionProvider.SavePanoramaRegionR(new PanoramaRegion { Name = "yard", PanoramaBrowse = browse, CreateTime = DateTime.Now });
            AlbumProvider.Save(new AlbumInfo { AlbumContent = "album", BrowseId = browse.Id });

            Assert.Equal("described", PanoramaBrowseProvider.FindByPanoramaBrowseName("region-job", true).Describe);
            Assert.Contains(PanoramaBrowseProvider.FindAllBrowse(), b => b.Id == browse.Id);
            Assert.Equal("yard", PanoramaRegionProvider.FindByPanoramaRegionId(second).Name);
            // The ids are sorted before comparing, so the check does not depend on the order in
            // which the finder returns regions.
            Assert.Equal(new[] { first.PanoramaRegionId, second }, PanoramaRegionProvider.FindByPanoramaProjectId(browse.Id).Select(r => r.PanoramaRegionId).OrderBy(i => i));
            Assert.Equal("hall", PanoramaRegionProvider.FindByFirstPanoName("region-job-p1").Single().Name);
            Assert.Equal("album", AlbumProvider.GetAlbumInfoByBrowseId(browse.Id, true).AlbumContent);

            // A tour holding regions, a task and an album is deleted.
            GenericProvider<PanoramaTask>.Save(new PanoramaTask { Code = "region-job", Name = "region-job", CreateTime = DateTime.Now, BrowseId = browse.Id });
            // DeleteBrowse has to succeed with regions, an album and a task all pointing at the
            // browse, and afterwards FindBrowseById returns null.
            PanoramaBrowseProvider.DeleteBrowse(browse.Id);
            Assert.Null(PanoramaBrowseProvider.FindBrowseById(browse.Id, true));
        }

        [Fact]
        public void TemplatesAndCloudWorksAreStoredInTheDatabaseAndTheXmlFile()
        {
            var template = new PanoramaTemplate { PanoramaTemplateName = "tpl-job", PanoramaTemplateFileName = "tpl.xml" };
            // AddTemplate fills PanoramaTemplateId, which both FindTemplateById and the list check
            // use.
            PanoramaTemplateProvider.AddTemplate(template);
            Assert.Equal("tpl-job", PanoramaTemplateProvider.FindTemplateById(template.PanoramaTemplateId).PanoramaTemplateName);
            Assert.Contains(PanoramaTemplateProvider.FindAllTemplate(), t => t.PanoramaTemplateId == template.PanoramaTemplateId);
            PanoramaTemplateProvider.DeleteTemplate(template);

            var work = new CloudWork { CloudWorkName = "node", CloudWorkIP = "127.0.0.1", CloudWorkNo = 3, CloudWorkState = true };
            CloudWorkProvider.AddCloudWork(work);
            work.CloudWorkNo = 4;
            // SaveCloudWork on an object already added writes its changes, so the stored
            // CloudWorkNo becomes 4.
            CloudWorkProvider.SaveCloudWork(work);
            Assert.Equal(4, CloudWorkProvider.FindCloudWorkById(work.CloudWorkId).CloudWorkNo);
            Assert.Contains(CloudWorkProvider.FindAllCloudWork(), w => w.CloudWorkId == work.CloudWorkId);
            CloudWorkProvider.DeleteCloudWork(work);
            Assert.Null(CloudWorkProvider.FindCloudWorkById(work.CloudWorkId));

            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CloudWork.xml");
            // The file is reset to an empty root on every run, so entries left by an earlier run
            // cannot break the Single below.
            File.WriteAllText(file, "<CloudWorks></CloudWorks>");
            var xml = new CloudWorkXmlProvider(file);
            xml.AddCloudWork(new CloudWork { CloudWorkId = 1, CloudWorkName = "a", CloudWorkIP = "127.0.0.1", CloudWorkNo = 1 });
            xml.AddCloudWork(new CloudWork { CloudWorkId = 2, CloudWorkName = "b", CloudWorkIP = "127.0.0.1", CloudWorkNo = 2 });
            // UpdateCloudWork finds the entry by CloudWorkId 2 and replaces its name, address,
            // number and state.
            xml.UpdateCloudWork(new CloudWork { CloudWorkId = 2, CloudWorkName = "b2", CloudWorkIP = "127.0.0.2", CloudWorkNo = 5, CloudWorkState = true });
            xml.DeleteCloudWork(1);
            // A fresh provider on the same path rereads the file, which shows that the add, update
            // and delete were written to disk.
            CloudWork left = new CloudWorkXmlProvider(file).GetAllCloudWork().Single();
            Assert.Equal((2L, "b2", "127.0.0.2", 5, true), (left.CloudWorkId, left.CloudWorkName, left.CloudWorkIP, left.CloudWorkNo, left.CloudWorkState));
        }

        [Fact]
        public void HotspotsAreSavedFoundAndDeleted()
        {
            var task = Databases.Task("hs-job", ("hs1", 120, 30), ("hs2", 120.1, 30));
            PanoramaPoint from = task.PanoramaPoints[0], to = task.PanoramaPoints[1];
            // The hotspot goes from the first point to the second: the from side is the
            // PanoramaPoint reference, the to side only an id.
            var hotspot = new PanoHotspot { PanoramaPoint = from, LinkedPanoramaPointId = to.PanoramaPointId, PanoramataskId = task.PanoramaTaskId, Name = "hs", Style = "streetview_gotopano" };
            GenericProvider<PanoHotspot>.Save(hotspot);

            // FindByLinkedId and FindBySqlLinkedId take the same (from, to) pair of point ids and
            // must find the same hotspot.
            Assert.Equal(hotspot.PanoHotspotId, PanoHotspotProvider.FindByLinkedId(from.PanoramaPointId, to.PanoramaPointId, true).PanoHotspotId);
            Assert.Equal(hotspot.PanoHotspotId, PanoHotspotProvider.FindBySqlLinkedId(from.PanoramaPointId, to.PanoramaPointId).PanoHotspotId);
            Assert.Equal(to.PanoramaPointId, PanoHotspotProvider.FindByPanoHotspotId(hotspot.PanoHotspotId).LinkedPanoramaPointId);
            Assert.Single(PanoHotspotProvider.FindByPanoramaPointId(from.PanoramaPointId, true));
            Assert.Single(PanoHotspotProvider.FindByPanoramataskId(task.PanoramaTaskId, true));
            Assert.Contains(PanoHotspotProvider.FindAllPanoHot(true), h => h.PanoHotspotId == hotspot.PanoHotspotId);
            // Loading the from point also yields the hotspot through its PanoHotspots collection.
            Assert.Equal("hs", GenericProvider<PanoramaPoint>.FindById(from.PanoramaPointId, true).PanoHotspots.Single().Name);

            GenericProvider<PanoHotspot>.Delete(hotspot);
            Assert.Empty(PanoHotspotProvider.FindByPanoramaPointId(from.PanoramaPointId, true));
        }

        [Fact]
        public void AHotspotFoundBySqlCarriesItsLinkedPoint()
        {
            var task = Databases.Task("hs-sql", ("hsq1", 120, 30), ("hsq2", 120.1, 30));
            PanoramaPoint from = task.PanoramaPoints[0], to = task.PanoramaPoints[1];
            GenericProvider<PanoHotspot>.Save(new PanoHotspot { PanoramaPoint = from, LinkedPanoramaPointId = to.PanoramaPointId, PanoramataskId = task.PanoramaTaskId, Name = "hs", Style = "streetview_gotopano" });

            // The SQL finder must fill LinkedPanoramaPointId as well, not just the hotspot id.
            Assert.Equal(to.PanoramaPointId, PanoHotspotProvider.FindBySqlLinkedId(from.PanoramaPointId, to.PanoramaPointId).LinkedPanoramaPointId);
        }

        [Fact]
        public void UsersLogInChangePasswordAndAreDeleted()
        {
            var users = new UsersInfoProvider();
            var user = new UsersInfo { UserName = "editor", LoginName = "ed", PassWord = "123", CreationTime = DateTime.Now };
            users.SaveOrUpdate(user);

            Assert.Equal(user.UserId, users.LoginVerification("ed", "123").UserId);
            Assert.True(users.LoginModifiPassWord(user.UserId, "456"));
            Assert.Null(users.LoginVerification("ed", "123"));
            Assert.Equal("456", users.FindByUserId(user.UserId).PassWord);
            // After DeleteByUserId the login is refused, but FindByUserId returns null only after
            // TrucateByUserId, so the two calls are separate steps.
            Assert.True(users.DeleteByUserId(user.UserId));
            Assert.Null(users.LoginVerification("ed", "456"));
            Assert.True(users.TrucateByUserId(user.UserId));
            Assert.Null(users.FindByUserId(user.UserId));
        }
    }
}
