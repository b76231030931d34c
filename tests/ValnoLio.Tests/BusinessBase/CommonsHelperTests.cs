/*
 * Exercises the Commons helpers directly against files in a scratch folder. XmlHelper edits one
 * element of a config file, JsonHelper round-trips an object through its all-string format, and
 * ZipHelper builds archives from paths, from byte arrays and from a folder. EncodingHelper decodes
 * GB2312 text, and EnumDataSource lists enum members by type or by name. xUnit makes a new
 * instance for each test, so each test gets its own GUID-named folder. Entries reads each archive
 * back as name and size strings for comparison.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using ValnoLio.Panorama.Business.Base.Commons;
using ValnoLio.Panorama.DataEntity.WeiXin;
using Xunit;

namespace ValnoLio.Tests.BusinessBase
{
    /// <summary>012's helpers with no caller in the tree, run as their signatures offer.</summary>
    public class CommonsHelperTests
    {
        /// <summary>
        /// A fresh GUID per instance keeps parallel or repeated runs from reading each other's
        /// files; nothing here deletes the folder afterwards.
        /// </summary>
        private readonly string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BusinessBaseRuns", "helpers-" + Guid.NewGuid().ToString("N"));

        public CommonsHelperTests()
        {
            Directory.CreateDirectory(dir);
        }

        private static string[] Entries(string zip)
        {
            using (var z = new ZipFile(zip))
            {
                // Each entry becomes name, colon, uncompressed size, in archive order, so a 2-byte
                // x.jpg reads "x.jpg:2".
                return z.Cast<ZipEntry>().Select(e => e.Name + ":" + e.Size).ToArray();
            }
        }

        [Fact]
        public void XmlHelperWritesAndReadsAConfigItem()
        {
            string file = dir + "/System.xml";
            File.WriteAllText(file, "<ConfigItems><ServerIP>0.0.0.0</ServerIP><Port>80</Port></ConfigItems>");
            // Only the ServerIP element is rewritten; the Port read below must still come back as
            // "80".
            XmlHelper.setSystem(file, "ServerIP", "127.0.0.1");
            Assert.Contains("<ServerIP>127.0.0.1</ServerIP>", File.ReadAllText(file));
            Assert.Equal("80", XmlHelper.getSystem(file, "Port"));
        }

        public class Shot
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public int Missing { get; set; }
            public DateTime Taken { get; set; }
            public DateTime Never { get; set; }
        }

        [Fact]
        public void JsonHelperRoundTripsWithItsOwnFormats()
        {
            // Name "null" and Missing -1 probe the helper's special values: both are written as
            // empty strings, and reading back restores Missing to -1 while Name stays empty.
            var shot = new Shot { Name = "null", Count = 42, Missing = -1, Taken = new DateTime(2019, 5, 1, 8, 30, 0) };
            string json = JsonHelper.SerializeObject(shot);
            // Every value is written as a string, Taken as yyyy-MM-dd HH:mm:ss and the unset Never
            // as an empty string.
            Assert.Equal("{\"Name\":\"\",\"Count\":\"42\",\"Missing\":\"\",\"Taken\":\"2019-05-01 08:30:00\",\"Never\":\"\"}", json);
            Shot back = JsonHelper.DeserializeObject<Shot>(json);
            Assert.Equal(new object[] { "", 42, -1, shot.Taken, default(DateTime) }, new object[] { back.Name, back.Count, back.Missing, back.Taken, back.Never });
        }

        [Fact]
        public void JsonHelperReadsDatesInTheFormatItIsGiven()
        {
            var shot = new Shot { Taken = new DateTime(2019, 5, 1, 8, 30, 0) };
            // Writing and reading with the same custom pattern must give back the same instant, to
            // the second.
            Assert.Equal(shot.Taken, JsonHelper.DeserializeObject<Shot>(JsonHelper.SerializeObject(shot, "yyyyMMddHHmmss"), "yyyyMMddHHmmss").Taken);
        }

        [Fact]
        public void ZipHelperZipsFilesBytesAndAFolder()
        {
            Directory.CreateDirectory(dir + "/pano/a");
            File.WriteAllText(dir + "/pano/a/x.jpg", "xx");
            File.WriteAllText(dir + "/pano/y.jpg", "yyy");
            // Files: stored flat under their names; empty or missing paths leave no entry.
            ZipHelper.ZipFile(new List<string> { dir + @"\pano\a\x.jpg", null, dir + @"\pano\none.jpg", dir + @"\pano\y.jpg" }, dir + @"\files.zip");
            // Of the four inputs, only the two existing files give entries, kept in list order:
            // x.jpg of 2 bytes and y.jpg of 3.
            Assert.Equal(new[] { "x.jpg:2", "y.jpg:3" }, Entries(dir + "/files.zip"));
            // Bytes: one entry per list position.
            ZipHelper.ZipFile(new List<byte[]> { new byte[] { 1 }, null }, dir + @"\bytes.zip");
            // The null array still takes its slot, so position 1 gives an empty 1.jpg: sizes 1 and
            // 0.
            Assert.Equal(new[] { "0.jpg:1", "1.jpg:0" }, Entries(dir + "/bytes.zip"));
            // A folder, entries named below the root.
            var progress = new Dictionary<string, string>();
            // The instance form opens the output first with ZipFile(path); AddZipEntry then walks
            // the folder and hands the stream back through out into the same field, and disposing
            // closes the archive so Entries can read it.
            using (var zip = new ZipHelper())
            {
                zip.ZipFile(dir + "/folder.zip");
                zip.AddZipEntry(dir, "/pano", zip.zipOutputStream, out zip.zipOutputStream, ref progress, "job1");
            }
            // Names are relative to dir, so the scratch path never appears; Distinct collapses any
            // repeated entry before the comparison.
            Assert.Equal(new[] { "pano/a/:0", "pano/a/x.jpg:2", "pano/y.jpg:3" }, Entries(dir + "/folder.zip").Distinct());
            // After the walk, the job's progress message names y.jpg, the last file reached.
            Assert.Equal("正在压缩y.jpg", progress["job1"]);
        }

        [Fact]
        public void EncodingHelperReadsGb2312AsText()
        {
            // The bytes are GB2312, so the helper must decode with that code page rather than
            // UTF-8 to get the Chinese text back.
            var stream = new MemoryStream(Encoding.GetEncoding("gb2312").GetBytes("全景拼接 Info"));
            Assert.Equal("全景拼接 Info", EncodingHelper.GetUTF8StringFromGB2312(stream));
            // Converting from GB2312 to Unicode leaves text that both encodings hold unchanged.
            Assert.Equal("全景", EncodingHelper.GetEncodingString("全景", Encoding.GetEncoding("gb2312"), Encoding.Unicode));
        }

        [Fact]
        public void EnumDataSourceListsDescribedMembers()
        {
            // Display members come from the member descriptions in declaration order, starting
            // with the all entry.
            Assert.Equal("全部,文章,活动,租房,兼职,投票", string.Join(",", EnumDataSource.GetDataSource<BBSInfoType>().Select(r => r.DisplayMember)));
            // Here the value members are the numeric values 0 to 5 rather than the names.
            Assert.Equal("0,1,2,3,4,5", string.Join(",", EnumDataSource.GetDataSourceIntValue<BBSInfoType>().Select(r => r.ValueMember)));
            const string type = "ValnoLio.Panorama.DataEntity.WeiXin.BBSInfoType", asm = "ValnoLio.Panorama.DataEntity";
            // Looked up by type and assembly name, NoFirst drops the first member, All, leaving
            // five names.
            Assert.Equal("Article,Activity,Rent,PartJob,Vote", string.Join(",", EnumDataSource.GetDataSourceNoFirst(type, asm).Select(r => r.ValueMember)));
            // The third argument lists member names to leave out, so removing three of the six
            // leaves All, Article and PartJob.
            Assert.Equal("All,Article,PartJob", string.Join(",", EnumDataSource.GetDataSource(type, asm, "Activity,Rent,Vote").Select(r => r.ValueMember)));
            // AddAll puts an extra first row whose value, 100, is none of the member values 0 to
            // 5.
            Assert.Equal("100", EnumDataSource.GetDataSourceAddAll(type, asm)[0].ValueMember);
        }
    }
}
