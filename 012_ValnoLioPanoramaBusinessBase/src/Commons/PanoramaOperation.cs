/*
 * Rewrites panorama project text files line by line. Each public method opens the input path,
 * creates or truncates the output path, copies every line and edits only the lines it recognizes.
 * Image lines beginning with "o f2" (and in some overloads "o f3") go through RotationImage, which
 * cuts the y, r and p angle texts out of the line, passes them with the requested pitch and roll
 * to Rotation, and writes the new angles back. Other overloads replace the exact text "p w8192
 * h4096" with a new size, or reset optimizer key lines. Each method returns false on an
 * IOException and true after closing both streams.
 */
namespace ValnoLio.Panorama.Business.Base.Commons
{
    using System;
    using System.Linq;
    using System.IO;

    public class PanoramaOperation
    {
        #region --欧拉角旋转
        /**********************************
         *inY,inP,inR：原始的yaw pitch roll角度值单位度
         *pit：pitch旋转角度；rol：roll旋转角度 
         *ouY，ouP，ouR：转换后的yaw pitch roll角度值单位度
         **********************************/
        private static void Rotation(double inputYaw, double inputPitch, double inputRoll, double pitch, double roll,
                      out double outputYaw, out double outputPitch, out double outputRoll)
        {
            //我们最后需要将outputXXX outputYY outputRoll返回去，也就是说将传进来的inputXXX改变了，
            //所以我们需要让将传进来的pitch,roll进行符号的改变
            pitch = -pitch;
            roll = -roll;

            // Degrees become radians through DEG_TO_RAD and then a matrix. Each extra rotation is
            // built as its own matrix and multiplied on the left, so the step applied last ends up
            // leftmost. GetRotationPT reads the three angles back out. RotationImage converts them
            // with RAD_TO_DEG, so they leave here in radians.
            Matrix3 originalMatrix = new Matrix3();
            //从输入欧拉角构造旋转矩阵//方法是简列的，便于理解的
            originalMatrix.SetRotationPT(Matrix3.DEG_TO_RAD(inputYaw), Matrix3.DEG_TO_RAD(inputPitch), Matrix3.DEG_TO_RAD(inputRoll));

            Matrix3 trans = new Matrix3();      //旋转矩阵
                                                //开始旋转
            if (pitch > 0 && roll < 0)          //pitch旋转必须在roll之前，否则效果有很大的不同
            {
                // The order check runs on the negated values, so roll comes first only when the
                // caller passed a negative pitch and a positive roll. For example, pitch -10 and
                // roll 5 become 10 and -5, so roll is multiplied in first and pitch second. Any
                // other mix, such as pitch 10 and roll -5, or a zero in either, takes the else
                // branch and applies pitch first. The order matters because matrix products do not
                // commute.
                trans.SetRotationPT(Matrix3.DEG_TO_RAD(0), Matrix3.DEG_TO_RAD(0), Matrix3.DEG_TO_RAD(roll));
                originalMatrix.m = Matrix3.multiply(trans.m, originalMatrix.m);
                trans.SetRotationPT(Matrix3.DEG_TO_RAD(0), Matrix3.DEG_TO_RAD(pitch), Matrix3.DEG_TO_RAD(0));
                originalMatrix.m = Matrix3.multiply(trans.m, originalMatrix.m);
            }
            else
            {
                trans.SetRotationPT(Matrix3.DEG_TO_RAD(0), Matrix3.DEG_TO_RAD(pitch), Matrix3.DEG_TO_RAD(0));  //必须加上括号，
                                                                                                               //流旋转矩阵
                originalMatrix.m = Matrix3.multiply(trans.m, originalMatrix.m);                        //trans为旋转矩阵
                trans.SetRotationPT(Matrix3.DEG_TO_RAD(0), Matrix3.DEG_TO_RAD(0), Matrix3.DEG_TO_RAD(roll));
                originalMatrix.m = Matrix3.multiply(trans.m, originalMatrix.m);                                   //转换后矩阵
            }
            //将计算的结果返回给output
            originalMatrix.GetRotationPT(out outputYaw, out outputPitch, out outputRoll);
        }

