/*
 * Checks SurveyAngles conventions. The horizontal angle runs from +Y toward +X and stays in a full
 * circle. The vertical angle is π/2 for a point at zero height. AnglesToPoint inverts
 * PointToAngles, and a point at the origin gives all zeros.
 */
using System;
using Brimeto.Sil.Interfaces;
using Xunit;

namespace TrigLevelling.Tests
{
    public class SurveyAnglesTests
    {
        [Fact]
        public void PointToAngles_MeasuresFromPlusYTowardPlusX_AndAnglesToPointInverts()
        {
            // The point (1,0,0) lies on +X, a quarter turn from +Y, and is level. So both angles
            // are π/2 and the distance is 1.
            SurveyAngles.PointToAngles(1, 0, 0, out double ha, out double va, out double sd);
            Assert.Equal(Math.PI / 2, ha, 12);
            Assert.Equal(Math.PI / 2, va, 12);
            Assert.Equal(1, sd, 12);

            SurveyAngles.AnglesToPoint(1.2, 0.7, 5, out double x, out double y, out double z);
            // Converting the point back recovers 1.2, 0.7 and 5 to 12 decimals.
            SurveyAngles.PointToAngles(x, y, z, out ha, out va, out sd);
            Assert.Equal(1.2, ha, 12);
            Assert.Equal(0.7, va, 12);
            Assert.Equal(5, sd, 12);
        }

        [Fact]
        public void PointToAngles_WrapsNegativeDirectionsIntoFullCircle()
        {
            SurveyAngles.PointToAngles(-1, 0, 0, out double ha, out _, out _);
            // The point (-1,0,0) lies a quarter turn from +Y the other way, which is −π/2. The
            // expected 3π/2 is that value plus 2π.
            Assert.Equal(3 * Math.PI / 2, ha, 12);
        }

        [Fact]
        public void PointToAngles_OriginGivesZeros()
        {
            // A distance of 1e-13 is treated as the origin, and exact zeros are expected.
            SurveyAngles.PointToAngles(0, 0, 1e-13, out double ha, out double va, out double sd);
            Assert.Equal(0, ha);
            Assert.Equal(0, va);
            Assert.Equal(0, sd);
        }
    }
}
