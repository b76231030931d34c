/*
 * Tests the editor's rules against tours that Tour.Make writes to the database and to Panos on
 * disk. The rules covered are how a hotspot's direction comes from the bearing and the point's
 * yaw, in-place updates for a pair of points, refusal of paths outside the editor's folders, how
 * SyncXml rewrites the editor XML, the neighbour analysis, and a failed retiling. Each test makes
 * its own tour in a new folder, so no test sees another's points. The assertions read back each
 * point's Editer{name}.xml, which the operators write beside its source XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ValnoLio.Panorama.Business.PanoEditor;
using ValnoLio.Panorama.DataEntity.KrPanoXML;
using ValnoLio.Panorama.DataEntity.PanoEditor;
using Xunit;

namespace ValnoLio.Tests.PanoEditor
{
    /// <summary>The rules the editing jobs rest on.</summary>
    [Collection("PanoEditor")]
    public class PanoEditorRuleTests
    {
        private static string Editor(PanoramaPoint p) => Tour.Editor(p);

        /// <summary>
        /// Loads the file again on every call, so each assertion sees what the last operation
        /// wrote.
        /// </summary>
        private static XElement EditorXml(PanoramaPoint p) => XDocument.Load(Editor(p)).Root;

        /// <summary>
        /// Returns null when the pair has no hotspot, which the analysis test relies on; a second
        /// row for the same pair would make it throw.
        /// </summary>
        private static PanoHotspot Find(PanoramaPoint from, PanoramaPoint to) => PanoHotspotOperator.FindByLinkedId(from.PanoramaPointId, to.PanoramaPointId, true);

        [Fact]
        public void HotspotDirectionIsTheBearingLessTheYawAndTheBearingIsKept()
        {
            // a has yaw 30 and c has yaw 100; b lies about 0.001° east of a, and d the same
            // distance east of c, all at latitude 30.
            PanoramaTask task = Tour.Make(("a", 120, 30, 30), ("b", 120.001, 30, 0), ("c", 120, 30, 100), ("d", 120.001, 30, 0));
            PanoramaPoint a = task.PanoramaPoints[0], b = task.PanoramaPoints[1], c = task.PanoramaPoints[2], d = task.PanoramaPoints[3];

            // With false, the given Direction 10 is taken as the bearing: it is kept as
            // OldDirection, and a's yaw of 30 is taken off, giving 10 - 30 = -20.
            PanoHotspotOperator.Save(new PanoHotspot { PanoramaPointId = a.PanoramaPointId, LinkedPanoramaPointId = b.PanoramaPointId, Direction = 10 }, false);
            Assert.Equal((-20d, 10d), (Find(a, b).Direction, Find(a, b).OldDirection));

            // The pair computes both bearings: d lies due east of c, c due west of d.
            PanoHotspotOperator.Save(c, d);
            // The bearing east is 90, and c's yaw of 100 makes the direction 90 - 100 = -10;
            // rounding hides the small error in a bearing computed from coordinates.
            Assert.Equal((-10, 90), (Math.Round(Find(c, d).Direction), Math.Round(Find(c, d).OldDirection)));
            // d's yaw is 0, so its direction is the westward bearing itself, reported as 270
            // rather than -90.
            Assert.Equal(270, Math.Round(Find(d, c).Direction));
        }

        [Fact]
        public void AHotspotIsUpdatedInPlaceForTheSamePairOfPoints()
        {
            PanoramaTask task = Tour.Make(("a", 120, 30, 0), ("b", 120.001, 30, 0));
            PanoramaPoint a = task.PanoramaPoints[0], b = task.PanoramaPoints[1];

            PanoHotspotOperator.Save(new PanoHotspot { PanoramaPointId = a.PanoramaPointId, LinkedPanoramaPointId = b.PanoramaPointId, Direction = 40 }, false);
            // The generated name is captured so the second save can be checked against it.
            string name = Find(a, b).Name;
            // Same pair again, this time with true: the row and its name must stay and only the
            // direction changes.
            PanoHotspotOperator.Save(new PanoHotspot { PanoramaPointId = a.PanoramaPointId, LinkedPanoramaPointId = b.PanoramaPointId, Direction = 50 }, true);
            // The reverse pair is a separate hotspot and must not touch the a-to-b row.
            PanoHotspotOperator.Save(new PanoHotspot { PanoramaPointId = b.PanoramaPointId, LinkedPanoramaPointId = a.PanoramaPointId, Direction = 230 }, false);

            // FindByLinkedId would throw on a second row for the pair.
            Assert.Equal((name, 50d), (Find(a, b).Name, Find(a, b).Direction));
            Assert.Matches("^a[0-9a-f]{32}$", name);
            Assert.NotEqual(name, Find(b, a).Name);
            // The update also reaches a's editor XML, on the hotspot element that carries the same
            // name.
            Assert.Equal("50", (string)EditorXml(a).Elements("hotspot").Single(h => (string)h.Attribute("name") == name).Attribute("direction"));
        }

        [Fact]
        public void TheEditorRefusesPathsOutsideItsFolders()
        {
            // Panos2 shares the Panos prefix, so a plain string-prefix check on the path would let
            // it through.
            string panos2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Panos2");

            Assert.Throws<UnauthorizedAccessException>(() => XmlEditorOperator.GetPointXmlByUrl(@"\..\..\ValnoLio.Tests.dll"));
            // Appended to the Panos folder, 2\x names Panos2\x, a folder outside Panos that only
            // shares its prefix.
            Assert.Throws<UnauthorizedAccessException>(() => XmlEditorOperator.SaveEditerXml(@"2\x", new Krpano()));
            Assert.Throws<UnauthorizedAccessException>(() => XmlEditorOperator.SavePluginXml(@"\..\Editerx", new Krpano()));
            Assert.Throws<UnauthorizedAccessException>(() => XmlEditorOperator.GetPublicItem(@"\..\..\..\item"));
            // The refused save must not have created the folder before refusing.
            Assert.False(Directory.Exists(panos2));
        }

        [Fact]
        public void SyncXmlRewritesTheIncludesAndGoToPanoLinksAndKeepsTheEditorsOwnParts()
        {
            PanoramaTask task = Tour.Make(("a", 120, 30, 0), ("b", 120.001, 30, 0));
            PanoramaPoint a = task.PanoramaPoints[0], b = task.PanoramaPoints[1];
            // The editor file has its own onstart, a stale include, a stale go-to-pano hotspot and
            // a text hotspot.
            File.WriteAllText(Editor(a), "<krpano onstart=\"mine();\"><include url=\"x.xml\" /><hotspot name=\"stale\" style=\"streetview_gotopano\" />"
                + "<hotspot name=\"label\" style=\"text\" /></krpano>");
            // The hotspots are set only on the point in memory; SyncXml takes its go-to-pano links
            // from this list.
            a.PanoHotspots = new List<PanoHotspot> { new PanoHotspot { Name = "toB", Direction = 45, LinkedPanoramaPointUrl = b.Url, Style = "streetview_gotopano" } };

            PanoramaPointSync.SyncXml(a);

            XElement root = EditorXml(a);
            // Every include is replaced by the six skin includes, in this order; the last one is
            // named after the task's browse.
            Assert.Equal(new[] { "publicxml.xml", "info/info.xml", "video/video.xml", "streetview.xml", "PanosEditskin.xml", "info/item" + task.BrowseId + ".xml" }.Select(u => "%SWFPATH%/skin/" + u),
                root.Elements("include").Select(i => (string)i.Attribute("url")));
            Assert.Equal("mine();", (string)root.Attribute("onstart"));
            // The text hotspot is kept, and the stale go-to-pano hotspot gives way to the one in
            // PanoHotspots, which comes after it.
            Assert.Equal(new[] { "label", "toB" }, root.Elements("hotspot").Select(h => (string)h.Attribute("name")));
            XElement toB = root.Elements("hotspot").Last();
            // linkedpano points from a's folder to b's editor XML, not to b's source XML.
            Assert.Equal(("45", @"..\" + b.Name + @"\Editer" + b.Name + ".xml"), ((string)toB.Attribute("direction"), (string)toB.Attribute("linkedpano")));

            // Without the source XML the editor file is left as it is.
            File.Delete(Path.Combine(Tour.Dir(a), a.Name + ".xml"));
            File.WriteAllText(Editor(a), "kept");
            PanoramaPointSync.SyncXml(a);
            Assert.Equal("kept", File.ReadAllText(Editor(a)));
        }

        [Fact]
        public void SyncXmlKeepsThePlacementOfTheEditorsPlugins()
        {
            PanoramaPoint a = Tour.Make(("a", 120, 30, 0)).PanoramaPoints[0];
            File.WriteAllText(Editor(a), "<krpano><plugin name=\"logo\" align=\"lefttop\" x=\"10\" y=\"20\" /></krpano>");

            PanoramaPointSync.SyncXml(a);

            XElement logo = EditorXml(a).Element("plugin");
            // The editor's own x and y survive the sync, even though the source XML has no plugin.
            Assert.Equal(("10", "20"), ((string)logo.Attribute("x"), (string)logo.Attribute("y")));
        }

        [Fact]
        public void AnalysisLinksNeighboursCloserThanTheLimitOnce()
        {
            // a-b about 29 m apart, b-c about 58 m, c-d 10 m but d deleted.
            PanoramaTask task = Tour.Make(("a", 120, 30, 0), ("b", 120.0003, 30, 0), ("c", 120.0009, 30, 0), ("d", 120.001, 30, 0));
            PanoramaPoint a = task.PanoramaPoints[0], b = task.PanoramaPoints[1], c = task.PanoramaPoints[2], d = task.PanoramaPoints[3];
            // The flag is set only on the in-memory point handed to the analysis.
            d.IsDelete = true;

            HotspotAnalysis.AnalysisMinDistance(task.PanoramaPoints, 50);
            // Running the analysis a second time must add no rows, since Find would throw on a
            // duplicate.
            HotspotAnalysis.AnalysisMinDistance(task.PanoramaPoints, 50);

            // Only one side of the a-b link is marked MasterSlave.
            Assert.True(Find(a, b).MasterSlave);
            Assert.False(Find(b, a).MasterSlave);
            // At about 58 m, b and c are beyond the 50 m limit.
            Assert.Null(Find(b, c));
            Assert.Null(Find(c, d));
            // b's editor XML gets the go-to-pano link back to a.
            Assert.Contains(EditorXml(b).Elements("hotspot"), h => (string)h.Attribute("linkedpano") == @"..\" + a.Name + @"\Editer" + a.Name + ".xml");
            // c's editor XML is still written, though c links to no point.
            Assert.True(File.Exists(Editor(c)));
        }

        [Fact]
        public void AFailedRetilingReportsFalseAndStillFilesTheImage()
        {
            PanoramaTask task = Tour.Make(("a", 120, 30, 0));
            PanoramaPoint a = task.PanoramaPoints[0];
            string dir = Tour.Dir(a);
            // Too small for the tool: it prints "error".
            Tour.Jpeg(Path.Combine(dir, a.Name + ".JPG"), 6, 2);

            // Tour.Make's image is replaced by a 6×2 one before the job runs.
            Assert.False(PanoramaPointSync.SecondarySplite(a.Name));
            // The source XML that Tour.Make wrote is gone, although the tool failed.
            Assert.False(File.Exists(Path.Combine(dir, a.Name + ".xml")));
            Assert.False(File.Exists(Path.Combine(dir, a.Name + ".JPG")));
            // The sourceFile copy from Tour.Make is still in place.
            Assert.True(File.Exists(Path.Combine(dir, "sourceFile", a.Name + ".JPG")));
            Assert.True(File.Exists(Path.Combine(dir, "Editer" + a.Name + ".JPG")));
        }
    }
}