        /// <summary>
        /// Rotates only image lines starting with "o f2"; every other line, "o f3" lines included,
        /// is copied unchanged. The input is opened before the output is created, so a missing
        /// input (FileNotFoundException is an IOException) returns false without touching osPath. A
        /// line RotationImage cannot parse throws a non-IO exception, which this catch does not
        /// handle.
        /// </summary>
        public static bool RotationPt(string tpPath, string osPath, double pitch, double roll)
        {
            try
            {
                FileStream OriginalFS = new FileStream(tpPath, FileMode.Open);
                using StreamReader sr = new StreamReader(OriginalFS);
                string line = sr.ReadLine();

                FileStream OpFs = new FileStream(osPath, FileMode.Create);
                using StreamWriter sw = new StreamWriter(OpFs);

                while (line != null)
                {
                    // The length test keeps Substring(0, 4) from throwing on short lines. A line
                    // that is exactly "o f2" is copied unchanged.
                    if (line.Length > 4 && line.Substring(0, 4) == "o f2")//检测是否为行
                    {
                        line = RotationImage(line, roll, pitch);
                    }
                    sw.WriteLine(line);
                    line = sr.ReadLine();
                }
                sw.Close();
                sr.Close();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Same rotation pass, but it also takes "o f3" lines, and then the size rewrite runs on
        /// every line after any rotation. Only the exact text "p w8192 h4096" is replaced, so a
        /// project already at another size keeps that size.
        /// </summary>
        public static bool RotationPt(string tpPath, string osPath, double pitch, double roll, int with)
        {
            try
            {
                FileStream OriginalFS = new FileStream(tpPath, FileMode.Open);
                using StreamReader sr = new StreamReader(OriginalFS);
                string line = sr.ReadLine();

                FileStream OpFs = new FileStream(osPath, FileMode.Create);
                using StreamWriter sw = new StreamWriter(OpFs);

                while (line != null)
                {
                    if (line.Length > 4 && (line.Substring(0, 4) == "o f2" || line.Substring(0, 4) == "o f3"))//检测是否为行
                    {
                        line = RotationImage(line, roll, pitch);
                    }
                    if (line.IndexOf("p w8192 h4096") > -1)
                    {
                        // Height is with / 2 by integer division. A width of 6000 gives "p w6000
                        // h3000", and 5001 gives "p w5001 h2500".
                        string newSize = "p w" + with.ToString() + " h" + (with / 2).ToString();
                        line = line.Replace("p w8192 h4096", newSize);
                    }
                    sw.WriteLine(line);
                    line = sr.ReadLine();
                }
                sw.Close();
                sr.Close();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Applies only the size rewrite of the overload above, with no rotation. Image lines and
        /// all other lines pass through unchanged unless they contain the 8192 by 4096 size text.
        /// </summary>
        public static bool ChangePtSize(string tpPath, string osPath, int with)
        {
            try
            {
                FileStream OriginalFS = new FileStream(tpPath, FileMode.Open);
                using StreamReader sr = new StreamReader(OriginalFS);
                string line = sr.ReadLine();

                FileStream OpFs = new FileStream(osPath, FileMode.Create);
                using StreamWriter sw = new StreamWriter(OpFs);

                while (line != null)
                {
                    if (line.IndexOf("p w8192 h4096") > -1)
                    {
                        string newSize = "p w" + with.ToString() + " h" + (with / 2).ToString();
                        line = line.Replace("p w8192 h4096", newSize);
                    }
                    sw.WriteLine(line);
                    line = sr.ReadLine();
                }
                sw.Close();
                sr.Close();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Rotates "o f2" and "o f3" image lines. On all other lines only, it applies either the
        /// size rewrite or one optimizer setting. Because of the else-if chain, each line gets at
        /// most one edit, taken from the first key it contains in the order listed.
        /// </summary>
        public static bool RotationPt(string tpPath, string osPath, double pitch, 
            double roll, int with, string pmoptvignettingmode,
            string pmoptexposuremode, string pmoptwbmode, 
            string pmoptflaremode, string pmoptcameracurvemode,
            bool exposurecorrection)
        {
            try
            {
                FileStream OriginalFS = new FileStream(tpPath, FileMode.Open);
                using StreamReader sr = new StreamReader(OriginalFS);
                string line = sr.ReadLine();

                FileStream OpFs = new FileStream(osPath, FileMode.Create);
                using StreamWriter sw = new StreamWriter(OpFs);

                while (line != null)
                {
                    if (line.Length > 4 && (line.Substring(0, 4) == "o f2" || line.Substring(0, 4) == "o f3"))//检测是否为行
                    {
                        line = RotationImage(line, roll, pitch);
                    }
                    else
                    {
                        if (line.IndexOf("p w8192 h4096") > -1)
                        {
                            string newSize = "p w" + with.ToString() + " h" + (with / 2).ToString();
                            line = line.Replace("p w8192 h4096", newSize);
                        }
                        else if (line.Contains("#-pmoptvignettingmode"))
                        {
                            // A matching line is replaced whole, so anything after the key is
                            // dropped and the new value follows one space. For example,
                            // "#-pmoptwbmode 0" with pmoptwbmode "2" becomes "#-pmoptwbmode 2",
                            // and a null mode leaves the key with a bare trailing space.
                            line = "#-pmoptvignettingmode " + pmoptvignettingmode;
                        }
                        else if (line.Contains("#-pmoptexposuremode"))
                        {
                            line = "#-pmoptexposuremode " + pmoptexposuremode;
                        }
                        else if (line.Contains("#-pmoptwbmode"))
                        {
                            line = "#-pmoptwbmode " + pmoptwbmode;
                        }
                        else if (line.Contains("#-pmoptflaremode"))
                        {
                            line = "#-pmoptflaremode " + pmoptflaremode;
                        }
                        else if (line.Contains("#-pmoptcameracurvemode"))
                        {
                            line = "#-pmoptcameracurvemode " + pmoptcameracurvemode;
                        }
                        else if (line.Contains("#-exposurecorrection"))
                        {
                            // The bool is written as "1" or "0". This key is checked last, so a
                            // line that also holds one of the earlier keys never reaches this
                            // branch.
                            string exposurecorr = exposurecorrection ? "1" : "0";
                            line = "#-exposurecorrection " + exposurecorr;
                        }
                    }
                    sw.WriteLine(line);
                    line = sr.ReadLine();
                }
                sw.Close();
                sr.Close();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Makes the same size and optimizer rewrite as the overload above but has no rotation
        /// step. Image lines are therefore checked like any other line and are copied as they are
        /// unless they contain one of the matched texts.
        /// </summary>
        public static bool RotationPt(string tpPath, string osPath, int with, string pmoptvignettingmode,
            string pmoptexposuremode, string pmoptwbmode,
            string pmoptflaremode, string pmoptcameracurvemode,
            bool exposurecorrection)
        {
            try
            {
                FileStream OriginalFS = new FileStream(tpPath, FileMode.Open);
                using StreamReader sr = new StreamReader(OriginalFS);
                string line = sr.ReadLine();

                FileStream OpFs = new FileStream(osPath, FileMode.Create);
                using StreamWriter sw = new StreamWriter(OpFs);

                while (line != null)
                {
                    if (line.IndexOf("p w8192 h4096") > -1)
                    {
                        string newSize = "p w" + with.ToString() + " h" + (with / 2).ToString();
                        line = line.Replace("p w8192 h4096", newSize);
                    }
                    else if (line.Contains("#-pmoptvignettingmode"))
                    {
                        line = "#-pmoptvignettingmode " + pmoptvignettingmode;
                    }
                    else if (line.Contains("#-pmoptexposuremode"))
                    {
                        line = "#-pmoptexposuremode " + pmoptexposuremode;
                    }
                    else if (line.Contains("#-pmoptwbmode"))
                    {
                        line = "#-pmoptwbmode " + pmoptwbmode;
                    }
                    else if (line.Contains("#-pmoptflaremode"))
                    {
                        line = "#-pmoptflaremode " + pmoptflaremode;
                    }
                    else if (line.Contains("#-pmoptcameracurvemode"))
                    {
                        line = "#-pmoptcameracurvemode " + pmoptcameracurvemode;
                    }
                    else if (line.Contains("#-exposurecorrection"))
                    {
                        string exposurecorr = exposurecorrection ? "1" : "0";
                        line = "#-exposurecorrection " + exposurecorr;
                    }
                    sw.WriteLine(line);
                    line = sr.ReadLine();
                }

                sw.Close();
                sr.Close();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        //根据ptgui旋转输出的值，进行精确的坐标旋转计算
        private static string RotationImage(string imageFile, double rotationR, double rotationP)
        {
            //转换部分
            string oldrValue = getRotationValue(imageFile, "y", "r");
            // Each value is the text between the first occurrence of one letter and the first
            // occurrence of another, searched from the start of the line. oldrValue spans y to r,
            // oldyValue spans r to p, and oldpValue spans p to v.
            string oldyValue = getRotationValue(imageFile, "r", "p");
            string oldpValue = getRotationValue(imageFile, "p", "v");

            double OutputYaw, OutputRoll, OutputPitch;
            Rotation(Convert.ToDouble(oldrValue), Convert.ToDouble(oldpValue), Convert.ToDouble(oldyValue),
                    rotationP, rotationR, out OutputYaw, out OutputPitch, out OutputRoll);

            // Each Replace swaps the letter and the old text, including its trailing space, for
            // the letter, the new degree value and a space. For example, "y30 " becomes "y<new
            // yaw> ", which keeps the field separator. Replace changes every occurrence of that
            // letter-and-text in the line.
            imageFile = imageFile.Replace("y" + oldrValue.ToString(), "y" + Matrix3.RAD_TO_DEG(OutputYaw).ToString() + " ");
            imageFile = imageFile.Replace("r" + oldyValue.ToString(), "r" + Matrix3.RAD_TO_DEG(OutputRoll).ToString() + " ");
            imageFile = imageFile.Replace("p" + oldpValue.ToString(), "p" + Matrix3.RAD_TO_DEG(OutputPitch).ToString() + " ");
            return imageFile;
        }

        /// <summary>
        /// Returns the text strictly between the first beginValue and the first endValue. For "y30
        /// r0 p-5 v90" with "y" and "r", beginIndex is 0 and endIndex is 4, so Substring(1, 3)
        /// gives "30 ". If endValue is missing or comes before beginValue, the length is negative
        /// and Substring throws ArgumentOutOfRangeException.
        /// </summary>
        private static string getRotationValue(string imageFile, string beginValue, string endValue)
        {
            int beginIndex = imageFile.IndexOf(beginValue);
            int endIndex = imageFile.IndexOf(endValue);
            string value = imageFile.Substring(beginIndex + 1, endIndex - beginIndex - 1);
            return value;
        }
        #endregion
    }
}
