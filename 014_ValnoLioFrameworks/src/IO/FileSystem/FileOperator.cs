/*
 * Small file helpers: deleting a file only when it exists, so a missing path raises no error, and
 * writing bytes after making sure the target folder exists.
 */
using System.IO;

namespace ValnoLio.Frameworks.IO.FileSystem
{
    public static class FileOperator
    {
        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>Writes the bytes to the file, creating its folder when missing.</summary>
        public static void BytesToFile(string path, byte[] bytes)
        {
            string dir = Path.GetDirectoryName(path);
            // A bare file name has no folder part, so nothing is created and the file is written
            // relative to the current directory.
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllBytes(path, bytes);
        }
    }
}
