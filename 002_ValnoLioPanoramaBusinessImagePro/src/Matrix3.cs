/*
 * 3×3 rotation matrix for re-orienting camera angles. SetRotationPT builds yaw·pitch·roll from
 * radians, multiply composes matrices, and GetRotationPT reads the three angles back.
 * PanoramaOperation converts template degrees with DEG_TO_RAD before composing and converts the
 * results back with RAD_TO_DEG.
 */
using System;

namespace ValnoLio.Panorama.Business.ImageProcessing.Stitch
{
    public class Matrix3
    {
        /// <summary>
        /// Indexed as [row, col]. SetRotationPT replaces the whole array rather than editing it in
        /// place.
        /// </summary>
        public double[,] m;
        static double PI = Math.PI;

        public Matrix3()
        {
            m = new double[3, 3];
        }
        /// <summary>
        /// Angles are in radians. The product is yaw·pitch·roll, so for a column vector roll acts
        /// first. Since matrix products do not commute, changing the order changes the result.
        /// </summary>
        public void SetRotationPT(double yaw, double pitch, double roll)
        {

            double cosr = Math.Cos(roll);
            double sinr = Math.Sin(roll);
            double cosp = Math.Cos(pitch);
            double sinp = Math.Sin(-pitch);
            double cosy = Math.Cos(yaw);
            double siny = Math.Sin(-yaw);

            // roll matrix
            Matrix3 rollMat = new Matrix3();
            rollMat.m[0, 0] = 1;
            rollMat.m[0, 1] = 0;
            rollMat.m[0, 2] = 0;
            rollMat.m[1, 0] = 0;
            rollMat.m[1, 1] = cosr;
            rollMat.m[1, 2] = -sinr;
            rollMat.m[2, 0] = 0;
            rollMat.m[2, 1] = sinr;
            rollMat.m[2, 2] = cosr;

            // pitch matrix
            Matrix3 pitchMat = new Matrix3();
            pitchMat.m[0, 0] = cosp;
            pitchMat.m[0, 1] = 0;
            pitchMat.m[0, 2] = sinp;
            pitchMat.m[1, 0] = 0;
            pitchMat.m[1, 1] = 1;
            pitchMat.m[1, 2] = 0;
            pitchMat.m[2, 0] = -sinp;
            pitchMat.m[2, 1] = 0;
            pitchMat.m[2, 2] = cosp;

            // yaw matrix
            Matrix3 yawMat = new Matrix3();
            yawMat.m[0, 0] = cosy;
            yawMat.m[0, 1] = -siny;
            yawMat.m[0, 2] = 0;
            yawMat.m[1, 0] = siny;
            yawMat.m[1, 1] = cosy;
            yawMat.m[1, 2] = 0;
            yawMat.m[2, 0] = 0;
            yawMat.m[2, 1] = 0;
            yawMat.m[2, 2] = 1;


            this.m = multiply(multiply(yawMat.m, pitchMat.m), rollMat.m);
        }
        public void GetRotationPT(out double Yaw, out double Pitch, out double Roll)
        {
            //follow step is to get roll, pitch, yaw;
            Roll = Math.Atan2(this.m[2, 1], this.m[2, 2]);
            // For this product, m[2,0] equals sin(pitch), m[2,1] and m[2,2] equal cos(pitch) times
            // sin and cos of roll, and m[1,0] and m[0,0] carry yaw the same way. So
            // SetRotationPT(0.3, 0.2, 0.1) reads back as 0.3, 0.2, 0.1 while |pitch| < π/2. At
            // exactly ±π/2, yaw and roll become atan2(0, 0).
            Pitch = -Math.Asin(-this.m[2, 0]);
            Yaw = Math.Atan2(-this.m[1, 0], this.m[0, 0]);
        }
        /// <summary>
        ///两个矩阵相乘
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static double[,] multiply(double[,] a, double[,] b)
        {
            double[,] result = new double[3, 3];

            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    double value = 0;
                    for (int i = 0; i < 3; i++)
                    {
                        value += a[row, i] * b[i, col];
                    }
                    result[row, col] = value;
                }
            }
            return result;
        }

        public static double DEG_TO_RAD(double x)
        {
            // For example, 90 degrees gives π/2 and 180 gives π.
            return (x * 2 * PI / 360);
        }
        public static double RAD_TO_DEG(double x)
        {
            return (x * 360 / (2 * PI));
        }
    }
}
