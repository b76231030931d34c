/*
 * Builds ZIP archives with SharpZipLib. The static ZipFile overloads write a list of files or byte
 * arrays into a new archive and finish and close it themselves. The instance ZipFile opens a
 * stream kept in zipOutputStream, which the caller fills and Dispose closes. The instance
 * AddZipEntry walks a folder recursively, names entries relative to a root through ShortDir and
 * reports progress in a shared dictionary.
 */
namespace ValnoLio.Panorama.Business.Base.Commons
{
    using ValnoLio.Frameworks.IO.FileSystem;
    using ICSharpCode.SharpZipLib.Zip;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class ZipHelper : IDisposable
    {
        //ZIP文件输出流
        public ZipOutputStream zipOutputStream = null;
        //创建一个ZIP文件
        public void ZipFile(string p)
        {
            // Any existing file at p is deleted, so the archive starts empty. The stream stays
            // open in the field until Dispose.
            if (File.Exists(p))
            {
                File.Delete(p);
            }

            zipOutputStream = new ZipOutputStream(File.Create(p));
        }

        /// <summary>
        /// Entries are stored flat under the text after the last backslash, so C:\a\x.jpg and
        /// C:\b\x.jpg both become x.jpg. Null or empty paths are skipped. The private AddZipEntry
        /// skips paths that do not exist, so a missing file leaves no entry and raises no error.
        /// </summary>
        public static void ZipFile(List<string> compressFilePaths, string zipFilePath)
        {
            //删除旧文件
            FileOperator.DeleteFile(zipFilePath);
            ZipOutputStream zipOutput = new ZipOutputStream(File.Create(zipFilePath));
            //0-9的压缩比，其中0为最差，不压缩，9为最佳压缩
            zipOutput.SetLevel(9);
            try
            {
                foreach (string filePath in compressFilePaths)
                {
                    if (string.IsNullOrEmpty(filePath))
                    {
                        continue;
                    }

                    string filename = filePath.Split('\\').Last().ToString();
                    AddZipEntry(filePath, filename, ref zipOutput);
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the original as the inner exception. The finally
                // block still finishes and closes the archive, so entries written before the
                // failure remain in the file.
                throw new Exception("压缩文件异常", ex);
            }
            finally
            {
                zipOutput.Finish();
                zipOutput.Close();
                zipOutput.Dispose();
            }
        }

        public static void ZipFile(List<byte[]> compressFiles, string zipFilePath)
        {
            //删除旧文件
            FileOperator.DeleteFile(zipFilePath);
            ZipOutputStream zipOutput = new ZipOutputStream(File.Create(zipFilePath));
            //0-9的压缩比，其中0为最差，不压缩，9为最佳压缩
            zipOutput.SetLevel(9);
            try
            {
                int i = 0;
                foreach (byte[] file in compressFiles)
                {
                    // Entries are named by list position: 0.jpg, 1.jpg and so on. A null or empty
                    // array still gets an empty entry, so [a, null, b] gives 0.jpg, 1.jpg (empty)
                    // and 2.jpg, matching the list index.
                    ZipEntry zipEntry = new ZipEntry($"{i.ToString()}.jpg");
                    zipOutput.PutNextEntry(zipEntry);

                    if (file != null && file.Length > 0)
                    {
                        zipOutput.Write(file, 0, file.Length);
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("压缩文件异常", ex);
            }
            finally
            {
                zipOutput.Finish();
                zipOutput.Close();
                zipOutput.Dispose();
            }
        }

        //添加一个ZIP文件
        private static void AddZipEntry(string file, string filename, ref ZipOutputStream zipOutputStream)
        {
            if (File.Exists(file))
            {
                FileStream fileStream = File.OpenRead(file);
                //创建缓冲区
                try
                {
                    // The whole file is buffered in memory at once, so memory use grows with the
                    // size of the file being added.
                    byte[] block = new byte[fileStream.Length];
                    fileStream.Read(block, 0, block.Length);
                    ZipEntry zipEntry = new ZipEntry(filename);
                    zipOutputStream.PutNextEntry(zipEntry);
                    zipOutputStream.Write(block, 0, block.Length);
                }
                catch (Exception ex)
                {
                    throw new Exception("添加压缩文件流异常", ex);
                }
                finally
                {
                    fileStream.Close();
                }
            }
        }

        //添加一个ZIP文件
        public void AddZipEntry(string filePath, string p,
                                    ZipOutputStream u, out ZipOutputStream j, ref Dictionary<string, string> t, string id)
        {
            //如果是绝对路径请使用下面的变量
            string FilePath = filePath + p;
                //如果是文件夹
            if (Directory.Exists(FilePath))
            {

                // filePath is the root, and filePath + p must form the full path (for example,
                // root C:\data and p \pano). Entry names come from ShortDir relative to the root,
                // so C:\data\pano\a\x.jpg becomes \pano\a\x.jpg. A folder with no subfolders gets
                // its own entry "p\" even if it holds files. Each subfolder gets an entry ending
                // in a backslash before its contents are added recursively.
                DirectoryInfo MyFolder = new DirectoryInfo(FilePath);
                if (MyFolder.GetDirectories().Length <= 0)
                {
                    ZipEntry zipEntry = new ZipEntry(p + "\\");
                    u.PutNextEntry(zipEntry);
                }
                //列出文件夹中子文件夹    
                foreach (DirectoryInfo f in MyFolder.GetDirectories())
                {
                    if (f.GetDirectories().Length > 0)
                    {
                        ZipEntry zipEntry = new ZipEntry(ShortDir(filePath, f.FullName) + "\\");
                        u.PutNextEntry(zipEntry);
                    }
                    FilePath = ShortDir(filePath, f.FullName);
                    this.AddZipEntry(filePath, FilePath, u, out u, ref t, id);
                }

                //列出文件夹中文件（不包含子文件）    
                foreach (FileInfo f in MyFolder.GetFiles())
                {
                    if (f.Name == "Thumbs.db")
                        continue;

                    FilePath = ShortDir(filePath, f.FullName);
                    // t[id] is overwritten before each file, so it holds only the latest file name
                    // for this id. The indexer adds the key if it is missing.
                    t[id] = "正在压缩" + f.Name;
                    this.AddZipEntry(filePath, FilePath, u, out u, ref t, id);

                }
            }
            //如果是文件     
            else if (File.Exists(FilePath))
            {
                u.SetLevel(9);
                FileStream fs = File.OpenRead(FilePath);
                try
                {
                    byte[] setByte = new byte[fs.Length];
                    fs.Read(setByte, 0, setByte.Length);
                    ZipEntry zipEntry = new ZipEntry(ShortDir(filePath, FilePath));
                    u.PutNextEntry(zipEntry);
                    u.Write(setByte, 0, setByte.Length);
                }
                finally
                {
                    fs.Close();
                }
            }
            // j always receives the same stream that came in as u. The recursive calls pass u for
            // both, so one stream collects every entry.
            j = u;
        }

        //去掉文件或文件夹（具所在完整路径）前面几层路径    
        public String ShortDir(string f, string s)
        {
            string mystr;
            // Replace removes every occurrence of f from s. When s begins with f, only the part
            // below f remains; for example, f C:\data and s C:\data\pano\x.jpg give \pano\x.jpg.
            mystr = s.Replace(f, string.Empty);
            return mystr;
        }

        public void Dispose()
        {
            // After the first call the field is null, so a second Dispose does nothing.
            if (zipOutputStream != null)
            {
                zipOutputStream.Flush();
                zipOutputStream.Close();
                zipOutputStream = null;
            }
        }
    }
}
