/*
 * Rewrites stitching template files line by line. RotationPt re-orients each image line starting
 * with "o f2" by an extra pitch and roll. UpdatePt strips the ".~!@#$" marker from long lines.
 * Angles are parsed from the line text, converted to radians, composed with Matrix3 and written
 * back in degrees. KmakeMultires calls UpdatePt when it moves the source files.
 */
using System;
using System.IO;

namespace ValnoLio.Panorama.Business.ImageProcessing.Stitch
{
    public class PanoramaOperation
    {
        /// <summary>
        /// Inputs are in degrees and outputs in radians. After negating the extra pitch and roll,
        /// it pre-multiplies them onto the image's own rotation, so they act after it.
        /// </summary>
        private static void Rotation(double inputYaw, double inputPitch, double inputRoll, double pitch, double roll, out double outputYaw, out double outputPitch, out double outputRoll)
        {

            pitch = -pitch;

            roll = -roll;
            Matrix3 rotationMat = new Matrix3();

            rotationMat.SetRotationPT(Matrix3.DEG_TO_RAD(inputYaw), Matrix3.DEG_TO_RAD(inputPitch), Matrix3.DEG_TO_RAD(inputRoll));

            Matrix3 matrix = new Matrix3();

            // When the negated pitch is positive and the negated roll is negative, roll is applied
            // before pitch; otherwise pitch comes first. For example, pitch -10 and roll 5 become
            // 10 and -5, which takes the roll-first branch.
            if (pitch > 0 && roll < 0)
            {
                matrix.SetRotationPT(Matrix3.DEG_TO_RAD(0), Matrix3.DEG_TO_RAD(0), Matrix3.DEG_TO_RAD(roll));
                rotationMat.m = Matrix3.multiply(matrix.m, rotationMat.m);
                matrix.SetRotationPT(Matrix3.DEG_TO_RAD(0), Matrix3.DEG_TO_RAD(pitch), Matrix3.DEG_TO_RAD(0));
                rotationMat.m = Matrix3.multiply(matrix.m, rotationMat.m);
            }
            else
            {
                matrix.SetRotationPT(Matrix3.DEG_TO_RAD(0), Matrix3.DEG_TO_RAD(pitch), Matrix3.DEG_TO_RAD(0));
                rotationMat.m = Matrix3.multiply(matrix.m, rotationMat.m);
                matrix.SetRotationPT(Matrix3.DEG_TO_RAD(0), Matrix3.DEG_TO_RAD(0), Matrix3.DEG_TO_RAD(roll));
                rotationMat.m = Matrix3.multiply(matrix.m, rotationMat.m);
            }
            rotationMat.GetRotationPT(out outputYaw, out outputPitch, out outputRoll);
        }

        /// <summary>
        /// Copies tpPath to osPath line by line, changing only "o f2" lines, and returns false on
        /// IOException. The two paths must differ, because the input stays open while the output is
        /// opened.
        /// </summary>
        public static bool RotationPt(string tpPath, string osPath,double pitch,double roll)
        {
            try
            {
                FileStream fs = new FileStream(tpPath, FileMode.Open);
                using (StreamReader fdr = new StreamReader(fs))
                {
                    string str = fdr.ReadLine();

                    FileStream fso = new FileStream(osPath, FileMode.OpenOrCreate);
                    using (StreamWriter wsr = new StreamWriter(fso))
                    {
                        while (str != null)
                        {
                            // The length check keeps Substring from throwing on short lines. A line that
                            // is exactly "o f2" is copied unchanged.
                            if (str.Length > 4 && str.Substring(0, 4) == "o f2")
                            {
                                str = RotationImage(str, roll, pitch);
                            }
                            wsr.WriteLine(str);
                            str = fdr.ReadLine();
                        }
                        wsr.Close();
                    }
                    fdr.Close();
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
        /// <summary>
        /// Only lines longer than 20 characters have the marker removed; shorter lines are copied
        /// as they are.
        /// </summary>
        public static bool UpdatePt(string tpPath, string osPath)
        {
            try
            {
                FileStream fs = new FileStream(tpPath, FileMode.Open);
                using StreamReader fdr = new StreamReader(fs);
                string str = fdr.ReadLine();

                FileStream fso = new FileStream(osPath, FileMode.OpenOrCreate);
                using StreamWriter wsr = new StreamWriter(fso);

                while (str != null)
                {
                    if (str.Length > 20)
                    {
                        str = str.Replace(".~!@#$", "");
                    }
                    wsr.WriteLine(str);
                    str = fdr.ReadLine();
                }
                wsr.Close();
                fdr.Close();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the y, r and p values from the line, rotates them, and swaps each "y&lt;old&gt;",
        /// "r&lt;old&gt;" and "p&lt;old&gt;" for the new value in degrees followed by a space.
        /// Replace changes every matching occurrence in the line. Parsing and formatting use the
        /// current culture.
        /// </summary>
        private static string RotationImage(string imageFile, double rotationR, double rotationP)
        {

            string y = getRotationValue(imageFile, "y", "r");
            string r = getRotationValue(imageFile, "r", "p");
            string p = getRotationValue(imageFile, "p", "v");
            double outputYaw;
            double outputPitch;
            double outputRoll;
            // Arguments are passed as yaw, pitch, roll in the order Rotation expects, so p comes
            // before r here.
            Rotation(Convert.ToDouble(y), Convert.ToDouble(p), Convert.ToDouble(r), rotationP, rotationR, out outputYaw, out outputPitch, out outputRoll);

            imageFile = imageFile.Replace("y" + y.ToString(), "y" + Matrix3.RAD_TO_DEG(outputYaw) + " ");
            imageFile = imageFile.Replace("r" + r.ToString(), "r" + Matrix3.RAD_TO_DEG(outputRoll) + " ");
            imageFile = imageFile.Replace("p" + p.ToString(), "p" + Matrix3.RAD_TO_DEG(outputPitch) + " ");
            return imageFile;
        }
        /// <summary>
        /// Returns the text between the first occurrence of beginValue and the first occurrence of
        /// endValue anywhere in the line. For "o f2 y10 r0 p5 v90", "y" to "r" gives "10 ". If
        /// endValue occurs before beginValue, the length is negative and Substring throws.
        /// </summary>
        private static string getRotationValue(string imageFile, string beginValue, string endValue)
        {
            int index = imageFile.IndexOf(beginValue);
            int octIndex = imageFile.IndexOf(endValue);
            string value = imageFile.Substring(index + 1, octIndex - index - 1);
            return value;
        }
    }
}
