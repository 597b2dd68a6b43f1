/*
 * Builds one trigonometric height observation between two instruments from their two-face angle
 * readings and raw distances. The constructor pairs the readings into MeasureRound objects and at
 * once computes DeltaH, the mean height difference, through GetDeltaH, using target heights and
 * the prism constant from the static Init settings. The control values and criteria are plain
 * members that callers fill in. Clone copies all of them into a separate Observation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TrigLevelling.Models
{
    public class Observation : ICloneable
    {
        private readonly AngleFaces _van1Angles;
        private readonly AngleFaces _van2Angles;
        private readonly double _ppm;
        public List<MeasureRound> Rounds { get; set; }

        /// <summary>
        /// The constructor leaves this null until a caller assigns it.
        /// </summary>
        public double[] Distance;

        public double RoundsControlValue { get; set; }

        public double DeltaH { get; set; }

        public double DeltaHList;

        public double AnglesControlValueVan1;

        public double AnglesControlCriteria { get; set; }

        public double AnglesControlValueVan2;

        public double AnglesControlCriteriaVan2;

        public double RoundsControlCriteria { get; set; }

        public double RoundControlVan1 { get; set; }

        public double RoundControlVan2 { get; set; }

        public double RoundControlCriteriaVan1 { get; set; }

        public double RoundControlCriteriaVan2 { get; set; }

        public double DistanceControlValueVan1 { get; set; }

        public double DistanceControlValueVan2 { get; set; }

        public double DistanceControlCriteria { get; set; }

        public double DistanceControlValueTotal { get; set; }

        public double AnglesControlValue { get; set; }

        public double DistanceVan2 { get; set; }

        public double DistanceVan1 { get; set; }

        public double StandardDeviationMM { get; set; }

        public Observation(AngleFaces van1Angles, AngleFaces van2Angles, double rawDistanceVan1, double rawDistanceVan2,
            double ppm)
        {
            _van1Angles = van1Angles;
            _van2Angles = van2Angles;
            Rounds = new List<MeasureRound>();
            // Rounds are paired by index and stop at the shortest of the four face lists. With 3,
            // 3, 2 and 3 readings, two rounds are built.
            for (int i = 0; i < van1Angles.Face1.Count && i < van1Angles.Face2.Count && i < van2Angles.Face1.Count && i < van2Angles.Face2.Count; i++)
            {
                MeasureRound newMeasureRound = new MeasureRound(rawDistanceVan1, rawDistanceVan2,
                    new AnglePair(van1Angles.Face1[i], van1Angles.Face2[i]),
                    new AnglePair(van2Angles.Face1[i], van2Angles.Face2[i]));
                Rounds.Add(newMeasureRound);
            }

            DistanceVan1 = rawDistanceVan1;
            DistanceVan2 = rawDistanceVan2;
            _ppm = ppm;
            // DeltaH uses Init's values at construction time, and changing them later does not
            // update it.
            this.DeltaH = this.GetDeltaH(rawDistanceVan1, rawDistanceVan2, van1Angles, van2Angles,
                                    ppm, Init.Prnr1);
        }

        /// <summary>
        /// Averages the height differences of every face pair from both instruments. Van1's pairs
        /// use Van2's target height and the prism constant. Van2's pairs use Van1's target height
        /// and the negated constant, and their results are negated so that both sets point the same
        /// way.
        /// </summary>
        public double GetDeltaH(double distanceVan1, double distanceVan2, AngleFaces van1Angles,
            AngleFaces van2Angles, double ppm, double prismConstant)
        {
            List<double> heights = new List<double>();
            double heightsTotal = 0;
            // Each instrument's loop runs to the shorter of its own two face lists, so the count
            // here can differ from Rounds.Count.
            for (int i = 0; i < van1Angles.Face1.Count && i < van1Angles.Face2.Count; i++)
            {
                double nextHeightDiff = MeasureRound.GetHeightDifference(
                    Init.TargetHeightVan2,
                    van1Angles.Face1[i],
                    van1Angles.Face2[i],
                    distanceVan1,
                    ppm,
                    prismConstant);
                heights.Add(Math.Abs(nextHeightDiff));
                heightsTotal += nextHeightDiff;
            }

            for (int i = 0; i < van2Angles.Face1.Count && i < van2Angles.Face2.Count; i++)
            {
                double nextHeightDiff = MeasureRound.GetHeightDifference(
                    Init.TargetHeightVan1,
                    van2Angles.Face1[i],
                    van2Angles.Face2[i],
                    distanceVan2,
                    ppm,
                    -prismConstant);

                nextHeightDiff = -nextHeightDiff;
                heights.Add(Math.Abs(nextHeightDiff));

                heightsTotal += nextHeightDiff;
            }

            // Example: Van1 gives 1.20 and 1.22, and Van2 gives -1.21, which is negated to 1.21.
            // The sum is 3.63 over 3 values, giving 1.21. With no face pairs at all this is 0/0,
            // which is NaN.
            return heightsTotal/heights.Count;
        }

        public Observation Clone()
        {
            // Fresh face lists are made, so the clone's angle readings are not shared with this
            // object.
            AngleFaces van1Angles = _van1Angles == null
                ? null
                : new AngleFaces
                {
                    Face1 = _van1Angles.Face1?.ToList(),
                    Face2 = _van1Angles.Face2?.ToList()
                };
            AngleFaces van2Angles = _van2Angles == null
                ? null
                : new AngleFaces
                {
                    Face1 = _van2Angles.Face1?.ToList(),
                    Face2 = _van2Angles.Face2?.ToList()
                };

            // The constructor rebuilds Rounds and recomputes DeltaH from the copied lists. The
            // initializer then overwrites both with the stored values, so the clone matches this
            // object even if Init has changed since.
            return new Observation(van1Angles, van2Angles, DistanceVan1, DistanceVan2, _ppm)
            {
                Rounds = Rounds?.Select(x => x.Clone()).ToList(),
                DeltaHList = DeltaHList,
                RoundsControlValue = RoundsControlValue,
                Distance = (double[]) Distance?.Clone(),
                DeltaH = DeltaH,
                AnglesControlValueVan1 = AnglesControlValueVan1,
                AnglesControlCriteria = AnglesControlCriteria,
                AnglesControlValueVan2 = AnglesControlValueVan2,
                AnglesControlCriteriaVan2 = AnglesControlCriteriaVan2,
                RoundsControlCriteria = RoundsControlCriteria,
                RoundControlVan1 = RoundControlVan1,
                RoundControlVan2 = RoundControlVan2,
                RoundControlCriteriaVan1 = RoundControlCriteriaVan1,
                RoundControlCriteriaVan2 = RoundControlCriteriaVan2,
                DistanceControlValueVan1 = DistanceControlValueVan1,
                DistanceControlValueVan2 = DistanceControlValueVan2,
                DistanceControlCriteria = DistanceControlCriteria,
                DistanceControlValueTotal = DistanceControlValueTotal,
                StandardDeviationMM = StandardDeviationMM,
                AnglesControlValue = AnglesControlValue
            };
        }

        object ICloneable.Clone() => Clone();
    }
}
