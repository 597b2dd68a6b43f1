/*
 * Groups the measurements of one round with the distances and angle pairs for two vans, and
 * provides the geometric formulas used on raw readings. GetHeightDifference is static and is
 * called by Connection for each face pair. Clone copies arrays and lists so a copy can change
 * without affecting the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TrigLevelling.Enums;
using TrigLevelling.Models;

namespace TrigLevelling
{
    public class MeasureRound : ICloneable
    {
        private string _timestamp;
        private double[] _middelSats;
        private double _middelHojdeSats;
        private double _offset;
        private double _tilVinkel;
        private double[] _signedValue;
        private double[] _vinkelKorrektion;
        private double _heightDifference;
        private double _vinkelKorrektionDifference;
        private List<double> _vinkelKorrektionValue;

        private double _distanceControlValueVan1;
        private double _distanceControlValueVan2;
        private double _distanceControlCriteria;
        private double _distanceControlValueTotal;



        public List<Measure> Measurements { get; set; }
        public double DistanceVan1 { get; set; }
        public double DistanceVan2 { get; set; }
        public AnglePair Van1 { get; set; }
        public AnglePair Van2 { get; set; }

        private double _heightDifferenceVan1;
        private double _heightDifferenceVan2;


        public MeasureRound()
        {
            this.Measurements = new List<Measure>();
            // Uses UTC ticks as a text timestamp taken when the object is created.
            _timestamp = DateTime.UtcNow.Ticks.ToString();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the Measurements list and timestamp are set
        /// before the distances and angles.
        /// </summary>
        public MeasureRound(double distanceVan1, double distanceVan2, AnglePair van1, AnglePair van2) : this()
        {
            this.DistanceVan1 = distanceVan1;
            this.DistanceVan2 = distanceVan2;
            this.Van1 = van1;
            this.Van2 = van2;
        }

        public double GetAngleCorrection(double distance, double horizontalDist, double verticalAngle1, double verticalAngle2, double targetHeight, double curvation)
        {
            // A horizontal distance under 1 mm yields no correction.
            if (Math.Abs(horizontalDist) < 0.001) return 0;
            // Averages the two face readings in gon; 99.9 and 300.1 give (99.9 + 400 - 300.1) / 2
            // = 99.9. Multiplying by π / 200 converts gon to radians.
            double Aflæsning1 = (verticalAngle1 + 400.0 - verticalAngle2) / 2.0;
            double Korrektion1 = Math.Cos(Math.PI * Aflæsning1 / 200.0);
            double d = distance * Korrektion1;
            // Converts the arcsine result from radians back to gon through 200 / π.
            double Korrektion2 = Math.Asin(0.5 * horizontalDist / curvation) * 200 / Math.PI;
            double Korrektion3 = targetHeight;
            double BB = Math.Sqrt(horizontalDist * horizontalDist + (d - Korrektion3) * (d - Korrektion3));
            // The returned angle is in gon and combines the target-height term, the curvature term
            // and the mean reading.
            double ps_angle_d = 200 * Math.Asin((Korrektion3 / BB) * Math.Sin(Math.PI * Aflæsning1 / 200)) / Math.PI - Korrektion2 + Aflæsning1;
            return (ps_angle_d);
        }

        public static double GetMeanSight(double hd1, double hd2)
        {
            return (Math.Abs(hd1) + Math.Abs(hd2)) / 2;
        }

        public static double GetHeightDifference(double targetHeight, double verticalAngle1, double verticalAngle2, double distance, double ppm, double prismconstant)
        {
            // A distance under 1 mm yields just the negated target height.
            if (Math.Abs(distance) < 0.001) return -targetHeight;
            distance = distance + prismconstant;
            // Applies the ppm scale; 100 m at 10 ppm becomes 100.001 m, after the prism constant
            // has already been added.
            double d = distance + distance * ppm * 0.000001;
            // Readings of 100 and 300 gon give alpha 100, so cos is 0, h2 equals -targetHeight,
            // and sin² is 1.
            double alpha = (verticalAngle1 + 400 - verticalAngle2) / 2;
            double h1 = Math.Cos((Math.PI * alpha) / 200);
            double h2 = d * h1 - targetHeight;
            // Adds a curvature and refraction term of (1 - Init.Refraction) / (2 ·
            // Init.EarthCurvation) · d² · sin²(alpha).
            double res = ((1 - Init.Refraction) / 2) / Init.EarthCurvation * d * d * Math.Sin((Math.PI * alpha) / 200) * Math.Sin((Math.PI * alpha) / 200) + h2;
            return res;
        }

        public MeasureRound Clone()
        {
            // The initializer runs after the constructor, so the source's timestamp overwrites the
            // new one. Van1 and Van2 are assigned as they are.
            var clone = new MeasureRound
            {
                Measurements = Measurements?.Select(x => x.Clone()).ToList(),
                _timestamp = _timestamp,
                _middelSats = (double[])_middelSats?.Clone(),
                _middelHojdeSats = _middelHojdeSats,
                _offset = _offset,
                _tilVinkel = _tilVinkel,
                _signedValue = (double[])_signedValue?.Clone(),
                _vinkelKorrektion = (double[])_vinkelKorrektion?.Clone(),
                _heightDifference = _heightDifference,
                _vinkelKorrektionDifference = _vinkelKorrektionDifference,
                _vinkelKorrektionValue = _vinkelKorrektionValue?.ToList(),
                _distanceControlValueVan1 = _distanceControlValueVan1,
                _distanceControlValueVan2 = _distanceControlValueVan2,
                _distanceControlCriteria = _distanceControlCriteria,
                _distanceControlValueTotal = _distanceControlValueTotal,
                DistanceVan1 = DistanceVan1,
                DistanceVan2 = DistanceVan2,
                Van1 = Van1,
                Van2 = Van2,
                _heightDifferenceVan1 = _heightDifferenceVan1,
                _heightDifferenceVan2 = _heightDifferenceVan2
            };

            return clone;
        }

        /// <summary>
        /// Explicit implementation so ICloneable callers receive the typed copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
