/*
 * Tests PanoramaOperation's rewrites of a stitching template. Each run writes the fixed
 * three-image template to a fresh folder and calls one rewrite from that temporary file to the
 * output file. The output is then read back line by line. Assertions check the size line, the yaw,
 * roll and pitch of each image line, and the trailing optimizer mode lines. Angles finds an image
 * by its file name and reads the next line, which relies on each image line directly following its
 * #-imgfile line.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using ValnoLio.Panorama.Business.Base.Commons;
using Xunit;

namespace ValnoLio.Tests.BusinessBase
{
    /// <summary>012 PanoramaOperation: the template rewrite of the stitch job (007 J7).</summary>
    public class PanoramaOperationTests
    {
        /// <summary>
        /// Three images at yaw 0, 90 and 180, all with roll and pitch 0. The first image line has
        /// its own lens values and the others link theirs with "=0". The six trailing lines are the
        /// optimizer modes a plan overrides.
        /// </summary>
        private const string Template =
            "p w8192 h4096 f2 v360 u0 n\"JPEG g0 q95\"\n" +
            "#-imgfile 4000 3000 \"1.~!@#$.JPG\"\n" +
            "o f2 y0 r0 p0 v180 a0 b0 c0 d0 e0 g0 t0\n" +
            "#-imgfile 4000 3000 \"2.~!@#$.JPG\"\n" +
            "o f3 y90 r0 p0 v=0 a=0 b=0 c=0 d=0 e=0 g=0 t=0\n" +
            "#-imgfile 4000 3000 \"3.~!@#$.JPG\"\n" +
            "o f2 y180 r0 p0 v=0 a=0 b=0 c=0 d=0 e=0 g=0 t=0\n" +
            "#-pmoptvignettingmode 0\n#-pmoptexposuremode 0\n#-pmoptwbmode 0\n" +
            "#-pmoptflaremode 0\n#-pmoptcameracurvemode 0\n#-exposurecorrection 0\n";

        private static string[] Run(Func<string, string, bool> rewrite)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BusinessBaseRuns", "pts-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string tp = Path.Combine(dir, "PTGuiTemporaryTemplate.pts"), os = Path.Combine(dir, "PTGuiTemplate.pts");
            File.WriteAllText(tp, Template);
            // Every rewrite here must report true; a false stops the test before the output is
            // read.
            Assert.True(rewrite(tp, os));
            return File.ReadAllLines(os);
        }

        // y r p of the image line that follows the given file name.
        private static double[] Angles(string[] lines, string image)
        {
            string line = lines[Array.FindIndex(lines, l => l.Contains(image)) + 1];
            // Each key takes the first word starting with that letter, so "y90" gives 90; on these
            // lines no earlier word starts with r or p.
            return new[] { "y", "r", "p" }.Select(k => double.Parse(line.Split(' ').First(w => w.StartsWith(k)).Substring(1),
                CultureInfo.InvariantCulture)).ToArray();
        }

        [Fact]
        public void CorrectionWithExposurePlanRotatesResizesAndSetsModes()
        {
            // Pitch 10, roll 0 and width 6000, then five mode values and the flag that applies
            // them.
            string[] lines = Run((tp, os) => PanoramaOperation.RotationPt(tp, os, 10, 0, 6000, "1", "2", "3", "4", "5", true));

            // Width 6000 gives height 3000, keeping the 2:1 shape the template has at 8192 by
            // 4096.
            Assert.StartsWith("p w6000 h3000 f2", lines[0]);
            // Camera pitch 10 is taken out of the whole sphere: the front image tilts -10,
            // the back one +10, the side one rolls instead.
            Assert.Equal(new[] { 0, 0, -10.0 }, Angles(lines, "1.~"), new Near());
            Assert.Equal(new[] { 90, -10.0, 0 }, Angles(lines, "2.~"), new Near());
            Assert.Equal(new[] { 180, 0, 10.0 }, Angles(lines, "3.~"), new Near());
            // Skip(7) passes the size line and the three image pairs; the five strings fill the
            // modes in order, and the true flag turns exposure correction to 1.
            Assert.Equal(new[] { "#-pmoptvignettingmode 1", "#-pmoptexposuremode 2", "#-pmoptwbmode 3",
                "#-pmoptflaremode 4", "#-pmoptcameracurvemode 5", "#-exposurecorrection 1" }, lines.Skip(7));
        }

        [Fact]
        public void OtherStitchRewritesKeepToTheirOwnEdits()
        {
            // Correction without a plan: rotation and size, optimizer lines kept.
            string[] lines = Run((tp, os) => PanoramaOperation.RotationPt(tp, os, 0, 5, 6000));
            // Roll 5 with no pitch gives the front image roll -5, the same sign flip as pitch.
            Assert.StartsWith("p w6000 h3000", lines[0]);
            Assert.Equal(new[] { 0, -5.0, 0 }, Angles(lines, "1.~"), new Near());
            // Without a plan, the optimizer lines keep their template zeros.
            Assert.Contains("#-pmoptwbmode 0", lines);
            // No correction: size only, or size and plan; image lines untouched.
            lines = Run((tp, os) => PanoramaOperation.ChangePtSize(tp, os, 10000));
            // Only the p line changes, to 10000 by 5000; rejoining with newlines plus the final
            // one rebuilds the rest of the template exactly.
            Assert.Equal(Template.Replace("p w8192 h4096", "p w10000 h5000"), string.Join("\n", lines) + "\n");
            // This overload takes no angles; with the flag false, it writes the modes but leaves
            // exposure correction at 0.
            lines = Run((tp, os) => PanoramaOperation.RotationPt(tp, os, 6000, "1", "2", "3", "4", "5", false));
            Assert.Equal("o f2 y0 r0 p0 v180 a0 b0 c0 d0 e0 g0 t0", lines[2]);
            Assert.Equal(new[] { "#-pmoptwbmode 3", "#-exposurecorrection 0" }, new[] { lines[9], lines[12] });
        }

        [Fact]
        public void MissingTemplateReturnsFalseAndWritesNothing()
        {
            string os = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BusinessBaseRuns", Guid.NewGuid().ToString("N") + ".pts");
            // The template path does not exist, so the call returns false and must not create the
            // output file.
            Assert.False(PanoramaOperation.RotationPt(os + ".missing", os, 1, 1, 6000));
            Assert.False(File.Exists(os));
        }

        /// <summary>
        /// Matches angles within 1e-6 so rounding in the rotation cannot fail an assertion; the
        /// constant hash keeps near-equal values in one bucket.
        /// </summary>
        private class Near : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) { return Math.Abs(a - b) < 1e-6; }
            public int GetHashCode(double d) { return 0; }
        }
    }
}
