/*
 * Turns raw vertical angles and slope distances from two vans into corrected distances, height
 * differences, control values and criteria, and appends reports to a data file and a print file.
 * The static printObservation holds the current observation: CalculateMeasurementDistance must
 * fill the corrected distance fields before CalculateControls stores controls in it, which
 * PrintObservationsToFile then prints. An eight-entry log per data file in ResultsLogFolder keeps
 * running totals that UpdateLogVariableFile adds to, ResetLog and DeleteLastSetupUpdateLog
 * rewrite, and Finalize reads back to append the closing result and match earlier journal pages.
 * MainForm's direction flags set the sign of reported height differences.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Brimeto.Ssi;
using TrigLevelling.Models;
using TrigLevelling.Properties;

namespace TrigLevelling
{
    /// <summary>
    /// Holds the state of one project between calls: file names, weather and journal text from the
    /// finish prompt, the corrected distances and the last amounts added to the running log. Most
    /// fields are public and set by callers, and each printing method reuses the sw field for its
    /// own writer.
    /// </summary>
    public class Projekt
    {
        /// <summary>
        /// BackWard is 0 and Forward is 1; the code casts them to int and compares them with
        /// MainForm.direction and MainForm.signedFromVan. PrintConnectionToFile stores Forward for
        /// Van1 and the literal 2 for Van2, so a test against Forward asks whether Van1 was the
        /// source.
        /// </summary>
        enum Directions { BackWard, Forward };

        public double Approiri { get; set; }
        /// <summary>
        /// Static, so every Projekt instance shares one current observation. It stays null until
        /// InitializePrintObservation runs, and CalculateControls and PrintObservationsToFile
        /// return without doing anything while it is null.
        /// </summary>
        public static Observation printObservation;

        /// <summary>
        /// Shared writer field; PrintToFile, PrintConnectionToFile and PrintObservationsToFile each
        /// assign it in a using statement, so it only refers to an open writer inside those blocks.
        /// </summary>
        private StreamWriter sw;

        /// <summary>
        /// These five strings are copied from FinishPrompt in Finalize and joined, space-separated,
        /// into the '#' record that PrintFinalizeToFile writes; fritekst has its Length read there,
        /// so it must not be null when that method runs.
        /// </summary>
        public string skydaekketotal;
        public string skydaekkeforanstol;
        public string vindhastighed;
        public string sigtbarhed;
        public string fritekst;
        /// <summary>
        /// Set by Finalize to the sum of the two height differences of the matched journal records;
        /// when one run is positive and the other negative, the sum is their mismatch.
        /// </summary>
        public double AppErrorVal;

        /// <summary>
        /// Text as given to Finalize. PrintFinalizeToFile passes it to double.Parse for the '#'
        /// record, so it has to be a number in the current culture.
        /// </summary>
        public string temperature;
        /// <summary>
        /// Filled by UpdatePPMnPressure and only printed in the observation headers.
        /// </summary>
        public string pressure;
        public string Maaler1 { get; set; }
        public string Maaler2 { get; set; }
        public string Dato { get; set; }
        public string Tid { get; set; }
        public string ProjektNavn { get; set; }
        public string FileName { get; set; }
        public string PrintFileName { get; set; }
        public string LogFile { get; set; }
        public string Beskrivelse { get; set; }

        /// <summary>
        /// Distance criterion from the last PrintObservationsToFile run, computed from the mean of
        /// the two vans' corrected distances rather than from CurrentDist.
        /// </summary>
        public double distCriteria;

        /// <summary>
        /// Per-round values |200 - (Van1 value + Van2 value)|, rebuilt by CalculateControls from
        /// enabled rounds only and by PrintObservationsToFile from every round. MeasureListUpdate
        /// flags rounds from it only when its count equals the number of grid rows.
        /// </summary>
        public List<double> anglesDifferences = new List<double>();

        /// <summary>
        /// Overwritten by both CalculateTieInDistance and CalculateMeasurementDistance, so it holds
        /// whichever ran last; CalculateControls scales the distance criterion by it.
        /// </summary>
        public double CurrentDist;

        /// <summary>
        /// Set only by CalculateMeasurementDistance. CalculateControls and PrintObservationsToFile
        /// read them, so until that method has run they are 0 and the criteria that scale with them
        /// come out as 0.
        /// </summary>
        private double correctedDistanceVan1;
        private double correctedDistanceVan2;

        /// <summary>
        /// Column layout for the text tables: each column is padded to stringPad characters and
        /// then cut to stringCut (9), except the height column, which is cut to stringCutHeight
        /// (12). stringPad is reset to stringCutHeight on every formatting call.
        /// </summary>
        private int stringPad;

        private int stringCut = 9;
        private int stringCutHeight = 12;

        /// <summary>
        /// Parts per million applied to distances; set by UpdatePPMnPressure and read by every
        /// correction in this class that does not take its own ppm argument.
        /// </summary>
        public double ppm;

        /// <summary>
        /// JournalFrom and JournalTo receive the full 'Journal page: ...' lines of the matched
        /// records, and AppErrorCriteria the limit derived from their mean distance, all inside
        /// Finalize.
        /// </summary>
        public string JournalFrom { get; set; }
        public string JournalTo { get; set; }
        public double AppErrorCriteria { get; set; }

        /// <summary>
        /// The journal text typed in the finish prompt; PrintFinalizeToFile calls Replace on it, so
        /// Finalize sets it before calling that method.
        /// </summary>
        public string journal;

        /// <summary>
        /// Default enabled state for rounds when no grid rows are given, and the switch that lets
        /// PrintObservationsToFile add its result to the running log.
        /// </summary>
        public bool printed;

        /// <summary>
        /// The amounts most recently added by UpdateLogVariableFile. They live only in this
        /// instance, and DeleteLastSetupUpdateLog subtracts them from the log to take back one
        /// setup.
        /// </summary>
        private double lastLogHeight;
        private double lastLogDist;

        /*      PROJEKT PART        */
        public Projekt(string filename)
        {
            // The print file name is built from the data file's base name: for C:\Data\line7.txt
            // it becomes ResultsFolder + line7_print.txt. The folder string is joined without a
            // separator, so it must end in one for the file to land inside that folder.
            FileName = filename;
            string fileNameWithoutType = Path.GetFileNameWithoutExtension(FileName);
            string printFileName = TrigLevelling.Properties.Resources.ResultsFolder + fileNameWithoutType + "_print.txt";

            PrintFileName = printFileName;
        }


        /// <summary>
        /// Stores the header values as given; PrintToFile writes them into both file headers.
        /// Nothing is validated, and no file is touched until a print method runs.
        /// </summary>
        public Projekt(string maaler1, string maaler2, string dato, string tid, string projektnavn, string filname,
            string printfilname, string beskrivelsese)
        {
            Maaler1 = maaler1;
            Maaler2 = maaler2;
            Dato = dato;
            Tid = tid;
            ProjektNavn = projektnavn;
            FileName = filname;
            PrintFileName = printfilname;
            Beskrivelse = beskrivelsese;
        }

        public string GetAvgTemperature()
        {
            // Returns the stored string unchanged; it is set by Finalize, so it is null before
            // that call.
            return temperature;
        }

        public void UpdatePPMnPressure()
        {
            // Both values come from Constants; call this before InitializePrintObservation or any
            // distance correction that uses the ppm field, since they read it as it stands.
            ppm = Constants.GetAvgPPM();
            pressure = Constants.GetAvgPressure();
        }

        /// <summary>
        /// Returns the spread max - min of the values, and 0 for an empty list. Example: 0.512,
        /// 0.515 and 0.510 give |0.515 - 0.510| = 0.005.
        /// </summary>
        public double GetDifference(List<double> heightDifferences)
        {
            double difference = 0;

            if (heightDifferences.Count != 0)
            {
                double max = heightDifferences.Max();
                double min = heightDifferences.Min();
                difference = Math.Abs(max - min);
            }

            return difference;
        }

        public List<double> GetAngleDifferences(List<double> angleDiffVan1, List<double> angleDiffVan2)
        {
            List<double> list = new List<double>();

            // Pairs the lists by index and runs to the length of angleDiffVan1, so angleDiffVan2
            // must be at least as long; extra Van2 entries are ignored. Example: 99.9990 +
            // 100.0030 = 200.0020 gives |200 - 200.0020| = 0.0020.
            for (int i = 0; i < angleDiffVan1.Count; i++)
            {
                list.Add(Math.Abs(200 - (angleDiffVan1[i] + angleDiffVan2[i])));
            }

            return list;
        }

        #region GetDistance stuff

        private double GetCorrectedDistance(double distance, double ppm, double prismConstant)
        {

            // The prism constant is added first and the ppm scale is applied to the sum. Example:
            // 100.0000 m with constant 0.0300 and 10 ppm gives 100.0300 * 10 * 10^-6 = 0.0010003,
            // so 100.0310003.
            distance = distance + prismConstant;
            double distCalculation = distance * ppm * Math.Pow(10, -6);

            return distance + distCalculation;
        }

        private double GetCorrectedConnectionDistance(double corrected)
        {
            // Adds the same corrected value TieInNumberOfRounds times and divides by that count,
            // so the result equals the input apart from rounding. A count of 0 gives 0/0, which is
            // NaN for a double.
            double dist = 0;

            for (int i = 0; i < Init.TieInNumberOfRounds; i++)
            {
                dist += corrected;
            }

            dist /= Init.TieInNumberOfRounds;

            return dist;
        }

        #endregion

        public void CalculateTieInDistance(double distance, double ppm)
        {
            // Always applies Prnr3 and takes ppm from its argument instead of the field; the
            // result replaces CurrentDist.
            CurrentDist = GetCorrectedConnectionDistance(GetCorrectedDistance(distance, ppm, Init.Prnr3));
        }

        public void CalculateMeasurementDistance(double distanceVan1, double distanceVan2)
        {
            // Van1's distance is corrected with Prnr1 and Van2's with Prnr2, both with the ppm
            // field, and CurrentDist becomes their average. The two corrected values stay in
            // fields for the control calculations that follow.
            CurrentDist = 0;
            correctedDistanceVan1 = GetCorrectedDistance(distanceVan1, ppm, Init.Prnr1);
            correctedDistanceVan2 = GetCorrectedDistance(distanceVan2, ppm, Init.Prnr2);
            CurrentDist = (correctedDistanceVan1 + correctedDistanceVan2) / 2;
        }

        private double GetHorizontalDistance(double distance, double distanceVan1, double verticalAngle1, double verticalAngle2)
        {
            // Angles are in gon (400 per circle, converted by π/200). The zenith angle averages
            // face 1 with the mirrored face 2: 100.0100 and 299.9900 give (100.0100 + 400 -
            // 299.9900) / 2 = 100.0100. The vertical part is the raw distance times cos(zenith),
            // and Pythagoras removes it from the corrected distance; a vertical part larger than
            // the distance makes the square root NaN.
            double zenithAngle = (verticalAngle1 + 400 - verticalAngle2) / 2;
            double cosZenith = Math.Cos(Math.PI * zenithAngle / 200);
            double obO = distanceVan1 * cosZenith;
            return Math.Sqrt(distance * distance - obO * obO);
        }

        /// <summary>
        /// Derives the control values and criteria for the current observation from its rounds,
        /// stores them in printObservation, sets the sign of deltaH, and rewrites a math log of the
        /// per-round angle values. measureList carries the grid's enabled flags.
        /// </summary>
        public void CalculateControls(List<MeasureDataGridViewModel> measureList)
        {
            // Without an observation nothing is computed and the math log is not rewritten.
            if (printObservation == null) return;

            // Dropping the sum row lets index i in measureList refer to round i. A non-empty list
            // must then have at least as many rows as printObservation.list has rounds, or
            // measureList[i] throws.
            measureList = measureList.Where(m => { return !m.SumRow; }).ToList();

            // These keep only the sign (+1 or -1) of the last enabled round's height difference;
            // the sign block near the end uses them.
            int heightFromSourceVan1 = 0;
            int heightFromSourceVan2 = 0;
            // Each list receives one value per enabled round, so index k here is the k-th enabled
            // round, not round k.
            List<double> currentheightDifferencesVan1 = new List<double>();
            List<double> currentheightDifferencesVan2 = new List<double>();
            List<double> angleDifferencesVan1 = new List<double>();
            List<double> angleDifferencesVan2 = new List<double>();
            List<double> roundDifferences = new List<double>();

            for (int i = 0; i < printObservation.list.Count; i++)
            {
                MeasureRound round = printObservation.list[i];

                // An empty list means there is no grid yet, and every round counts as enabled.
                if (measureList.Count > 0)
                {
                    if (!measureList[i].Enabled)
                    {
                        continue;
                    }
                }

                #region Height

                // Van1's angles are paired with TargetHeightVan2 and Prnr1, Van2's with
                // TargetHeightVan1 and Prnr2.
                double heightDifferenceVan1 = MeasureRound.GetHeightDifference(
                    Init.TargetHeightVan2,
                    round.verticalAngle1Van1,
                    round.verticalAngle2Van1,
                    round.distanceVan1,
                    ppm, Init.Prnr1);
                currentheightDifferencesVan1.Add(heightDifferenceVan1);

                // A height difference of exactly zero counts as positive.
                heightFromSourceVan1 = heightDifferenceVan1 < 0 ? -1 : 1;

                double heightDifferenceVan2 = MeasureRound.GetHeightDifference(
                    Init.TargetHeightVan1,
                    round.verticalAngle1Van2,
                    round.verticalAngle2Van2,
                    round.distanceVan2,
                    ppm, Init.Prnr2);
                currentheightDifferencesVan2.Add(heightDifferenceVan2);

                heightFromSourceVan2 = heightDifferenceVan2 < 0 ? -1 : 1;

                #endregion

                #region Angle

                double horizontalDistanceVan1 =
                    GetHorizontalDistance(correctedDistanceVan1, round.distanceVan1, round.verticalAngle1Van1,
                        round.verticalAngle2Van1);

                double angleDifferenceVan1 = round.GetAngleCorrection(
                    correctedDistanceVan1,
                    horizontalDistanceVan1,
                    round.verticalAngle1Van1,
                    round.verticalAngle2Van1,
                    Init.TargetHeightVan1,
                    Init.EarthCurvation);

                angleDifferencesVan1.Add(angleDifferenceVan1);

                double horizontalDistanceVan2 =
                    GetHorizontalDistance(correctedDistanceVan1, round.distanceVan1, round.verticalAngle1Van2,
                        round.verticalAngle2Van2);

                double angleDifferenceVan2 = round.GetAngleCorrection(
                    correctedDistanceVan1,
                    horizontalDistanceVan2,
                    round.verticalAngle1Van2,
                    round.verticalAngle2Van2,
                    Init.TargetHeightVan2,
                    Init.EarthCurvation);

                angleDifferencesVan2.Add(angleDifferenceVan2);

                #endregion

                // GetMS combines both vans' height differences into one per-round value; the
                // spread of these values across rounds becomes roundsControlValue.
                double roundDifference = MeasureRound.GetMS(
                    heightDifferenceVan1,
                    heightDifferenceVan2
                    );
                roundDifferences.Add(roundDifference);
            }

            // Angle
            anglesDifferences = GetAngleDifferences(angleDifferencesVan1, angleDifferencesVan2);

            // Distance
            if (printObservation.list.Count > 0)
            {
                // The distance control uses only the first round, list[0], whether or not that
                // round is enabled.
                printObservation.distanceControlValueVan1 = GetHorizontalDistance(
                    correctedDistanceVan1,
                    printObservation.list[0].distanceVan1,
                    printObservation.list[0].verticalAngle1Van1,
                    printObservation.list[0].verticalAngle2Van1);

                printObservation.distanceControlValueVan2 = GetHorizontalDistance(
                    correctedDistanceVan2, 
                    printObservation.list[0].distanceVan1,
                    printObservation.list[0].verticalAngle1Van2,
                    printObservation.list[0].verticalAngle2Van2);
            }

            // Height
            printObservation.roundControlVan1 = GetDifference(currentheightDifferencesVan1);

            // Each van's round control is the spread of its enabled height differences; with no
            // enabled rounds it is 0.
            printObservation.roundControlVan2 = GetDifference(currentheightDifferencesVan2);

            printObservation.roundsControlValue = GetDifference(roundDifferences);
            // The mean of the angle differences, made positive; with no enabled rounds this is 0/0
            // and gives NaN.
            printObservation.anglesControlValue = Math.Abs(anglesDifferences.Sum() / anglesDifferences.Count);
            // The sample standard deviation in gon is turned into radians, its sine gives a ratio
            // per unit distance, and 1000 * 100 expresses it in mm per 100 m. Example: 0.0010 gon
            // gives sin(π * 0.0010 / 200) ≈ 1.5708e-5, so about 1.5708.
            printObservation.stdMM =
                1000 * Math.Sin(Math.PI * SampleStandardDeviation(anglesDifferences) / 200) * 100;

            // Criteria 
            printObservation.roundControlCriteriaVan1 = Init.UsePrecision ? correctedDistanceVan1 * Init.RoundCheckErrorConstantPrec / 100 : correctedDistanceVan1 * Init.RoundCheckErrorConstant / 100;
            
            // Each criterion is a corrected distance times a constant divided by 100, taking the
            // Prec constant when Init.UsePrecision is set. Example: 250 m with a constant of 0.4
            // gives 1.0. The Van1 round criterion above uses correctedDistanceVan1; this one and
            // the rounds and angles criteria use correctedDistanceVan2.
            printObservation.roundControlCriteriaVan2 = Init.UsePrecision ? correctedDistanceVan2 * Init.RoundCheckErrorConstantPrec / 100 : correctedDistanceVan2 * Init.RoundCheckErrorConstant / 100;

            printObservation.roundsControlCriteria = Init.UsePrecision ? correctedDistanceVan2 * Init.RoundsCheckErrorConstantPrec / 100 : correctedDistanceVan2 * Init.RoundsCheckErrorConstant / 100;

            printObservation.anglesControlCriteria = Init.UsePrecision ? correctedDistanceVan2 * Init.AngleErrorConstantPrec / 100 : correctedDistanceVan2 * Init.AngleErrorConstant / 100;

            // The distance criterion scales with CurrentDist, so it follows whichever distance
            // method last set that field.
            printObservation.distanceControlCriteria = Init.UsePrecision ? Init.DistanceCheckConstantPrec * CurrentDist / 100 : Init.DistanceCheckConstant * CurrentDist / 100;

            // Height diff
            printObservation.distanceControlValueTotal = Math.Abs(printObservation.distanceControlValueVan1 - printObservation.distanceControlValueVan2);

            // deltaH is not recomputed here; its stored magnitude is kept and only its sign is
            // set. If Van1 was the source its last sign is used, otherwise Van2's; with direction
            // Forward a negative source sign makes deltaH negative, and with any other direction
            // the sign is inverted. Example: source Van1, direction 0, last Van1 difference -0.3
            // leaves deltaH positive.
            if (MainForm.signedFromVan == (int)Directions.Forward)
            {
                printObservation.deltaH = Math.Abs(printObservation.deltaH);

                if (MainForm.direction == (int) Directions.Forward)
                {
                    printObservation.deltaH = heightFromSourceVan1 == -1
                        ? -printObservation.deltaH
                        : printObservation.deltaH;
                }
                else
                {
                    printObservation.deltaH = heightFromSourceVan1 == -1
                        ? printObservation.deltaH
                        : -printObservation.deltaH;
                }
            }

            else
            {
                printObservation.deltaH = Math.Abs(printObservation.deltaH);

                if (MainForm.direction == (int) Directions.Forward)
                {
                    printObservation.deltaH = heightFromSourceVan2 == -1
                        ? -printObservation.deltaH
                        : printObservation.deltaH;
                }
                else
                {
                    printObservation.deltaH = heightFromSourceVan2 == -1
                        ? printObservation.deltaH
                        : -printObservation.deltaH;
                }
            }

            //Write to file 

            try
            {
                // Create truncates any existing file, so the log holds only this run.
                using (var fOut = new FileStream(Resources.LogMathPath, FileMode.Create, FileAccess.Write))
                using (var oStreamWriter = new StreamWriter(fOut))
                {
                    // The log is rebuilt on each call with the inputs, the angle criterion and the
                    // corrected distances, then one block per enabled round. Any exception while
                    // writing is caught and dropped, so the values already stored in
                    // printObservation stay in place even if the log is incomplete.
                    oStreamWriter.WriteLine("Init Values:");
                    oStreamWriter.WriteLine(string.Format("Prnr1: {0}", Init.Prnr1));
                    oStreamWriter.WriteLine(string.Format("Prnr2: {0}", Init.Prnr2));
                    oStreamWriter.WriteLine(string.Format("TargetHeightVan1: {0}", Init.TargetHeightVan1));
                    oStreamWriter.WriteLine(string.Format("TargetHeightVan2: {0}", Init.TargetHeightVan2));
                    oStreamWriter.WriteLine(string.Format("EarthCurvation: {0}", Init.EarthCurvation));
                    oStreamWriter.WriteLine("");

                    // Prints whichever angle constant the criterion above used.
                    oStreamWriter.WriteLine(Init.UsePrecision ? string.Format("AngleError: {0}", Init.AngleErrorConstantPrec) : string.Format("AngleError: {0}", Init.AngleErrorConstant));
                    oStreamWriter.WriteLine("");
                    
                    oStreamWriter.WriteLine("Control Values:");
                    oStreamWriter.WriteLine(string.Format("AnglesCriteria: {0}", printObservation.anglesControlCriteria));
                    oStreamWriter.WriteLine("");

                    oStreamWriter.WriteLine("Static Values:");
                    oStreamWriter.WriteLine(string.Format("Corrected Dist Van1: {0}", correctedDistanceVan1));
                    oStreamWriter.WriteLine(string.Format("Corrected Dist Van2: {0}", correctedDistanceVan2));
                    oStreamWriter.WriteLine("\n\n");

                    // The angle lists hold enabled rounds only.
                    int enabled = 0;
                    for (int i = 0; i < printObservation.list.Count; i++)
                    {
                        MeasureRound round = printObservation.list[i];

                        if (measureList.Count > 0)
                        {
                            if (!measureList[i].Enabled)
                            {
                                continue;
                            }
                        }

                        // Numbers come from i + 1, the round's place in the full list, so skipped
                        // rounds leave gaps: with rounds 1 and 3 enabled the blocks read
                        // Observation 1 and Observation 3.
                        oStreamWriter.WriteLine(string.Format("Observation {0}:", i + 1));
                        oStreamWriter.WriteLine(string.Format("PPM: {0}", ppm));
                        oStreamWriter.WriteLine("");

                        oStreamWriter.WriteLine(string.Format("Van1 - Distance: {0}", round.distanceVan1));
                        oStreamWriter.WriteLine(string.Format("Van2 - Distance: {0}", round.distanceVan2));
                        oStreamWriter.WriteLine("");

                        oStreamWriter.WriteLine(string.Format("Van1 - Angle1: {0}", round.verticalAngle1Van1));
                        oStreamWriter.WriteLine(string.Format("Van1 - Angle2: {0}", round.verticalAngle2Van1));
                        oStreamWriter.WriteLine(string.Format("Van2 - Angle1: {0}", round.verticalAngle1Van2));
                        oStreamWriter.WriteLine(string.Format("Van2 - Angle2: {0}", round.verticalAngle2Van2));
                        oStreamWriter.WriteLine("");

                        // enabled indexes the three per-enabled-round lists; it advances only
                        // after the last of them is read, so all three values describe the same
                        // round.
                        oStreamWriter.WriteLine(string.Format("Van1 - AngleDiff: {0}", angleDifferencesVan1[enabled]));
                        oStreamWriter.WriteLine(string.Format("Van2 - AngleDiff: {0}", angleDifferencesVan2[enabled]));
                        oStreamWriter.WriteLine("");

                        oStreamWriter.WriteLine(string.Format("AngleDiff: {0}", anglesDifferences[enabled++]));
                        oStreamWriter.WriteLine("\n");
                    }
                }
            }
            catch (Exception)
            {
                // Silence.
            }
        }

        /// <summary>
        /// Uses the n - 1 divisor. Example: 0.001 and 0.003 have mean 0.002 and squared deviations
        /// summing to 2e-6, giving √(2e-6 / 1) ≈ 0.001414. A single value gives 0/0, which is NaN,
        /// and a null list throws inside Sum, is caught and also yields NaN.
        /// </summary>
        private double SampleStandardDeviation(List<double> angleDifferences)
        {
            try
            {
                double sum = 0;
                double sampleMean = angleDifferences.Sum() / angleDifferences.Count;

                angleDifferences.ForEach(angleDiff =>
                {
                    sum += (angleDiff - sampleMean) * (angleDiff - sampleMean);
                });

                return Math.Sqrt(sum / (angleDifferences.Count - 1));
            }
            catch (Exception)
            {
                // Silence
            }

            return Double.NaN;
        }

        /// <summary>
        /// Works out which van applies from the running log of this data file. The log name is the
        /// fourth backslash-separated part of FileName with its '.txt' ending split off, so
        /// FileName must have at least four parts; C:\Data\Proj\line7.txt gives line7.
        /// </summary>
        public int FindVanID()
        {
            string file = Regex.Split(FileName.Split('\\')[3], ".txt")[0];

            string[] lines =
                File.ReadAllLines(TrigLevelling.Properties.Resources.ResultsLogFolder + file + ".txt");

            // lines[2] of the log holds the setup count and lines[7] the stored van id, both
            // parsed as integers.
            int setupCount = Int32.Parse(lines[2]);
            int vanid = int.Parse(lines[7]);

            // Counts 0 and 1 and every odd count return the stored id; any other even count swaps
            // it, 1 giving 2 and any other id giving 1. Example: count 4 with id 1 returns 2,
            // count 3 with id 2 returns 2, count 2 with id 5 returns 1.
            if (setupCount == 1 || setupCount == 0) return vanid;

            if (setupCount % 2 == 0)
            {
                if (vanid.Equals(1)) return 2;
                return 1;
            }

            return vanid;
        }

        /// <summary>
        /// Asks the user to finish the line and writes the result. The tuple holds the file to
        /// print, the two matched journal references without their label, their distances, and the
        /// mean of those distances; after Cancel or without a match the references and distances
        /// stay null and the mean 0.
        /// </summary>
        public (string, string, string, double?, double?, double ) Finalize(string temperature)
        {
            string journalRef1 = null;
            string journalRef2 = null;

            double? distanceVal1 = null;
            double? distanceVal2 = null;
            double distanceValue = 0;

            // The print file is read before anything is appended, so start finds the last
            // 'Observation result' of an earlier finalization, or -1 when there is none.
            List<string> oldFile =
                File.ReadAllLines(PrintFileName).ToList();

            int start =
                Array.LastIndexOf(
                oldFile.ToArray(), "Observation result");

            // temperature must be stored before PrintFinalizeToScreen builds the prompt text and
            // before PrintFinalizeToFile writes it.
            this.temperature = temperature;
            FinishPrompt fp = new FinishPrompt(PrintFinalizeToScreen());
            // Only OK copies the prompt values and appends the result; any other answer leaves
            // both files as they were.
            if (fp.ShowDialog() == DialogResult.OK)
            {
                journal =
                    fp.Journal;

                skydaekketotal =
                    fp.skydaekketotalText;
                skydaekkeforanstol =
                    fp.skydaekkeforanstolText;
                vindhastighed =
                    fp.vindhastighedText;
                sigtbarhed =
                     fp.sigtbarhedText;
                fritekst =
                    fp.fritekstText;

                // Appends the result block to the data file and the print file. Its failures are
                // caught inside that method, and the code below still runs.
                PrintFinalizeToFile(FileName,
                    PrintFileName);

                // The data file is read back after the append, so the block just written is the
                // last entry in each filtered list. The three lists are used with shared indexes,
                // which holds as long as each result block adds exactly one journal, one
                // 'HeightDifference: ' and one 'Distance: ' line in the same order.
                var oldFileString = File.ReadAllLines(FileName).ToList();

                List<string> ofsJournal = oldFileString
                    .Where(i => i.Contains("Journal page: ")).ToList();

                List<string> ofsHeight = oldFileString
                    .Where(i => i.Contains("HeightDifference: "))
                    .ToList();
                List<string> ofsDistance = oldFileString
                    .Where(i => i.Contains("Distance: ")).ToList();

                double? hd1 = null;
                double? hd2 = null;

                string jStr = fp.Journal;

                for (int i = ofsJournal.Count - 1; i >= 0; i--)
                {
                    // The last 8 characters of a "Journal page: ..." line are the journal id.
                    // Pages are matched on their first 6 characters and count as neighbours when
                    // their last digits differ by exactly 1. A journal typed with fewer than 6
                    // characters matches none.
                    var journalId = ofsJournal[i]
                        .Substring(ofsJournal[i].Length - 8, 8);


                    // When the prefixes match, the last character of both the typed text and the
                    // id must be a digit, or int.Parse throws out of Finalize. Example: typed
                    // 'J0012-05' and id 'J0012-04' share 'J0012-', and their last digits 5 and 4
                    // differ by 1.
                    if (jStr.Length >= 6 && jStr.Substring(0, 6) == journalId.Substring(0, 6))
                    {
                        var typedLastDigit = int.Parse(jStr.Substring(jStr.Length - 1, 1));
                        var journalIdLastDigit =
                            int.Parse(journalId.Substring(journalId.Length - 1, 1));

                        var lastDigitGap = Math.Abs(typedLastDigit - journalIdLastDigit);

                        if (lastDigitGap == 1)
                        {
                            // inPutIndex2 is the last journal line, which is the block just
                            // appended when that append succeeded. inPutIndex1 ends on the last
                            // line whose id equals journalId, so when the same id was written more
                            // than once the newest copy is used.
                            var inPutIndex1 = 0;
                            var inPutIndex2 = ofsJournal.Count - 1;
                            for (int j = 0; j < ofsJournal.Count; j++)
                            {
                                if (ofsJournal[j].Substring(ofsJournal[j].Length - 8, 8) ==
                                    journalId)
                                {
                                    inPutIndex1 = j;
                                }
                            }

                            // 'HeightDifference: ' is 18 characters, so Substring(17) starts at
                            // its trailing space, which double.Parse accepts as leading white
                            // space; 'Distance: ' is 10 characters, so Substring(10) starts at the
                            // number.
                            hd1 = double.Parse(ofsHeight[inPutIndex1].Substring(17));
                            hd2 = double.Parse(ofsHeight[inPutIndex2].Substring(17));

                            distanceVal1 = double.Parse(ofsDistance[inPutIndex1].Substring(10));
                            distanceVal2 = double.Parse(ofsDistance[inPutIndex2].Substring(10));

                            journalRef1 = ofsJournal[inPutIndex1];
                            journalRef2 = ofsJournal[inPutIndex2];

                            distanceValue = (double)((distanceVal1 + distanceVal2) / 2);

                            JournalFrom =
                                ofsJournal[inPutIndex1];
                            JournalTo =
                                ofsJournal[inPutIndex2];

                            // The limit grows with the square root of the mean distance in
                            // kilometres. Example: distances 800 and 1200 give a mean of 1000 and
                            // √(1000 / 1000) = 1, so the limit equals the constant.
                            AppErrorCriteria = (Init.UsePrecision ? Init.AppAppriroriErrorConstantPrec : Init.AppAppriroriErrorConstant) *
                                               Math.Sqrt(distanceValue / 1000);
                            AppErrorVal = (double)hd1 + (double)hd2;

                            // The outer loop runs from the newest journal line back, so the first
                            // match found is the newest and ends the search.
                            break;
                        }
                    }
                }
            }
            fp.Dispose();

            // Read again after the append, so content includes the new block.
            string[] content = File.ReadAllLines(PrintFileName);
            int counter = content.Length;

            string outputFile;

            // Without an earlier result the whole print file is returned for printing.
            if (start == -1)
            {
                outputFile = PrintFileName;
            }

            else
            {
                // Otherwise Print.txt in ResultsLogFolder is rewritten with what follows the
                // earlier block. That block has twelve lines from 'Observation result' through its
                // '#' record (label, start, end, date, temperature, distance, setups, height,
                // datafile, journal, blank, record), so copying starts at start + 12.
                outputFile = TrigLevelling.Properties.Resources.ResultsLogFolder + "Print.txt";
                using (var fOut = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                using (var oStreamWriter = new StreamWriter(fOut))
                {
                    for (int j = start + 12; j < counter; j++)
                        oStreamWriter.WriteLine(content[j]);
                    oStreamWriter.Close();
                    oStreamWriter.Dispose();
                }
            }

            // The references keep only the journal text; the label and surrounding spaces are
            // removed.
            if (journalRef1 != null) journalRef1 = journalRef1.Replace("Journal page:", "").Trim();
            if (journalRef2 != null) journalRef2 = journalRef2.Replace("Journal page:", "").Trim();

            return (outputFile, journalRef1, journalRef2, distanceVal1, distanceVal2, distanceValue);

        }

        /// <summary>
        /// Builds grid rows for one van's tie-in rounds, one row per pair of face angles, followed
        /// by a sum row. Only rounds present in both face lists are used.
        /// </summary>
        public List<MeasureDataGridViewModel> MeasureListConnectionUpdate(
            List<MeasureDataGridViewModel> currentList,
            ISensor sensor,
            List<double> rawAnglesVan1Face1,
            List<double> rawAnglesVan1Face2,
            double rawDistanceVan1,
            double targetHeight,
            double ppm)
        {
            List<MeasureDataGridViewModel> measureList = new List<MeasureDataGridViewModel>();
            double minDiff = 1000;
            double maxDiff = -1000;
            // Constants.sensor1 takes Prnr4; any other sensor takes Prnr3.
            double prnr = sensor == Constants.sensor1 ? Init.Prnr4 : Init.Prnr3;

            for (int i = 0; i < rawAnglesVan1Face1.Count && i < rawAnglesVan1Face2.Count; i++)
            {
                double heightDifferenceVan1 = MeasureRound.GetHeightDifference(
                    targetHeight,
                    rawAnglesVan1Face1[i],
                    rawAnglesVan1Face2[i],
                    rawDistanceVan1,
                    ppm, prnr);

                // The spread is taken over absolute values of every round, enabled or not.
                // Example: 0.512, -0.515 and 0.510 give 0.515 - 0.510 = 0.005. With no rounds the
                // start values give |-1000| - |1000| = 0.
                maxDiff = Math.Max(maxDiff, Math.Abs(heightDifferenceVan1));
                minDiff = Math.Min(minDiff, Math.Abs(heightDifferenceVan1));

                // A row keeps the enabled state of the row at the same index in currentList, so a
                // user's choices survive a refresh. Rows beyond currentList, and a position held
                // there by the sum row, start enabled.
                bool enabled = true;
                if (currentList != null)
                {
                    if (i < currentList.Count)
                    {
                        if (!currentList[i].SumRow)
                        {
                            enabled = currentList[i].Enabled;
                        }
                    }
                }

                measureList.Add(new MeasureDataGridViewModel(heightDifferenceVan1, enabled));
            }

            // The spread goes onto the tie-in object held by MainForm, not onto this instance.
            MainForm.tieIn.minMaxHeightDifference = Math.Abs(maxDiff) - Math.Abs(minDiff);

            double sumHeightDifferences = 0;

            foreach (MeasureDataGridViewModel m in measureList)
            {
                sumHeightDifferences += m.Enabled ? m.HeightDiffAvg : 0;
            }

            // With no enabled rows this divides 0 by 0 and gives NaN, which the check below
            // replaces with 0. Otherwise it is the mean of HeightDiffAvg over enabled rows.
            sumHeightDifferences /= measureList.Where(m => { return m.Enabled; }).Count();

            if (measureList.Where(m => { return m.Enabled; }).Count() == 0)
            {
                sumHeightDifferences = 0;
            }

            foreach (MeasureDataGridViewModel m in measureList)
            {
                // Each row, enabled or not, receives the same mean.
                m.SetHeightDiffAvgDev(sumHeightDifferences);
            }

            // The sum row always comes last; callers find and strip it through its SumRow flag.
            measureList.Add(MeasureDataGridViewModel.GetSumRow(sumHeightDifferences));

            return measureList;
        }

        /// <summary>
        /// Builds the two-van grid: one row per round with both vans' height differences, then a
        /// sum row. The loop stops at the shortest of the four angle lists, and enabled states
        /// carry over by index as in MeasureListConnectionUpdate.
        /// </summary>
        public List<MeasureDataGridViewModel> MeasureListUpdate(
            List<MeasureDataGridViewModel> currentList,
            List<double> rawAnglesVan1Face1,
            List<double> rawAnglesVan1Face2,
            List<double> rawAnglesVan2Face1,
            List<double> rawAnglesVan2Face2,
            double rawdistanceVan1,
            double rawdistanceVan2)
        {
            List<MeasureDataGridViewModel> measureList = new List<MeasureDataGridViewModel>();

            for (int i = 0; i < rawAnglesVan1Face1.Count &&
                            i < rawAnglesVan1Face2.Count &&
                            i < rawAnglesVan2Face1.Count &&
                            i < rawAnglesVan2Face2.Count; i++)
            {
                // Van1 values are paired with TargetHeightVan2 and Van2 values with
                // TargetHeightVan1.
                double vanHeightDifference1 = MeasureRound.GetHeightDifference(
                    Init.TargetHeightVan2,
                    rawAnglesVan1Face1[i],
                    rawAnglesVan1Face2[i],
                    rawdistanceVan1,
                    ppm, Init.Prnr2);

                double vanHeightDifference2 = MeasureRound.GetHeightDifference(
                    Init.TargetHeightVan1,
                    rawAnglesVan2Face1[i],
                    rawAnglesVan2Face2[i],
                    rawdistanceVan2,
                    ppm, Init.Prnr1);

                bool enabled = true;
                if (currentList != null)
                {
                    if (i < currentList.Count)
                    {
                        if (!currentList[i].SumRow)
                        {
                            enabled = currentList[i].Enabled;
                        }
                    }
                }

                measureList.Add(new MeasureDataGridViewModel(vanHeightDifference1, vanHeightDifference2, enabled, 0));

            }

            double sumHeightDifferences = 0;

            foreach (MeasureDataGridViewModel m in measureList)
            {
                sumHeightDifferences += m.Enabled ? m.HeightDiffAvg : 0;
            }

            // Zero enabled rows give 0/0 = NaN here, which the next check turns into 0.
            sumHeightDifferences /= measureList.Where(m => { return m.Enabled; }).Count();

            if (measureList.Where(m => { return m.Enabled; }).Count() == 0)
            {
                sumHeightDifferences = 0;
            }

            for (int i = 0; i < measureList.Count; i++)
            {
                measureList[i].SetHeightDiffAvgDev(sumHeightDifferences);

                // Angle flags are set only when anglesDifferences has one value per grid row. The
                // count is checked before the sum row is added, so after CalculateControls with a
                // disabled round the counts differ and no row is flagged. A row is flagged when
                // its value exceeds anglesControlCriteria.
                if (measureList.Count == anglesDifferences.Count)
                {
                    if (anglesDifferences[i] > printObservation.anglesControlCriteria)
                    {
                        measureList[i].SetAngleCheck(anglesDifferences[i]);
                    }
                }

            }

            measureList.Add(MeasureDataGridViewModel.GetSumRow(sumHeightDifferences));

            return measureList;
        }

        /// <summary>
        /// Replaces the shared observation with one built from the raw lists. The constructor takes
        /// all angle lists before the distances, in a different order from this method's
        /// parameters, and receives the ppm field as it stands at call time.
        /// </summary>
        public void InitializePrintObservation(
            List<double> rawAnglesVan1Face1,
            List<double> rawAnglesVan1Face2,
            double rawDistanceVan1,
            List<double> rawAnglesVan2Face1,
            List<double> rawAnglesVan2Face2,
            double rawDistanceVan2
            )
        {
            printObservation = new Observation(
                rawAnglesVan1Face1,
                rawAnglesVan1Face2,
                rawAnglesVan2Face1,
                rawAnglesVan2Face2,
                rawDistanceVan1,
                rawDistanceVan2,
                ppm);
        }

        /// <summary>
        /// Builds the summary shown in the finish prompt from the running log. Text is appended as
        /// it goes, so if reading or parsing fails the prompt shows whatever was built before the
        /// failure, down to an empty string.
        /// </summary>
        public string PrintFinalizeToScreen()
        {
            string text = "";

            try
            {
                var file = Regex.Split(FileName.Split('\\')[3], ".txt")[0];

                string[] lines =
                    File.ReadAllLines(TrigLevelling.Properties.Resources.ResultsLogFolder + file + ".txt");

                text += "Result:  \r\n";
                text += "From forward connection: " + lines[4] + "\r\n";
                text += "To backwards connection: " + lines[5] + "\r\n";

                text += "Temperature: " + temperature + "\r\n";

                // lines[0] holds the summed height difference and lines[1] the summed distance;
                // they are shown with 5 and 2 decimals.
                double heightDifference = Double.Parse(lines[0]);
                double dis = Double.Parse(lines[1]);

                text += "Setups: " + lines[2] + "\r\n";
                text += "HeightDifference: " + string.Format("{0:F5}", heightDifference) + "\r\n";
                text += "Distance: " + string.Format("{0:F2}", dis) + "\r\n";
            }
            catch
            {
                // Silence.
            }

            return text;
        }


        /// <summary>
        /// Starts both output files afresh: FileMode.Create truncates each before the same header
        /// is written, first to filname and then to printfilename. The header lists the project
        /// values and the Init constants the reports depend on. Call this before any method that
        /// appends to these files.
        /// </summary>
        public void PrintToFile(string filname, string printfilename)
        {
            using (var fOut = new FileStream(filname, FileMode.Create, FileAccess.Write))
            using (sw = new StreamWriter(fOut))
            {
                try
                {
                    // The Reject Criteria value is the same a priori constant that Finalize uses
                    // for AppErrorCriteria, chosen by UsePrecision.
                    sw.WriteLine("Created in TrigLevelling by DranoZa A/S\n" +
                                 $@"Version :{Assembly.GetExecutingAssembly().GetName().Version}" + "\n\n" +
                                 "Program: " +
                                 ProjektNavn + "\n" + "Filename: " + filname + "\n" + "Description : " +
                                 Beskrivelse + "\nDate : " + Dato +
                                 "\n" + "Initials : " + Maaler1 + " " + Maaler2 + "\n" +
                                 "\n" + $@"Serial van1 : {Init.SerialVan1} prnr1 : {Init.Prnr1} prnr3 : {Init.Prnr3} TargetHeight : {Init.TargetHeightVan1} Psh1 : {Init.Psh1} Psh2 : {Init.Psh2} Psh3 : {Init.Psh3} " + "\n" +
                                 $@"Serial van2 : {Init.SerialVan2} prnr2 : {Init.Prnr2} prnr4 : {Init.Prnr4} TargetHeight : {Init.TargetHeightVan2} Psh4 : {Init.Psh4} Psh5 : {Init.Psh5} Psh6 : {Init.Psh6} " + "\n\n\n" +
                                 $@"Refraction: {Init.Refraction} Earth curvation: {Init.EarthCurvation} Reject Criteria: {(Init.UsePrecision ? Init.AppAppriroriErrorConstantPrec : Init.AppAppriroriErrorConstant)}");
                }
                finally
                {
                }
            }

            sw.Close();
            sw.Dispose();

            using (var fOut = new FileStream(printfilename, FileMode.Create, FileAccess.Write))
            using (sw = new StreamWriter(fOut))
            {
                try
                {
                    sw.WriteLine("Created in TrigLevelling by DranoZa A/S\n" +
                                 $@"Version :{Assembly.GetExecutingAssembly().GetName().Version}" + "\n\n" +
                                 "Program: " +
                                 ProjektNavn + "\n" + "Filename: " + filname + "\n" + "Description : " +
                                 Beskrivelse + "\nDate : " + Dato +
                                 "\n" + "Initials : " + Maaler1 + " " + Maaler2 + "\n" +
                                 "\n" + $@"Serial van1 : {Init.SerialVan1} prnr1 : {Init.Prnr1} prnr3 : {Init.Prnr3} TargetHeight : {Init.TargetHeightVan1} Psh1 : {Init.Psh1} Psh2 : {Init.Psh2} Psh3 : {Init.Psh3} " + "\n" +
                                 $@"Serial van2 : {Init.SerialVan2} prnr2 : {Init.Prnr2} prnr4 : {Init.Prnr4} TargetHeight : {Init.TargetHeightVan2} Psh4 : {Init.Psh4} Psh5 : {Init.Psh5} Psh6 : {Init.Psh6} " + "\n\n\n" +
                                 $@"Refraction: {Init.Refraction} Earth curvation: {Init.EarthCurvation} Reject Criteria: {(Init.UsePrecision ? Init.AppAppriroriErrorConstantPrec : Init.AppAppriroriErrorConstant)}");
                }
                finally
                {
                }
            }

            sw.Close();
            sw.Dispose();
        }

        /// <summary>
        /// Writes one tie-in connection to the data file and then the print file, adds its result
        /// to the running log, and returns whether the line has closed. The connection's serial
        /// decides the label, the prism constant, the ppm and the source van flag.
        /// </summary>
        public bool PrintConnectionToFile(List<MeasureDataGridViewModel> measureList, Connection connection, bool isTransferred, string temperature)
        {
            // After the sum row is removed, measureList must not be longer than
            // connection.rawVListFace1 and rawVListFace2, because index i reads both.
            measureList = measureList.Where(m => { return !m.SumRow; }).ToList();

            string fromOrToText = "No match for serial";

            double prnr = 0;
            // Van1 sets signedFromVan to Forward (1) with Prnr3 and sensor 1's ppm; Van2 sets it
            // to 2 with Prnr4 and sensor 2's ppm. An unknown serial keeps the label 'No match for
            // serial', a prism constant of 0, the connection's own ppm, and the previous
            // signedFromVan.
            if (connection.serial == Init.SerialVan1)
            {
                fromOrToText = "Van1";
                MainForm.signedFromVan = (int) Directions.Forward;

                prnr = Init.Prnr3;
                connection.ppm = Constants.ppmSensor1;
            }
            else if (connection.serial == Init.SerialVan2)
            {
                fromOrToText = "Van2";
                MainForm.signedFromVan = 2;

                prnr = Init.Prnr4;
                connection.ppm = Constants.ppmSensor2;
            }

            double minDiff = 100000;
            double maxDiff = 0;

            double meanHeightDifference = 0;

            // The printed corrected distance uses the ppm field, while each height difference
            // below uses connection.ppm.
            double currentDistance = GetCorrectedDistance(
                connection.rawDistance,
                ppm,
                prnr);

            double currentCorrectedDistance = GetCorrectedConnectionDistance(currentDistance);

            using (var fOut = new FileStream(FileName, FileMode.Append, FileAccess.Write))
            using (sw = new StreamWriter(fOut))
            {
                // A transferred connection is marked by 'T ' in front of its label line.
                if (isTransferred)
                {
                    sw.Write("T ");
                }

                sw.Write(string.Format("{0} Point:    {1}   TargetHeight: {2}    Ppm: {3:F1}\r\n", fromOrToText, connection.fixpoint, connection.targetHeight, connection.ppm));
                sw.Write(HeaderText(false));

                for (int i = 0; i < measureList.Count; i++)
                {
                    // Every round in measureList is written, disabled ones marked with '!', but
                    // only enabled rounds feed the spread and the mean.
                    double heightDifference = MeasureRound.GetHeightDifference(
                        connection.targetHeight,
                        connection.rawVListFace1[i],
                        connection.rawVListFace2[i],
                        connection.rawDistance,
                        connection.ppm, prnr);

                    // Index 0 and an angle of 0 are passed for every row, so PrintTextOutput
                    // prints both distances on each connection row.
                    sw.Write(PrintTextOutput(
                        connection.rawVListFace1[i],
                        connection.rawVListFace2[i],
                        0,
                        connection.rawDistance,
                        currentDistance,
                        heightDifference,
                        0,
                        measureList[i].Enabled)
                    );

                    if (measureList[i].Enabled)
                    {
                        connection.heightDifference.Add(heightDifference);
                        maxDiff = Math.Max(maxDiff, Math.Abs(heightDifference));
                        minDiff = Math.Min(minDiff, Math.Abs(heightDifference));
                    }
                }

                // The spread of absolute values over enabled rounds: 0.512 and 0.510 give 0.002.
                // With no enabled round the start values give 0 - 100000 = -100000, and if
                // connection.heightDifference is still empty the mean is 0/0 = NaN.
                connection.minMaxHeightDifference = Math.Abs(maxDiff) - Math.Abs(minDiff);
                // The mean covers every value held in connection.heightDifference at this point.
                connection.meanHeightDifference = connection.heightDifference.Sum() / connection.heightDifference.Count;

                // The limit scales the raw distance. Example: 150 m with a constant of 0.2 gives
                // 0.3; the row reads OK only if the limit is strictly greater than the spread.
                double distanceControlCriteria = Init.UsePrecision ? connection.rawDistance * (Init.DistanceCheckConstantPrec / 100) : connection.rawDistance * (Init.DistanceCheckConstant / 100);

                sw.WriteLine("Control" + "\t\t\t\t\t\t" + "Criteria" + "\t" + "Value" + "\t" + "Accept");
                sw.Write("Min/max height difference (mm)" + "\t\t\t" + string.Format("{0:F4}", distanceControlCriteria) + "\t\t" + string.Format("{0:F4}", connection.minMaxHeightDifference));
                
                if (distanceControlCriteria > connection.minMaxHeightDifference)
                {
                    sw.WriteLine("\t OK");
                }
                else
                {
                    sw.WriteLine("\t NOT OK");
                }

                // An odd hasTieIn count sets direction to 1 and an even count to 0; with 0 the
                // printed mean is negated. Example: hasTieIn 2 and a mean of 0.512 print -0.51200.
                MainForm.direction = (MainForm.hasTieIn % 2 != 0) ? 1 : 0;

                sw.WriteLine("Result");

                meanHeightDifference = MainForm.direction == 0 ? -connection.meanHeightDifference : connection.meanHeightDifference;

                sw.WriteLine("Mean rounds height difference (m): " + string.Format("{0:F5}", meanHeightDifference));
                sw.WriteLine("Mean corrected distance (m) " + string.Format("{0:F4}", currentCorrectedDistance));

                sw.Close();
                sw.Dispose();
            }

            // The print file gets the same block. connection.minMaxHeightDifference is not
            // recomputed here, so the printed spread is the one from the data-file pass.
            using (var fOut = new FileStream(PrintFileName, FileMode.Append, FileAccess.Write))
            using (sw = new StreamWriter(fOut))
            {
                if (isTransferred)
                {
                    sw.Write("T ");
                }

                sw.Write(string.Format("{0} Point:    {1}   TargetHeight: {2}    Ppm: {3:F1}\r\n", fromOrToText, connection.fixpoint, connection.targetHeight, connection.ppm));
                sw.Write(HeaderText(false));

                for (int i = 0; i < measureList.Count; i++)
                {
                    double heightDifference = MeasureRound.GetHeightDifference(
                       connection.targetHeight,
                       connection.rawVListFace1[i],
                       connection.rawVListFace2[i],
                       connection.rawDistance,
                       connection.ppm,
                       prnr);

                    sw.Write(PrintTextOutput(
                        connection.rawVListFace1[i],
                        connection.rawVListFace2[i],
                        0,
                        connection.rawDistance,
                        currentDistance,
                        heightDifference,
                        0,
                        measureList[i].Enabled)
                    );

                    if (measureList[i].Enabled)
                    {
                        connection.heightDifference.Add(heightDifference);
                        maxDiff = Math.Max(maxDiff, Math.Abs(heightDifference));
                        minDiff = Math.Min(minDiff, Math.Abs(heightDifference));
                    }
                }

                double criteria = Init.UsePrecision ? connection.rawDistance * (Init.DistanceCheckConstantPrec / 100) : connection.rawDistance * (Init.DistanceCheckConstant / 100);

                sw.WriteLine("Control\t\t\t\t\t\tCriteria\tValue\tAccept");
                sw.Write("Min/max height difference (mm)\t\t\t" + string.Format("{0:F4}", criteria) + "\t\t" + string.Format("{0:F4}", connection.minMaxHeightDifference));
                
                if (criteria > connection.minMaxHeightDifference)
                {
                    sw.WriteLine("\t OK");
                }
                else
                {
                    sw.WriteLine("\t NOT OK");
                }

                MainForm.direction = (MainForm.hasTieIn % 2 != 0) ? 1 : 0;

                sw.WriteLine("Result");

                meanHeightDifference = MainForm.direction == 0 ? -connection.meanHeightDifference : connection.meanHeightDifference;

                sw.WriteLine("Mean rounds height difference (m): " + string.Format("{0:F5}", meanHeightDifference));
                sw.WriteLine("Mean corrected distance (m) " + string.Format("{0:F4}", currentCorrectedDistance));

                sw.Close();
                sw.Dispose();
            }

            // The connection's fix point and the temperature go to the running log with the signed
            // mean and the corrected distance; a transferred connection never reports a closed
            // line.
            bool lineClosed = UpdateLogVariableFile(currentCorrectedDistance, meanHeightDifference, connection.fixpoint, temperature);

            if (isTransferred) lineClosed = false;

            return lineClosed;
        }

        /// <summary>
        /// Appends the observation report to the data file only: a table per van, the control table
        /// and the signed mean height difference. Control values and criteria are read from
        /// printObservation, so CalculateControls must have run for them to be current.
        /// </summary>
        public void PrintObservationsToFile(List<MeasureDataGridViewModel> measureList)
        {
            // Nothing is written while there is no observation or round list.
            if (printObservation == null || printObservation.list == null) return;

            measureList = measureList.Where(m => { return !m.SumRow; }).ToList();

            int heightFromSourceVan1 = 0;
            int heightFromSourceVan2 = 0;

            using (var fOut = new FileStream(FileName, FileMode.Append, FileAccess.Write))
            using (sw = new StreamWriter(fOut))
            {
                try
                {
                    double meanCorrectDistance = 0;
                    List<double> currentheightDifferencesVan1 = new List<double>();
                    List<double> currentheightDifferencesVan2 = new List<double>();
                    List<double> angleDifferencesVan1 = new List<double>();
                    List<double> angleDifferencesVan2 = new List<double>();

                    // Both van headers print the same temperature, pressure and ppm values.
                    sw.Write(string.Format("Van1 Mean Temperature: {0}    Mean pressure: {1}      Ppm: {2:F1}    \n",
                        $"{temperature:F1}", pressure, ppm));
                    sw.Write(HeaderText(true));

                    double rawTheo1 = 0;
                    bool first = false;

                    for (int i = 0; i < printObservation.list.Count; i++)
                    {
                        MeasureRound round = printObservation.list[i];

                        // The '!' mark follows the grid row; with no grid the printed flag decides
                        // it for every round.
                        bool roundPrinted = printed;

                        if (measureList.Count > 0)
                        {
                            roundPrinted = measureList[i].Enabled;
                        }

                        // The index error is the sum of both faces minus 400 gon: 100.0100 +
                        // 299.9930 - 400 = 0.0030. A sum of exactly 400 gives 0, and
                        // PrintTextOutput then uses its layout for rows without an index column.
                        double angleWithoutIndexVan1 = round.verticalAngle1Van1 + round.verticalAngle2Van1 - 400;

                        // first becomes true on the first pass, so rawTheo1 is computed and added
                        // to meanCorrectDistance once, from the observation's Van1 distance and
                        // Prnr1.
                        if (i == 0 || !first)
                        {
                            rawTheo1 = GetCorrectedDistance(
                               printObservation.distanceVan1,
                               ppm,
                               Init.Prnr1);
                            meanCorrectDistance += rawTheo1;
                            first = true;
                        }

                        // Height differences enter the totals only for enabled rounds, or for all
                        // rounds when there is no grid, but the sign below is taken from every
                        // round, so it is the last round's sign.
                        double heightDifferenceVan1 = MeasureRound.GetHeightDifference(
                            Init.TargetHeightVan2,
                            round.verticalAngle1Van1,
                            round.verticalAngle2Van1,
                            printObservation.distanceVan1,
                            ppm, 
                            Init.Prnr2);

                        if (measureList.Count > 0)
                        {
                            if (measureList[i].Enabled)
                            {
                                currentheightDifferencesVan1.Add(heightDifferenceVan1);
                            }
                        }
                        else
                        {
                            currentheightDifferencesVan1.Add(heightDifferenceVan1);
                        }

                        heightFromSourceVan1 = heightDifferenceVan1 < 0 ? -1 : 1;

                        // Passing i lets PrintTextOutput print the distance columns only on the
                        // first row.
                        sw.Write(PrintTextOutput(
                            round.verticalAngle1Van1,
                            round.verticalAngle2Van1,
                            angleWithoutIndexVan1,
                            printObservation.distanceVan1,
                            rawTheo1,
                            heightDifferenceVan1,
                            i,
                            roundPrinted)
                            );

                        double horizontalDistanceVan1 =
                            GetHorizontalDistance(correctedDistanceVan1, round.distanceVan1, round.verticalAngle1Van1,
                                round.verticalAngle2Van1);

                        double angleDifferenceVan1 = round.GetAngleCorrection(
                            rawTheo1,
                            horizontalDistanceVan1,
                            round.verticalAngle1Van1,
                            round.verticalAngle2Van1,
                            Init.TargetHeightVan1,
                            Init.EarthCurvation);
                        angleDifferencesVan1.Add(angleDifferenceVan1);
                    }
                    //VAN2 ANGLES
                    sw.Write(string.Format("Van2 Mean Temperature: \t{0}\tMean pressure: {1}\t\tPpm: {2:F1}\t\n",
                        $"{temperature:F1}", pressure, ppm));
                    sw.Write(HeaderText(true));

                    double rawTheo2 = 0;
                    bool secondIndex = false;

                    for (int i = 0; i < printObservation.list.Count; i++)
                    {
                        MeasureRound round = printObservation.list[i];

                        bool roundPrinted = printed;

                        if (measureList.Count > 0)
                        {
                            roundPrinted = measureList[i].Enabled;
                        }

                        // rawTheo2 gets the same value on every pass, but secondIndex lets it into
                        // meanCorrectDistance only once, so the mean below averages one distance
                        // per van.
                        rawTheo2 = GetCorrectedDistance(
                            printObservation.distanceVan2,
                            ppm,
                            Init.Prnr2);
                        double angleWithoutIndex = round.verticalAngle1Van2 + round.verticalAngle2Van2 - 400;

                        if (i == 0 || !secondIndex)
                        {
                            meanCorrectDistance += rawTheo2;
                            secondIndex = true;
                        }

                        double heightDifferenceVan2 = MeasureRound.GetHeightDifference(
                            Init.TargetHeightVan1,
                            round.verticalAngle1Van2,
                            round.verticalAngle2Van2,
                            printObservation.distanceVan2,
                            ppm,
                            Init.Prnr1);

                        if (measureList.Count > 0)
                        {
                            if (measureList[i].Enabled)
                            {
                                currentheightDifferencesVan2.Add(heightDifferenceVan2);
                            }
                        }
                        else
                        {
                            currentheightDifferencesVan2.Add(heightDifferenceVan2);
                        }


                        heightFromSourceVan2 = heightDifferenceVan2 < 0 ? -1 : 1;

                        sw.Write(PrintTextOutput(
                            round.verticalAngle1Van2,
                            round.verticalAngle2Van2,
                            angleWithoutIndex,
                            printObservation.distanceVan2,
                            rawTheo2,
                            heightDifferenceVan2,
                            i,
                            roundPrinted)
                        );

                        double horizontalDistanceVan2 =
                            GetHorizontalDistance(correctedDistanceVan1, round.distanceVan1, round.verticalAngle1Van2,
                                round.verticalAngle2Van2);

                        double angleDifferenceVan2 = round.GetAngleCorrection(
                            rawTheo1,
                            horizontalDistanceVan2,
                            round.verticalAngle1Van2,
                            round.verticalAngle2Van2,
                            Init.TargetHeightVan2,
                            Init.EarthCurvation);

                        angleDifferencesVan2.Add(angleDifferenceVan2);
                    }

                    // Here every round contributes, so anglesDifferences has one value per round,
                    // which matches a grid without its sum row.
                    anglesDifferences = GetAngleDifferences(angleDifferencesVan1, angleDifferencesVan2);

                    sw.Write("Control");
                    sw.Write("\t\t\t\t\t\tCriteria");
                    sw.Write("\tValue\t");
                    sw.WriteLine("Accept");

                    // Example: corrected distances 100.0300 and 100.0500 give a mean of 100.0400.
                    meanCorrectDistance /= 2;

                    sw.Write("Distance min/max (mm) \t\t\t\t");
                    // The same formula CalculateControls uses, applied to the mean distance
                    // instead of CurrentDist; the total distance value it is compared with comes
                    // from CalculateControls.
                    distCriteria = Init.UsePrecision ? Init.DistanceCheckConstantPrec * meanCorrectDistance / 100 : Init.DistanceCheckConstant * meanCorrectDistance / 100;
                    sw.Write(string.Format("{0:F4}", distCriteria) + "\t\t");
                    sw.Write(string.Format("{0:F4}", printObservation.distanceControlValueTotal) + "\t");
                    // Each control row reads OK only when the value is strictly below its
                    // criterion, the same test written either way round.
                    if (printObservation.distanceControlValueTotal < distCriteria)
                    {
                        sw.WriteLine("OK");
                    }
                    else
                    {
                        sw.WriteLine("NOT OK");
                    }

                    sw.Write("Van 1 min/max height difference (mm) \t\t");
                    sw.Write(string.Format("{0:F4}", printObservation.roundControlCriteriaVan1) + "\t\t");
                    sw.Write(string.Format("{0:F4}", printObservation.roundControlVan1) + "\t");
                    if (printObservation.roundControlVan1 < printObservation.roundControlCriteriaVan1)
                    {
                        sw.WriteLine("OK");
                    }
                    else
                    {
                        sw.WriteLine("NOT OK");
                    }

                    sw.Write("Van 2 min/max height difference (mm) \t\t");
                    sw.Write(string.Format("{0:F4}", printObservation.roundControlCriteriaVan2) + "\t\t");
                    sw.Write(string.Format("{0:F4}", printObservation.roundControlVan2) + "\t");
                    if (printObservation.roundControlCriteriaVan2 > printObservation.roundControlVan2)
                    {
                        sw.WriteLine("OK");
                    }
                    else
                    {
                        sw.WriteLine("NOT OK");
                    }

                    sw.Write("Mean rounds min/max height diff. (mm) \t\t");
                    sw.Write(string.Format("{0:F4}", printObservation.roundsControlCriteria) + "\t\t");
                    sw.Write(string.Format("{0:F4}", printObservation.roundsControlValue) + "\t");
                    if (printObservation.roundsControlValue < printObservation.roundsControlCriteria)
                    {
                        sw.WriteLine("OK");
                    }
                    else
                    {
                        sw.WriteLine("NOT OK");
                    }

                    sw.Write("Angle round difference (mm)\t\t\t");
                    sw.Write(string.Format("{0:F4}", printObservation.anglesControlCriteria) + "\t\t");
                    sw.Write(string.Format("{0:F4}", printObservation.anglesControlValue) + "\t");
                    if (printObservation.anglesControlValue < printObservation.anglesControlCriteria)
                    {
                        sw.WriteLine("OK");
                    }
                    else
                    {
                        sw.WriteLine("NOT OK");
                    }

                    // stdMM is printed as CalculateControls left it; with a single angle value it
                    // is NaN.
                    sw.WriteLine("Std. deviation (mm/100m): " + string.Format("{0:F5}", printObservation.stdMM) + "\t");
                    sw.WriteLine("Result");

                    // Average height from both vans ignoring sign: Van1 enabled values 0.51 and
                    // 0.52 sum to 1.03 and Van2 values -0.50 and -0.53 to -1.03, so (1.03 + 1.03)
                    // / (2 * 2) = 0.515. Both lists use the same enabled filter, so Van1's count
                    // stands for both; with none enabled it is 0/0 = NaN.
                    printObservation.deltaH =
                        (Math.Abs(currentheightDifferencesVan1.Sum()) + Math.Abs(currentheightDifferencesVan2.Sum())) / (currentheightDifferencesVan1.Count * 2);

                    // The sign is set from the last round's sign with the same rules as in
                    // CalculateControls, and the signed value stays in printObservation.deltaH.
                    if (MainForm.signedFromVan == (int)Directions.Forward)
                    {
                        printObservation.deltaH = Math.Abs(printObservation.deltaH);

                        if (MainForm.direction == (int) Directions.Forward)
                        {
                            printObservation.deltaH = heightFromSourceVan1 == -1
                                ? -printObservation.deltaH
                                : printObservation.deltaH;
                        }
                        else
                        {
                            printObservation.deltaH = heightFromSourceVan1 == -1
                                ? printObservation.deltaH
                                : -printObservation.deltaH;
                        }
                    }

                    else
                    {
                        printObservation.deltaH = Math.Abs(printObservation.deltaH);

                        if (MainForm.direction == (int) Directions.Forward)
                        {
                            printObservation.deltaH = heightFromSourceVan2 == -1
                                ? -printObservation.deltaH
                                : printObservation.deltaH;
                        }
                        else
                        {
                            printObservation.deltaH = heightFromSourceVan2 == -1
                                ? printObservation.deltaH
                                : -printObservation.deltaH;
                        }
                    }

                    sw.WriteLine("Mean rounds height difference (m): " + string.Format("{0:F5}", printObservation.deltaH));
                    sw.WriteLine("Mean corrected distance (m) " + string.Format("{0:F4}", meanCorrectDistance));

                    // Only when printed is set does the result go into the running log, with no
                    // fix point and the default temperature '0'.
                    if (printed) UpdateLogVariableFile(meanCorrectDistance, printObservation.deltaH);
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Adds one setup's result to the eight-entry log in ResultsLogFolder: summed height,
        /// summed distance, setup count, temperature, fix point, journal point, direction and
        /// source van. A missing file is created with these values, a count of 1, the given fix
        /// point and an empty journal entry; an existing one gets the sums added, its count raised
        /// by one, and its temperature entry kept.
        /// </summary>
        private bool UpdateLogVariableFile(double meanCorrectedDist, double meanHeight, string fixPoint = "", string temperature = "0")
        {
            // These are remembered before the file is touched, so DeleteLastSetupUpdateLog can
            // take back exactly this addition.
            lastLogDist = meanCorrectedDist;
            lastLogHeight = meanHeight;

            double height = meanHeight;
            double distance = meanCorrectedDist;
            string fixPointNumber = fixPoint;
            string journalValue = "";
            double setupCount = 1;
            string temp = temperature;

            // The log is FileName's base name plus '.txt' inside ResultsLogFolder, the same file
            // FindVanID and the finalize methods reach through their backslash split.
            string filepath = Resources.ResultsLogFolder + Path.GetFileNameWithoutExtension(FileName) + ".txt";

            if (File.Exists(filepath))
            {
                string[] lines = File.ReadAllLines(filepath);

                // Example: a stored 0.512 and 200.04 with count 1, plus 0.300 and 150.02, are
                // written back as 0.812, 350.06 and 2.
                double oldHeight = double.Parse(lines[0]);
                double oldDist = double.Parse(lines[1]);
                setupCount = double.Parse(lines[2]) + 1;
                temp = lines[3];
                string oldFixPoint = lines[4];
                height = oldHeight + meanHeight;
                distance = oldDist + meanCorrectedDist;

                // An existing fix point other than '0' is kept, so after a reset the first value
                // written there, even an empty one, stays; the new fixPoint always goes to the
                // journal entry.
                if (oldFixPoint != "0")
                {
                    fixPointNumber = oldFixPoint;
                }

                journalValue = fixPoint;
            }

            using (var fOut = new FileStream(filepath, FileMode.Create, FileAccess.Write))
            using (var oStreamWriter = new StreamWriter(fOut))
            {
                oStreamWriter.WriteLine(height);
                oStreamWriter.WriteLine(distance);
                oStreamWriter.WriteLine(setupCount);
                oStreamWriter.WriteLine(temp);
                oStreamWriter.WriteLine(fixPointNumber);
                oStreamWriter.WriteLine(journalValue);

                // The last two entries record the direction and source van flags at this moment;
                // FindVanID reads the latter back.
                oStreamWriter.WriteLine(MainForm.direction);
                oStreamWriter.WriteLine(MainForm.signedFromVan);
                oStreamWriter.Close();
                oStreamWriter.Dispose();
            }

            // Returns true only with a tie-in count other than 0, a log that already existed, and
            // a fix point that is neither empty nor '0'. Example: after ResetLog the first tie-in
            // at point P1 writes P1 as both fix point and journal entry and returns true when
            // hasTieIn is nonzero.
            if (MainForm.hasTieIn != 0)
            {
                if (journalValue != "0" && journalValue != "" && fixPointNumber != "0")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rewrites an existing log with zero sums, count, temperature, fix point and journal
        /// entry, keeping only the given direction and van id; when the file does not exist nothing
        /// is created. The remembered last amounts are left as they are.
        /// </summary>
        public void ResetLog(int direction = 0, double vanID = 0)
        {
            string filepath = Resources.ResultsLogFolder + Path.GetFileNameWithoutExtension(FileName) + ".txt";
            if (File.Exists(filepath))
            {

                using (var fOut = new FileStream(filepath, FileMode.Create, FileAccess.Write))
                using (var oStreamWriter = new StreamWriter(fOut))
                {
                    oStreamWriter.WriteLine(0);
                    oStreamWriter.WriteLine(0);
                    oStreamWriter.WriteLine(0);
                    oStreamWriter.WriteLine(0);
                    oStreamWriter.WriteLine(0);
                    oStreamWriter.WriteLine(0);
                    oStreamWriter.WriteLine(direction);
                    oStreamWriter.WriteLine(vanID);

                    oStreamWriter.Close();
                    oStreamWriter.Dispose();
                }
            }
        }
        /// <summary>
        /// Takes back one setup by subtracting the remembered last amounts and lowering the count
        /// by one; the fix point, journal, direction and van entries are copied unchanged. The
        /// remembered amounts are not changed here, and the log must have all eight entries with a
        /// numeric temperature.
        /// </summary>
        public void DeleteLastSetupUpdateLog()
        {
            string filepath = Resources.ResultsLogFolder + Path.GetFileNameWithoutExtension(FileName) + ".txt";
            if (File.Exists(filepath))
            {
                string[] lines = File.ReadAllLines(filepath);

                double oldHeight = double.Parse(lines[0]);
                double oldDist = double.Parse(lines[1]);
                double setupCount = double.Parse(lines[2]);
                // The temperature is parsed as a number and written back in the current culture's
                // default form.
                double temp = double.Parse(lines[3]);
                string oldFixPoint = lines[4];
                string oldJournalPoint = lines[5];
                string oldDirection = lines[6];
                string oldVanID = lines[7];
                oldHeight -= lastLogHeight;
                oldDist -= lastLogDist;
                setupCount -= 1;



                using (var fOut = new FileStream(filepath, FileMode.Create, FileAccess.Write))
                using (var oStreamWriter = new StreamWriter(fOut))
                {
                    oStreamWriter.WriteLine(oldHeight);
                    oStreamWriter.WriteLine(oldDist);
                    oStreamWriter.WriteLine(setupCount);
                    oStreamWriter.WriteLine(temp);
                    oStreamWriter.WriteLine(oldFixPoint);
                    oStreamWriter.WriteLine(oldJournalPoint);
                    oStreamWriter.WriteLine(oldDirection);
                    oStreamWriter.WriteLine(oldVanID);

                    oStreamWriter.Close();
                    oStreamWriter.Dispose();
                }
            }
        }

        /// <summary>
        /// Appends the closing result to the data file and then the print file, from the running
        /// log's totals and points and the prompt values. The log is read before either file is
        /// opened, so a missing log writes nothing; any failure is logged, reported in a message
        /// box, and not passed to the caller.
        /// </summary>
        public void PrintFinalizeToFile(string file, string printfilename)
        {
            try
            {
                // The log name comes from the fourth backslash-separated part of the given path,
                // as in FindVanID.
                var fileName = Regex.Split(file.Split('\\')[3], ".txt")[0];

                string[] lines = File.ReadAllLines(TrigLevelling.Properties.Resources.ResultsLogFolder + fileName + ".txt");

                using (var fOut = new FileStream(file, FileMode.Append, FileAccess.Write))
                using (var oStreamWriter = new StreamWriter(fOut))
                {
                    double heightDifference = Double.Parse(lines[0]);
                    double dis = double.Parse(lines[1]);

                    // The date and the time both come from local time. In
                    // "dd/MM/yyyy" the slash becomes the culture's date separator, which the
                    // Replace turns from "-" into ".".
                    DateTime localDate = DateTime.Now.Date;

                    string date = localDate.ToString("dd/MM/yyyy");
                    // '{0:HH.mm tt}' gives 24-hour time with a dot, such as 14.05, followed by the
                    // culture's AM/PM designator.
                    string time =
                        String.Format("{0:HH.mm tt}", DateTime.Now)
                            .Replace(":", ".");
                    string dateToString = date.Replace("-", ".");
                    string distanceToDatabase = string.Format("{0:F2}", dis);

                    // For the '#' record the height (5 decimals) and distance (2 decimals) use a
                    // dot even where the culture writes a comma, as do commas in the journal text.
                    string heightSend =
                        string.Format("{0:F5}", heightDifference).Replace(",", ".");

                    string distanceSend = distanceToDatabase.Replace(",", ".");string journalSend = journal.Replace(",", ".");

                    oStreamWriter.Write("");

                    // The block has twelve lines from this label through the '#' record; Finalize
                    // relies on that count and on the distance, height and journal labels when it
                    // reads the files back.
                    oStreamWriter.WriteLine("Observation result");
                    oStreamWriter.WriteLine("Start point: " + lines[4]);
                    oStreamWriter.WriteLine("End point: " + lines[5]);
                    oStreamWriter.WriteLine("Date and time: " + dateToString + " " + time);
                    oStreamWriter.WriteLine("Temperature: " + temperature);
                    oStreamWriter.WriteLine("Distance: " + string.Format("{0:F3}", dis));
                    oStreamWriter.WriteLine("Setups: " + lines[2]);
                    oStreamWriter.WriteLine("HeightDifference: " + string.Format("{0:F5}", heightDifference));
                    oStreamWriter.WriteLine("Datafile: " + FileName);
                    oStreamWriter.WriteLine("Journal page: " + journal);
                    oStreamWriter.WriteLine("");

                    // Free text is quoted and added only when non-empty.
                    var freeText = fritekst.Length > 0 ? " \"" + fritekst + "\"" : "";
                   
                    // The record joins start, end, date, time, distance, height, journal, the
                    // temperature rounded to a whole number with '.0' appended (12.6 becomes
                    // 13.0), the setup count and the four weather fields with single spaces.
                    oStreamWriter.WriteLine("# " +
                                            lines[4] +
                                            " " +
                                            lines[5] +
                                            " " +
                                            dateToString +
                                            " " +
                                            time +
                                            " " +
                                            distanceSend +
                                            " " +
                                            heightSend +
                                            " " +
                                            journalSend +
                                            " " +
                                            String.Format("{0:F0}", double.Parse(temperature)) + ".0 " +
                                            lines[2] +
                                            " " +
                                            skydaekketotal +
                                            " " +
                                            skydaekkeforanstol +
                                            " " +
                                            vindhastighed +
                                            " " +
                                            sigtbarhed +
                                            freeText);
                    oStreamWriter.Close();
                    oStreamWriter.Dispose();
                }

                using (var fOut = new FileStream(printfilename, FileMode.Append, FileAccess.Write))
                using (var oStreamWriter = new StreamWriter(fOut))
                {
                    double heightDifference = Double.Parse(lines[0]);
                    double dis = double.Parse(lines[1]);

                    DateTime localDate = DateTime.Now.Date;

                    string date = localDate.ToString("dd/MM/yyyy");
                    string time =
                        String.Format("{0:HH.mm tt}", DateTime.Now)
                            .Replace(":", ".");
                    string dateToString = date.Replace("-", ".");
                    string distanceToDatabase = string.Format("{0:F2}", dis);

                    string heightSend =
                        string.Format("{0:F5}", heightDifference).Replace(",", ".");

                    string distanceSend = distanceToDatabase.Replace(",", ".");string journalSend = journal.Replace(",", ".");

                    // Unlike the data file block, the print file block begins with a blank line;
                    // the rest is the same.
                    oStreamWriter.WriteLine("");
                    oStreamWriter.WriteLine("Observation result");
                    oStreamWriter.WriteLine("Start point: " + lines[4]);
                    oStreamWriter.WriteLine("End point: " + lines[5]);
                    oStreamWriter.WriteLine("Date and time: " + dateToString + " " + time);
                    oStreamWriter.WriteLine("Temperature: " + temperature);
                    oStreamWriter.WriteLine("Distance: " + string.Format("{0:F3}", dis));
                    oStreamWriter.WriteLine("Setups: " + lines[2]);
                    oStreamWriter.WriteLine("HeightDifference: " + string.Format("{0:F5}", heightDifference));
                    oStreamWriter.WriteLine("Datafile: " + FileName);
                    oStreamWriter.WriteLine("Journal page: " + journal);
                    oStreamWriter.WriteLine("");

                    var freeText = fritekst.Length > 0 ? " \"" + fritekst + "\"" : "";
                   
                    oStreamWriter.WriteLine("# " +
                                            lines[4] +
                                            " " +
                                            lines[5] +
                                            " " +
                                            dateToString +
                                            " " +
                                            time +
                                            " " +
                                            distanceSend +
                                            " " +
                                            heightSend +
                                            " " +
                                            journalSend +
                                            " " +
                                            String.Format("{0:F0}", double.Parse(temperature)) + ".0 " +
                                            lines[2] +
                                            " " +
                                            skydaekketotal +
                                            " " +
                                            skydaekkeforanstol +
                                            " " +
                                            vindhastighed +
                                            " " +
                                            sigtbarhed +
                                            freeText);
                    oStreamWriter.Close();
                    oStreamWriter.Dispose();
                }
            }
            catch (Exception ex)
            {
                Program.logger.Error("Finalize failed", ex);
                MessageBox.Show("Unable to finalize project.", "Error");
            }
        }

        /// <summary>
        /// Builds the column header: labels are padded to 12 and cut to 9 characters, the height
        /// label to 12, with one space between columns. Example: 'Dist. Corrr.' becomes 'Dist. Cor'
        /// and 'Angle1' becomes 'Angle1' plus three spaces. withIndexErr adds an 'Index Err' column
        /// after the angles.
        /// </summary>
        private string HeaderText(bool withIndexErr)
        {
            string text = "";

            stringPad = stringCutHeight;

            if (!withIndexErr)
            {
                string angle1 = "Angle1";
                string angle2 = "Angle2";
                string distance = "Dist.";
                string distCorr = "Dist. Corrr.";
                string heightDifference = "Height Diff.";

                angle1 = angle1.PadRight(stringPad).Substring(0, stringCut);
                angle2 = angle2.PadRight(stringPad).Substring(0, stringCut);
                distance = distance.PadRight(stringPad).Substring(0, stringCut);
                distCorr = distCorr.PadRight(stringPad).Substring(0, stringCut);
                heightDifference = heightDifference.PadRight(stringPad).Substring(0, stringCutHeight);

                text += angle1 + " " + angle2 + " " + distance + " " + distCorr + " " + heightDifference;
            }
            else
            {
                string angle1 = "Angle1";
                string angle2 = "Angle2";
                string indexErr = "Index Err.";
                string distance = "Dist.";
                string distCorr = "Dist. Corrr.";
                string heightDifference = "Height Diff.";

                angle1 = angle1.PadRight(stringPad).Substring(0, stringCut);
                angle2 = angle2.PadRight(stringPad).Substring(0, stringCut);
                indexErr = indexErr.PadRight(stringPad).Substring(0, stringCut);
                distance = distance.PadRight(stringPad).Substring(0, stringCut);
                distCorr = distCorr.PadRight(stringPad).Substring(0, stringCut);
                heightDifference = heightDifference.PadRight(stringPad).Substring(0, stringCutHeight);

                text += angle1 + " " + angle2 + " " + indexErr + " " + distance + " " + distCorr + " " + heightDifference;
            }

            text += "\r\n";

            return text;
        }

        /// <summary>
        /// Formats one table row. A disabled round starts with '!', which shifts that row by one
        /// character. Numbers are formatted and then cut, not rounded: angles get 5 decimals and
        /// are cut to 9 characters, so 1234.56789 prints as 1234.5678.
        /// </summary>
        private string PrintTextOutput(
            double rawAngleVanFace1,
            double rawAngleVanFace2,
            double angleWithoutIndex,
            double rawDistanceVan,
            double distCorrr,
            double heightDiff,
            int index,
            bool enabled
        )
        {
            string text = enabled ? "" : "!";

            string angle1 = "";
            string angle2 = "";
            string distance = "";
            string distCorr = "";
            string heightDifference = "";

            stringPad = stringCutHeight;

            angle1 = rawAngleVanFace1.ToString("F5");
            angle2 = rawAngleVanFace2.ToString("F5");
            heightDifference = heightDiff.ToString("F5");

            angle1 = angle1.PadRight(stringPad).Substring(0, stringCut);
            angle2 = angle2.PadRight(stringPad).Substring(0, stringCut);
            heightDifference = heightDifference.PadRight(stringPad).Substring(0, stringCutHeight);


            // A nonzero index error means an observation row: it gets an index column, and the
            // distance columns are filled only on the first row (index 0) and left blank below.
            if (angleWithoutIndex != 0)
            {
                string angleErr;
                angleErr = angleWithoutIndex.ToString("F5");
                if (index == 0)
                {
                    distance = rawDistanceVan.ToString("F4");
                    distCorr = distCorrr.ToString("F4");
                }

                angleErr = angleErr.PadRight(stringPad).Substring(0, stringCut);
                distance = distance.PadRight(stringPad).Substring(0, stringCut);
                distCorr = distCorr.PadRight(stringPad).Substring(0, stringCut);

                text += angle1 + " " + angle2 + " " + angleErr + " " + distance + " " + distCorr + " " + heightDifference;
            }
            else
            {
                // Without an index error: on the first row both distances show with 4 decimals
                // unless distCorrr is -1, in which case only the raw distance appears with 2
                // decimals and the corrected column is dropped.
                if (index == 0 && distCorrr != -1)
                {
                    distance = rawDistanceVan.ToString("F4");
                    distance = distance.PadRight(stringPad).Substring(0, stringCut);
                    distCorr = distCorrr.ToString("F4");
                    distCorr = distCorr.PadRight(stringPad).Substring(0, stringCut);

                    text += angle1 + " " + angle2 + " " + distance + " " + distCorr + " " + heightDifference;
                }
                else
                {
                    if (index == 0)
                    {
                        distance = rawDistanceVan.ToString("F2");
                        distance = distance.PadRight(stringPad).Substring(0, stringCut);
                    }
                    else
                    {
                        // Later rows pad an empty string, so the distance column becomes nine
                        // spaces.
                        distance = distance.PadRight(stringPad).Substring(0, stringCut);
                    }

                    text += angle1 + " " + angle2 + " " + distance + " " + heightDifference;
                }

            }
            // Each row ends with CRLF, the same ending as the header.
            text += "\r\n";

            return text;
        }
    }
}
