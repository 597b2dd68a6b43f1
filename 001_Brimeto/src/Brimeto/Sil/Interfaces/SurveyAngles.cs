using System;

namespace Brimeto.Sil.Interfaces
{
    /// <summary>
    /// Stateless helpers for converting between surveying angles and Cartesian points, and between
    /// degrees and radians.
    /// </summary>
    public class SurveyAngles
    {
        /// <summary>
        /// Returns 2 pi
        /// </summary>
        public const double TwoPi = 2 * Math.PI;

        /// <summary>
        /// Converts the passed carthesian parameters into polar coordinates
        /// </summary>
        /// <param name="x">The x point coordinate</param>
        /// <param name="y">The y point coordinate</param>
        /// <param name="z">The z point coordinate</param>
        /// <param name="ha">The horizontal angle as output parameter in [rad]</param>
        /// <param name="va">The vertical angle as output parameter in [rad]</param>
        /// <param name="sd">The slope distance as output parameter in [m]</param>
        public static void PointToAngles(double x, double y, double z, out double ha, out double va, out double sd)
        {
            ha = 0;
            va = 0;
            sd = Math.Sqrt(x * x + y * y + z * z);
            // A point at or within 1e-12 of the origin has no direction, so all three outputs are
            // returned as zero.
            if (Math.Abs(sd) < 1e-12)
            {
                sd = 0;
                return;
            }

            // The horizontal angle is measured from +y toward +x. For example, (1,0,z) gives pi/2
            // and (0,1,z) gives 0, and negative results are wrapped into [0, 2pi).
            ha = (x == 0 && y == 0) ? 0 : Math.PI / 2 - Math.Atan2(y, x);
            if (ha < 0)
            {
                ha = ha + TwoPi;
            }
            // The vertical angle is measured from +z, so 0 means straight up and pi/2 means
            // horizontal. Because sd is greater than zero here, z/sd stays within [-1,1].
            va = Math.Acos(z / sd);
        }

        /// <summary>
        /// Converts the passed polar parameters into carthesian coordinates 
        /// </summary>
        /// <param name="ha">The horizontal angle in [rad]</param>
        /// <param name="va">The vertical angle in [rad]</param>
        /// <param name="sd">The slope distance in [m]</param>
        /// <param name="x">The x point coordinate</param>
        /// <param name="y">The y point coordinate</param>
        /// <param name="z">The z point coordinate</param>
        public static void AnglesToPoint(double ha, double va, double sd, out double x, out double y, out double z)
        {
            // This is the inverse of PointToAngles, with ha measured from +y. For example, ha =
            // pi/2, va = pi/2 and sd = 2 gives (2, 0, 0).
            x = sd * Math.Sin(va) * Math.Sin(ha);
            y = sd * Math.Sin(va) * Math.Cos(ha);
            z = sd * Math.Cos(va);
        }

        /// <summary>
        /// Converts the passed parameter fokm radian to degree
        /// </summary>
        /// <param name="radian">The radian value as input</param>
        /// <returns>The degree value of the passed parameter</returns>
        public static double ToDegree(double radian)
        {
            // For example, pi radians converts to 180 degrees.
            return radian * 360.0 / TwoPi;
        }

        /// <summary>
        /// Converts the passed parameter from degree to radian
        /// </summary>
        /// <param name="degree">The degree value as input</param>
        /// <returns>The radian value of the passed parameter</returns>
        public static double ToRadian(double degree)
        {
            return degree * TwoPi / 360.0;
        }
    }
}
