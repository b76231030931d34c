/*
 * Copies pictures and videos from attached portable-device cameras and counts what they hold.
 * Every entry point gets a fresh device list and uses GetCopyName with the sdHt table to give each
 * device a camera number and a folder-layout flag. Devices that match no slot are ignored. The
 * single-shot paths send each camera to CopyCacheSinglePhoto, the drag path to CopyCachePhoto and
 * the batch path to CopyBatchCachePhoto, mostly on one new thread per camera that the caller never
 * joins. A flag of "0" means the files sit in the first folder under the device root; any other
 * flag means they sit in subfolders two levels further down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValnoLio.WindowsUI;

namespace ValnoLio.Panorama.Business.Base.WindowsPortableDevice
{
    /// <summary>
    /// Exposes the attached portable devices; the methods below always use
    /// StandardWindowsPortableDeviceService directly rather than this interface.
    /// </summary>
    public interface WindowsPortableDeviceService
    {
        IList<WindowsPortableDevice> Devices { get; }
    }


    /// <summary>
    /// Static helpers with no fields, so the per-camera threads share nothing here except output
    /// directories, which are kept apart by camera number, and whatever PanoFileCopy.CopyLog holds.
    /// </summary>
    public class WpdCommon
    {

        /// <summary>
        /// 自动拍摄模式复制原始图片
        /// </summary>
        /// <param name="outPath"></param>
        public static void CopyCache(string outPath, int index, Hashtable sdHt)
        {
            StandardWindowsPortableDeviceService svc = new StandardWindowsPortableDeviceService();
            IList<WindowsPortableDevice> deviceList = svc.Devices;

            // Each matched camera gets its own highest-priority thread; the method returns once
            // all are started without waiting, so copies may still be running when it returns.
            foreach (WindowsPortableDevice device in deviceList)
            {
                // Argument layout read back by CopyCacheSinglePhoto: device, the camera number and
                // flag pair, output root, and file position.
                object[] pars = new object[4];
                pars[0] = device;
                string[] markIdInfo = GetCopyName(device.DeviceID, sdHt);
                pars[1] = markIdInfo;
                pars[2] = outPath;
                pars[3] = index;
                // A null camera number means no sdN entry matched this device's ID, so the device
                // is skipped.
                if (markIdInfo[0] != null)
                {
                    System.Threading.ParameterizedThreadStart ParStart = new System.Threading.ParameterizedThreadStart(p => { try { CopyCacheSinglePhoto(p); } catch (Exception) { } });
                    System.Threading.Thread threadItem = new System.Threading.Thread(ParStart);
                    threadItem.Priority = System.Threading.ThreadPriority.Highest;
                    threadItem.Start(pars);
                }
            }
        }

        /// <summary>
        /// 自动拍摄模式复制原始图片
        /// </summary>
        /// <param name="outPath"></param>
        public static void CopySingleCache(string outPath, int index, Hashtable sdHt)
        {
            StandardWindowsPortableDeviceService svc = new StandardWindowsPortableDeviceService();
            IList<WindowsPortableDevice> deviceList = svc.Devices;

            foreach (WindowsPortableDevice device in deviceList)
            {
                object[] pars = new object[4];
                pars[0] = device;
                string[] markIdInfo = GetCopyName(device.DeviceID, sdHt);
                pars[1] = markIdInfo;
                pars[2] = outPath;
                pars[3] = index;
                if (markIdInfo[0] != null)
                {
                    // Same work as the threaded overload, but cameras are handled one after
                    // another on the calling thread, so every copy is done when this returns.
                    CopyCacheSinglePhoto(pars);
                }
            }
        }
        /// <summary>
        /// 根据设备ID获取相机编号和目录标识
        /// </summary>
        /// <param name="sdHt"></param>
        private static string[] GetCopyName(string MarkId, Hashtable sdHt)
        {
            // Slot 0 receives the camera number and slot 1 the folder-layout flag; both stay null
            // when nothing matches.
            string[] markIdInfo = new string[2];
            // Each sdN value is read as an ID fragment followed by two trailing characters, the
            // last of which is the flag; e.g. "ABC12,1" matches any device ID containing "ABC12"
            // and yields number N with flag "1". Slots are tested from sd1 to sd6 and the first
            // match wins. Values must be at least two characters long or Substring throws.
            if (sdHt["sd1"] != null && MarkId.IndexOf(sdHt["sd1"].ToString().Substring(0, sdHt["sd1"].ToString().Length - 2)) > -1)
            {
                markIdInfo[0] = "1";
                markIdInfo[1] = sdHt["sd1"].ToString().Substring(sdHt["sd1"].ToString().Length - 1, 1);

            }
            else if (sdHt["sd2"] != null && MarkId.IndexOf(sdHt["sd2"].ToString().Substring(0, sdHt["sd2"].ToString().Length - 2)) > -1)
            {
                markIdInfo[0] = "2";
                markIdInfo[1] = sdHt["sd2"].ToString().Substring(sdHt["sd2"].ToString().Length - 1, 1);
            }
            else if (sdHt["sd3"] != null && MarkId.IndexOf(sdHt["sd3"].ToString().Substring(0, sdHt["sd3"].ToString().Length - 2)) > -1)
            {
                markIdInfo[0] = "3";
                markIdInfo[1] = sdHt["sd3"].ToString().Substring(sdHt["sd3"].ToString().Length - 1, 1);
            }
            else if (sdHt["sd4"] != null && MarkId.IndexOf(sdHt["sd4"].ToString().Substring(0, sdHt["sd4"].ToString().Length - 2)) > -1)
            {
                markIdInfo[0] = "4";
                markIdInfo[1] = sdHt["sd4"].ToString().Substring(sdHt["sd4"].ToString().Length - 1, 1);
            }
            else if (sdHt["sd5"] != null && MarkId.IndexOf(sdHt["sd5"].ToString().Substring(0, sdHt["sd5"].ToString().Length - 2)) > -1)
            {
                markIdInfo[0] = "5";
                markIdInfo[1] = sdHt["sd5"].ToString().Substring(sdHt["sd5"].ToString().Length - 1, 1);
            }
            else if (sdHt["sd6"] != null && MarkId.IndexOf(sdHt["sd6"].ToString().Substring(0, sdHt["sd6"].ToString().Length - 2)) > -1)
            {
                markIdInfo[0] = "6";
                markIdInfo[1] = sdHt["sd6"].ToString().Substring(sdHt["sd6"].ToString().Length - 1, 1);
            }
            return markIdInfo;
        }

        /// <summary>
        /// 拖拽模式复制原始图片
        /// </summary>
        /// <param name="sdHt"></param>
        public static void CopyCache(Hashtable sdHt, List<string[]> pars)
        {
            DateTime dt = DateTime.Now;
            StandardWindowsPortableDeviceService svc = new StandardWindowsPortableDeviceService();
            IList<WindowsPortableDevice> deviceList = svc.Devices;
            // One unjoined thread per matched camera at normal priority; all threads receive the
            // same pars list, which CopyCachePhoto only reads.
            foreach (WindowsPortableDevice device in deviceList)
            {
                // Layout read by CopyCachePhoto: device, number and flag pair, and the list of
                // {JPG ordinal, output directory} requests.
                object[] parsNew = new object[3];
                parsNew[0] = device;
                string[] markIdInfo = GetCopyName(device.DeviceID, sdHt);
                parsNew[1] = markIdInfo;
                parsNew[2] = pars;

                if (markIdInfo[0] != null)
                {
                    System.Threading.ParameterizedThreadStart ParStart =
                        new System.Threading.ParameterizedThreadStart(p => { try { CopyCachePhoto(p); } catch (Exception) { } });
                    System.Threading.Thread threadItem = new System.Threading.Thread(ParStart);
                    threadItem.Start(parsNew);
                }
                DateTime dt2 = DateTime.Now;

            }
        }

        /// <summary>
        /// 批量模式复制原始图片
        /// </summary>
        /// <param name="sdHt"></param>
        /// <param name="path"></param>
        public static void CopyBatchCache(Hashtable sdHt, string path, int imageIndex, int videoIndex)
        {
            DateTime dt = DateTime.Now;
            StandardWindowsPortableDeviceService svc = new StandardWindowsPortableDeviceService();
            IList<WindowsPortableDevice> deviceList = svc.Devices;
            // As in drag mode, there is one unjoined thread per matched camera, and every camera
            // receives the same image and video start positions.
            foreach (WindowsPortableDevice device in deviceList)
            {
                // Layout read by CopyBatchCachePhoto: device, number and flag pair, output root,
                // image start, video start.
                object[] parsNew = new object[5];
                parsNew[0] = device;
                string[] markIdInfo = GetCopyName(device.DeviceID, sdHt);
                parsNew[1] = markIdInfo;
                parsNew[2] = path;
                parsNew[3] = imageIndex;
                parsNew[4] = videoIndex;
                if (markIdInfo[0] != null)
                {
                    System.Threading.ParameterizedThreadStart ParStart =
                        new System.Threading.ParameterizedThreadStart(CopyBatchCachePhoto);
                    System.Threading.Thread threadItem = new System.Threading.Thread(ParStart);
                    threadItem.Start(parsNew);
                }
                DateTime dt2 = DateTime.Now;

            }
        }

        /// <summary>
        /// 复制图象方法1
        /// </summary>
        /// <param name="pars"></param>
        private static void CopyCachePhoto(object pars)
        {
            // Walks the camera's JPG files in device order, counting them in fileCount, and copies
            // each one whose ordinal equals the next request. Each request is {ordinal, output
            // directory}. Requests must be in ascending ordinal order because the list is only
            // walked forward.
            object[] arr = (pars as object[]);
            WindowsPortableDevice device = arr[0] as WindowsPortableDevice;
            string[] markIdInfo = arr[1] as string[];

            string cameraNumber = markIdInfo[0];

            string id = markIdInfo[1];

            List<string[]> filePathList = arr[2] as List<string[]>;

            if (id == "0")
            {
                // Flat layout: the files are listed directly in the first folder under the device
                // root.
                PortableDeviceFolder rootFolder = device.GetContents(null);
                PortableDeviceFolder Folder = device.GetContents(rootFolder.Files[0] as PortableDeviceFolder);
                int fileCount = 0;
                int index = 0;
                foreach (PortableDeviceObject file in Folder.Files)
                {
                    PortableDeviceFile file1 = file as PortableDeviceFile;
                    // Matching is by substring of the lower-cased name, so any name containing
                    // "jpg" counts; other files are passed over without advancing fileCount.
                    if (file1.Name.ToLower().Contains("jpg"))
                    {
                        if (index < filePathList.Count)
                        {
                            string[] filePathInfo = filePathList[index];
                            // Example: with requests {"0",A} and {"2",B}, JPG 0 goes to A, JPG 1
                            // is passed over, JPG 2 goes to B, and the next JPG ends the method
                            // because the list is used up.
                            if (fileCount == Convert.ToInt32(filePathInfo[0]))
                            {
                                // The download lands in a per-camera temporary folder so cameras
                                // writing under one directory do not collide. The file is then
                                // copied over any earlier one to a fixed camera-numbered name, and
                                // the temporary folder is deleted with its content.
                                string outPath = filePathInfo[1] + "\\" + cameraNumber.ToString();
                                if (!Directory.Exists(outPath))
                                {
                                    Directory.CreateDirectory(outPath);
                                }
                                device.GetFile(file1, outPath);
                                File.Copy(outPath + "\\" + file1.Name, filePathInfo[1] + "\\" + cameraNumber + ".~!@#$.JPG", true);
                                Directory.Delete(outPath, true);
                                index++;
                            }
                            fileCount++;
                        }
                        else
                        {
                            return;
                        }

                    }
                }
            }
            else
            {
                // Nested layout: root, then its first entry, then that entry's first entry, whose
                // entries must all be folders because the foreach casts each one.
                PortableDeviceFolder rootFolder = device.GetContents(null);
                PortableDeviceFolder Folder = device.GetContents(rootFolder.Files[0] as PortableDeviceFolder);
                PortableDeviceFolder fileFolder = device.GetContents(Folder.Files[0] as PortableDeviceFolder);
                int fileCount = 0;
                int index = 0;
                // fileCount and index carry across subfolders, so ordinals count JPGs over all
                // subfolders in device order.
                foreach (PortableDeviceFolder file in fileFolder.Files)
                {
                    PortableDeviceFolder fileFolder1 = device.GetContents(file);
                    foreach (PortableDeviceObject file2 in fileFolder1.Files)
                    {
                        PortableDeviceFile file1 = file2 as PortableDeviceFile;
                        if (file1.Name.ToLower().Contains("jpg"))
                        {

                            // Unlike the flat branch, a used-up request list does not stop the
                            // walk; the remaining files are just passed over.
                            if (index < filePathList.Count)
                            {
                                string[] filePathInfo = filePathList[index];
                                if (fileCount == Convert.ToInt32(filePathInfo[0]))
                                {
                                    string outPath = filePathInfo[1] + "\\" + cameraNumber.ToString();
                                    if (!Directory.Exists(outPath))
                                    {
                                        Directory.CreateDirectory(outPath);
                                    }
                                    device.GetFile(file1, outPath);
                                    File.Copy(outPath + "\\" + file1.Name, filePathInfo[1] + "\\" + cameraNumber + ".~!@#$.JPG", true);
                                    Directory.Delete(outPath, true);
                                    index++;
                                }
                                fileCount++;
                            }
                        }
                        else
                        {
                            // Files other than JPGs are passed over, as in the flat branch.
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 复制图象方法2
        /// </summary>
        /// <param name="pars"></param>
        private static void CopyBatchCachePhoto(object pars)
        {
            // Downloads one camera's files under filePath\sd<number>. Any exception ends the copy
            // for this camera and is followed by PanoFileCopy.CopyLog.WriteLogTxt(filePath).
            object[] arr = (pars as object[]);
            WindowsPortableDevice device = arr[0] as WindowsPortableDevice;
            string[] markIdInfo = arr[1] as string[];
            string cameraNumber = markIdInfo[0];

            string id = markIdInfo[1];

            string filePath = arr[2].ToString();

            int imageIndex = Convert.ToInt32(arr[3]);
            int videoIndex = Convert.ToInt32(arr[4]);

            // The camera number as an int; it is the key passed to PanoFileCopy.CopyLog for this
            // camera.
            int mark = Convert.ToInt32(cameraNumber);
            // Numbers the files at or past the start positions, JPG and MP4 together, across all
            // subfolders; this is the position given to CopyLog.IsCopyFile.
            int index = 0;
            try
            {
                if (id == "0")
                {
                    PortableDeviceFolder rootFolder = device.GetContents(null);
                    PortableDeviceFolder Folder = device.GetContents(rootFolder.Files[0] as PortableDeviceFolder);
                    int fileCount = 0;
                    int fileIndex = 0;
                    // Flat layout: files whose name contains jpg or mp4 are downloaded into one
                    // folder, from imageIndex and videoIndex on and as CopyLog allows, as in the
                    // nested layout below; other files are passed over.
                    foreach (PortableDeviceObject file in Folder.Files)
                    {
                        PortableDeviceFile file1 = file as PortableDeviceFile;
                        if (file1.Name.ToLower().Contains("jpg"))
                        {
                            if (imageIndex <= fileCount)
                            {
                                string outPath = filePath + "\\sd" + cameraNumber.ToString();
                                if (!Directory.Exists(outPath))
                                {
                                    Directory.CreateDirectory(outPath);
                                }
                                if (ValnoLio.WindowsUI.PanoFileCopy.CopyLog.IsCopyFile(mark, index))
                                {
                                    device.GetFile(file1, outPath);
                                    ValnoLio.WindowsUI.PanoFileCopy.CopyLog.SetCompleteIndex(mark);
                                }
                                index++;
                            }
                            fileCount++;
                        }
                        else if (file1.Name.ToLower().Contains("mp4"))
                        {
                            if (videoIndex <= fileIndex)
                            {
                                string outPath = filePath + "\\sd" + cameraNumber.ToString();
                                if (!Directory.Exists(outPath))
                                {
                                    Directory.CreateDirectory(outPath);
                                }
                                if (ValnoLio.WindowsUI.PanoFileCopy.CopyLog.IsCopyFile(mark, index))
                                {
                                    device.GetFile(file1, outPath);
                                    ValnoLio.WindowsUI.PanoFileCopy.CopyLog.SetCompleteIndex(mark);
                                }
                                index++;
                            }
                            fileIndex++;
                        }
                    }
                }
                else
                {
                    PortableDeviceFolder rootFolder = device.GetContents(null);
                    PortableDeviceFolder Folder = device.GetContents(rootFolder.Files[0] as PortableDeviceFolder);
                    PortableDeviceFolder fileFolder = device.GetContents(Folder.Files[0] as PortableDeviceFolder);
                    int fileCount = 0;
                    int fileIndex = 0;
                    // Nested layout: files land in a folder named after their device subfolder,
                    // inside the camera folder.
                    foreach (PortableDeviceFolder file in fileFolder.Files)
                    {
                        PortableDeviceFolder fileFolder1 = device.GetContents(file);
                        foreach (PortableDeviceObject file2 in fileFolder1.Files)
                        {
                            PortableDeviceFile file1 = file2 as PortableDeviceFile;
                            if (file1.Name.ToLower().Contains("jpg"))
                            {
                                // JPGs before imageIndex are counted but are neither copied nor
                                // numbered; e.g. with imageIndex 2, JPGs 0 and 1 are passed over
                                // and JPG 2 becomes index 0.
                                if (imageIndex <= fileCount)
                                {
                                    string outPath = filePath + "\\sd" + cameraNumber.ToString() + "\\" + file.Name;
                                    if (!Directory.Exists(outPath))
                                    {
                                        Directory.CreateDirectory(outPath);
                                    }
                                    // The download happens only when CopyLog.IsCopyFile returns
                                    // true for this camera and index, and SetCompleteIndex(mark)
                                    // follows each download. index advances either way, so
                                    // positions stay aligned with the device listing.
                                    if (ValnoLio.WindowsUI.PanoFileCopy.CopyLog.IsCopyFile(mark, index))
                                    {
                                        device.GetFile(file1, outPath);
                                        ValnoLio.WindowsUI.PanoFileCopy.CopyLog.SetCompleteIndex(mark);
                                    }
                                    index++;
                                }
                                fileCount++;
                            }
                            else if (file1.Name.ToLower().Contains("mp4"))
                            {
                                // Videos are counted separately in fileIndex against videoIndex,
                                // but they share the running index with images.
                                if (videoIndex <= fileIndex)
                                {
                                    string outPath = filePath + "\\sd" + cameraNumber.ToString() + "\\" + file.Name;
                                    if (!Directory.Exists(outPath))
                                    {
                                        Directory.CreateDirectory(outPath);
                                    }
                                    if (ValnoLio.WindowsUI.PanoFileCopy.CopyLog.IsCopyFile(mark, index))
                                    {
                                        device.GetFile(file1, outPath);
                                        ValnoLio.WindowsUI.PanoFileCopy.CopyLog.SetCompleteIndex(mark);
                                    }
                                    index++;
                                }
                                fileIndex++;
                            }
                            else
                            {
                                // Any file that is neither JPG nor MP4 ends the copy for this
                                // camera.
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                ValnoLio.WindowsUI.PanoFileCopy.CopyLog.WriteLogTxt(filePath);
            }
        }

        /// <summary>
        /// 复制图象方法3
        /// </summary>
        /// <param name="pars"></param>
        private static void CopyCacheSinglePhoto(object pars)
        {
            // Fetches the single picture at position index from one camera and stores it as a
            // fixed camera-numbered file directly under filePath, by way of the temporary folder
            // filePath\<number>.
            object[] arr = (pars as object[]);

            WindowsPortableDevice device = arr[0] as WindowsPortableDevice;

            string[] markIdInfo = arr[1] as string[];

            string cameraNumber = markIdInfo[0];

            string id = markIdInfo[1];

            string filePath = arr[2].ToString();

            int index = Convert.ToInt32(arr[3]);

            string filePath1 = filePath + "\\" + cameraNumber;//sd卡1~999文件夹
            // The temporary folder is emptied first, so the only file in it afterwards is the one
            // just downloaded, which the copy below relies on by name.
            if (Directory.Exists(filePath1))
            {
                Directory.Delete(filePath1, true);
            }
            Directory.CreateDirectory(filePath1);

            int fileCount = 0;
            if (id == "0")
            {
                PortableDeviceFolder rootFolder = device.GetContents(null);
                PortableDeviceFolder Folder = device.GetContents(rootFolder.Files[0] as PortableDeviceFolder);
                // In the flat layout, index is a raw position in the folder listing that counts
                // every entry, not only JPGs; an index past the end throws.
                PortableDeviceFile file = Folder.Files[index] as PortableDeviceFile;
                device.GetFile(file, filePath1);
                File.Copy(filePath1 + "\\" + file.Name, filePath + "\\" + cameraNumber + ".~!@#$.JPG", true);
                Directory.Delete(filePath1, true);
            }
            else
            {
                PortableDeviceFolder rootFolder = device.GetContents(null);
                PortableDeviceFolder Folder = device.GetContents(rootFolder.Files[0] as PortableDeviceFolder);

                PortableDeviceFolder fileFolder = device.GetContents(Folder.Files[0] as PortableDeviceFolder);
                // Nested layout: whole subfolders are passed by their entry count until reaching
                // the one that can hold the wanted position, and from there JPGs are counted one
                // by one.
                foreach (PortableDeviceFolder file in fileFolder.Files)
                {
                    PortableDeviceFolder fileFolder1 = device.GetContents(file);
                    // Example: with subfolders of 100 and 50 entries and index 120, 120 > 0+100
                    // holds, so fileCount becomes 100. Then 120 > 100+50 fails, so the second
                    // folder is scanned and the JPG reached at fileCount 120 is fetched.
                    if (index > fileCount + fileFolder1.Files.Count)
                    {
                        fileCount += fileFolder1.Files.Count;
                    }
                    else
                    {
                        foreach (PortableDeviceObject file2 in fileFolder1.Files)
                        {
                            PortableDeviceFile file1 = file2 as PortableDeviceFile;
                            if (file1.Name.ToLower().Contains("jpg"))
                            {
                                if (fileCount == index)
                                {
                                    device.GetFile(file1, filePath1);
                                    File.Copy(filePath1 + "\\" + file1.Name, filePath + "\\" + cameraNumber + ".~!@#$.JPG", true);
                                    Directory.Delete(filePath1, true);
                                    // Returning stops the walk after the one file; if no position
                                    // matches, the emptied temporary folder stays behind.
                                    return;
                                }
                                fileCount++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取SD卡拍摄图片张数
        /// </summary>
        public static string CheckPhoto(string markId)
        {
            // markId is "<device ID fragment>,<layout flag>". The first device whose ID contains
            // the fragment is counted, and the result is a status text followed by the number, or
            // an empty string when no device matches.
            string[] markIdInfo = markId.Split(Convert.ToChar(","));

            StandardWindowsPortableDeviceService svc = new StandardWindowsPortableDeviceService();
            IList<WindowsPortableDevice> deviceList = svc.Devices;

            foreach (WindowsPortableDevice device in deviceList)
            {
                if (device.DeviceID.IndexOf(markIdInfo[0]) > -1)
                {
                    if (markIdInfo[1] == "0")
                    {
                        PortableDeviceFolder rootFolder = device.GetContents(null);
                        PortableDeviceFolder Folder = device.GetContents(rootFolder.Files[0] as PortableDeviceFolder);
                        int fileCount = 0;

                        // Flat layout: the count is the number of entries in the folder minus one,
                        // whatever their file types.
                        fileCount = Folder.Files.Count - 1;
                        return "已识别：照片数 " + fileCount.ToString();
                    }

                    PortableDeviceFolder rootFolder2 = device.GetContents(null);
                    PortableDeviceFolder Folder2 = device.GetContents(rootFolder2.Files[0] as PortableDeviceFolder);

                    PortableDeviceFolder fileFolder = device.GetContents(Folder2.Files[0] as PortableDeviceFolder);
                    int fileCount2 = 0;
                    // Nested layout: the entries of every subfolder are summed whatever their
                    // type; e.g. subfolders of 100 and 50 entries give 150.
                    foreach (PortableDeviceFolder file in fileFolder.Files)
                    {
                        PortableDeviceFolder fileFolder1 = device.GetContents(file);
                        fileCount2 = fileCount2 + fileFolder1.Files.Count;
                    }
                    return "已识别：照片数 " + fileCount2.ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// 获取SD卡拍摄图片张数
        /// </summary>
        /// <param name="markId"></param>
        /// <returns></returns>
        public static string CheckPhoto1(string markId)
        {
            // Same lookup and counting as CheckPhoto, so both return the same text for the same
            // device state.
            string[] markIdInfo = markId.Split(Convert.ToChar(","));

            StandardWindowsPortableDeviceService svc = new StandardWindowsPortableDeviceService();
            IList<WindowsPortableDevice> deviceList = svc.Devices;

            foreach (WindowsPortableDevice device in deviceList)
            {
                if (device.DeviceID.IndexOf(markIdInfo[0]) > -1)
                {
                    if (markIdInfo[1] == "0")
                    {
                        PortableDeviceFolder rootFolder = device.GetContents(null);
                        PortableDeviceFolder Folder = device.GetContents(rootFolder.Files[0] as PortableDeviceFolder);
                        int fileCount = 0;

                        fileCount = Folder.Files.Count - 1;

                        return "已识别：照片数 " + fileCount.ToString();
                    }
                    PortableDeviceFolder rootFolder2 = device.GetContents(null);
                    PortableDeviceFolder Folder2 = device.GetContents(rootFolder2.Files[0] as PortableDeviceFolder);
                    PortableDeviceFolder fileFolder = device.GetContents(Folder2.Files[0] as PortableDeviceFolder);

                    int fileCount2 = 0;
                    foreach (PortableDeviceFolder file in fileFolder.Files)
                    {
                        PortableDeviceFolder fileFolder1 = device.GetContents(file);

                        fileCount2 = fileCount2 + fileFolder1.Files.Count;
                    }
                    return "已识别：照片数 " + fileCount2.ToString();
                }
            }
            return "";
        }

        public static bool CheckPhotoDist(string markId)
        {
            // Reports only whether any attached device ID contains the fragment before the comma;
            // the layout flag after it is never read, so a markId without a comma also works.
            string[] markIdInfo = markId.Split(Convert.ToChar(","));

            StandardWindowsPortableDeviceService svc = new StandardWindowsPortableDeviceService();
            IList<WindowsPortableDevice> deviceList = svc.Devices;

            foreach (WindowsPortableDevice device in deviceList)
            {
                if (device.DeviceID.IndexOf(markIdInfo[0]) > -1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
