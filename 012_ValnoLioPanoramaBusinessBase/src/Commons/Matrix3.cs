/*
 * Builds a 3x3 rotation matrix from yaw, pitch and roll given in radians and reads the three
 * angles back from it, with DEG_TO_RAD and RAD_TO_DEG for converting at the edges. GetRotationPT
 * is only meaningful after m holds a matrix built by SetRotationPT.
 */
using System;

namespace ValnoLio.Panorama.Business.Base.Commons {
    public class Matrix3 {
        /// <summary>
        /// Indexed as [row, column]; SetRotationPT replaces the whole array.
        /// </summary>
        public double[,] m;
        private static double PI = Math.PI;
        public Matrix3() {
            m = new double[3, 3];
        }

        public void SetRotationPT(double yaw, double pitch, double roll) {
            double[,] basic1_r;
            double[,] pitch_r;
            double[,] yaw_r;
            double cosAng;
            double sinAng;
            cosAng = Math.Cos(roll);
            sinAng = Math.Sin(roll);
            basic1_r = new double[3, 3];
            basic1_r[0, 0] = 1;
            basic1_r[0, 1] = 0.0;
            basic1_r[0, 2] = 0.0;
            basic1_r[1, 0] = 0.0;
            basic1_r[1, 1] = cosAng;
            basic1_r[1, 2] = 0 - sinAng;
            basic1_r[2, 0] = 0.0;
            basic1_r[2, 1] = sinAng;
            basic1_r[2, 2] = cosAng;

            cosAng = Math.Cos(pitch);
            // Pitch and yaw use the sine of the negated angle, which turns those two rotations the
            // opposite way; roll uses sin(roll) as is.
            sinAng = Math.Sin(0 - pitch);
            pitch_r = new double[3, 3];
            pitch_r[0, 0] = cosAng;
            pitch_r[0, 1] = 0.0;
            pitch_r[0, 2] = sinAng;
            pitch_r[1, 0] = 0.0;
            pitch_r[1, 1] = 1.0;
            pitch_r[1, 2] = 0.0;
            pitch_r[2, 0] = 0 - sinAng;
            pitch_r[2, 1] = 0.0;
            pitch_r[2, 2] = cosAng;

            cosAng = Math.Cos(yaw);
            sinAng = Math.Sin(0 - yaw);
            yaw_r = new double[3, 3];
            yaw_r[0, 0] = cosAng;
            yaw_r[0, 1] = 0 - sinAng;
            yaw_r[0, 2] = 0.0;
            yaw_r[1, 0] = sinAng;
            yaw_r[1, 1] = cosAng;
            yaw_r[1, 2] = 0.0;
            yaw_r[2, 0] = 0.0;
            yaw_r[2, 1] = 0.0;
            yaw_r[2, 2] = 1.0;

            // The product is yaw · pitch · roll; matrix products do not commute, so a different
            // order gives a different matrix and GetRotationPT would no longer recover the inputs.
            m = multiply(multiply(yaw_r, pitch_r), basic1_r);

        }

        public void GetRotationPT(out double Yaw, out double Pitch, out double Roll) {
            // With this construction m[2,0] = sin(pitch), m[2,1] = cos(pitch)·sin(roll), m[2,2] =
            // cos(pitch)·cos(roll), m[0,0] = cos(yaw)·cos(pitch) and m[1,0] =
            // −sin(yaw)·cos(pitch), so yaw 0.5, pitch 0.2, roll 0.1 come back unchanged; pitch is
            // recovered only within ±π/2.
            Roll = Math.Atan2(m[2, 1], m[2, 2]);
            Pitch = -Math.Asin(-m[2, 0]);
            Yaw = Math.Atan2(-m[1, 0], m[0, 0]);
        }

        public static double[,] multiply(double[,] a, double[,] b) {
            double[,] result = new double[3, 3];
            for (int i = 0; i < 3; i++) {
                for (int j = 0; j < 3; j++) {
                    double iresult = 0;
                    for (int k = 0; k < 3; k++) {
                        iresult = iresult + a[i, k] * b[k, j];
                    }
                    result[i, j] = iresult;
                }
            }
            return result;
        }

        public static double DEG_TO_RAD(double x) {
            // Degrees to radians: 180 gives π.
            return ((x) * 2.0 * PI / 360.0);
        }

        public static double RAD_TO_DEG(double x) {
            return ((x) * 360.0 / (2.0 * PI));
        }



    }
}
