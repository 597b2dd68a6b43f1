/*
 * Builds rounds and a mean height difference from two directions of face-1/face-2 angle readings,
 * one set per Van. The constructor pairs the readings by index into MeasureRound objects, stores
 * both raw distances, then calls GetDeltaH with Init.Prnr1 as the prism constant. GetDeltaH turns
 * each face pair into a height difference with MeasureRound.GetHeightDifference and averages them.
 */
using System;
using System.Collections.Generic;

namespace TrigLevelling
{
    public class Observation
    {
        public List<MeasureRound> list;
        public double anglesControlValue { get; set; }
        public double deltaHList;
        public double roundsControlValue;
        public double[] distance;

        public double deltaH;
        public double anglesControlValueVan1;
        public double anglesControlCriteria;
        public double anglesControlValueVan2;
        public double anglesControlCriteriaVan2;

        public double roundsControlCriteria;
        public double roundControlVan1;
        public double roundControlVan2;
        public double roundControlCriteriaVan1;
        public double roundControlCriteriaVan2;

        public double distanceControlValueVan1;
        public double distanceControlValueVan2;
        public double distanceControlCriteria;
        public double distanceControlValueTotal;

        public double distanceVan2;
        public double distanceVan1;

        public double stdMM;

        public Observation(List<double> rawAnglesVan1Face1, List<double> rawAnglesVan1Face2,
                            List<double> rawAnglesVan2Face1, List<double> rawAnglesVan2Face2,
                            double rawDistanceVan1, double rawDistanceVan2, double ppm)
        {
            list = new List<MeasureRound>();
            // The loop stops at the shortest of the four lists. With counts 3, 3, 2 and 3 there
            // are 2 rounds, and every round gets the same two distances.
            for (int i = 0; i < rawAnglesVan1Face1.Count && i < rawAnglesVan1Face2.Count && i < rawAnglesVan2Face1.Count && i < rawAnglesVan2Face2.Count; i++)
            {
                MeasureRound current = new MeasureRound(rawDistanceVan1, rawDistanceVan2, rawAnglesVan1Face1[i],
                                        rawAnglesVan1Face2[i], rawAnglesVan2Face1[i], rawAnglesVan2Face2[i]);
                list.Add(current);
            }
            this.distanceVan1 = rawDistanceVan1;
            this.distanceVan2 = rawDistanceVan2;

            // GetDeltaH pairs only each Van's own two faces, so readings left out of rounds still
            // count here. With Van1 lists of 3 and Van2 lists of 2, there are 2 rounds but 5
            // values in the mean.
            this.deltaH = GetDeltaH(rawDistanceVan1, rawDistanceVan2, rawAnglesVan1Face1, rawAnglesVan1Face2,
                                        rawAnglesVan2Face1, rawAnglesVan2Face2, ppm, Init.Prnr1);
        }

        public double GetDeltaH(double distanceVan1, double distanceVan2,
            List<double> rawAnglesVan1Face1, List<double> rawAnglesVan1Face2,
                            List<double> rawAnglesVan2Face1, List<double> rawAnglesVan2Face2,
                            double ppm, double prismconstant)
        {
            List<double> hvalues = new List<double>();
            double heightsTotal = 0;
            for (int i = 0; i < rawAnglesVan1Face1.Count && i < rawAnglesVan1Face2.Count; i++)
            {
                // Van1 readings use Init.TargetHeightVan2 and distanceVan1, and the Van2 loop
                // swaps both.
                double value = MeasureRound.GetHeightDifference(Init.TargetHeightVan2, rawAnglesVan1Face1[i], rawAnglesVan1Face2[i], distanceVan1, ppm, prismconstant);
                hvalues.Add(Math.Abs(value));
                // The total takes the signed values; the absolute values go only to hvalues.
                heightsTotal += value;
            }
            for (int i = 0; i < rawAnglesVan2Face1.Count && i < rawAnglesVan2Face2.Count; i++)
            {
                // The prism constant goes in negated, and the result is then negated so that it
                // adds to the total in Van1's sense.
                double value = MeasureRound.GetHeightDifference(Init.TargetHeightVan1, rawAnglesVan2Face1[i], rawAnglesVan2Face2[i], distanceVan2, ppm, -prismconstant);
                value = -value;
                hvalues.Add(Math.Abs(value));
                heightsTotal += value;
            }
            // The divisor is the number of face pairs from both loops. For example, 1.20, 1.22 and
            // a Van2 result of -1.21 become (1.20 + 1.22 + 1.21) / 3 = 1.21. With no pairs, this
            // is 0/0 and gives NaN.
            heightsTotal /= hvalues.Count;
            return heightsTotal;
        }
    }
}
