/*
 * xUnit tests in the "PanoEditor" collection that exercise the editing library's static operators.
 * Each test uses the Tour and Databases helpers to build its own task, points and files, then
 * checks both the stored rows and the XML and image files written under the Panos folder. Names
 * and ids come from a Guid or Databases.NextId, so rows left by earlier tests in the shared store
 * do not change the results.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NHibernate;
using ValnoLio.Frameworks.Data.NHibernateOrm;
using ValnoLio.Frameworks.FileStorage;
using ValnoLio.Model.Business.Panorama.DataEntity;
using ValnoLio.Model.Business.Panorama.Proxy;
using ValnoLio.Panorama.Business.GIS.SatellitePicture;
using ValnoLio.Panorama.Business.PanoEditor;
using ValnoLio.Panorama.DataAccess;
using ValnoLio.Panorama.DataAccess.PanoEditor;
using ValnoLio.Panorama.DataEntity.KrPanoXML;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using ValnoLio.Panorama.DataEntity.Sqlite.Panorama;
using ValnoLio.Stubs.GisEngine;
using ValnoLio.Tests.DataAccess;
using Xunit;

namespace ValnoLio.Tests.PanoEditor
{
    /// <summary>One test per job of the editing library, each through its operator's public call.</summary>
    [Collection("PanoEditor")]
    public class PanoEditorJobTests
    {
        [Fact]
        public void TasksAndPointsAreImportedFromTheProviderService()
        {
            // The provider service is seeded with one program, one shoot work and two panorama
            // infos, all named with a fresh tag.
            var proxy = new PanoramaProviderProxy();
            string tag = Guid.NewGuid().ToString("N");
            proxy.SavePanoramaProgram(new PanoramaProgram { Name = "program " + tag, CreateTime = DateTime.Now });
            // Single by name is reliable because the tag makes the program name unique.
            long programId = proxy.GetAllPanoramaPrograms().Single(p => p.Name == "program " + tag).PanoramaProgramId;
            proxy.SaveShootWork(new ShootWork { Name = "work " + tag, ShootWorkNum = "N" + tag, PanoramaProgramId = programId, UploadTime = DateTime.Now });
            // The program was just created, so it holds exactly one shoot work.
            ShootWork work = proxy.GetShootWorksByProgramId(programId).Single();
            // Only point "a" has an XmlUrl and a Yaw, and the asserts below check that these
            // values carry over to the imported point.
            proxy.SavePanoramaInfo(new PanoramaInfo { Name = "a", PanoramaNumber = "a" + tag, XmlUrl = @"\a\a.xml", ShootWorkId = work.ShootWorkId, Longitude = 120, Latitude = 30, Yaw = 10, ShootTime = DateTime.Now, Status = 1 });
            proxy.SavePanoramaInfo(new PanoramaInfo { Name = "b", PanoramaNumber = "b" + tag, ShootWorkId = work.ShootWorkId, Longitude = 120.0002, Latitude = 30, ShootTime = DateTime.Now, Status = 1 });
            // The provider must report pending data after the new records are saved, before either
            // sync runs.
            Assert.True(PanoramaBrowseOperator.isDataSync());

            // The sync runs twice. The Single lookup below then shows that the second run did not
            // add a second task for the same shoot work.
            PanoramaTaskOperator.DataSync();
            PanoramaTaskOperator.DataSync();

            PanoramaTask task = PanoramaTaskOperator.FindAll().Single(t => t.IShootWorkId == work.ShootWorkId);
            Assert.Equal(("N" + tag, "work " + tag, programId), (task.Code, task.Name, task.IPanoramaProgramId));
            // Sorting by Name puts "a"+tag before "b"+tag, which fixes which point is points[0].
            var points = PanoramaPointOperator.FindByTaskId(task.PanoramaTaskId, true).OrderBy(p => p.Name).ToList();
            Assert.Equal(new[] { "a" + tag, "b" + tag }, points.Select(p => p.Name));
            // The imported point keeps the info's XmlUrl as Url and its Yaw, and it is not marked
            // deleted.
            Assert.Equal((@"\a\a.xml", 10d, false), (points[0].Url, points[0].Yaw, points[0].IsDelete));
            Assert.Contains(PanoEditorOperator.GetAllKrPanos(), i => i.PanoramaNumber == "a" + tag);
            // The new task is drawn on the map (GIS engine stand-in): its two points (the stand-in also keeps
            // features that earlier tests drew under the same ids of a since recreated database).
            Assert.All(points, p => Assert.Contains(GisEngineStandIn.Layer("PanoramaPoint"),
                f => Convert.ToInt64(f.Fields["MI_PRINX"]) == p.PanoramaPointId && Convert.ToInt64(f.Fields["PANORAMATASKID"]) == task.PanoramaTaskId));
        }

        [Fact]
        public void PointsAreFoundSavedUpdatedDeletedAndTurned()
        {
            // Tour.Make returns the task with its points in the order given, so p[0]..p[2] match
            // p1..p3.
            PanoramaTask task = Tour.Make(("p1", 120, 30, 0), ("p2", 120.001, 30, 0), ("p3", 120.002, 30, 0));
            var p = task.PanoramaPoints;
            long id = p[1].PanoramaPointId;
            int count, page;

            Assert.Contains(PanoramaPointOperator.FindAll(), x => x.PanoramaPointId == id);
            Assert.Equal(p[1].Name, PanoramaPointOperator.FindPanoramaById(id).Name);
            Assert.Equal(id, PanoramaPointOperator.FindPanoramaByPanoName(p[1].Name).PanoramaPointId);
            Assert.Equal(p.Select(x => x.Name), PanoramaPointOperator.FindByTaskId(task.PanoramaTaskId, true).Select(x => x.Name));
            // With page 2 and page size 2, only the third of the three points is returned, while
            // count still reports the total of 3.
            Assert.Equal(new[] { p[2].Name }, PanoramaPointOperator.FindByTaskId(task.PanoramaTaskId, 2, 2, "false", "false", out count).Select(x => x.Name));
            Assert.Equal(3, count);
            // This overload finds the page that holds a given point. p[2] is third, so with page
            // size 2 it lands on page (3−1)/2+1 = 2.
            Assert.Equal(new[] { p[2].Name }, PanoramaPointOperator.FindByTaskId(task.PanoramaTaskId, p[2].PanoramaPointId, 2, out page, out count).Select(x => x.Name));
            Assert.Equal(2, page);
            Assert.Equal(task.PanoramaTaskId, PanoramaPointOperator.GetPanosTaskIdByPanosId(id));

            // Save / Update with the XML step: the editor file is written beside the point's source XML.
            var copy = new PanoramaPoint { Name = p[2].Name + "c", Url = p[2].Url, EditerUrl = p[2].EditerUrl, PanoramaTaskId = task.PanoramaTaskId, PanoramaTask = task, ShootTime = DateTime.Now };
            // The copy uses p[2]'s Url and EditerUrl, so the editor file is checked at p[2]'s
            // path.
            PanoramaPointOperator.Save(copy, true);
            Assert.True(File.Exists(Editor(p[2])));
            p[0].Alias = "alias";
            PanoramaPointOperator.Update(p[0]);
            // Without the flag, Update stores the alias but writes no editor file, which the next
            // call with true then does.
            Assert.False(File.Exists(Editor(p[0])));
            PanoramaPointOperator.Update(p[0], true);
            Assert.True(File.Exists(Editor(p[0])));
            // The task ids are passed as strings, and page 1 with size 5 is large enough to return
            // every match.
            Assert.Equal(new[] { p[0].Name }, PanoramaPointOperator.FindByTaskIdAndAlias(new[] { task.PanoramaTaskId.ToString() }, "alias", 1, 5, out count).Select(x => x.Name));

            // DeleteOnlyPoint only flags the point as deleted: the row can still be found by id
            // afterward.
            PanoramaPointOperator.DeleteOnlyPoint(id, true);
            Assert.True(PanoramaPointOperator.FindPanoramaById(id).IsDelete);
            // The point id is cast to int, so it must fit in an int. The asserts show the 5 lands
            // in PanoramaRegionId and the deleted flag is cleared.
            PanoramaPointOperator.UpdateStatus((int)id, 5, 0);
            PanoramaPointOperator.UpdateYaw((int)id, 33.5);
            PanoramaPoint back = PanoramaPointOperator.FindPanoramaById(id);
            Assert.Equal((false, 5L, 33.5), (back.IsDelete, back.PanoramaRegionId, back.Yaw));

            // The local database's map points: only those not deleted.
            using (ISession session = NHSessionFactory.OpenSession("sqliteFactory"))
            {
                // Databases.NextId keeps the info ids unique, and the id suffix separates these
                // names from rows other tests left behind. In this entity IsDelete is an integer
                // flag, not a bool.
                session.Save(new PanoPoint { PanoramaInfoId = Databases.NextId(), Name = "shown" + id, XmlUrl = "a.xml", ShootTime = DateTime.Now });
                session.Save(new PanoPoint { PanoramaInfoId = Databases.NextId(), Name = "gone" + id, XmlUrl = "b.xml", ShootTime = DateTime.Now, IsDelete = 1 });
                // Flush writes the rows before the session closes, so the operator, which reads
                // through its own session, can see them.
                session.Flush();
            }
            var names = PanoramaPointOperator.FindAllPanoPoint().Select(x => x.Name).ToList();
            Assert.Contains("shown" + id, names);
            Assert.DoesNotContain("gone" + id, names);
        }

        [Fact]
        public void TasksAreFoundUpdatedAndPlaced()
        {
            // The two points span longitude 120.1–120.3 and latitude 30.2–30.4, which is the
            // rectangle GetRang is expected to return.
            PanoramaTask task = Tour.Make(("a", 120.1, 30.4, 0), ("b", 120.3, 30.2, 0));

            Assert.Contains(PanoramaTaskOperator.FindAll(), t => t.PanoramaTaskId == task.PanoramaTaskId);
            Assert.Contains(PanoramaTaskOperator.FindBySync(), t => t.PanoramaTaskId == task.PanoramaTaskId);
            task.Remark = "edited";
            PanoramaTaskOperator.UpdateTask(task);
            Assert.Equal("edited", PanoramaTaskOperator.FindPanoTaskById(task.PanoramaTaskId, true).Remark);
            // Tour.Make gives the task a browse project of its own, so that project lists only
            // this task.
            Assert.Equal(new[] { task.PanoramaTaskId }, PanoramaTaskOperator.FindByProject(task.BrowseId.Value).Select(t => t.PanoramaTaskId));
            var scope = PanoramaTaskOperator.GetRang(task.PanoramaTaskId);
            Assert.Equal((120.1, 120.3, 30.2, 30.4), (scope.Left, scope.Right, scope.Bottom, scope.Top));
        }

        [Fact]
        public void BrowseProjectsRegionsAndAlbumsAreStoredAndFound()
        {
            PanoramaTask task = Tour.Make(("a", 120, 30, 0));
            // Databases.Task makes a task with no browse project, so it shows up in
            // FindProjectNotBrowse while the task from Tour.Make does not.
            PanoramaTask loose = Databases.Task("loose" + task.Code, ("l", 120, 30));
            PanoramaBrowse browse = task.PanoramaBrowse;

            var notBrowsed = PanoramaBrowseOperator.FindProjectNotBrowse().Select(t => t.PanoramaTaskId).ToList();
            Assert.Contains(loose.PanoramaTaskId, notBrowsed);
            Assert.DoesNotContain(task.PanoramaTaskId, notBrowsed);
            // The browse project's ProjectName is the task's Code.
            Assert.Equal(task.Code, PanoramaBrowseOperator.FindByPanoramaProjectId(browse.Id, true).ProjectName);
            Assert.Contains(PanoramaBrowseOperator.FindAll(), b => b.Id == browse.Id);

            var hall = new PanoramaRegion { Name = "hall", FirstPano = task.PanoramaPoints[0].Name, PanoramaBrowse = browse, CreateTime = DateTime.Now };
            PanoramaRegionOperator.SavePanoramaRegion(hall);
            // The R form of the call returns the id of the new region.
            long yard = PanoramaRegionOperator.SavePanoramaRegionR(new PanoramaRegion { Name = "yard", PanoramaBrowse = browse, CreateTime = DateTime.Now });
            Assert.Equal("yard", PanoramaRegionOperator.FindByPanoramaRegionId(yard).Name);
            Assert.Equal("hall", PanoramaRegionOperator.FindByFirstPanoName(hall.FirstPano).Single().Name);
            Assert.Equal(2, PanoramaRegionOperator.FindByPanoramaProjectId(browse.Id).Count);
            // After hall is deleted, only yard is left under the project.
            PanoramaRegionOperator.DeletePanoramaRegion(hall);
            Assert.Equal(new[] { yard }, PanoramaRegionOperator.FindByPanoramaProjectId(browse.Id).Select(r => r.PanoramaRegionId));

            var albums = new AlbumOperator();
            var album = new AlbumInfo { AlbumContent = "album", BrowseId = browse.Id };
            // Albums are found by browse id, and after Delete the lookup returns null instead of
            // throwing.
            albums.Save(album);
            Assert.Equal("album", albums.GetAlbumInfoByBrowseId(browse.Id).AlbumContent);
            albums.Delete(album);
            Assert.Null(albums.GetAlbumInfoByBrowseId(browse.Id));
        }

        private static string Editor(PanoramaPoint p) => Tour.Editor(p);

        /// <summary>
        /// Reads the hotspot elements directly under the root of the point's editor XML.
        /// </summary>
        private static List<XElement> Spots(PanoramaPoint p) => XDocument.Load(Editor(p)).Root.Elements("hotspot").ToList();

        [Fact]
        public void HotspotsAreSavedPairedUpdatedAndDeleted()
        {
            // d has c's longitude and a higher latitude, so it lies due north of c, which the pair
            // directions rely on.
            PanoramaTask task = Tour.Make(("a", 120, 30, 30), ("b", 120.001, 30, 0), ("c", 120.002, 30, 0), ("d", 120.002, 30.001, 0));
            PanoramaPoint a = task.PanoramaPoints[0], b = task.PanoramaPoints[1], c = task.PanoramaPoints[2], d = task.PanoramaPoints[3];

            // One hotspot: stored and written into the source point's editor XML.
            PanoHotspotOperator.Save(new PanoHotspot { PanoramaPointId = a.PanoramaPointId, LinkedPanoramaPointId = b.PanoramaPointId, Direction = 90 }, true);
            PanoHotspot ab = PanoHotspotOperator.FindByLinkedId(a.PanoramaPointId, b.PanoramaPointId, true);
            Assert.Equal(("streetview_gotopano", b.Url, task.PanoramaTaskId), (ab.Style, ab.LinkedPanoramaPointUrl, ab.PanoramataskId));
            // In a's editor XML, linkedpano is a relative path: up one folder into b's folder, to
            // b's editor file.
            Assert.Equal(@"..\" + b.Name + @"\Editer" + b.Name + ".xml", (string)Spots(a).Single(h => (string)h.Attribute("name") == ab.Name).Attribute("linkedpano"));

            // The form returning the name stores the directions as given and links the editor URL.
            string name = PanoHotspotOperator.Save(new PanoHotspot { PanoramaPointId = c.PanoramaPointId, LinkedPanoramaPointId = a.PanoramaPointId, Direction = 5, OldDirection = 7 });
            PanoHotspot ca = PanoHotspotOperator.FindByLinkedId(c.PanoramaPointId, a.PanoramaPointId, true);
            Assert.Equal((name, 5d, 7d, a.EditerUrl), (ca.Name, ca.Direction, ca.OldDirection, ca.LinkedPanoramaPointUrl));

            // A batch: each source point's XML once.
            PanoHotspotOperator.Save(new List<PanoHotspot> { new PanoHotspot { PanoramaPointId = b.PanoramaPointId, LinkedPanoramaPointId = c.PanoramaPointId, Direction = 180 } });
            PanoHotspot bc = PanoHotspotOperator.FindByLinkedId(b.PanoramaPointId, c.PanoramaPointId, true);
            Assert.Equal(@"..\" + c.Name + @"\Editer" + c.Name + ".xml", (string)Spots(b).Single(h => (string)h.Attribute("name") == bc.Name).Attribute("linkedpano"));

            // A two-way pair c <-> d (d due north of c), then d moved due east of c.
            PanoHotspotOperator.Save(c, d);
            Assert.Equal(0, PanoHotspotOperator.FindByLinkedId(c.PanoramaPointId, d.PanoramaPointId, true).Direction, 0);
            Assert.Equal(180, PanoHotspotOperator.FindByLinkedId(d.PanoramaPointId, c.PanoramaPointId, true).Direction, 0);
            // Moving d to latitude 30, the same as c, with a larger longitude puts it due east, so
            // Update has to recompute the pair as 90 and 270.
            d.Longitude = 120.003;
            d.Latitude = 30;
            PanoHotspotOperator.Update(c, d);
            Assert.Equal(90, PanoHotspotOperator.FindByLinkedId(c.PanoramaPointId, d.PanoramaPointId, true).Direction, 0);
            Assert.Equal(270, PanoHotspotOperator.FindByLinkedId(d.PanoramaPointId, c.PanoramaPointId, true).Direction, 0);

            ab.Direction = 12;
            // For a single hotspot, Update stores the Direction it is given.
            PanoHotspotOperator.Update(ab);
            Assert.Equal(12, PanoHotspotOperator.FindByLinkedId(a.PanoramaPointId, b.PanoramaPointId, true).Direction);

            // Delete one (its point's XML rewritten), then a batch.
            PanoramaPoint loaded = PanoramaPointOperator.FindPanoramaById(a.PanoramaPointId, false);
            PanoHotspotOperator.Delete(loaded.PanoHotspots.Single());
            Assert.Null(PanoHotspotOperator.FindByLinkedId(a.PanoramaPointId, b.PanoramaPointId, true));
            Assert.DoesNotContain(Spots(a), h => (string)h.Attribute("style") == "streetview_gotopano");
            // c now holds two hotspots, to a and to d, and the batch delete removes both.
            PanoHotspotOperator.Delete(PanoramaPointOperator.FindPanoramaById(c.PanoramaPointId, false).PanoHotspots.ToList());
            Assert.Empty(PanoramaPointOperator.FindPanoramaById(c.PanoramaPointId).PanoHotspots);
        }

        [Fact]
        public void TourXmlIsWrittenForATaskAPointAndASecondSplitAndEditedThroughTheEditor()
        {
            PanoramaTask task = Tour.Make(("a", 120, 30, 0), ("b", 120.001, 30, 0));
            PanoramaPoint a = task.PanoramaPoints[0], b = task.PanoramaPoints[1];
            // SyncXmlTask writes the tour's item file into this skin folder under the task's
            // BrowseId.
            string info = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts", "KrpanoPlayer-0.1", "skin", "info");

            PanoramaPointSync.SyncXmlTask(task);
            Assert.True(File.Exists(Path.Combine(info, "item" + task.BrowseId + ".xml")));
            foreach (PanoramaPoint p in task.PanoramaPoints)
            {
                Assert.Equal(new[] { "note" }, Spots(p).Select(h => (string)h.Attribute("name")));
            }

            // The form with a root folder: rebuilt from the source (its hotspots as they are), then the editor
            // file's own hotspots other than go-to-pano links.
            File.WriteAllText(Editor(b), File.ReadAllText(Editor(b)).Replace("name=\"note\"", "name=\"mine\""));
            PanoramaPointSync.SyncXml(AppDomain.CurrentDomain.BaseDirectory + "Panos", b);
            Assert.Equal(new[] { "old", "note", "mine" }, Spots(b).Select(h => (string)h.Attribute("name")));

            // After a second split only the image of the new source XML is taken.
            File.WriteAllText(Path.Combine(Tour.Dir(a), a.Name + ".xml"), "<krpano><image type=\"SPHERE\" /></krpano>");
            PanoramaPointSync.SyncSecondXML(AppDomain.CurrentDomain.BaseDirectory + @"Panos\" + task.Code, a.Name);
            Krpano edited = XmlEditorOperator.GetPointXmlById(a.PanoramaPointId);
            Assert.Equal(("SPHERE", 6), (edited.Images.Single().Type, edited.Includes.Count));

            // The editor's reads and saves.
            edited.OnStart = "started();";
            Assert.True(XmlEditorOperator.SaveEditerXml(a.EditerUrl, edited));
            Assert.Equal("started();", XmlEditorOperator.GetPointXmlByUrl(a.EditerUrl).OnStart);
            // The plugin file is written beside the point as Plugin plus the point name, and its
            // mouse type reads back as drag2d.
            Assert.True(XmlEditorOperator.SavePluginXml(a.EditerUrl, edited));
            Assert.Equal("drag2d", XmlEditorOperator.GetKrpanoByUrl(Path.Combine(Tour.Dir(a), "Plugin" + a.Name + ".xml")).Control.KrMousetype);
            string start = Path.Combine(Tour.Dir(a), "start.xml");
            Assert.True(XmlEditorOperator.SaveStartXml(start, edited));
            Assert.Equal("started();", XmlEditorOperator.GetKrpanoByUrl(start).OnStart);
            string browseId = task.BrowseId.ToString();
            Assert.NotNull(XmlEditorOperator.GetPublicItem(browseId));
            // The saved item list replaces the public items, and its value appears quoted in the
            // skin folder's item file.
            Assert.True(XmlEditorOperator.SavePublicItem(browseId, new KrItem { items = new List<item> { new item { name = "title", value = "tour" } } }));
            Assert.Equal("tour", XmlEditorOperator.GetPublicItem(browseId).items.Single().value);
            Assert.Contains("\"tour\"", File.ReadAllText(Path.Combine(info, "item" + browseId + ".xml")));
        }

        [Fact]
        public void PreviewImagesAreHalvedAndAPointIsRetiled()
        {
            PanoramaTask task = Tour.Make(("a", 120, 30, 0), ("b", 120.001, 30, 0));
            PanoramaPoint a = task.PanoramaPoints[0];

            PanoramaPointSync.SyncImageTask(task);
            foreach (PanoramaPoint p in task.PanoramaPoints)
            {
                Assert.Equal(new Size(32, 16), Size(Path.Combine(Tour.Dir(p), "Editer" + p.Name + ".JPG")));
            }
            string single = "s" + task.Code;
            Directory.CreateDirectory(Path.Combine(Tour.Panos, single, "sourceFile"));
            // A 40×20 source becomes a 20×10 editor preview, which shows the halving.
            Tour.Jpeg(Path.Combine(Tour.Panos, single, "sourceFile", single + ".JPG"), 40, 20);
            PanoramaPointSync.SyncImage(single);
            Assert.Equal(new Size(20, 10), Size(Path.Combine(Tour.Panos, single, "Editer" + single + ".JPG")));
            string panos = AppDomain.CurrentDomain.BaseDirectory + @"Panos\" + single;
            // This overload writes the exact width and height it is given, 9×7, even though that
            // does not keep the 2:1 aspect ratio.
            PanoramaPointSync.SyncImage(panos + @"\sourceFile\" + single + ".JPG", panos + @"\thumb.JPG", 9, 7);
            Assert.Equal(new Size(9, 7), Size(Path.Combine(Tour.Panos, single, "thumb.JPG")));

            // Re-tiling a new image of the point: the tool (krpano droplet stand-in) makes new tiles and XML,
            // the image goes into sourceFile, the preview is rebuilt and the editor XML takes the new image.
            string dir = Tour.Dir(a);
            // The editor XML is written first, because the re-tile updates its image.
            PanoramaPointSync.SyncXml(a);
            Tour.Jpeg(Path.Combine(dir, a.Name + ".JPG"), 256, 128);
            // After the split, the point folder has new tiles, the image has moved into
            // sourceFile, the preview is half of 256×128, and the editor's single image is
            // multires.
            Assert.True(PanoramaPointSync.SecondarySplite(a.Name));
            Assert.True(Directory.GetFiles(Path.Combine(dir, a.Name + ".tiles")).Length > 0);
            Assert.False(File.Exists(Path.Combine(dir, a.Name + ".JPG")));
            Assert.Equal(new Size(256, 128), Size(Path.Combine(dir, "sourceFile", a.Name + ".JPG")));
            Assert.Equal(new Size(128, 64), Size(Path.Combine(dir, "Editer" + a.Name + ".JPG")));
            Assert.True(XmlEditorOperator.GetPointXmlById(a.PanoramaPointId).Images.Single().Multires);
        }

        /// <summary>
        /// The image is disposed, which releases the file lock that Image.FromFile holds, so later
        /// steps can overwrite or delete the file.
        /// </summary>
        private static Size Size(string path)
        {
            using (var img = Image.FromFile(path))
            {
                return img.Size;
            }
        }

        [Fact]
        public void APointIsReusedUnderANewNameAndItsFolderMeasured()
        {
            PanoramaTask task = Tour.Make(("a", 120, 30, 0));
            PanoramaPoint a = task.PanoramaPoints[0];
            string old = a.Name;
            var reuse = new ReusePanoOperator();

            // ReusePanos changes a.Name, so a.Name now holds the new name and old keeps the
            // previous one.
            reuse.ReusePanos(a, task.Code);

            PanoramaPoint copy = PanoramaPointOperator.FindPanoramaByPanoName(a.Name);
            // The reused point's Url follows the \code\name\name.xml pattern, and the point is
            // stored flagged as deleted.
            Assert.Equal((string.Format(@"\{0}\{1}\{1}.xml", task.Code, a.Name), true), (copy.Url, copy.IsDelete));
            string dir = Path.Combine(Tour.Panos, task.Code, a.Name);
            foreach (string file in new[] { a.Name + ".xml", "Editer" + a.Name + ".xml", "Editer" + a.Name + ".JPG", Path.Combine("sourceFile", a.Name + ".JPG") })
            {
                Assert.True(File.Exists(Path.Combine(dir, file)), file);
            }
            // The source image in the old point's folder stays in place.
            Assert.True(File.Exists(Path.Combine(Tour.Panos, task.Code, old, "sourceFile", old + ".JPG")));
            // GetDirectoryLength must equal the summed sizes of all files, including those in
            // subfolders.
            Assert.Equal(Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length), reuse.GetDirectoryLength(dir));
        }

        [Fact]
        public void MapTilesOfARangeAreWrittenFromTheTileStore()
        {
            // The range is only 0.0001° across, so at zoom 1 it falls in a single tile, which
            // Single asserts.
            var range = new WGS84DatumRange(new WGS84Datum(120.15m, 30.25m), new WGS84Datum(120.1501m, 30.2501m));
            TileInfo top = EarthMercator.Wgs84RangeToGooogleTiles(range, 1).Single();
            using (var png = new MemoryStream())
            using (var bmp = new Bitmap(256, 256))
            {
                bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                // One blank 256×256 PNG is stored in the tile store under the zoom-1 key built
                // from the tile's TX and TY.
                StorageFactory.MongodbOfficialStorageCreate("mongodb://127.0.0.1:27117", "GoogleTiles").Insert("GMap01", "SMap/GMap01/" + top.TX + "-" + top.TY + ".png", png.ToArray());
            }
            // A unique temp folder is used, and it is removed at the end only when every assert
            // has passed.
            string path = Path.Combine(Path.GetTempPath(), "tiles" + Databases.NextId());
            var progress = new Dictionary<string, string>();

            // Zoom 1 is stored; 2 to 19 are cut from it.
            Assert.True(PanoramaPointSync.DownGoogleTile(path, range, ref progress, "job"));
            for (int zoom = 1; zoom <= 19; zoom++)
            {
                // Zoom folders are named GMap plus the zoom as two digits, such as GMap07. Each
                // must hold at least one 256×256 JPEG.
                Assert.All(Directory.GetFiles(Path.Combine(path, "GMap" + zoom.ToString("00")), "*.jpg"), f => Assert.Equal(new Size(256, 256), Size(f)));
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(path, "GMap" + zoom.ToString("00")), "*.jpg"));
            }
            Assert.StartsWith("正在下载地图瓦片：SMap/GMap19/", progress["job"]);
            Directory.Delete(path, true);
        }

        [Fact]
        public void APointsMapStateFollowsTheMapType()
        {
            // b is at longitude 0, while a is at 120.
            PanoramaTask task = Tour.Make(("a", 120, 30, 0), ("b", 0, 30, 0));
            PanoramaPoint a = task.PanoramaPoints[0], b = task.PanoramaPoints[1];
            a.PanoramaRegionId = 4;
            a.IsRemove = true;

            // With "google", a stays visible, its region is reset to 0 and IsRemove is cleared,
            // while b is flagged deleted. With "baidu", a is flagged deleted as well.
            PanoramaPointSync.SyncPointState(a, "google");
            PanoramaPointSync.SyncPointState(b, "google");
            PanoramaPoint stored = PanoramaPointOperator.FindPanoramaById(a.PanoramaPointId);
            Assert.Equal((false, 0L, false), (stored.IsDelete, stored.PanoramaRegionId, stored.IsRemove));
            Assert.True(PanoramaPointOperator.FindPanoramaById(b.PanoramaPointId).IsDelete);
            PanoramaPointSync.SyncPointState(a, "baidu");
            Assert.True(PanoramaPointOperator.FindPanoramaById(a.PanoramaPointId).IsDelete);
        }

        [Fact]
        public void NavigationPositionsAndVisitorRegistrationsAreRead()
        {
            // NextId gives a parent id unused by other tests, so each lookup below returns exactly
            // the rows saved here.
            long parent = Databases.NextId();
            using (ISession session = NHSessionFactory.OpenSession("sqliteFactory"))
            {
                session.Save(new MapPosition { ParentId = parent, Name = "library", Lon = 120.1, Lat = 30.2 });
                session.Save(new PanoPosition { ParentId = parent, Name = "gate", PanoName = "p1" });
                session.Flush();
            }
            Assert.Equal("library", MapPositionOperator.GetMapPositionsByParentId(parent).Single().Name);
            Assert.Equal("gate", PanoPositionOperator.FindPanoPositionByParentId(parent).Single().Name);
            Assert.Contains(PanoPositionOperator.FindAllPanoPosition(), x => x.Name == "gate");

            string db = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataBase");
            // Each file in the DataBase folder is read now and written back in finally, because
            // the test overwrites four of these XML files.
            var shipped = Directory.GetFiles(db).ToDictionary(f => f, File.ReadAllText);
            try
            {
                // Every XML query starts out empty, so the later results can only come from the
                // files written below.
                Assert.Empty(XmlPositionOperator.FindAllPanoPosition());
                Assert.Empty(XmlPositionOperator.FindAllMapPositionName());
                Assert.Empty(XmlPositionOperator.FindAllPanoPointByXml());
                Assert.Empty(XmlPositionOperator.FindAllTextOverlays());
                Assert.Empty(XmlPositionOperator.GetXmlByParentId(1));
                // campus (id 1, parent 0) holds library, and halls (id 2, parent 1) holds hall
                // without coordinates. The lookups then pick up library by type id 1, and campus
                // as the only top-level type.
                File.WriteAllText(Path.Combine(db, "campusmap.xml"), "<CampusMap><PositionType id=\"1\" parentid=\"0\" name=\"campus\"><mapposition id=\"7\" name=\"library\" lon=\"120.1\" lat=\"30.2\" /></PositionType>"
                    + "<PositionType id=\"2\" parentid=\"1\" name=\"halls\"><mapposition id=\"8\" name=\"hall\" /></PositionType></CampusMap>");
                File.WriteAllText(Path.Combine(db, "panomap.xml"), "<PanoMap><PositionType id=\"3\" PanelId=\"1\" parentid=\"0\" name=\"tour\"><panoposition id=\"9\" name=\"gate\" panoname=\"p1\" /></PositionType></PanoMap>");
                File.WriteAllText(Path.Combine(db, "panopoint.xml"), "<PanoPoints><panopoint id=\"5\" name=\"p1\" xmlurl=\"p1.xml\" lon=\"120\" lat=\"30\" /></PanoPoints>");
                File.WriteAllText(Path.Combine(db, "textoverlay.xml"), "<Overlays><TextOverlay lon=\"120\" lat=\"30\" text=\"North gate\" /></Overlays>");

                Assert.Equal("library", XmlPositionOperator.GetXmlByParentId(1).Single().Name);
                Assert.Equal(new[] { "campus" }, XmlPositionOperator.FindMapMainMenuByXml(0).Select(t => t.Name));
                Assert.Equal(7, XmlPositionOperator.FindMapPositionByName("library").Single().Id);
                Assert.Equal(new[] { "library", "hall" }, XmlPositionOperator.FindAllMapPositionName());
                Assert.Equal("gate", XmlPositionOperator.FindPanoPositionByXml(3).Single().Name);
                // FindMenuByXml takes the file path directly and reads PanelId as a long.
                Assert.Equal(1L, XmlPositionOperator.FindMenuByXml(Path.Combine(db, "panomap.xml")).PositionType.Single().PanelId);
                Assert.Equal(new[] { "tour" }, XmlPositionOperator.FindPanoMainMenuByXml(0).Select(t => t.Name));
                Assert.Equal("p1", XmlPositionOperator.FindPanoPositionByName("gate").Single().PanoName);
                Assert.Equal(new[] { "gate" }, XmlPositionOperator.FindAllPanoPositionName());
                Assert.Equal("gate", XmlPositionOperator.FindAllPanoPosition().Single().Name);
                Assert.Equal("p1.xml", XmlPositionOperator.FindAllPanoPointByXml().Single().XmlUrl);
                Assert.Equal("North gate", XmlPositionOperator.FindAllTextOverlays().Single().Text);
            }
            finally
            {
                foreach (var file in shipped) File.WriteAllText(file.Key, file.Value);
            }

            string visitor = "v" + parent;
            // The name and email use the unique parent id, so the email lookup finds this record
            // alone before its Mobile is updated.
            RegistInfoOperator.SaveRegistInfo(new RegistInfo { Name = visitor, Email = visitor + "@example.org", AuthCode = "1234", RegistTime = DateTime.Now });
            RegistInfo saved = RegistInfoOperator.GetRegistInfoByEmail(visitor + "@example.org");
            saved.Mobile = "555";
            RegistInfoOperator.UpdateRegistInfo(saved);
            Assert.Equal("555", RegistInfoOperator.GetRegistInfoById(saved.Id).Mobile);
            Assert.Equal(saved.Id, RegistInfoOperator.GetRegistInfoByName(visitor).Id);
            Assert.Contains(RegistInfoOperator.GetAllRegistInfos(), r => r.Id == saved.Id);
        }
    }
}
