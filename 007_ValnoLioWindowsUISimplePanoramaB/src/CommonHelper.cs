/*
 * Static helpers for the panorama import flow; they share no state beyond their arguments and the
 * files they touch. Photo gathering reads each camera folder's JPGs, filters the info log with
 * GetInfoText, and lets each remaining F line drive DeleteErrorPhoto to drop that frame from the
 * flagged columns, after which the per-camera lists are transposed into one path array per shot.
 * GetInfoPhoto returns the kept Info.txt lines with their byte total and the dropped-line count,
 * matching the parameters EditCONT writes into the CONT.txt header. Stitching templates are
 * handled in two passes: GetTemplate collects exposure and vignetting lines from one template, and
 * ChangeYsMB substitutes them, in order, into another. Other members check JPEG completeness,
 * overlay one image on another, size folders and kill processes by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using System.Drawing;
using System.Windows.Forms;



using System.Globalization;
using System.Data;


using System.Threading;

using System.Diagnostics;
namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    /// <summary>
    /// 常用帮助类
    /// </summary>
    public class CommonHelper
    {
        /// <summary>
        /// 判断字符串是否含有汉字
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>true或false</returns>
        public static bool HasChinese(string str)
        {
            // Sets the calling thread's culture to zh-CN before matching, and that change stays on
            // the thread after the method returns.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-cn");
            // True as soon as any one character falls in the range U+4E00 to U+9FA5.
            return System.Text.RegularExpressions.Regex.IsMatch(str, @"[\u4e00-\u9fa5]");

        }
        /// <summary>
        /// 获取摄像头照片张数
        /// </summary>
        /// <param name="sdsDir"></param>
        /// <returns></returns>
        public static int GetCameraPhotosList(List<string> sdsDir)
        { /*检查照片是否完整*/
            // Returns the shared number only when every entry yields the same value. An empty list
            // leaves oldNum at -1. An entry shorter than seven characters, or one with a
            // non-numeric tail, lands in the catch and also gives -1.
            try
            {
                int oldNum = -1;
                int currNum;
                foreach (string dir in sdsDir)
                {
                    // The number is whatever follows the first seven characters of each entry. For
                    // example, tails of 120 and 120 return 120, while 120 and 119 return -1.
                    currNum = Convert.ToInt32(dir.Substring(7, (dir.Length - 7)));
                    if (oldNum == -1)
                    {
                        oldNum = currNum;
                    }
                    else
                    {
                        if (currNum != oldNum)
                        {
                            return -1;
                        }
                    }
                }
                return oldNum;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 获取照片集合
        /// </summary>
        /// <param name="sdsDir"></param>
        /// <param name="infoPath"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        public static List<string[]> GetCameraPhotosList(List<string> sdsDir, string infoPath, string sn)
        {
            List<string[]> sdCollectionResult = new List<string[]>();//返回值
            List<string[]> sdCollection = new List<string[]>();//临时的,储存有错误照片的

            string[] files;
            foreach (string dir in sdsDir)
            {
                // JPGs are collected recursively under each directory, so subfolders count too.
                // The column order of the result follows the order of sdsDir.
                files = Directory.GetFiles(dir, "*.JPG", SearchOption.AllDirectories);
                files = files.OrderBy(s => s).ToArray();
                if (IsCameraModel(sn))
                {
                    List<string> lstFiles = new List<string>();
                    for (int i = 0; i < files.Length; i++)
                    {
                        // For models accepted by IsCameraModel, any path containing a VIDEO folder
                        // segment is left out before the column is stored.
                        if (!files[i].Contains("VIDEO\\"))
                        {
                            lstFiles.Add(files[i]);
                        }
                    }
                    //进行重新排序
                    sdCollection.Add(lstFiles.OrderBy(l => l).ToArray());
                }
                else
                {
                    sdCollection.Add(files);
                }
            }
            /*剔除掉无效的照片*/
            IList<string> infoLines = GetInfoText(infoPath);
            string[] splitStr1, splitStr;
            // svCount counts every F line met so far, including the current one.
            int svCount = 0;//Info信息中的无效F的数量
            for (int i = 0; i < infoLines.Count; i++)
            {
                splitStr1 = infoLines[i].Split(',');
                if (splitStr1[0] == "F")
                {
                    svCount++;
                    //获取前一行信息
                    splitStr = infoLines[i - 1].Split(',');
                    int n = 0;
                    /*获取到了要删除的照片的序号*/
                    if (IsCameraModel(sn))
                    {
                        // For pocket models, the zero-based index is the photo number minus one,
                        // so a previous line starting 12 gives index 11.
                        n = Convert.ToInt32(splitStr[0]) - 1;
                    }
                    else
                    {
                        // Otherwise svCount is subtracted, so a previous line starting 12 before
                        // the second F line gives 12 - 2 = 10.
                        n = Convert.ToInt32(splitStr[0]) - svCount;
                    }
                    // Removal happens immediately and in log order, so later indexes apply to
                    // columns already shortened by earlier removals.
                    DeleteErrorPhoto(splitStr1, n, sdCollection, sn);
                }
            }
            // Every column must end up the same length as the first one. This needs sdsDir to be
            // non-empty, because index 0 must exist.
            int tempCount = sdCollection[0].Length;
            List<string[]> delPhotoList = sdCollection.FindAll(s => s.Length != tempCount);

            if (delPhotoList.Count > 0)
            {
                // A mismatch shows a warning box and returns null, so callers must test for null.
                MessageBox.Show("上传全景图片文件内图片数量不一致，请核实", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            else
            {
                // Transposes the columns so that row i holds photo i from each directory, in
                // sdsDir order. For example, three directories of 50 photos give 50 arrays of
                // length 3.
                for (int i = 0; i < sdCollection[0].Length; i++)
                {
                    string[] collectionStr = new string[sdsDir.Count];
                    for (int j = 0; j < sdsDir.Count; j++)
                    {
                        collectionStr[j] = sdCollection[j][i];
                    }
                    sdCollectionResult.Add(collectionStr);
                }

                return sdCollectionResult;
            }
        }
        /// <summary>
        /// 剔除掉错误的图片
        /// </summary>
        /// <param name="photoFilesList"></param>
        private static void DeleteErrorPhoto(string[] splitStr, int deleteIndex, List<string[]> photoFilesList, string sn)
        {
            // The flag count is 7 for the two listed model codes and 6 otherwise. splitStr needs
            // at least photoNum + 1 fields, and photoFilesList needs at least photoNum columns.
            int photoNum = 0;
            if (sn == "PD1210" || sn == "TP0521")
            {
                photoNum = 7;
            }
            else
            {
                photoNum = 6;
            }
            for (int j = 0; j < photoNum; j++)
            {
                // Field 1 + j is the flag for column j; a "0" removes the entry at deleteIndex
                // from that column only. An index outside the column throws
                // ArgumentOutOfRangeException to the caller.
                if (splitStr[1 + j] == "0")
                {
                    string[] jp = photoFilesList[j];
                    List<string> tempStrList = jp.ToList();
                    tempStrList.RemoveAt(deleteIndex);
                    photoFilesList[j] = tempStrList.ToArray();
                }
            }
        }
        /// <summary>
        /// 用于汤普货摄像头照片的获取
        /// </summary>
        /// <param name="sdsDir"></param>
        /// <returns></returns>
        public static List<string[]> GetCameraArrayPotosList(string sdsDir)
        {
            List<string[]> sdCollectionResult = new List<string[]>();//返回值
            string[] dirs = null;
            int dirCount = 0;
            // Searches every nested level for directories whose names start with sd, and carries
            // on only when exactly six are found.
            dirs = Directory.GetDirectories(sdsDir, "sd*", SearchOption.AllDirectories);
            dirCount = dirs.Length;
            //如果文件夹个数不等于6将返回空值，程序停止处理
            if (dirCount == 6)
            {
                List<string[]> sdCollection = new List<string[]>();//临时的,储存有错误照片的
                string[] files;
                // Folders are taken in name order, which fixes the column order. Files come from
                // each folder's top level only, in the order GetFiles returns them.
                foreach (string d in dirs.OrderBy(d => d))
                {
                    files = Directory.GetFiles(d, "*.JPG", SearchOption.TopDirectoryOnly);
                    sdCollection.Add(files);
                }
                // Applies the same equal-count rule and transpose as GetCameraPhotosList, but with
                // no info log, so no frames are removed first.
                int temp = sdCollection[0].Length;
                List<string[]> errList = sdCollection.FindAll(s => s.Length != temp);
                if (errList.Count > 0)
                {
                    MessageBox.Show("上传全景图片文件内图片数量不一致，请核实", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }
                else
                {
                    for (int i = 0; i < sdCollection[0].Length; i++)
                    {
                        string[] path = new string[dirCount];
                        for (int j = 0; j < dirCount; j++)
                        {
                            path[j] = sdCollection[j][i];
                        }
                        sdCollectionResult.Add(path);
                    }
                    return sdCollectionResult;
                }
            }
            else
            {
                MessageBox.Show("选择的文件路径不正确或少全景图片文件夹，请核实文件内容", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }



        /// <summary>
        /// 获取info的信息
        /// 去掉V行以及前面是V行或F行的F行
        /// </summary>
        /// <param name="path">info文件地址</param>
        /// <returns></returns>
        public static IList<string> GetInfoText(string path)
        {
            IList<string> infoTextList = new List<string>();
            List<string> arrReadInfo = File.ReadAllLines(path, Encoding.GetEncoding("GB2312")).ToList<string>();
            // Empty lines are removed before indexing, so "previous line" below means the previous
            // non-empty raw line.
            arrReadInfo.RemoveAll(s => string.IsNullOrEmpty(s));
            for (int i = 0; i < arrReadInfo.Count; i++)
            {
                // A line starting with V is dropped, as is an F line whose raw predecessor starts
                // with V or F. For raw lines A, F, F, V, F, only A and the first F survive. An F
                // on the very first line is kept.
                if (arrReadInfo[i].IndexOf("V") == 0)
                {
                    //V行不保留
                }
                else if (arrReadInfo[i].IndexOf("F") == 0 && i != 0 && arrReadInfo[i - 1].IndexOf("V") == 0)
                {
                    //F行前面是V行，不保留
                }
                else if (arrReadInfo[i].IndexOf("F") == 0 && i != 0 && arrReadInfo[i - 1].IndexOf("F") == 0)
                {
                    //F行前面是F行，不保留
                }
                else
                {
                    infoTextList.Add(arrReadInfo[i]);
                }
            }
            return infoTextList;
        }
        /// <summary>
        /// 处理集合，去掉item是F,但是item前面一个不是V的
        /// </summary>
        /// <param name="infoList"></param>
        /// <returns></returns>
        public static IList<string> GetRealInfoText(IList<string> infoList)
        {
            IList<string> listResult = new List<string>();
            for (int i = 0; i < infoList.Count; i++)
            {
                string curr = infoList[i];
                string[] splitCurr, splitNext;
                splitCurr = curr.Split(',');
                // F lines are never kept, and a non-F line is kept only when the next line is not
                // F. For 1, 2, F, 3 the result is 1 and 3, and a last line that is not F is always
                // kept.
                if (splitCurr[0] != "F")
                {
                    /*判断最后一个元素,是F的话，直接跳过*/
                    if (i + 1 < infoList.Count)
                    {
                        string next = infoList[i + 1];
                        splitNext = next.Split(',');
                        if (splitNext[0] != "F")
                        {
                            listResult.Add(infoList[i]);
                        }
                    }
                    else
                    {
                        listResult.Add(infoList[i]);
                    }
                }
            }
            return listResult;
        }



        /// <summary>
        /// 计算文件夹的大小--递归
        /// </summary>
        /// <param name="d">路径</param>
        /// <returns></returns>
        public static long DirSize(DirectoryInfo d)
        {
            // Sums file lengths in d and, recursively, in every subdirectory. Any access error
            // from GetFiles or GetDirectories propagates to the caller.
            long Size = 0;
            // Add file sizes.  
            FileInfo[] fis = d.GetFiles();
            foreach (FileInfo fi in fis)
            {
                Size += fi.Length;
            }
            // Add subdirectory sizes.  
            DirectoryInfo[] dis = d.GetDirectories();
            foreach (DirectoryInfo di in dis)
            {
                Size += DirSize(di);
            }
            return (Size);
        }
        /// <summary>
        /// 根据进程的名字来进行查看进程，将名字相同的全部kill掉
        /// 
        /// </summary>
        /// <param name="processName">进程的名字</param>
        public static void DealProcess(string processName)
        {
            #region process监控进程
            // ProcessName is compared exactly and case-sensitively, and it carries no .exe
            // extension. Every match is killed, and a Kill that throws ends the loop.
            Process[] process = Process.GetProcesses();
            foreach (System.Diagnostics.Process theprocess in process)
            {
                // Under Mono the name of a process that ended after the listing can't be read.
                string name;
                try
                {
                    name = theprocess.ProcessName;
                }
                catch (InvalidOperationException)
                {
                    continue;
                }
                if (name == processName)
                {
                    theprocess.Kill();  // 关闭.
                }
            }
            #endregion
        }
        /// <summary>        
        /// 将两张图片叠加并合并。        
        /// </summary>        
        /// <param name="destImg">目标图片</param>        
        /// <param name="sourceImg">原图片</param>        
        /// <returns>合并后的图像</returns>         
        public static Image CombinImage(string sourceImg, string destImg, double Pitch, double Roll, int width, int height)
        {
            //原图片
            Image img = Image.FromFile(sourceImg.Replace('\\', Path.DirectorySeparatorChar));
            //要合并的图片
            Image img2 = Image.FromFile(destImg.Replace('\\', Path.DirectorySeparatorChar));
            //1像素点换算为角度的数值
            double widthRate = Convert.ToDouble(img.Width) / 90;
            //俯仰角(Pitch)、水平横滚角(Roll)
            double pitchRate;
            // widthRate treats the base image width as 90 degrees, so a width of 1800 pixels gives
            // 20 pixels per degree. A pitch strictly between -45 and 45 scales that by 1.1 to 22;
            // any other pitch scales it by 0.9 to 18.
            if (Pitch > -45 && Pitch < 45)
            {
                pitchRate = widthRate * 1.1;
            }
            else
            {
                pitchRate = widthRate * 0.9;
            }


            double rollRate;
            // Roll follows the same rule with the wider band of -90 to 90.
            if (Roll > -90 && Roll < 90)
            {
                rollRate = widthRate * 1.1;
            }
            else
            {
                rollRate = widthRate * 0.9;
            }

            // The overlay is centred, then shifted by angle times rate, rounded by
            // Convert.ToInt32. With a 1800 by 1200 base, a 400 by 300 overlay, Roll 0 and Pitch
            // 10, x = 700 + 0 = 700 and y = 450 + 220 = 670.
            int x = (img.Width - width) / 2 + Convert.ToInt32(Roll * rollRate);
            int y = (img.Height - height) / 2 + Convert.ToInt32(Pitch * pitchRate);//区分摄像头角度角度值

            //以图片1为底图创建画板  
            Graphics gg = Graphics.FromImage(img);
            // The base is first redrawn onto its own surface. img2 is then scaled into the width
            // by height box at x, y, which may fall partly outside the base.
            gg.DrawImage(img, 0, 0, img.Width, img.Height);
            gg.DrawImage(img2, x, y, width, height);

            //释放资源  
            gg.Dispose();
            img2.Dispose();
            GC.Collect();
            // img2 is released, but img is returned still open and bound to sourceImg. The caller
            // owns it, and that file stays locked until it is disposed.
            return img;
        }
        /// <summary>
        /// 判断文件是否完整
        /// </summary>
        /// <param name="filePath">图片路径</param>
        /// <returns></returns>
        public static bool isFileComplete(string filePath)
        {
            bool isYes = false;
            try
            {
                // The image must still decode, and the stored file itself must end in bytes 255
                // then 217, the JPEG end-of-image marker; a file cut off partway may decode but
                // lacks them. The file is read shared, as another process may still be writing
                // it. Any load, save or read error returns false.
                BitmapToBytes(filePath);
                byte[] strByte = new byte[2];
                using (FileStream fs = new FileStream(filePath.Replace('\\', Path.DirectorySeparatorChar), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    fs.Seek(-2, SeekOrigin.End);
                    fs.Read(strByte, 0, 2);
                }
                if (strByte[1] == 217 && strByte[0] == 255)
                {
                    isYes = true;
                }
                else
                {
                    isYes = false;
                }
            }
            catch
            {
                isYes = false;
            }

            return isYes;
        }
        /// <summary>
        /// Decodes the file into a Bitmap and saves it to memory in its own RawFormat, returning
        /// those bytes rather than the stored file bytes. Errors propagate, since the finally block
        /// is empty.
        /// </summary>
        public static byte[] BitmapToBytes(string filePath)
        {
            try
            {
                // libgdiplus opens the file itself and takes no backslash path off Windows.
                Bitmap bitmapdefault = new Bitmap(filePath.Replace('\\', Path.DirectorySeparatorChar));
                using (MemoryStream memStream = new MemoryStream())
                {
                    bitmapdefault.Save(memStream, bitmapdefault.RawFormat);
                    byte[] bytes = new byte[memStream.Length];
                    bytes = memStream.ToArray();
                    return bytes;
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// 判断是否是口袋摄像头型号
        /// </summary>
        /// <param name="model">摄像头型号</param>
        /// <returns></returns>
        public static bool IsCameraModel(string model)
        {
            string m = "";
            // For models longer than five characters, m joins the character at index 1 with those
            // at 3 and 4, so xAy21z gives A21 and matches. Shorter models can match only through
            // the TE-L- substring, and a null model throws.
            if (model.Length > 5)
            {
                m = model.Substring(1, 1) + model.Substring(3, 2);
            }
            if (model.IndexOf("TE-L-") > -1 || m.ToUpper() == "A21" || m.ToUpper() == "E21")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断是否是7镜头摄像头型号
        /// </summary>
        /// <param name="model">摄像头型号</param>
        /// <returns></returns>
        public static bool Is7CameraModel(string model)
        {
            string m = "";
            // Builds the same three-character key as IsCameraModel and compares it,
            // case-insensitively, only with D21.
            if (model.Length > 5)
            {
                m = model.Substring(1, 1) + model.Substring(3, 2);
            }
            if (m.ToUpper() == "D21")
            {
                return true;
            }
            return false;
        }


       /// <summary>
        /// 获取模板信息
        /// </summary>
        /// <param name="tpPath">模板文件地址</param>
        /// <param name="TemplateHb">模板参数Hashtable</param>
        /// <returns></returns>
        public static void GetTemplate(string tpPath, out Hashtable TemplateHb)
        {
            // TemplateHb is created before the try, so any failure, including a missing file,
            // returns whatever was filled in so far.
            TemplateHb = new Hashtable();
            try
            {
                FileStream tpFs = new FileStream(tpPath, FileMode.Open);
                StreamReader tpRead = new StreamReader(tpFs);
                string tpLine = tpRead.ReadLine();
                int index = 1;
                while (tpLine != null)
                {
                    /*对竖直参数的替换*/
                    if (tpLine.IndexOf("#-exposureparams") > -1)
                    {
                        // Exposure lines are stored under integer keys 1, 2, 3 in file order, and
                        // ChangeYsMB reads them back with its own counter in the same order.
                        TemplateHb.Add(index, tpLine);
                        index++;
                    }

                    /*对中心参数的替换*/
                    if (tpLine.IndexOf("#-vignettingparams") > -1)
                    {
                        // Only one vignetting line fits under this string key. A second one makes
                        // Hashtable.Add throw, and the empty catch ends reading there.
                        TemplateHb.Add("vignettingparams", tpLine);
                    }
                    tpLine = tpRead.ReadLine();
                }
                tpRead.Close();
            }
            catch (System.Exception)
            { }
        }
        /// <summary>
        /// 获取info(去掉无效的数据V)
        /// </summary>
        /// <param name="path">info文件夹路径</param>
        /// <param name="byteNum">返回字节大小</param>
        /// <param name="delPhotoNum">返回删除的数量</param>
        /// <returns></returns>
        public static IList<string> GetInfoPhoto(string path, out int byteNum, out int delPhotoNum)
        {
            IList<string> infoTextList = new List<string>();
            List<string> arrReadInfo = File.ReadAllLines(path + "\\Info.txt", Encoding.GetEncoding("GB2312")).ToList<string>();
            arrReadInfo.RemoveAll(s => string.IsNullOrEmpty(s));
            byteNum = 0;
            delPhotoNum = 0;
            for (int i = 0; i < arrReadInfo.Count; i++)
            {
                // Keeps V lines and any F line directly after a V line, the opposite of
                // GetInfoText's choice. Every other line counts as one deleted photo.
                if (arrReadInfo[i].IndexOf("V") == 0 || (arrReadInfo[i].IndexOf("F") == 0 && i != 0 && arrReadInfo[i - 1].IndexOf("V") == 0))
                {
                    // Each kept line adds its character count plus 2 for CRLF, so lines of 20 and
                    // 30 characters give 54. This equals the byte size only for single-byte text.
                    byteNum = byteNum + (arrReadInfo[i].Length + 2);
                    infoTextList.Add(arrReadInfo[i]);
                }
                else
                {
                    delPhotoNum = delPhotoNum + 1;
                }
            }
            return infoTextList;
        }

        public static bool CheckInfo(string path)
        {
            try
            {
                List<string> arrReadInfo = File.ReadAllLines(path + "\\Info.txt", Encoding.GetEncoding("GB2312")).ToList<string>();
                arrReadInfo.RemoveAll(s => string.IsNullOrEmpty(s));
                // V and F lines need at least 7 comma-separated fields, and all other lines at
                // least 8. A read failure returns false, and a file with no non-empty lines
                // returns true.
                for (int i = 0; i < arrReadInfo.Count; i++)
                {
                    if (arrReadInfo[i].IndexOf("V") == 0)
                    {
                        int length = arrReadInfo[i].Split(',').Length;
                        if (length < 7)
                        {
                            return false;
                        }
                    }
                    else if (arrReadInfo[i].IndexOf("F") == 0)
                    {
                        int length = arrReadInfo[i].Split(',').Length;
                        if (length < 7)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        int length = arrReadInfo[i].Split(',').Length;
                        if (length < 8)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 更改CONT.txt中的参数
        /// </summary>
        /// <param name="path">CONT文档存储路径</param>
        /// <param name="InfoByteNum">Info文件中有效信息的的字节数</param>
        /// <param name="delPhotoNum">张数的变化量</param>
        /// <returns></returns>
        public static bool EditCONT(string path, int InfoByteNum, int delPhotoNum)
        {
            try
            {
                string updateFilePath = path + "\\CONT.txt";
                // CONT.txt is handled as binary, and its first 16 bytes are read as four 32-bit
                // integers through BitConverter. A file shorter than 16 bytes throws into the
                // catch and returns false.
                byte[] a = File.ReadAllBytes(updateFilePath);

                byte[] br1 = new byte[4];
                byte[] br2 = new byte[4];
                byte[] br3 = new byte[4];
                byte[] br4 = new byte[4];
                br1[0] = a[0];
                br1[1] = a[1];
                br1[2] = a[2];
                br1[3] = a[3];

                br2[0] = a[4];
                br2[1] = a[5];
                br2[2] = a[6];
                br2[3] = a[7];

                br3[0] = a[8];
                br3[1] = a[9];
                br3[2] = a[10];
                br3[3] = a[11];

                br4[0] = a[12];
                br4[1] = a[13];
                br4[2] = a[14];
                br4[3] = a[15];
                /*照片张数*/
                int ptNum = BitConverter.ToInt32(br4, 0);

                /*转字节类型*/
                byte[] int1 = new byte[4];
                byte[] int2 = new byte[4];
                byte[] int4 = new byte[4];
                // The new header holds InfoByteNum first, 1 second, the old third field unchanged,
                // and the old count plus delPhotoNum fourth, so 120 plus 5 gives 125. Bytes after
                // the first 16 are written back untouched.
                int1 = BitConverter.GetBytes(InfoByteNum);
                int2 = BitConverter.GetBytes(1);
                int4 = BitConverter.GetBytes(ptNum + delPhotoNum);
                /*赋值*/
                int1.CopyTo(a, 0);
                int2.CopyTo(a, 4);
                br3.CopyTo(a, 8);
                int4.CopyTo(a, 12);

                File.WriteAllBytes(path + "\\CONT.txt", a);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 复制出Info
        /// </summary>
        /// <param name="tpPath">info文件夹路径</param>
        /// <param name="osPath">输出文件路径</param>
        /// <returns></returns>
        public static bool CopyInfoFile(string tpPath, string osPath, int imageIndexMin, int imageIndexMax)
        {
            StreamReader tpRead;
            StreamWriter osWrite;
            try
            {
                FileStream tpFs = new FileStream(tpPath, FileMode.Open);
                tpRead = new StreamReader(tpFs);
                string tpLine = tpRead.ReadLine();

                /*--------------------------*/
                if (File.Exists(osPath))
                {
                    // The output is deleted first so that OpenOrCreate starts from an empty file.
                    File.Delete(osPath);
                }
                FileStream osFs = new FileStream(osPath, FileMode.OpenOrCreate);
                osWrite = new StreamWriter(osFs);

                while (tpLine != null)
                {
                    string[] arrReadInfo = tpLine.Split(',');
                    try
                    {
                        // A line whose first field is an integer is copied only when that value
                        // lies in the inclusive range, so with 5 to 10 a line starting 7 is kept
                        // and one starting 12 is dropped. A line whose first field is not a number
                        // fails the conversion and is always copied.
                        int index = Convert.ToInt32(arrReadInfo[0]);
                        if (index >= imageIndexMin && index <= imageIndexMax)
                        {
                            osWrite.WriteLine(tpLine);
                        }
                    }
                    catch
                    {
                        //针对第一行  p w
                        osWrite.WriteLine(tpLine);
                    }
                    tpLine = tpRead.ReadLine();
                }
                osWrite.Close();
                tpRead.Close();
                return true;
            }
            catch (IOException)
            {
                // Only IOException becomes false; other exceptions reach the caller.
                return false;
            }
        }
        /// <summary>
        /// 更换色阶值
        /// </summary>
        /// <param name="tpPath">info文件夹路径</param>
        /// <param name="osPath">输出文件路径</param>
        /// <param name="TemplateHb">模板参数Hashtable</param>
        /// <returns></returns>
        public static bool ChangeYsMB(string tpPath, string osPath, Hashtable TemplateHb)
        {
            StreamReader tpRead;
            StreamWriter osWrite;
            try
            {
                FileStream tpFs = new FileStream(tpPath, FileMode.Open);
                tpRead = new StreamReader(tpFs);
                string tpLine = tpRead.ReadLine();
                /*--------------------------*/
                if (File.Exists(osPath))
                {
                    File.Delete(osPath);
                }

                FileStream osFs = new FileStream(osPath, FileMode.OpenOrCreate);
                osWrite = new StreamWriter(osFs);

                // index restarts at 1, so the nth exposure line here receives TemplateHb[n], the
                // nth one collected by GetTemplate.
                int index = 1;

                while (tpLine != null)
                {
                    try
                    {
                        /*对色阶的替换*/
                        if (tpLine.IndexOf("#-alignsettings_optimizeexposure") > -1)
                        {
                            osWrite.WriteLine("#-alignsettings_optimizeexposure 0");
                        }
                        /*对中心参数的替换*/
                        else if (tpLine.IndexOf("#-vignettingparams") > -1)
                        {
                            osWrite.WriteLine(TemplateHb["vignettingparams"].ToString());
                        }
                        /*对竖直参数的替换*/
                        else if (tpLine.IndexOf("#-exposureparams") > -1)
                        {
                            // A missing key makes the indexer return null and ToString throw, and
                            // the catch then writes the original line. The same applies to the
                            // vignetting line, so unmatched lines pass through unchanged.
                            osWrite.WriteLine(TemplateHb[index].ToString());
                            index++;
                        }
                        else
                        {
                            osWrite.WriteLine(tpLine);
                        }
                    }
                    catch
                    {
                        //针对最后一行的特殊处理
                        osWrite.WriteLine(tpLine);
                    }
                    tpLine = tpRead.ReadLine();
                }
                osWrite.Close();
                tpRead.Close();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
   }
}
