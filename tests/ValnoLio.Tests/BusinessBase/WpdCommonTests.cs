/*
 * Drives WpdCommon and CopyLog against devices made of folders. The constructor rebuilds the
 * PortableDevicesFolder tree with two cameras: CAMA1 keeps photos in two subfolders under
 * Storage\DCIM, and CAMB2 keeps them directly in DCIM. Each file holds its own name, so copies can
 * be traced to their source. The Hashtable maps an SD key to a camera id, matched against the
 * device folder name, followed by a value after the comma. Copies finish after the call returns,
 * so tests poll with WaitFor. CopyLog is static, so the batch tests clear it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading;
using ValnoLio.Panorama.Business.Base.WindowsPortableDevice;
using ValnoLio.WindowsUI.PanoFileCopy;
using Xunit;

namespace ValnoLio.Tests.BusinessBase
{
    /// <summary>
    /// 012 WpdCommon over the folder-backed device stand-in (appSetting PortableDevicesFolder), and
    /// CopyLog's resume state through the batch copy. One class: both share static state.
    /// </summary>
    public class WpdCommonTests
    {
        /// <summary>
        /// Outputs go to a new GUID folder per instance, while the device tree is shared and
        /// rebuilt for each test.
        /// </summary>
        private readonly string outDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BusinessBaseRuns", "wpd-" + Guid.NewGuid().ToString("N"));
        private readonly Hashtable sdHt = new Hashtable { { "sd1", "CAMA1,1" }, { "sd2", "CAMB2,0" } };

        public WpdCommonTests()
        {
            // Camera 1 (nested layout): Storage\DCIM\100GOPRO and 101GOPRO; camera 2 (flat): DCIM\.
            string root = Path.GetFullPath(ConfigurationManager.AppSettings["PortableDevicesFolder"]);
            if (Directory.Exists(root))
            {
                // Deleting first removes files an earlier test added, such as the THM file, so
                // every test starts from the same seven photos.
                Directory.Delete(root, true);
            }
            Photo(root, @"usb#vid_2672&pid_000c#CAMA1/Storage/DCIM/100GOPRO/G0001.JPG");
            Photo(root, @"usb#vid_2672&pid_000c#CAMA1/Storage/DCIM/100GOPRO/G0002.JPG");
            Photo(root, @"usb#vid_2672&pid_000c#CAMA1/Storage/DCIM/101GOPRO/G0003.JPG");
            Photo(root, @"usb#vid_2672&pid_000c#CAMA1/Storage/DCIM/101GOPRO/G0004.JPG");
            Photo(root, @"usb#vid_2672&pid_000c#CAMB2/DCIM/B0001.JPG");
            Photo(root, @"usb#vid_2672&pid_000c#CAMB2/DCIM/B0002.JPG");
            Photo(root, @"usb#vid_2672&pid_000c#CAMB2/DCIM/B0003.JPG");
            Directory.CreateDirectory(outDir);
        }

        private static void Photo(string root, string path)
        {
            string file = Path.Combine(root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Writing the file name as content lets assertions tell which source photo was copied.
            File.WriteAllText(file, Path.GetFileName(file));
        }

        private static void WaitFor(Func<bool> done)
        {
            // Polls up to 100 times at 100 ms, about ten seconds, then asserts once more so a
            // timeout fails the test.
            for (int i = 0; i < 100 && !done(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(done());
        }

        [Fact]
        public void CheckPhotoCountsTheMatchedCamera()
        {
            // CAMA1's four JPGs across both subfolders are all counted; an id matching no device
            // gives an empty string.
            Assert.Equal("已识别：照片数 4", WpdCommon.CheckPhoto("CAMA1,1"));
            Assert.Equal("", WpdCommon.CheckPhoto("CAMX9,1"));
        }

        [Fact]
        public void CopyCacheFetchesTheRequestedPhotoOfEachCamera()
        {
            // As the stitch job asks: JPG ordinal 0 into point A, ordinal 2 into point B.
            string a = Path.Combine(outDir, "A"), b = Path.Combine(outDir, "B");
            Directory.CreateDirectory(a);
            Directory.CreateDirectory(b);
            // Each request pairs a photo ordinal with a target folder, and both cameras in sdHt
            // serve every request.
            WpdCommon.CopyCache(sdHt, new List<string[]> { new[] { "0", a }, new[] { "2", b } });

            // Each copy is renamed by its SD key's number, sd1 to 1 and sd2 to 2, with the fixed
            // name pattern.
            string[] expected = { a + "/1.~!@#$.JPG", a + "/2.~!@#$.JPG", b + "/1.~!@#$.JPG", b + "/2.~!@#$.JPG" };
            // Waiting also for the numbered subfolders to disappear makes sure each copy is
            // complete, not just begun.
            WaitFor(() => Array.TrueForAll(expected, File.Exists) && !Directory.Exists(a + "/1") && !Directory.Exists(b + "/2"));
            // Ordinal 2 of camera 1 runs from 100GOPRO into 101GOPRO, so the subfolders count as
            // one sequence in name order.
            Assert.Equal(new[] { "G0001.JPG", "B0001.JPG", "G0003.JPG", "B0003.JPG" }, Array.ConvertAll(expected, File.ReadAllText));
        }

        [Fact]
        public void CopyCacheGoesPastOtherFilesOfANestedCamera()
        {
            // G0001.THM sorts between G0001.JPG and G0002.JPG; if it counted, ordinal 2 would
            // fetch G0002 instead of G0003.
            Photo(Path.GetFullPath(ConfigurationManager.AppSettings["PortableDevicesFolder"]), @"usb#vid_2672&pid_000c#CAMA1/Storage/DCIM/100GOPRO/G0001.THM");
            string a = Path.Combine(outDir, "A");
            Directory.CreateDirectory(a);
            WpdCommon.CopyCache(new Hashtable { { "sd1", "CAMA1,1" } }, new List<string[]> { new[] { "2", a } });

            WaitFor(() => File.Exists(a + "/1.~!@#$.JPG") && !Directory.Exists(a + "/1"));
            Assert.Equal("G0003.JPG", File.ReadAllText(a + "/1.~!@#$.JPG"));
        }

        [Fact]
        public void BatchCopyResumesFromTheSavedLog()
        {
            // A run that stopped after two files of camera 1 saved its state; the next run reads
            // it back and copies only the rest.
            CopyLog.ClearLog();
            // Saving index 2, clearing memory and reading it back shows the value comes from the
            // file; a folder with no log reads back false.
            CopyLog.IndexSd1 = 2;
            CopyLog.WriteLogTxt(outDir);
            CopyLog.ClearLog();
            Assert.True(CopyLog.ReadLogTxt(outDir));
            Assert.False(CopyLog.ReadLogTxt(outDir + "/none"));

            // With image start 0 and saved index 2, G0001 and G0002 are skipped; copies keep their
            // subfolder names under sd1.
            WpdCommon.CopyBatchCache(new Hashtable { { "sd1", "CAMA1,1" } }, outDir, 0, 0);

            // The index reaches 4 once both remaining photos of camera 1 are copied.
            WaitFor(() => CopyLog.IndexSd1 == 4);
            // G0002 was covered by the log, so it is not copied again.
            Assert.False(File.Exists(outDir + "/sd1/100GOPRO/G0002.JPG"));
            Assert.True(File.Exists(outDir + "/sd1/101GOPRO/G0003.JPG") && File.Exists(outDir + "/sd1/101GOPRO/G0004.JPG"));
        }

        [Fact]
        public void BatchCopyOfAFlatCameraKeepsTheStartPositionAndTheSavedLog()
        {
            // Image start 1 passes over B0001; the log says the first file from there (B0002) is done.
            CopyLog.ClearLog();
            CopyLog.IndexSd2 = 1;

            WpdCommon.CopyBatchCache(new Hashtable { { "sd2", "CAMB2,0" } }, outDir, 1, 0);

            // Index 2 counts the file the log skipped plus the one copied, not the start offset.
            WaitFor(() => CopyLog.IndexSd2 == 2);
            // Only B0003 is written, straight into sd2, because this camera keeps its photos
            // directly in DCIM.
            Assert.Equal(new[] { "B0003.JPG" }, Array.ConvertAll(Directory.GetFiles(outDir + "/sd2"), Path.GetFileName));
        }
    }
}
