/*
 * Keeps copy progress for six SD card slots and a start index in static properties shared by the
 * whole process. WriteLogTxt saves them to log.txt in a given folder, and ReadLogTxt restores them
 * in a later run. SetCompleteIndex counts each finished file per slot. IsCopyFile compares a
 * file's position with that count to tell whether the file still needs copying. ClearLog resets
 * the values in memory, and DelLogTxt removes the file.
 */
namespace ValnoLio.WindowsUI.PanoFileCopy
{
    using System;
    using System.IO;

    public static class CopyLog
    {
        private static object obj = new object();

        public static int IndexSd1 { get; set; }

        public static int IndexSd2 { get; set; }
        public static int IndexSd3 { get; set; }

        public static int IndexSd4 { get; set; }

        public static int IndexSd5 { get; set; }

        public static int IndexSd6 { get; set; }

        public static int StartIndex { get; set; }

        public static void WriteLogTxt(string path)
        {
            // The lock makes concurrent callers of this method write the file one at a time.
            lock (obj)
            {
                string filename = path + "\\log.txt";//将文本内容写入这个txt文件中

                // The content is seven comma-separated integers in slot order followed by
                // StartIndex, for example "12,0,3,0,0,0,5". The file is overwritten on each call.
                string content = IndexSd1 + "," + IndexSd2 + "," + IndexSd3 + "," + IndexSd4 + "," + IndexSd5
                    + "," + IndexSd6
                    + "," + StartIndex;
                File.WriteAllText(filename, content);
            }
        }

        public static bool ReadLogTxt(string path)
        {
            string filename = path + "\\log.txt";
            if (File.Exists(filename))
            {
                string result = File.ReadAllText(filename);
                string[] indexs = result.Split(',');
                // At least six fields must be present before anything is restored; a shorter file
                // changes nothing but the method still returns true. A seventh field sets
                // StartIndex, and with exactly six fields StartIndex keeps its current value. A
                // field that is not an integer makes Convert.ToInt32 throw FormatException.
                if (indexs.Length > 5)
                {
                    IndexSd1 = Convert.ToInt32(indexs[0]);
                    IndexSd2 = Convert.ToInt32(indexs[1]);
                    IndexSd3 = Convert.ToInt32(indexs[2]);
                    IndexSd4 = Convert.ToInt32(indexs[3]);
                    IndexSd5 = Convert.ToInt32(indexs[4]);
                    IndexSd6 = Convert.ToInt32(indexs[5]);
                    if (indexs.Length > 6)
                    {
                        StartIndex = Convert.ToInt32(indexs[6]);
                    }
                }
                return true;
            }
            return false;
        }

        public static void DelLogTxt(string path)
        {
            string filename = path + "\\log.txt";
            // File.Delete does nothing when log.txt does not exist, but it throws if the folder
            // itself is missing.
            File.Delete(filename);
        }

        public static void ClearLog()
        {
            IndexSd1 = 0;
            IndexSd2 = 0;
            IndexSd3 = 0;
            IndexSd4 = 0;
            IndexSd5 = 0;
            IndexSd6 = 0;
            StartIndex = 0;
        }

        public static void SetCompleteIndex(int drive)
        {
            // drive is the slot number, 1 to 6; any other value changes nothing.
            if (drive == 1)
            {
                IndexSd1++;
            }
            else if (drive == 2)
            {
                IndexSd2++;
            }
            else if (drive == 3)
            {
                IndexSd3++;
            }
            else if (drive == 4)
            {
                IndexSd4++;
            }
            else if (drive == 5)
            {
                IndexSd5++;
            }
            else if (drive == 6)
            {
                IndexSd6++;
            }
        }

        public static bool IsCopyFile(int drive, int counter)
        {
            int index = 0;
            if (drive == 1)
            {
                index = IndexSd1;
            }
            else if (drive == 2)
            {
                index = IndexSd2;
            }
            else if (drive == 3)
            {
                index = IndexSd3;
            }
            else if (drive == 4)
            {
                index = IndexSd4;
            }
            else if (drive == 5)
            {
                index = IndexSd5;
            }
            else if (drive == 6)
            {
                index = IndexSd6;
            }

            // True means the file at position counter still needs copying. With IndexSd2 = 3,
            // counters 0 to 2 return false and 3 onward return true. A drive outside 1 to 6
            // compares against 0, so every non-negative counter returns true.
            return counter >= index ? true : false;
        }
    }
}
