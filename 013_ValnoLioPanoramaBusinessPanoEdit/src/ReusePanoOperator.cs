/*
 * Duplicates a panorama point under a new timestamp name. The code copies the point's sourceFile
 * folder into a new folder and renames the source image to the timestamp. It then turns the passed
 * point into the copy, saves it, and has PanoramaPointSync re-split its tiles and rewrite its XML.
 * CopyDir does the recursive folder copy, and GetDirectoryLength sums the sizes of all files under
 * a folder.
 */
using System;
using System.Linq;
using System.IO;
using ValnoLio.Panorama.DataEntity.PanoEditor;
namespace ValnoLio.Panorama.Business.PanoEditor
{
    public class ReusePanoOperator
    {
        public void ReusePanos(object _obj)
        {
         
        }
        /// <summary>
        /// 根据配置文件进行复用全景配置
        /// </summary>
        /// <param name="_point">原始点</param>
        /// <param name="_panosFileName">复用文件夹名称</param>
        public void ReusePanos(PanoramaPoint _point, string _panosFileName)
        {
            try
            {
                // Every path is built under the Panos folder of the application base directory,
                // and the point's Url is treated as relative to that folder.
                string path = AppDomain.CurrentDomain.BaseDirectory + "Panos";
                // The timestamp, down to millionths of a second, becomes the name of the new
                // folder, the new image and the new point.
                string nowDate = DateTime.Now.ToString("yyyyMMddHHmmssffffff");
                // Example: with Name P1 and Url \A\P1\P1.xml, removing P1\P1.xml leaves \A\, so
                // the new folder is Panos\A\ followed by the stamp, a sibling of folder P1.
                string fileName = string.Format("{0}{1}{2}", path, _point.Url.Replace(string.Format("{0}\\{0}.xml", _point.Name), ""), nowDate);
                Directory.CreateDirectory(fileName);
                // In the same example, removing \P1.xml leaves \A\P1, so Panos\A\P1\sourceFile is
                // copied into the stamp folder's sourceFile.
                CopyDir(path + _point.Url.Replace(string.Format("\\{0}.xml", _point.Name), "") + "\\" + "sourceFile", fileName + "\\" + "sourceFile");
                string sourcePath = string.Format("{0}\\sourceFile\\{1}.JPG", fileName, _point.Name);
                string targetPath = string.Format("{0}\\sourceFile\\{1}.JPG", fileName, nowDate);
                // File.Move fails if the destination exists, so any image already at the target
                // name is removed first.
                if (File.Exists(targetPath))
                {
                    File.Delete(targetPath);
                }
                File.Move(sourcePath, targetPath);
                // A copy of the renamed image is also placed at the root of the new folder, next
                // to sourceFile.
                File.Copy(targetPath, targetPath.Replace("\\sourceFile", ""));
                File.Delete(sourcePath);
                // The caller's point object itself becomes the copy: its id is reset to 0 and its
                // name and paths move to the stamp, so afterwards it no longer describes the
                // original point.
                _point.Name = nowDate;
                _point.PanoramaPointId = 0;
                // Without a folder name the copy lives at \stamp\stamp.xml, and with one it sits a
                // level deeper under that folder.
                _point.Url = string.IsNullOrWhiteSpace(_panosFileName) ? string.Format("\\{0}\\{0}.xml", nowDate) : string.Format("\\{0}\\{1}\\{1}.xml", _panosFileName,nowDate);
                _point.EditerUrl =string.IsNullOrWhiteSpace(_panosFileName) ? string.Format("\\{0}\\Editer{0}", nowDate) : string.Format("\\{0}\\{1}\\Editer{1}",_panosFileName, nowDate);
                _point.IsDelete = true;
                _point.IsRemove = false;
                // The point is saved before splitting and XML sync, and both of those steps
                // receive the updated point.
                PanoramaPointOperator.Save(_point, false);
                PanoramaPointSync.SecondarySplite(nowDate, _point);
                PanoramaPointSync.SyncXml(_point);
                // The root copy of the image is deleted only after splitting and XML sync have
                // finished.
                File.Delete(targetPath.Replace("\\sourceFile", ""));
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message, ex);
            }
        }

        private void CopyDir(string srcPath, string aimPath)
        {
            // A trailing separator is added if missing so that file names can be appended
            // directly.
            if (aimPath[aimPath.Length - 1] != Path.DirectorySeparatorChar)
                aimPath += Path.DirectorySeparatorChar;
            if (!Directory.Exists(aimPath))
                Directory.CreateDirectory(aimPath);
            // Entries are both files and folders: folders are copied recursively, existing files
            // are overwritten, and any file whose full path contains Thumbs is skipped.
            string[] fileList = Directory.GetFileSystemEntries(srcPath);
            foreach (string file in fileList)
            {
                if (Directory.Exists(file))
                {
                    CopyDir(file, aimPath + Path.GetFileName(file));
                }
                else
                {
                    if (!file.Contains("Thumbs"))
                    {
                        File.Copy(file, aimPath + Path.GetFileName(file), true);
                    }
                }
            }
        }
        /// <summary>
        /// 得到文件夹大小
        /// </summary>
        /// <param name="_path"></param>
        /// <returns></returns>
        public long GetDirectoryLength(string _path)
        {
            // A missing folder gives 0 rather than an error; otherwise the result is the length of
            // every file in the folder plus the recursive total of each subfolder.
            if (!System.IO.Directory.Exists(_path))
            {
                return 0;
            }
            long size = 0;
            DirectoryInfo di = new DirectoryInfo(_path);
            foreach (FileInfo fi in di.GetFiles())
            {
                size += fi.Length;
            }
            foreach (DirectoryInfo dirInfo in di.GetDirectories())
            {
                size += GetDirectoryLength(dirInfo.FullName);
            }
            return size;
        }
     
    }
}
