using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using log4net;
using TrigLevelling.Enums;
using TrigLevelling.Properties;
using ISensor = Brimeto.Ssi.ISensor;

namespace TrigLevelling.Models
{
    /// <summary>
    /// PrintObservation and the MainForm values it reads and writes are static, so two Project
    /// objects alive at once act on the same observation and the same direction and van settings.
    /// </summary>
    public class Project
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Project));

        /// <summary>
        /// Every text column is cut to _stringCut characters after padding to _stringCutHeight;
        /// only the height column keeps all 12. A value longer than 9 characters loses its tail,
        /// e.g. "1234.56789" prints as "1234.5678".
        /// </summary>
        private readonly int _stringCut = 9;
        private readonly int _stringCutHeight = 12;
        /// <summary>
        /// One entry per included round, each |200 − (van 1 correction + van 2 correction)|,
        /// rebuilt by CalculateControls and PrintObservationsToFile and restored by undo.
        /// MeasureListUpdate flags rows against it only when its count equals the row count.
        /// </summary>
        private List<double> _anglesDifferences = new();
        
        // Setup navigation support - store all state needed for undo
        private readonly Stack<MeasurementSnapshot> _previousSetups = new Stack<MeasurementSnapshot>();
        /// <summary>
        /// Shared by every Project instance. CalculateControls, PrintObservationsToFile and
        /// MeasureListUpdate all read it, and DeleteLastSetupUpdateLog replaces it from a snapshot.
        /// It is null until InitializePrintObservation runs.
        /// </summary>
        public static Observation PrintObservation;

        /// <summary>
        /// Reused by PrintToFile and PrintObservationsToFile; each assigns a new writer inside its
        /// own using block, so between calls it refers to a disposed writer.
        /// </summary>
        private StreamWriter _sw;
        /// <summary>
        /// These six are filled from the finish dialog in Finalize and read only by
        /// PrintFinalizeToFile, which calls methods on _journal and _fritekst and so needs them set
        /// first.
        /// </summary>
        private string _journal;
        private string _skydaekketotal;
        private string _skydaekkeforanstol;
        private string _vindhastighed;
        private string _sigtbarhed;
        private string _fritekst;

        /// <summary>
        /// Set only by the seven-argument constructor; the file-name constructor leaves them null,
        /// and PrintToFile writes them into the header as they are.
        /// </summary>
        private readonly string _initials1;
        private readonly string _initials2;
        private readonly string _dato;
        private readonly string _projectName;

        private readonly string _description;
        /// <summary>
        /// Assigned _stringCutHeight at the start of HeaderText and PrintTextOutput before each
        /// use.
        /// </summary>
        private int _stringPad;

        /// <summary>
        /// Stays 0 until UpdatePpmAndPressure runs, so every distance and height computed from _ppm
        /// before then gets no ppm scaling.
        /// </summary>
        private double _ppm;

        private string _pressure;
        /// <summary>
        /// The distance criterion from the last PrintObservationsToFile call; undo puts back the
        /// one that was in force before it.
        /// </summary>
        private double _distCriteria = 0;
        /// <summary>
        /// Path of the data file; its base name also locates the accumulated log at
        /// ResultsLogFolder plus that name plus ".txt".
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Receives the same connection and setup blocks as the data file, plus the header and the
        /// finalize summary that Finalize later copies from.
        /// </summary>
        public string PrintFileName { get; private set; }

        /// <summary>
        /// Stored as entered and written as text into the reports; only PrintFinalizeToFile parses
        /// it into a number.
        /// </summary>
        public string Temperature { get; set; }

        /// <summary>
        /// Mean corrected distance of the current setup or tie-in; the DistanceControlCriteria in
        /// CalculateControls scales with it, and undo restores it from the snapshot.
        /// </summary>
        public double CurrentDist { get; private set; } = 0;

        /// <summary>
        /// AppErrorVal and AppErrorCriteria are assigned only when Finalize finds a matching
        /// earlier journal page; otherwise they keep their last values.
        /// </summary>
        public double AppErrorVal { get; private set; } = 0;

        public double AppErrorCriteria { get; private set; } = 0;

        /// <summary>
        /// While false, PrintObservationsToFile writes every round as disabled and leaves the
        /// accumulated log and the undo stack untouched.
        /// </summary>
        public bool Printed { get; set; } = false;

        /// <summary>
        /// Corrected distances from the last CalculateMeasurementDistance; CalculateControls scales
        /// its criteria and horizontal-distance controls with them.
        /// </summary>
        private double _correctedDistanceVan1 = 0;
        private double _correctedDistanceVan2 = 0;

        /// <summary>
        /// A snapshot pushed before PrintObservationsToFile ever filled _pendingAnglesDifferences
        /// holds null there and does not count. DeleteLastSetupUpdateLog pops without this check,
        /// and Stack.Pop throws on an empty stack.
        /// </summary>
        public bool AnyPreviousSetups { get { return _previousSetups.Count > 0 && _previousSetups.Peek().AnglesDifferences != null; } }

        // Saved state values for current setup (before breaking reference)
        private List<double> _pendingAnglesDifferences;
        private double _pendingDistCriteria;
        /// <summary>
        /// A clone taken in PrintObservationsToFile before DeltaH is recomputed, so undo brings the
        /// observation back as it stood before that write.
        /// </summary>
        private Observation _pendingPrintObservation;
        private double _pendingCorrectedDistanceVan1 = 0;
        private double _pendingCorrectedDistanceVan2 = 0;
        private double _pendingCurrentDist = 0;

        /// <summary>
        /// Opens an existing project by its data file; the print file is derived from the base
        /// name, so "Survey.txt" gives ResultsFolder + "Survey_print.txt". The header fields stay
        /// null.
        /// </summary>
        public Project(string filename)
        {
            FileName = filename;
            var fileNameWithoutExt = Path.GetFileNameWithoutExtension(FileName);
            PrintFileName = Resources.ResultsFolder + fileNameWithoutExt + "_print.txt";
        }

        /// <summary>
        /// Creates a new project with the header details that PrintToFile writes; both file paths
        /// are used exactly as given.
        /// </summary>
        public Project(string initials1, string initials2, string dato, string projectName, string fileName, string printFileName, string description)
        {
            _initials1 = initials1;
            _initials2 = initials2;
            _dato = dato;
            _projectName = projectName;
            FileName = fileName;
            PrintFileName = printFileName;
            _description = description;
        }

        /// <summary>
        /// A data file counts as finalized when its last line is the "#" summary that
        /// PrintFinalizeToFile appends last. An empty file makes the index −1 and the call throws.
        /// </summary>
        public bool IsFinalized()
        {
            string[] lines = File.ReadAllLines(FileName);
            return lines[lines.Length - 1].StartsWith("#");
        }

        /// <summary>
        /// Takes the current averages once; later sensor readings are not seen until this is called
        /// again, and _ppm is 0 before the first call.
        /// </summary>
        public void UpdatePpmAndPressure()
        {
            _ppm = Constants.GetAvgPpm();
            _pressure = Constants.GetAvgPressure();
        }

        /// <summary>
        /// The range of the values, never negative. Example: 0.0012, −0.0003 and 0.0005 give 0.0012
        /// − (−0.0003) = 0.0015. An empty list gives 0.
        /// </summary>
        public double GetBiggestDifference(List<double> values)
        {
            double biggestDifference = 0;
            if (values.Count != 0)
            {
                double highestVal = values.Max();
                double lowestVal = values.Min();
                biggestDifference = Math.Abs(highestVal - lowestVal);
            }

            return biggestDifference;
        }

        /// <summary>
        /// Pairs the lists by index and measures how far each sum is from 200. Example: 99.9990 and
        /// 100.0015 sum to 200.0005, giving 0.0005. The result has the first list's count, so the
        /// second list must be at least as long or indexing throws.
        /// </summary>
        public List<double> GetAngleDifferences(List<double> angleDiffVan1, List<double> angleDiffVan2)
        {
            List<double> angleDifferences = new();

            for (int i = 0; i < angleDiffVan1.Count; i++)
            {
                angleDifferences.Add(Math.Abs(200 - (angleDiffVan1[i] + angleDiffVan2[i])));
            }

            return angleDifferences;
        }

        /// <summary>
        /// Keeps the magnitude of deltaH and takes the sign of the height difference from the van
        /// that made the connection (signedFromVan 1 uses signVan1, any other value signVan2),
        /// reversed when going backwards. Example: deltaH 0.0123 with van 2, Backwards and signVan2
        /// −1 gives +0.0123; Forwards gives −0.0123.
        /// </summary>
        private static double ApplyHeightSign(double deltaH, Direction direction, int signedFromVan, int signVan1, int signVan2)
        {
            double abs = Math.Abs(deltaH);
            if (signedFromVan == 1)
            {
                if (direction == Direction.Forwards)
                {
                    return signVan1 == -1 ? -abs : abs;
                }

                return signVan1 == -1 ? abs : -abs;
            }

            if (direction == Direction.Forwards)
            {
                return signVan2 == -1 ? -abs : abs;
            }

            return signVan2 == -1 ? abs : -abs;
        }

        /// <summary>
        /// Adds the prism constant, then scales by ppm parts per million. Example: 100.000 with
        /// prism −0.030 and 10 ppm gives 99.970 × 1.00001 ≈ 99.971. A distance within 0.0001 of
        /// zero returns 0, so an absent distance does not become the bare prism constant.
        /// </summary>
        private double GetCorrectedDistance(double distance, double ppm, double prismConstant)
        {
            if (Math.Abs(distance) < 0.0001)
            {
                return 0;
            }

            distance += prismConstant;
            return distance + distance * ppm * 0.000001;
        }

        /// <summary>
        /// Tie-in distances use the ppm passed in and prism number 3 instead of _ppm; the per-van
        /// fields and the pending undo values are left as they were.
        /// </summary>
        public void CalculateTieInDistance(double distance, double ppm)
        {
            CurrentDist = GetCorrectedDistance(distance, ppm, Init.Prnr3);
            
            MathLog_Log("CalTieInDist\tDist\tCorr Dist.\tPPM\t\t\tInit.Prnr3");
            MathLog_Log($"-----------\t{distance:0.000}\t{CurrentDist:0.000}\t\t{ppm:0.000}\t\t{Init.Prnr3:0.000}");
        }

        /// <summary>
        /// Corrects each van's distance with its own prism number (1 and 2) and averages them.
        /// Example: corrected distances 120.004 and 119.998 give CurrentDist 120.001.
        /// </summary>
        public void CalculateMeasurementDistance(double distanceVan1, double distanceVan2)
        {
            CurrentDist = 0;
            _correctedDistanceVan1 = GetCorrectedDistance(distanceVan1, _ppm, Init.Prnr1);
            _correctedDistanceVan2 = GetCorrectedDistance(distanceVan2, _ppm, Init.Prnr2);

            CurrentDist = (_correctedDistanceVan1 + _correctedDistanceVan2) / 2;

            // MathLog_Log the distance calculations
            MathLog_Log("CalMeasureDist");
            MathLog_Log($"DistVan1\t Van 1 Corr Dist.\tPPM\tInit.Prnr1");
            MathLog_Log($"{distanceVan1:0.000}\t\t{_correctedDistanceVan1:0.000}\t{_ppm:0.000}\t{Init.Prnr1:0.000}");
            MathLog_Log($"DistVan2\t Van 2 Corr Dist.\tPPM\tInit.Prnr2");
            MathLog_Log($"{distanceVan2:0.000}\t\t{_correctedDistanceVan2:0.000}\t{_ppm:0.000}\t{Init.Prnr2:0.000}");
            MathLog_Log($"Mean Dist = {CurrentDist:0.000}");
            
            // Store these values in pending variables instead of modifying history
            _pendingCorrectedDistanceVan1 = _correctedDistanceVan1;
            _pendingCorrectedDistanceVan2 = _correctedDistanceVan2;
            _pendingCurrentDist = CurrentDist;
        }

        /// <summary>
        /// Reduces a slope distance to horizontal: the two faces give one vertical angle, its
        /// cosine times distanceVan1 is the vertical part, and Pythagoras removes that from
        /// distance. Math.PI * v / 200 maps 200 angle units to π radians. Either distance below
        /// 0.001 returns 0, and a vertical part larger than distance takes the root of a negative,
        /// giving NaN.
        /// </summary>
        private double GetHorizontalDistance(double distance, double distanceVan1, double verticalAngle1, double verticalAngle2, StreamWriter logCalculations = null)
        {
            if (Math.Abs(distance) < 0.001 || Math.Abs(distanceVan1) < 0.001)
            {
                return 0;
            }

            // Face 2 is taken as 400 minus its reading, so faces 100.0100 and 299.9900 give
            // (100.0100 + 400 − 299.9900) / 2 = 100.0100.
            double verticalAngleMean = (verticalAngle1 + 400 - verticalAngle2) / 2;

            double cosV = Math.Cos(Math.PI * verticalAngleMean / 200);
            double afstandCosV = distanceVan1 * cosV;

            // Example: distance and distanceVan1 of 100 with that mean give cos ≈ −0.000157, a
            // vertical part of −0.0157 and about 99.999999 horizontally.
            double horizontalDistance = Math.Sqrt(distance * distance - afstandCosV * afstandCosV);
            
            // Log detailed calculation
            if (logCalculations != null)
            {
                logCalculations.WriteLine($"  Step 1 - MS calculation: ({verticalAngle1} + 400 - {verticalAngle2}) / 2 = {verticalAngleMean}");
                logCalculations.WriteLine($"  Step 2 - CosV calculation: Cos(π * {verticalAngleMean} / 200) = {cosV:F6}");
                logCalculations.WriteLine($"  Step 3 - AfstandCosV: {distanceVan1} * {cosV:F6} = {afstandCosV:F3}");
                logCalculations.WriteLine($"  Step 4 - Horizontal Distance: √({distance}² - {afstandCosV:F3}²) = {horizontalDistance:F3}");
            }

            return horizontalDistance;
        }

        /// <summary>
        /// Recomputes the control values of PrintObservation from its rounds, keeping only rounds
        /// enabled in measureList, or all of them when the list holds no data rows. Data rows must
        /// line up with rounds by index. It sets the angle differences, range controls, distance
        /// controls from the first round, criteria scaled by corrected distances and a re-signed
        /// DeltaH, then writes the working to the math log.
        /// </summary>
        public void CalculateControls(List<MeasureDataGridViewModel> measureList)
        {
            // Before InitializePrintObservation there is nothing to check, so the call does
            // nothing.
            if (PrintObservation == null) return;

            // Dropping the sum row makes row indices equal round indices.
            measureList = measureList.Where(m => m.SumRow == false).ToList();
            int signVan1 = 0;
            int signVan2 = 0;
            List<double> heightsDifVan1 = new();
            List<double> heightsDifVan2 = new();
            List<double> angleDiffVan1 = new();
            List<double> angleDiffVan2 = new();
            List<double> meanSights = new();
            
            for (int i = 0; i < PrintObservation.Rounds.Count; i++)
            {
                MeasureRound round = PrintObservation.Rounds[i];
                // An empty list counts every round as included.
                if (measureList.Count <= 0 || measureList[i].Enabled)
                {
                    double heightDifVan1 = MeasureRound.GetHeightDifference(Init.TargetHeightVan2, round.Van1.Face1,
                        round.Van1.Face2, round.DistanceVan1, _ppm, Init.Prnr1);
                    heightsDifVan1.Add(heightDifVan1);
                    // The signs are overwritten on each included round, so the last included round
                    // decides them for ApplyHeightSign below.
                    signVan1 = heightDifVan1 < 0 ? -1 : 1;

                    double heightDifVan2 = MeasureRound.GetHeightDifference(Init.TargetHeightVan1, round.Van2.Face1,
                        round.Van2.Face2, round.DistanceVan2, _ppm, Init.Prnr2);
                    heightsDifVan2.Add(heightDifVan2);
                    signVan2 = heightDifVan2 < 0 ? -1 : 1;

                    // Both vans' angle corrections use van 1's corrected distance and van 1's
                    // round distance as the scale.
                    double horizontalDistance =
                        GetHorizontalDistance(_correctedDistanceVan1, round.DistanceVan1, round.Van1.Face1, round.Van1.Face2, null);
                    double angleCorrection = round.GetAngleCorrection(_correctedDistanceVan1, horizontalDistance,
                        round.Van1.Face1, round.Van1.Face2, Init.TargetHeightVan1, Init.EarthCurvation);
                    angleDiffVan1.Add(angleCorrection);

                    double horizontalDistance2 = GetHorizontalDistance(_correctedDistanceVan1,
                        round.DistanceVan1, round.Van2.Face1, round.Van2.Face2, null);
                    double angleCorrection2 = round.GetAngleCorrection(_correctedDistanceVan1, horizontalDistance2, round.Van2.Face1, round.Van2.Face2,
                        Init.TargetHeightVan2, Init.EarthCurvation);
                    angleDiffVan2.Add(angleCorrection2);

                    double meanSight = MeasureRound.GetMeanSight(heightDifVan1, heightDifVan2);
                    meanSights.Add(meanSight);
                }
            }

            // Compacted to one entry per included round, so its indices differ from round indices
            // once any round is disabled.
            _anglesDifferences = GetAngleDifferences(angleDiffVan1, angleDiffVan2);
            
            // The distance controls come from the first round whether or not that round is
            // enabled.
            if (PrintObservation.Rounds.Count > 0)
            {
                PrintObservation.DistanceControlValueVan1 = GetHorizontalDistance(_correctedDistanceVan1, PrintObservation.Rounds[0].DistanceVan1, PrintObservation.Rounds[0].Van1.Face1, PrintObservation.Rounds[0].Van1.Face2, null);
                PrintObservation.DistanceControlValueVan2 = GetHorizontalDistance(_correctedDistanceVan2, PrintObservation.Rounds[0].DistanceVan1, PrintObservation.Rounds[0].Van2.Face1, PrintObservation.Rounds[0].Van2.Face2, null);
            }

            // Ranges over the included rounds; with none included all three are 0.
            PrintObservation.RoundControlVan1 = GetBiggestDifference(heightsDifVan1);
            PrintObservation.RoundControlVan2 = GetBiggestDifference(heightsDifVan2);
            PrintObservation.RoundsControlValue = GetBiggestDifference(meanSights);
            // Mean of the angle differences made positive. With no included round this is 0/0,
            // which is NaN in double arithmetic.
            PrintObservation.AnglesControlValue = Math.Abs(_anglesDifferences.Sum() / _anglesDifferences.Count);
            
            // Calculate Standard Deviation in mm/100m
            PrintObservation.StandardDeviationMM = 1000 * Math.Sin(Math.PI * SampleStandardDeviation(_anglesDifferences) / 200) * 100;

            // Each criterion is a distance × constant / 100, with the precision constants when
            // Init.UsePrecision is set. Example: 250 and constant 0.8 give 2.0. Van 1's criterion
            // scales with van 1's corrected distance, the next three with van 2's, and the
            // distance criterion with CurrentDist.
            PrintObservation.RoundControlCriteriaVan1 = Init.UsePrecision
                ? _correctedDistanceVan1 * Init.RoundCheckErrorConstantPrec / 100
                : _correctedDistanceVan1 * Init.RoundCheckErrorConstant / 100;
            PrintObservation.RoundControlCriteriaVan2 = Init.UsePrecision
                ? _correctedDistanceVan2 * Init.RoundCheckErrorConstantPrec / 100
                : _correctedDistanceVan2 * Init.RoundCheckErrorConstant / 100;
            PrintObservation.RoundsControlCriteria = Init.UsePrecision
                ? _correctedDistanceVan2 * Init.RoundsCheckErrorConstantPrec / 100
                : _correctedDistanceVan2 * Init.RoundsCheckErrorConstant / 100;
            PrintObservation.AnglesControlCriteria = Init.UsePrecision
                ? _correctedDistanceVan2 * Init.AngleErrorConstantPrec / 100
                : _correctedDistanceVan2 * Init.AngleErrorConstant / 100;
            PrintObservation.DistanceControlCriteria = Init.UsePrecision
                ? Init.DistanceCheckConstantPrec * CurrentDist / 100
                : Init.DistanceCheckConstant * CurrentDist / 100;
            PrintObservation.DistanceControlValueTotal =
                Math.Abs(PrintObservation.DistanceControlValueVan1 - PrintObservation.DistanceControlValueVan2);
            // DeltaH is only re-signed here; its magnitude comes from the last
            // PrintObservationsToFile or from the observation as built.
            PrintObservation.DeltaH = ApplyHeightSign(PrintObservation.DeltaH, MainForm.Direction, MainForm.SignedFromVan, signVan1, signVan2);
            
            // MathLog_Log detailed calculations to MathLog file
            MathLog_LogInitAndRound(measureList, angleDiffVan1, angleDiffVan2);
            MathLog_LogPrintObservation();
        }

        /// <summary>
        /// Sample standard deviation with an n − 1 divisor. Example: 0.001 and 0.003 have mean
        /// 0.002, squared deviations summing to 2e−6, variance 2e−6 / 1 and deviation ≈ 0.0014142.
        /// Null input, fewer than two values or any exception give NaN; a given writer also
        /// receives each step.
        /// </summary>
        private double SampleStandardDeviation(List<double> angleDifferences, System.IO.StreamWriter logCalculations = null)
        {
            try
            {
                if (angleDifferences == null || angleDifferences.Count <= 1)
                {
                    return double.NaN;
                }
                
                // Step 1: Calculate the mean
                double sum = angleDifferences.Sum();
                double mean = sum / angleDifferences.Count;
                
                // Step 2: Calculate the sum of squared deviations
                double sumSquaredDeviations = 0.0;
                foreach (double value in angleDifferences)
                {
                    double deviation = value - mean;
                    sumSquaredDeviations += deviation * deviation;
                }
                
                // Step 3: Calculate variance using Bessel's correction (divide by n-1)
                double variance = sumSquaredDeviations / (angleDifferences.Count - 1);
                
                // Step 4: Take square root to get standard deviation
                double standardDeviation = Math.Sqrt(variance);
                
                // Log detailed calculation
                if (logCalculations != null)
                {
                    logCalculations.WriteLine($"  Input data count: {angleDifferences.Count}");
                    logCalculations.WriteLine($"  Input values: [{string.Join(", ", angleDifferences.Select(x => x.ToString("F6")))}]");
                    logCalculations.WriteLine($"  Step 1 - Calculate sample mean:");
                    logCalculations.WriteLine($"    Sum: {sum:F6}");
                    logCalculations.WriteLine($"    Count: {angleDifferences.Count}");
                    logCalculations.WriteLine($"    Mean: {sum:F6} / {angleDifferences.Count} = {mean:F6}");
                    logCalculations.WriteLine($"  Step 2 - Calculate squared deviations:");
                    logCalculations.WriteLine($"    Sum of squared deviations: {sumSquaredDeviations}");
                    logCalculations.WriteLine($"  Step 3 - Apply Bessel's correction (divide by n-1):");
                    logCalculations.WriteLine($"    Degrees of freedom: {angleDifferences.Count} - 1 = {angleDifferences.Count - 1}");
                    logCalculations.WriteLine($"    Variance: {sumSquaredDeviations:F6} / {angleDifferences.Count - 1} = {variance}");
                    logCalculations.WriteLine($"  Step 4 - Take square root:");
                    logCalculations.WriteLine($"    Standard deviation: √{variance:F6} = {standardDeviation:F6}");
                    logCalculations.WriteLine($"  Result - Sample Standard Deviation = {standardDeviation:F6}");
                }
                
                return standardDeviation;
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }

        // Gets the id of the last connected van
        public int FindVanID()
        {
            string fileName = Path.GetFileNameWithoutExtension(FileName);
            string[] lines = File.ReadAllLines(Resources.ResultsLogFolder + fileName + ".txt");
            int totalConnections = int.Parse(lines[2]);
            int lastConnection = int.Parse(lines[7]);

            if (totalConnections != 1 &&
                totalConnections != 0 &&
                totalConnections % 2 == 0)
            {
                return lastConnection.Equals(1) ? 2 : 1;
            }

            return lastConnection;
        }

        /// <summary>
        /// Shows the finish dialog and, on OK, appends the summary to both files and looks for an
        /// adjacent earlier journal page to set the a-priori error values. Returns the file to
        /// print from, the two matched page texts, their distances and the mean of those distances;
        /// the last five stay null or 0 when the dialog is cancelled or no page matches.
        /// </summary>
        public (string, string, string, double?, double?, double) Finalize(string temperature)
        {
            string fileSource = "";
            string firstBackwards = null;
            string secondBackwards = null;
            double? firstDist = null;
            double? secondDist = null;
            double journalDiff = 0;
            const string marker = "Observation result";
            // Found before anything is appended, so it points at the previous finalize block, not
            // the one written below.
            int lastOccurrenceIndex = Array.LastIndexOf(File.ReadAllLines(PrintFileName), marker);
            Temperature = temperature;
            // The dialog shows the summary text built from the current log.
            FinishPrompt finishPrompt = new(PrintFinalizeToScreen());

            if (finishPrompt.ShowDialog() == DialogResult.OK)
            {
                _journal = finishPrompt.Journal;
                _skydaekketotal = finishPrompt.SkydaekketotalText;
                _skydaekkeforanstol = finishPrompt.SkydaekkeforanstolText;
                _vindhastighed = finishPrompt.VindhastighedText;
                _sigtbarhed = finishPrompt.SigtbarhedText;
                _fritekst = finishPrompt.FritekstText;

                PrintFinalizeToFile(FileName, PrintFileName);
                // Read from the data file after the new block is appended, so the last entry of
                // each list belongs to this finalization; the three lists are paired by index.
                List<string> matchingLines = File.ReadAllLines(FileName).Where(i => i.Contains("Journal page: ")).ToList();
                List<string> heightLines = File.ReadAllLines(FileName).Where(i => i.Contains("HeightDifference: ")).ToList();
                List<string> distLines = File.ReadAllLines(FileName).Where(i => i.Contains("Distance: ")).ToList();

                string currJourPage = finishPrompt.Journal;
                // Searches from the newest page backwards for one whose first six characters match
                // the page just entered and whose last digit differs by one, e.g. pages ending in
                // 4 and 5. Only the last eight characters of a line count as its page, and the
                // first hit ends the search.
                for (int i = matchingLines.Count - 1; i >= 0; i--)
                {
                    string journalPage = matchingLines[i].Substring(matchingLines[i].Length - 8, 8);
                    if (currJourPage.Substring(0, 6) == journalPage.Substring(0, 6) &&
                        Math.Abs(int.Parse(currJourPage.Substring(currJourPage.Length - 1, 1)) -
                                 int.Parse(journalPage.Substring(journalPage.Length - 1, 1))) ==
                        1)
                    {
                        int index = 0;
                        // Keeps the last index whose page is equal to journalPage, not the first.
                        for (int j = 0; j < matchingLines.Count; j++)
                        {
                            if (matchingLines[j].Substring(matchingLines[j].Length - 8, 8) == journalPage)
                            {
                                index = j;
                            }
                        }

                        // The entry just written by PrintFinalizeToFile is the last one.
                        int index2 = matchingLines.Count - 1;
                        // Substring(17) skips "HeightDifference:" and Substring(10) skips
                        // "Distance: "; double.Parse accepts the leftover leading space.
                        double heightDifference1 = double.Parse(heightLines[index].Substring(17));
                        double heightDifference2 = double.Parse(heightLines[index2].Substring(17));

                        firstDist = double.Parse(distLines[index].Substring(10));
                        secondDist = double.Parse(distLines[index2].Substring(10));

                        firstBackwards = matchingLines[index];
                        secondBackwards = matchingLines[index2];

                        double meanCorrectedDist = ((firstDist + secondDist) / 2).Value;
                        journalDiff = meanCorrectedDist;

                        // The criterion grows with the square root of the mean distance over 1000.
                        // Example: distances 1200 and 1400 give a mean of 1300 and a criterion of
                        // the constant × √1.3 ≈ constant × 1.140.
                        AppErrorCriteria = (Init.UsePrecision ? Init.AppAppriroriErrorConstantPrec : Init.AppAppriroriErrorConstant) * Math.Sqrt(journalDiff / 1000);

                        // Example: height differences 0.51234 and −0.51210 give 0.00024.
                        AppErrorVal = heightDifference1 + heightDifference2;


                        break;
                    }
                }
            }

            // Read after the append, so when a previous block exists the copy below runs from just
            // past its "#" line to the end, new block included.
            string[] allLines = File.ReadAllLines(PrintFileName);
            int lineCount = allLines.Length;

            // With no earlier block the whole print file is the source.
            if (lastOccurrenceIndex == -1)
            {
                fileSource = PrintFileName;
            }
            else
            {
                fileSource = Resources.ResultsLogFolder + "Print.txt";
                using (FileStream stream = new FileStream(fileSource, FileMode.Create, FileAccess.Write))
                using (StreamWriter writer = new StreamWriter(stream))

                {
                    // A finalize block spans twelve lines from "Observation result" through the
                    // "#" line, so +12 starts on the line after the previous summary.
                    for (int j = lastOccurrenceIndex + 12; j < lineCount; j++)
                    {
                        writer.WriteLine(allLines[j]);
                    }

                    writer.Close();
                    writer.Dispose();
                }
            }
            // The label is removed so only the page text is returned.
            if (firstBackwards != null)
            {
                firstBackwards = firstBackwards.Replace("Journal page:", "").Trim();
            }

            if (secondBackwards != null)
            {
                secondBackwards = secondBackwards.Replace("Journal page:", "").Trim();
            }

            return (fileSource, firstBackwards, secondBackwards, firstDist, secondDist, journalDiff);
        }

        /// <summary>
        /// Builds grid rows for a tie-in: one height difference per round from van 1's faces, each
        /// keeping the Enabled state at the same index of currentList, then the average over
        /// enabled rows and a trailing sum row. It also stores the range of absolute height
        /// differences on MainForm.TieIn.
        /// </summary>
        public List<MeasureDataGridViewModel> MeasureListConnectionUpdate(List<MeasureDataGridViewModel> currentList, ISensor sensor,
            AngleFaces van1Angles,
            double rawDistanceVan1, double targetHeight, double ppm)
        {
            List<MeasureDataGridViewModel> measureList = new();
            // With no rounds these stay as set and the range becomes |−1000| − |1000| = 0.
            double hdMin = 1000;
            double hdMax = -1000;

            for (int i = 0; i < van1Angles.Face1.Count && i < van1Angles.Face2.Count; i++)
            {
                // Sensor1 uses prism number 3 and any other sensor uses 4, the same as the serial
                // mapping in PrintConnectionToFile.
                double prnr = sensor == Constants.Sensor1 ? Init.Prnr3 : Init.Prnr4;

                double heightDifVan1 = MeasureRound.GetHeightDifference(targetHeight, van1Angles.Face1[i],
                    van1Angles.Face2[i],
                    rawDistanceVan1, ppm, prnr);

                // The range uses magnitudes. Example: −0.0021, −0.0018 and −0.0025 give 0.0025 −
                // 0.0018 = 0.0007.
                hdMax = Math.Max(hdMax, Math.Abs(heightDifVan1));
                hdMin = Math.Min(hdMin, Math.Abs(heightDifVan1));

                // A new row is enabled unless the previous list had a data row at that index.
                bool enabled = true;
                if (currentList != null && i < currentList.Count && !currentList[i].SumRow)
                {
                    enabled = currentList[i].Enabled;
                }

                measureList.Add(new MeasureDataGridViewModel(heightDifVan1, enabled));
            }

            // Disabled rows count toward this range too, because the minimum and maximum are
            // updated before Enabled is looked at.
            MainForm.TieIn.MinMaxHeightDifference = Math.Abs(hdMax) - Math.Abs(hdMin);


            double heightDiffAvg = 0;

            foreach (var measure in measureList)
            {
                heightDiffAvg += measure.Enabled ? measure.HeightDiffAvg : 0;
            }

            // No enabled rows give an average of 0 instead of a division by zero. Example: enabled
            // rows averaging 0.0020 and 0.0024 give 0.0022.
            heightDiffAvg = measureList.Count(m => m.Enabled) == 0
                ? 0
                : heightDiffAvg / measureList.Count(m => m.Enabled);

            foreach (var measureTie in measureList)
            {
                // Every row, disabled ones included, gets its deviation from the enabled average.
                measureTie.SetHeightDiffAvgDev(heightDiffAvg);
            }

            // The sum row is appended last, so once it is filtered out the data rows keep the
            // round indices that CalculateControls and the print methods use.
            measureList.Add(MeasureDataGridViewModel.GetSumRow(heightDiffAvg));
            return measureList;
        }

        /// <summary>
        /// Builds grid rows for a setup from both vans, one per round present in all four face
        /// lists, carrying Enabled over by index, then averages enabled rows, sets deviations and
        /// appends the sum row. A row is flagged when its angle difference exceeds
        /// AnglesControlCriteria.
        /// </summary>
        public List<MeasureDataGridViewModel> MeasureListUpdate(List<MeasureDataGridViewModel> currentList, AngleFaces van1Angles, AngleFaces van2Angles,
            double rawdistanceVan1, double rawdistanceVan2)
        {
            List<MeasureDataGridViewModel> measureList = new();

            for (int i = 0; i < van1Angles.Face1.Count && i < van1Angles.Face2.Count && i < van2Angles.Face1.Count && i < van2Angles.Face2.Count; i++)
            {
                // Each van's height uses the other van's target height; van 1 here uses prism
                // number 2 and van 2 prism number 1.
                double heightDifVan1 = MeasureRound.GetHeightDifference(Init.TargetHeightVan2, van1Angles.Face1[i],
                    van1Angles.Face2[i],
                    rawdistanceVan1, _ppm, Init.Prnr2);
                double heightDifVan2 = MeasureRound.GetHeightDifference(Init.TargetHeightVan1, van2Angles.Face1[i],
                    van2Angles.Face2[i],
                    rawdistanceVan2, _ppm, Init.Prnr1);
                bool enabled = true;

                if (currentList != null && i < currentList.Count && !currentList[i].SumRow)
                {
                    enabled = currentList[i].Enabled;
                }

                measureList.Add(new MeasureDataGridViewModel(heightDifVan1, heightDifVan2, enabled, 0));
            }

            double heightDiffAvg = 0;
            foreach (var measure in measureList)
            {
                heightDiffAvg += measure.Enabled ? measure.HeightDiffAvg : 0;
            }

            heightDiffAvg = measureList.Count(m => m.Enabled) == 0
                ? 0
                : heightDiffAvg / measureList.Count(m => m.Enabled);

            for (int i = 0; i < measureList.Count; i++)
            {
                measureList[i].SetHeightDiffAvgDev(heightDiffAvg);

                // Flags only when the last CalculateControls produced exactly one difference per
                // row; otherwise no row is flagged. PrintObservation is read whenever the counts
                // match.
                if (measureList.Count == _anglesDifferences.Count &&
                    _anglesDifferences[i] > PrintObservation.AnglesControlCriteria)
                {
                    measureList[i].SetAngleCheck(_anglesDifferences[i]);
                }
            }

            measureList.Add(MeasureDataGridViewModel.GetSumRow(heightDiffAvg));
            return measureList;
        }

        /// <summary>
        /// Replaces the shared observation for every instance with one built from the current
        /// faces, raw distances and _ppm, so UpdatePpmAndPressure must run first for the ppm to
        /// count.
        /// </summary>
        public void InitializePrintObservation(AngleFaces van1Angles, double rawDistanceVan1, AngleFaces van2Angles, double rawDistanceVan2)
        {
            PrintObservation = new Observation(van1Angles,
                van2Angles, rawDistanceVan1, rawDistanceVan2, _ppm);
        }

        /// <summary>
        /// Builds the summary that the finish dialog shows. Any failure, such as a missing log,
        /// returns the text built so far.
        /// </summary>
        public string PrintFinalizeToScreen()
        {
            string txt = "";
            try
            {
                // The log's lines[0] is height, [1] distance, [2] setups, [4] and [5] the first
                // and second fixpoints.
                string fileName = Path.GetFileNameWithoutExtension(FileName);
                string[] lines = File.ReadAllLines(Resources.ResultsLogFolder + fileName + ".txt");

                txt += "Result:  \r\n";
                txt += "From forward connection: " + lines[4] + "\r\n";
                txt += "To backwards connection: " + lines[5] + "\r\n";
                txt += "Temperature: " + Temperature + "\r\n";
                // Parsing comes after the point and temperature lines are added, so a bad number
                // still returns those lines.
                double heightDifference = double.Parse(lines[0]);
                double distance = double.Parse(lines[1]);
                txt += "Setups: " + lines[2] + "\r\n";
                txt += "HeightDifference: " + string.Format("{0:F5}", heightDifference) + "\r\n";
                txt += "Distance: " + string.Format("{0:F2}", distance) + "\r\n";

            }

            catch
            {
            }

            return txt;
        }

        /// <summary>
        /// Both files are opened with FileMode.Create and receive the same header, so calling this
        /// on an existing project replaces everything in them. The version comes from the running
        /// assembly.
        /// </summary>
        public void PrintToFile(string fileName, string printfilename)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            using (_sw = new StreamWriter(stream))

            {
                _sw.WriteLine("Created in TrigLevelling by DranoZa A/S\n" + $"Version :{Assembly.GetExecutingAssembly().GetName().Version}\n\n" +
                              "Program: " + _projectName + "\nFilename: " + fileName + "\nDescription : " +
                              _description + "\nDate : " + _dato + "\nInitials : " + _initials1 + " " +
                              _initials2 + "\n\n" +
                              $"Serial van1 : {Init.SerialVan1} prnr1 : {Init.Prnr1} prnr3 : {Init.Prnr3} TargetHeight : {Init.TargetHeightVan1} Psh1 : {Init.Psh1} Psh2 : {Init.Psh2} Psh3 : {Init.Psh3} \n" +
                              $"Serial van2 : {Init.SerialVan2} prnr2 : {Init.Prnr2} prnr4 : {Init.Prnr4} TargetHeight : {Init.TargetHeightVan2} Psh4 : {Init.Psh4} Psh5 : {Init.Psh5} Psh6 : {Init.Psh6} \n\n\n" +
                              $"Refraction: {Init.Refraction} Earth curvation: {Init.EarthCurvation} Reject Criteria: {(Init.UsePrecision ? Init.AppAppriroriErrorConstantPrec : Init.AppAppriroriErrorConstant)}"
                              );
                _sw.Close();
                _sw.Dispose();
            }

            using (FileStream stream = new FileStream(printfilename, FileMode.Create, FileAccess.Write))
            using (_sw = new StreamWriter(stream))
            {
                _sw.WriteLine("Created in TrigLevelling by DranoZa A/S\n" + $"Version :{Assembly.GetExecutingAssembly().GetName().Version}\n\n" +
                              "Program: " + _projectName + "\nFilename: " + fileName + "\nDescription : " + _description +
                              "\nDate : " + _dato + "\nInitials : " + _initials1 + " " + _initials2 + "\n\n" +
                              $"Serial van1 : {Init.SerialVan1} prnr1 : {Init.Prnr1} prnr3 : {Init.Prnr3} TargetHeight : {Init.TargetHeightVan1} Psh1 : {Init.Psh1} Psh2 : {Init.Psh2} Psh3 : {Init.Psh3} \n" +
                              $"Serial van2 : {Init.SerialVan2} prnr2 : {Init.Prnr2} prnr4 : {Init.Prnr4} TargetHeight : {Init.TargetHeightVan2} Psh4 : {Init.Psh4} Psh5 : {Init.Psh5} Psh6 : {Init.Psh6} \n\n\n" +
                              $"Refraction: {Init.Refraction} Earth curvation: {Init.EarthCurvation} Reject Criteria: {(Init.UsePrecision ? Init.AppAppriroriErrorConstantPrec : Init.AppAppriroriErrorConstant)}"
                              );
                _sw.Close();
                _sw.Dispose();
            }
        }

        /// <summary>
        /// Writes one tie-in connection to both files: a height per round with the connection's own
        /// ppm, the range control and the signed mean, then adds the result to the accumulated log.
        /// Returns UpdateLogVariableFile's result, forced to false when isTransferred is set.
        /// </summary>
        public bool PrintConnectionToFile(List<MeasureDataGridViewModel> measureList, Connection connection, bool isTransferred,
            string temperature)
        {
            measureList = measureList.Where(m => m.SumRow == false).ToList();
            string position = "No match for serial";
            double runPrnr = 0;

            // The serial decides the van: it sets MainForm.SignedFromVan (read later by
            // ApplyHeightSign), the prism number and the connection's PPM. An unknown serial keeps
            // the given PPM, uses prism 0 and prints "No match for serial".
            if (connection.Serial == Init.SerialVan1)
            {
                position = "Van1";
                MainForm.SignedFromVan = 1;
                runPrnr = Init.Prnr3;
                connection.PPM = Constants.PpmSensor1;
            }
            else if (connection.Serial == Init.SerialVan2)
            {
                position = "Van2";
                MainForm.SignedFromVan = 2;
                runPrnr = Init.Prnr4;
                connection.PPM = Constants.PpmSensor2;
            }

            double minHeight = 100000.0;

            double maxHeight = 0;
            double heightDifMean = 0;
            // The corrected distance uses _ppm, while the heights below use connection.PPM.
            double corrDist = GetCorrectedDistance(connection.RawDistance, _ppm, runPrnr);
            bool accepts;
            using (FileStream stream = new FileStream(FileName, FileMode.Append, FileAccess.Write))
            using (StreamWriter writer = new StreamWriter(stream))

            {
                // A leading "T " marks a transferred connection in both files.
                if (isTransferred)
                {
                    writer.Write("T ");
                }

                writer.Write(
                    $"{position} Point:    {connection.Fixpoint}   TargetHeight: {connection.TargetHeight}    Ppm: {connection.PPM:F1}\r\n");
                writer.Write(HeaderText(false));
                // measureList rows must match the connection's rounds by index; only enabled rows
                // go into the height list and the range.
                for (int i = 0; i < measureList.Count; i++)
                {
                    double heightDifference = MeasureRound.GetHeightDifference(connection.TargetHeight,
                        connection.VerticalAngles.Face1[i],
                        connection.VerticalAngles.Face2[i], connection.RawDistance, connection.PPM, runPrnr);

                    // Passing index 0 for every row makes every row print both distances.
                    writer.Write(PrintTextOutput(connection.VerticalAngles.Face1[i], connection.VerticalAngles.Face2[i], 0,
                        connection.RawDistance, corrDist,
                        heightDifference, 0, measureList[i].Enabled));

                    if (measureList[i].Enabled)
                    {
                        connection.HeightDifference.Add(heightDifference);
                        maxHeight = Math.Max(maxHeight, Math.Abs(heightDifference));
                        minHeight = Math.Min(minHeight, Math.Abs(heightDifference));
                    }
                }

                // The range of magnitudes, e.g. 0.0031 and 0.0026 give 0.0005. With no enabled row
                // the starting values give 0 − 100000.
                connection.MinMaxHeightDifference = Math.Abs(maxHeight) - Math.Abs(minHeight);
                // Mean of every height stored on the connection; an empty list gives 0/0, which is
                // NaN.
                connection.MeanHeightDifference = connection.HeightDifference.ToArray().Sum() / connection.HeightDifference.Count;

                // The criterion is raw distance × constant / 100; the row reads OK only when the
                // criterion is strictly above the range.
                double roundsControlCriteria = Init.UsePrecision
                    ? connection.RawDistance * (Init.DistanceCheckConstantPrec / 100)
                    : connection.RawDistance * (Init.DistanceCheckConstant / 100);
                writer.WriteLine("Control\t\t\t\t\t\tCriteria\tValue\tAccept");
                writer.Write("Min/max height difference (mm)\t\t\t" + $"{roundsControlCriteria:F4}" + "\t\t" +
                             $"{connection.MinMaxHeightDifference:F4}");
                if (roundsControlCriteria > connection.MinMaxHeightDifference)
                {
                    writer.WriteLine("\t OK");
                }
                else
                {
                    writer.WriteLine("\t NOT OK");
                }

                // An even MainForm.HasTieIn means Backwards, and the mean is then negated.
                // Example: HasTieIn 2 and a mean of 0.01234 print −0.01234.
                MainForm.Direction = (MainForm.HasTieIn % 2 == 0) ? Direction.Backwards : Direction.Forwards;
                writer.WriteLine("Result");

                heightDifMean = MainForm.Direction == Direction.Backwards
                    ? -connection.MeanHeightDifference
                    : connection.MeanHeightDifference;
                writer.WriteLine("Mean rounds height difference (m): " + string.Format("{0:F5}", heightDifMean));
                writer.WriteLine("Mean corrected distance (m) " + string.Format("{0:F4}", corrDist));

                writer.Close();
                writer.Dispose();
            }

            // The print file gets the same block; the loop below recomputes the same heights for
            // it.
            using (FileStream stream = new FileStream(PrintFileName, FileMode.Append, FileAccess.Write))
            using (StreamWriter writer = new StreamWriter(stream))
            {
                if (isTransferred)
                {
                    writer.Write("T ");
                }

                writer.Write($"{position} Point:    {connection.Fixpoint}   TargetHeight: {connection.TargetHeight}    Ppm: {connection.PPM:F1}\r\n");
                writer.Write(HeaderText(false));

                for (int i = 0; i < measureList.Count; i++)
                {
                    double heightDifference = MeasureRound.GetHeightDifference(connection.TargetHeight,
                        connection.VerticalAngles.Face1[i],
                        connection.VerticalAngles.Face2[i], connection.RawDistance, connection.PPM, runPrnr);

                    writer.Write(PrintTextOutput(connection.VerticalAngles.Face1[i], connection.VerticalAngles.Face2[i], 0,
                        connection.RawDistance, corrDist, heightDifference,
                        0, measureList[i].Enabled));

                    if (measureList[i].Enabled)
                    {
                        connection.HeightDifference.Add(heightDifference);
                        maxHeight = Math.Max(maxHeight, Math.Abs(heightDifference));
                        minHeight = Math.Min(minHeight, Math.Abs(heightDifference));
                    }
                }

                double roundsCriteria = Init.UsePrecision
                    ? connection.RawDistance * (Init.DistanceCheckConstantPrec / 100)
                    : connection.RawDistance * (Init.DistanceCheckConstant / 100);
                writer.WriteLine("Control\t\t\t\t\t\tCriteria\tValue\tAccept");
                writer.Write("Min/max height difference (mm)\t\t\t" + $"{roundsCriteria:F4}" + "\t\t" +
                             $"{connection.MinMaxHeightDifference:F4}");
                if (roundsCriteria > connection.MinMaxHeightDifference)
                {
                    writer.WriteLine("\t OK");
                }
                else
                {
                    writer.WriteLine("\t NOT OK");
                }

                MainForm.Direction = (MainForm.HasTieIn % 2 == 0) ? Direction.Backwards : Direction.Forwards;
                writer.WriteLine("Result");

                heightDifMean = MainForm.Direction == Direction.Backwards
                    ? -connection.MeanHeightDifference
                    : connection.MeanHeightDifference;
                writer.WriteLine("Mean rounds height difference (m): " + string.Format("{0:F5}", heightDifMean));
                writer.WriteLine("Mean corrected distance (m) " + string.Format("{0:F4}", corrDist));

                writer.Close();
                writer.Dispose();
            }


            // The signed mean and corrected distance are added to the log; the fixpoint becomes
            // the first point in a new or reset log, and otherwise the second.
            accepts = UpdateLogVariableFile(corrDist, heightDifMean, connection.Fixpoint, temperature);

            if (isTransferred)
            {
                accepts = false;
            }
            return accepts;
        }

        /// <summary>
        /// Appends both vans' rounds and the controls to the data file. The control values come
        /// from the last CalculateControls. The accumulated log changes only when Printed is true.
        /// </summary>
        public void PrintObservationsToFile(List<MeasureDataGridViewModel> measureList)
        {
            // Every call is traced with its stack in the debug log.
            _logger.Debug("Writing PrintObservationsToFile at " + DateTime.Now + " - StackTrace: " + Environment.StackTrace);
            // Without rounds there is nothing to write.
            if (PrintObservation == null || PrintObservation.Rounds == null) return;
            measureList = measureList.Where(m => m.SumRow == false).ToList();
            int signVan1 = 0;
            int signVan2 = 0;
            using (FileStream stream = new FileStream(FileName, FileMode.Append, FileAccess.Write))
            using (_sw = new StreamWriter(stream))
            {
                double distanceVan1 = 0;
                double distanceVan2 = 0;
                double correctedDistanceVan1 = 0;
                double correctedDistanceVan2 = 0;
                List<double> heightsDifVan1 = new();
                List<double> heightsDifVan2 = new();
                List<double> angleDiffVan1 = new();
                List<double> angleDiffVan2 = new();

                _sw.Write(
                    $"Van1 Mean Temperature: {(string.Format("{0:F1}", Temperature))}    Mean pressure: {_pressure}      Ppm: {_ppm:F1}    \n");
                _sw.Write(HeaderText(true));
                // firstVan1 is set on the first round, so the distances are captured once from
                // PrintObservation.
                bool firstVan1 = false;
                for (int i = 0; i < PrintObservation.Rounds.Count; i++)
                {
                    MeasureRound round = PrintObservation.Rounds[i];
                    // With Printed false no round counts as enabled, so the height lists stay
                    // empty and DeltaH below becomes 0.
                    bool enabledPrint = Printed;
                    if (measureList.Count > i)
                        enabledPrint = measureList[i].Enabled && Printed;

                    // Index error is both faces summed less 400. Example: 100.0012 and 299.9996
                    // give 0.0008. An index error of exactly 0 makes PrintTextOutput use the
                    // layout without the index-error column.
                    double angleDifferenceVan1 = round.Van1.Face1 + round.Van1.Face2 - 400;
                    if (i == 0 || !firstVan1)
                    {
                        distanceVan1 = PrintObservation.DistanceVan1;
                        correctedDistanceVan1 = GetCorrectedDistance(PrintObservation.DistanceVan1, _ppm, Init.Prnr1);
                        firstVan1 = true;
                    }

                    // Heights use PrintObservation's stored distance rather than the round's own,
                    // and every round is printed, but only enabled ones are kept for DeltaH.
                    double heightDifVan1 = MeasureRound.GetHeightDifference(Init.TargetHeightVan2, round.Van1.Face1,
                        round.Van1.Face2, PrintObservation.DistanceVan1, _ppm, Init.Prnr2);

                    if (enabledPrint)
                    {
                        heightsDifVan1.Add(heightDifVan1);
                    }

                    // As in CalculateControls, the last round of each van sets the sign.
                    signVan1 = heightDifVan1 < 0 ? -1 : 1;
                    _sw.Write(PrintTextOutput(round.Van1.Face1, round.Van1.Face2, angleDifferenceVan1,
                        PrintObservation.DistanceVan1, correctedDistanceVan1, heightDifVan1, i, enabledPrint));

                    // Both vans' angle corrections here are scaled by van 1's distances; the
                    // resulting lists replace _anglesDifferences below.
                    double horizontalDistance = GetHorizontalDistance(_correctedDistanceVan1, round.DistanceVan1, round.Van1.Face1, round.Van1.Face2, null);
                    double angleCorrection = round.GetAngleCorrection(correctedDistanceVan1,
                        horizontalDistance, round.Van1.Face1,
                        round.Van1.Face2, Init.TargetHeightVan1, Init.EarthCurvation);
                    angleDiffVan1.Add(angleCorrection);
                }

                _sw.Write(
                    $"Van2 Mean Temperature: \t{(string.Format("{0:F1}", Temperature))}\tMean pressure: {_pressure}\t\tPpm: {_ppm:F1}\t\n");
                _sw.Write(HeaderText(true));
                // Recomputed each round from the same inputs; it is printed as van 2's corrected
                // distance and feeds the mean journal-page distance.
                double correctedDistanceVan2New = 0.0;
                bool firstVan2 = false;

                for (int i = 0; i < PrintObservation.Rounds.Count; i++)
                {
                    MeasureRound round = PrintObservation.Rounds[i];
                    bool enabledPrint = Printed;
                    if (measureList.Count > i)
                        enabledPrint = measureList[i].Enabled && Printed;
                    // Van 2's distance is corrected with prism number 2, as in
                    // CalculateMeasurementDistance.
                    correctedDistanceVan2New = GetCorrectedDistance(PrintObservation.DistanceVan2, _ppm, Init.Prnr2);
                    double angleDifferenceVan2 = round.Van2.Face1 + round.Van2.Face2 - 400;

                    if (i == 0 || !firstVan2)
                    {
                        distanceVan2 = PrintObservation.DistanceVan2;
                        correctedDistanceVan2 = correctedDistanceVan2New;
                        firstVan2 = true;
                    }

                    double heightDifVan2 = MeasureRound.GetHeightDifference(Init.TargetHeightVan1, round.Van2.Face1,
                        round.Van2.Face2, PrintObservation.DistanceVan2, _ppm, Init.Prnr1);
                    if (enabledPrint)
                    {
                        heightsDifVan2.Add(heightDifVan2);
                    }

                    signVan2 = heightDifVan2 < 0 ? -1 : 1;
                    _sw.Write(PrintTextOutput(round.Van2.Face1, round.Van2.Face2, angleDifferenceVan2,
                        PrintObservation.DistanceVan2, correctedDistanceVan2New, heightDifVan2, i, enabledPrint));

                    double horizontalDistance = GetHorizontalDistance(_correctedDistanceVan1, round.DistanceVan1, round.Van2.Face1, round.Van2.Face2, null);
                    double angleCorrection = round.GetAngleCorrection(correctedDistanceVan1,
                        horizontalDistance, round.Van2.Face1,
                        round.Van2.Face2, Init.TargetHeightVan2, Init.EarthCurvation);
                    angleDiffVan2.Add(angleCorrection);
                }

                // Save current state before computing new values
                _pendingAnglesDifferences = new List<double>(_anglesDifferences);
                _anglesDifferences = GetAngleDifferences(angleDiffVan1, angleDiffVan2);
                
                // Example: corrected distances 120.004 and 119.998 give 120.001, the distance
                // added to the log.
                double journalPageDist = (correctedDistanceVan1 + correctedDistanceVan2New) / 2;
                _sw.WriteLine("Control\t\t\t\t\t\tCriteria\tValue\tAccept");
                _sw.Write("Distance min/max (mm) \t\t\t\t");
                
                // The criterion in force before this write is kept for undo before it is
                // overwritten.
                _pendingDistCriteria = _distCriteria;
                _distCriteria = Init.UsePrecision
                    ? Init.DistanceCheckConstantPrec * journalPageDist / 100
                    : Init.DistanceCheckConstant * journalPageDist / 100;
                _sw.Write($"{_distCriteria:F4}" + "\t\t");
                
                // Cloned before DeltaH changes below, so undo restores the previous DeltaH and the
                // controls as they stood.
                _pendingPrintObservation = PrintObservation.Clone();
                
                // This value comes from the last CalculateControls; this method prints the
                // controls without recomputing them.
                _sw.Write($"{PrintObservation.DistanceControlValueTotal:F4}" + "\t");

                // Strictly less: a value equal to the criterion prints NOT OK, and the checks
                // below behave the same way.
                bool accepted = PrintObservation.DistanceControlValueTotal < _distCriteria;
                
                // MathLog_Log detailed distance calculations
                MathLog_Log("PrintObserFile");
                MathLog_Log($"DistVan1\t\tVan 1 Corr Dist.\tPPM\t\t\t\tInit.Prnr1");
                MathLog_Log($"{distanceVan1:0.000}\t\t\t\t{correctedDistanceVan1:0.000}\t\t\t\t\t\t\t{_ppm:0.000}\t\t\t\t\t{Init.Prnr1:0.000}");
                MathLog_Log($"DistVan2\t\tVan 2 Corr Dist.\tPPM\t\t\t\tInit.Prnr2");
                MathLog_Log($"{distanceVan2:0.000}\t\t\t\t{correctedDistanceVan2:0.000}\t\t\t\t\t\t\t{_ppm:0.000}\t\t\t\t\t{Init.Prnr2:0.000}");
                MathLog_Log($"Mean Dist = {journalPageDist:0.000}");
                MathLog_Log($"CurrentDist\tControlVal\tControlCrit\tAccept");
                MathLog_Log($"{journalPageDist:0.000}\t\t\t\t{PrintObservation.DistanceControlValueTotal:0.000}\t\t\t\t{_distCriteria:0.000}\t\t\t\t{accepted}");

                if (accepted)
                {
                    _sw.WriteLine("OK");
                }
                else
                {
                    _sw.WriteLine("NOT OK");
                }

                _sw.Write("Van 1 min/max height difference (mm) \t\t");
                _sw.Write($"{PrintObservation.RoundControlCriteriaVan1:F4}" + "\t\t");
                _sw.Write($"{PrintObservation.RoundControlVan1:F4}" + "\t");

                if (PrintObservation.RoundControlVan1 < PrintObservation.RoundControlCriteriaVan1)
                {
                    _sw.WriteLine("OK");
                }
                else
                {
                    _sw.WriteLine("NOT OK");
                }

                _sw.Write("Van 2 min/max height difference (mm) \t\t");
                _sw.Write($"{PrintObservation.RoundControlCriteriaVan2:F4}" + "\t\t");
                _sw.Write($"{PrintObservation.RoundControlVan2:F4}" + "\t");

                if (PrintObservation.RoundControlCriteriaVan2 > PrintObservation.RoundControlVan2)
                {
                    _sw.WriteLine("OK");
                }
                else
                {
                    _sw.WriteLine("NOT OK");
                }

                _sw.Write("Mean rounds min/max height diff. (mm) \t\t");
                _sw.Write($"{PrintObservation.RoundsControlCriteria:F4}" + "\t\t");
                _sw.Write($"{PrintObservation.RoundsControlValue:F4}" + "\t");

                if (PrintObservation.RoundsControlValue < PrintObservation.RoundsControlCriteria)
                {
                    _sw.WriteLine("OK");
                }
                else
                {
                    _sw.WriteLine("NOT OK");
                }

                _sw.Write("Angle round difference (mm)\t\t\t");
                _sw.Write($"{PrintObservation.AnglesControlCriteria:F4}" + "\t\t");
                _sw.Write($"{PrintObservation.AnglesControlValue:F4}" + "\t");

                if (PrintObservation.AnglesControlValue < PrintObservation.AnglesControlCriteria)
                {
                    _sw.WriteLine("OK");
                }
                else
                {
                    _sw.WriteLine("NOT OK");
                }

                _sw.WriteLine("Std. deviation (mm/100m): " + $"{PrintObservation.StandardDeviationMM:F5}" + "\t");
                _sw.WriteLine("Result");
                // The mean magnitude over both vans, which assumes both lists have the same count.
                // Example: van 1 sums to 0.0030 and van 2 to 0.0034 over 2 rounds, giving 0.0064 /
                // 4 = 0.0016. With no enabled round it is 0, not a division by zero.
                PrintObservation.DeltaH = heightsDifVan1.Count == 0
                    ? 0
                    : (Math.Abs(heightsDifVan1.Sum()) +
                       Math.Abs(heightsDifVan2.Sum())) / (heightsDifVan1.Count * 2);

                // The signs from the last round of each van decide the sign of the result.
                PrintObservation.DeltaH = ApplyHeightSign(PrintObservation.DeltaH, MainForm.Direction, MainForm.SignedFromVan, signVan1, signVan2);

                _sw.WriteLine("Mean rounds height difference (m): " + $"{PrintObservation.DeltaH:F5}");
                _sw.WriteLine("Mean corrected distance (m) " + $"{journalPageDist:F4}");

                // Only a printed setup reaches the log, and only then is the pending state pushed
                // for undo.
                if (Printed)
                {
                    UpdateLogVariableFile(journalPageDist, PrintObservation.DeltaH);
                }
            }
        }

        /// <summary>
        /// Adds one setup to the eight-line log: height, distance, setup count, temperature, first
        /// fixpoint, second fixpoint, direction as a number and last van. Without a log file it
        /// writes a fresh one with count 1 and the given values. Returns true only with a tie-in
        /// (MainForm.HasTieIn not 0) and both fixpoints set and not "0".
        /// </summary>
        private bool UpdateLogVariableFile(double meanCorrectedDist, double meanHeight, string fixPoint = "", string temperature = "0")
        {
            double newHeight = meanHeight;
            double newDist = meanCorrectedDist;
            string newFixPoint = fixPoint;
            string newFixPointTwo = "";
            double setupCount = 1;
            string temp = temperature;

            string filPath = Resources.ResultsLogFolder + Path.GetFileNameWithoutExtension(FileName) + ".txt";
            // With a log present, the pending values and the log totals as they stood are pushed
            // so DeleteLastSetupUpdateLog can return to them; a new log pushes no snapshot.
            if (File.Exists(filPath))
            {
                string[] lines = File.ReadAllLines(filPath);
                double heightFromFile = double.Parse(lines[0]);
                double distFromFile = double.Parse(lines[1]);

                // Example: a log holding 0.50000, 200.000 and 3 setups plus a setup of 0.12000 and
                // 50.000 becomes 0.62, 250 and 4.
                setupCount = double.Parse(lines[2]) + 1;
                // The temperature already in the log takes precedence over the argument.
                temp = lines[3];
                string fixPointFromFile = lines[4];
                int direction;
                // The direction may be stored as a number or as an enum name; both are read.
                if (!int.TryParse(lines[6], out direction))
                    direction = (int)Enum.Parse(typeof(Direction), lines[6]);
                int signedFromVan = int.Parse(lines[7]);
                
                // Store current setup state for potential undo
                _previousSetups.Push(new MeasurementSnapshot(
                    _pendingAnglesDifferences,
                    _pendingDistCriteria,
                    _pendingPrintObservation,
                    _pendingCorrectedDistanceVan1,
                    _pendingCorrectedDistanceVan2,
                    _pendingCurrentDist,
                    heightFromFile,
                    distFromFile,
                    temp,
                    (Direction)direction,
                    signedFromVan
                ));

                newHeight = heightFromFile + meanHeight;
                newDist = distFromFile + meanCorrectedDist;

                // A first point of "0", as ResetLog writes, is replaced by this call's fixpoint;
                // any other value stays.
                if (fixPointFromFile != "0")
                {
                    newFixPoint = fixPointFromFile;
                }

                // The second point always becomes this call's fixpoint, which is empty when called
                // from PrintObservationsToFile.
                newFixPointTwo = fixPoint;
            }

            using (FileStream stream = new FileStream(filPath, FileMode.Create, FileAccess.Write))
            using (StreamWriter writer = new StreamWriter(stream))
            {
                writer.WriteLine(newHeight);
                writer.WriteLine(newDist);
                writer.WriteLine(setupCount);
                writer.WriteLine(temp);
                writer.WriteLine(newFixPoint);
                writer.WriteLine(newFixPointTwo);
                // Direction and van are taken from MainForm at the time of writing, not carried
                // over from the file.
                writer.WriteLine((int)MainForm.Direction);
                writer.WriteLine(MainForm.SignedFromVan);
                writer.Close();
                writer.Dispose();
            }

            // Example: HasTieIn 1 with points "P1" and "P2" returns true; a call from
            // PrintObservationsToFile leaves the second point empty and returns false.
            return MainForm.HasTieIn != 0 && newFixPointTwo != "0" && newFixPointTwo != "" && newFixPoint != "0";
        }

        /// <summary>
        /// Clears the undo history and, only when the log exists, rewrites it with zero totals and
        /// "0" fixpoints plus the given direction and van; the "0" first point lets the next
        /// connection become the first fixpoint.
        /// </summary>
        public void ResetLog(Direction direction = Direction.Backwards, double vanID = 0)
        {
            string filPath = Resources.ResultsLogFolder + Path.GetFileNameWithoutExtension(FileName) + ".txt";
            _previousSetups.Clear();
            if (File.Exists(filPath))
            {
                using (FileStream stream = new FileStream(filPath, FileMode.Create, FileAccess.Write))
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.WriteLine(0);
                    writer.WriteLine(0);
                    writer.WriteLine(0);
                    writer.WriteLine(0);
                    writer.WriteLine(0);
                    writer.WriteLine(0);
                    writer.WriteLine((int)direction);
                    // A whole-numbered double prints without decimals, e.g. 2 as "2", so
                    // FindVanID's int.Parse can read it.
                    writer.WriteLine(vanID);
                    writer.Close();
                    writer.Dispose();
                }
            }
        }
    
        /// <summary>
        /// Undoes the last logged setup: restores the fields and the shared observation from the
        /// top snapshot, writes the snapshot's totals and temperature back with the setup count one
        /// lower, and keeps both fixpoint lines of the current file. Pop throws on an empty stack,
        /// so AnyPreviousSetups should be checked first.
        /// </summary>
        public void DeleteLastSetupUpdateLog()
        {
            string filPath = Resources.ResultsLogFolder + Path.GetFileNameWithoutExtension(FileName) + ".txt";
            
            // Restore all state from snapshot
            MeasurementSnapshot snapshot = _previousSetups.Pop();
            _anglesDifferences = snapshot.AnglesDifferences;
            _distCriteria = snapshot.DistCriteria;
            // PrintObservation is static, so this restores it for every instance.
            PrintObservation = snapshot.PrintObservation;
            _correctedDistanceVan1 = snapshot.CorrectedDistanceVan1;
            _correctedDistanceVan2 = snapshot.CorrectedDistanceVan2;
            CurrentDist = snapshot.CurrentDist;

            double logHeight = snapshot.LogHeight;
            double logDist = snapshot.LogDist;
            string temperature = snapshot.Temperature;
            Direction direction = snapshot.Direction;
            int signedFromVan = snapshot.SignedFromVan;
            // MainForm.Direction becomes the opposite of the restored direction, while the log
            // stores the restored one itself. Example: a snapshot taken while Forwards sets
            // MainForm.Direction to Backwards.
            Direction nextDirection = direction == Direction.Forwards ? Direction.Backwards : Direction.Forwards;

            MainForm.Direction = nextDirection;
            MainForm.SignedFromVan = signedFromVan;

            if (File.Exists(filPath))
            {
                string[] lines = File.ReadAllLines(filPath);
                // Only the count and points come from the current file; the rest comes from the
                // snapshot. If the file is gone nothing is written, but the fields above are still
                // restored.
                double setupCount = double.Parse(lines[2]);
                string fixPointOne = lines[4];
                string fixPointTwo = lines[5];

                // Example: 4 setups become 3.
                double logSetupCount = (setupCount - 1);


                using (FileStream stream = new FileStream(filPath, FileMode.Create, FileAccess.Write))
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.WriteLine(logHeight);
                    writer.WriteLine(logDist);
                    writer.WriteLine(logSetupCount);
                    writer.WriteLine(temperature);
                    writer.WriteLine(fixPointOne);
                    writer.WriteLine(fixPointTwo);
                    writer.WriteLine((int)direction);
                    writer.WriteLine(signedFromVan);
                    writer.Close();
                    writer.Dispose();
                }
            }
        }

        /// <summary>
        /// Appends the "Observation result" block and the "#" summary line to the given data file
        /// and to the print file, using the log totals and the dialog values from Finalize, then
        /// clears the undo history. Any exception is logged and shown in a message box; one raised
        /// after the first file is written leaves only that file extended.
        /// </summary>
        public void PrintFinalizeToFile(string file, string printfilename)
        {
            try
            {
                string fileName = Path.GetFileNameWithoutExtension(file);
                string[] lines = File.ReadAllLines(Resources.ResultsLogFolder + fileName + ".txt");
                using (FileStream stream = new FileStream(file, FileMode.Append, FileAccess.Write))
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    double heightDiff = double.Parse(lines[0]);
                    double dist = double.Parse(lines[1]);

                    // The date and the time are both local.
                    DateTime dt = DateTime.Now.Date;
                    // The "/" in the pattern becomes the culture's date separator; a culture that
                    // uses "-" ends up with dots after the Replace below.
                    string dateString = dt.ToString("dd/MM/yyyy");
                    // The "." in the pattern is copied literally, so 2:05 in the afternoon formats
                    // as "14.05" followed by the designator.
                    string nowTime = String.Format("{0:HH.mm tt}", DateTime.Now).Replace(":", ".");
                    string date = dateString.Replace("-", ".");
                    string distValue = String.Format("{0:F2}", dist);
                    string heightVal = String.Format("{0:F5}", heightDiff);
                    // Have to use "." as decimal divider for the txt file.
                    string heightString = heightVal.Replace(",", ".");
                    string distString = distValue.Replace(",", ".");
                    string journalString = _journal.Replace(",", ".");
                    // A blank temperature counts as 0.
                    double.TryParse(Temperature, out double temperatureValue);

                    writer.Write("");
                    writer.WriteLine("Observation result");
                    writer.WriteLine("Start point: " + lines[4]);
                    writer.WriteLine("End point: " + lines[5]);
                    writer.WriteLine("Date and time: " + date + " " + nowTime);
                    writer.WriteLine("Temperature: " + Temperature);
                    writer.WriteLine("Distance: " + String.Format("{0:F3}", dist));
                    writer.WriteLine("Setups: " + lines[2]);
                    writer.WriteLine("HeightDifference: " + String.Format("{0:F5}", heightDiff));
                    writer.WriteLine("Datafile: " + FileName);
                    writer.WriteLine("Journal page: " + _journal);
                    writer.WriteLine("");
                    // Fritekst er optional i tolerance filen, saa den skal kun tilfoejes hvis den oprindeligt var med
                    string fritekst = _fritekst.Length > 0 ? (" \"" + _fritekst + "\"") : "";
                    // nowTime ends in a space where the culture has no AM/PM designator, so it is
                    // trimmed before the separator. The "#" line is what IsFinalized detects.
                    writer.WriteLine("# " + lines[4] + " " + lines[5] + " " + date + " " + nowTime.Trim() + " " + distString + " " + heightString + " " + journalString + " " + string.Format("{0:F0}", temperatureValue) + ".0 " + lines[2] + " " + _skydaekketotal + " " + _skydaekkeforanstol + " " + _vindhastighed + " " + _sigtbarhed + fritekst);

                    writer.Close();
                    writer.Dispose();
                }

                using (FileStream stream = new FileStream(printfilename, FileMode.Append, FileAccess.Write))
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    double heightDiff = double.Parse(lines[0]);
                    double dist = double.Parse(lines[1]);
                    DateTime dt = DateTime.Now.Date;
                    string dateString = dt.ToString("dd/MM/yyyy");
                    string nowTime = String.Format("{0:HH.mm tt}", DateTime.Now).Replace(":", ".");
                    string date = dateString.Replace("-", ".");
                    string distValue = String.Format("{0:F2}", dist);
                    string heightVal = String.Format("{0:F5}", heightDiff);
                    string heightString = heightVal.Replace(",", ".");
                    string distString = distValue.Replace(",", ".");
                    string journalString = _journal.Replace(",", ".");
                    // A blank temperature counts as 0.
                    double.TryParse(Temperature, out double temperatureValue);
                    writer.WriteLine("");
                    writer.WriteLine("Observation result");
                    writer.WriteLine("Start point: " + lines[4]);
                    writer.WriteLine("End point: " + lines[5]);
                    writer.WriteLine("Date and time: " + date + " " + nowTime);
                    writer.WriteLine("Temperature: " + Temperature);
                    writer.WriteLine("Distance: " + String.Format("{0:F3}", dist));
                    writer.WriteLine("Setups: " + lines[2]);
                    writer.WriteLine("HeightDifference: " + String.Format("{0:F5}", heightDiff));
                    writer.WriteLine("Datafile: " + FileName);
                    writer.WriteLine("Journal page: " + _journal);
                    writer.WriteLine("");
                    // Fritekst er optional i tolerance filen, saa den skal kun tilfoejes hvis den oprindeligt var med
                    string fritekst = _fritekst.Length > 0 ? (" \"" + _fritekst + "\"") : "";
                    // The temperature is rounded to a whole number and ".0" is appended, e.g. 17.6
                    // gives "18.0"; the setup count is written exactly as stored in the log.
                    writer.WriteLine("# " + lines[4] + " " + lines[5] + " " + date + " " + nowTime.Trim() + " " + distString + " " + heightString + " " + journalString + " " + string.Format("{0:F0}", temperatureValue) + ".0 " + lines[2] + " " + _skydaekketotal + " " + _skydaekkeforanstol + " " + _vindhastighed + " " + _sigtbarhed + fritekst);

                    writer.Close();
                    writer.Dispose();
                }

                // A finalized project has no setups left to undo.
                _previousSetups.Clear();
            }
            catch (Exception e)
            {
                _logger.Error("Finalize failed", e);
                MessageBox.Show("Unable to finalize project.", "Error");
            }
        }

        /// <summary>
        /// Column headings cut to the same widths as PrintTextOutput's values, e.g. "Dist. Corrr."
        /// becomes "Dist. Cor" and "Angle1" gets three trailing spaces, while the height heading
        /// keeps 12 characters. withIndexErr adds the index-error heading that
        /// PrintObservationsToFile's rows fill.
        /// </summary>
        private string HeaderText(bool withIndexErr)
        {
            string txt = "";
            _stringPad = _stringCutHeight;
            if (withIndexErr)
            {
                string s1 = "Angle1";
                string s2 = "Angle2";
                string s3 = "Index Err.";
                string s4 = "Dist.";
                string s5 = "Dist. Corrr.";
                string s6 = "Height Diff.";

                s1 = s1.PadRight(_stringPad).Substring(0, _stringCut);
                s2 = s2.PadRight(_stringPad).Substring(0, _stringCut);
                s3 = s3.PadRight(_stringPad).Substring(0, _stringCut);
                s4 = s4.PadRight(_stringPad).Substring(0, _stringCut);
                s5 = s5.PadRight(_stringPad).Substring(0, _stringCut);
                s6 = s6.PadRight(_stringPad).Substring(0, _stringCutHeight);

                txt = s1 + " " + s2 + " " + s3 + " " + s4 + " " + s5 + " " + s6;
            }
            else
            {
                string s1 = "Angle1";
                string s2 = "Angle2";
                string s3 = "Dist.";
                string s4 = "Dist. Corrr.";
                string s5 = "Height Diff.";
                s1 = s1.PadRight(_stringPad).Substring(0, _stringCut);
                s2 = s2.PadRight(_stringPad).Substring(0, _stringCut);
                s3 = s3.PadRight(_stringPad).Substring(0, _stringCut);
                s4 = s4.PadRight(_stringPad).Substring(0, _stringCut);
                s5 = s5.PadRight(_stringPad).Substring(0, _stringCutHeight);


                txt = s1 + " " + s2 + " " + s3 + " " + s4 + " " + s5;
            }

            txt += "\r\n";
            return txt;
        }

        /// <summary>
        /// A leading "!" marks a disabled round. Distances are printed only on the first row (index
        /// 0). A non-zero indexError adds the index-error column.
        /// </summary>
        private string PrintTextOutput(double rawAngleVanFace1, double rawAngleVanFace2, double indexError,
            double rawDistanceVan,
            double distCorr, double heightDiff, int index, bool enabled)
        {
            string txt = enabled ? "" : "!";
            string s1;
            string s2;
            string s3;
            string s4 = "";
            string s5 = "";
            _stringPad = _stringCutHeight;
            // Five decimals: an angle like 100.01234 exactly fills the 9-character column, and
            // longer ones lose trailing digits.
            s1 = rawAngleVanFace1.ToString("F5");
            s2 = rawAngleVanFace2.ToString("F5");
            string s6 = heightDiff.ToString("F5");
            s1 = s1.PadRight(_stringPad).Substring(0, _stringCut);
            s2 = s2.PadRight(_stringPad).Substring(0, _stringCut);
            s6 = s6.PadRight(_stringPad).Substring(0, _stringCutHeight);

            if (indexError != 0) //Til print af resultat med dif fejlindex
            {
                string s3err = indexError.ToString("F5");
                if (index == 0)
                {
                    s4 = rawDistanceVan.ToString("F4");
                    s5 = distCorr.ToString("F4");
                }

                s3err = s3err.PadRight(_stringPad).Substring(0, _stringCut);
                s4 = s4.PadRight(_stringPad).Substring(0, _stringCut);
                s5 = s5.PadRight(_stringPad).Substring(0, _stringCut);

                txt = txt + s1 + " " + s2 + " " + s3err + " " + s4 + " " + s5 + " " +
                      s6;
            }
            else if (index == 0 && distCorr != -1)
            {
                // Without an index error, the first row shows raw and corrected distances unless
                // distCorr is −1.
                s4 = rawDistanceVan.ToString("F4");
                s4 = s4.PadRight(_stringPad).Substring(0, _stringCut);
                s5 = distCorr.ToString("F4");
                s5 = s5.PadRight(_stringPad).Substring(0, _stringCut);

                txt = txt + s1 + " " + s2 + " " + s4 + " " + s5 + " " + s6;
            }
            else
            {
                // Here the first row prints only the raw distance with two decimals, and other
                // rows get a blank distance column.
                if (index == 0)
                {
                    s4 = rawDistanceVan.ToString("F2");
                    s4 = s4.PadRight(_stringPad).Substring(0, _stringCut);
                }
                else
                {
                    s4 = s4.PadRight(_stringPad).Substring(0, _stringCut);
                }

                txt = txt + s1 + " " + s2 + " " + s4 + " " + s6;
            }

            return txt + "\r\n";
        }

        /// <summary>
        /// Appends one timestamped line to the math log after rolling it if it is too big; failures
        /// go to the error log and are not thrown.
        /// </summary>
        public void MathLog_Log(string log)
        {
            try
            {
                string MathLogFile = Resources.LogMathPath;
                CheckAndRollLog(MathLogFile);
                using (var MathLog = new StreamWriter(MathLogFile, true))
                {
                    MathLog.WriteLine($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {log}");
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to MathLog", ex);
            }
        }

        /// <summary>
        /// Dumps the Init settings and each included round's faces and angle differences. The angle
        /// lists hold included rounds only, so a separate counter indexes them, and measureList
        /// must be filtered the same way as in CalculateControls.
        /// </summary>
        private void MathLog_LogInitAndRound(List<MeasureDataGridViewModel> measureList, List<double> angleDifferencesVan1, List<double> angleDifferencesVan2)
        {
            try
            {
                string MathLogFile = Resources.LogMathPath;
                CheckAndRollLog(MathLogFile);
                using (var MathLog = new StreamWriter(MathLogFile, true))
                {
                    MathLog.WriteLine($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] === Init and Round Data ===");
                    
                    // Init section
                    MathLog.WriteLine($"Init Values:");
                    MathLog.WriteLine($"Prnr1: {Init.Prnr1}");
                    MathLog.WriteLine($"Prnr2: {Init.Prnr2}");
                    MathLog.WriteLine($"TargetHeightVan1: {Init.TargetHeightVan1}");
                    MathLog.WriteLine($"TargetHeightVan2: {Init.TargetHeightVan2}");
                    MathLog.WriteLine($"EarthCurvation: {Init.EarthCurvation}");
                    
                    MathLog.WriteLine($"");
                    
                    // Control section
                    MathLog.WriteLine($"AngleError: {(Init.UsePrecision ? Init.AngleErrorConstantPrec : Init.AngleErrorConstant)}");
                    
                    MathLog.WriteLine($"");
                    
                    MathLog.WriteLine($"Control Values:");
                    MathLog.WriteLine($"AnglesCriteria: {PrintObservation.AnglesControlCriteria}");
                    
                    MathLog.WriteLine($"");
                    
                    // Static section
                    MathLog.WriteLine($"Static Values:");
                    MathLog.WriteLine($"Corrected Dist Van1: {_correctedDistanceVan1}");
                    MathLog.WriteLine($"Corrected Dist Van2: {_correctedDistanceVan2}");
                    
                    MathLog.WriteLine("\n\n");
                    
                    // Print computed AngleDifferences for each round; the lists hold enabled rounds only
                    int enabled = 0;
                    for (int i = 0; i < PrintObservation.Rounds.Count; i++)
                    {
                        MeasureRound round = PrintObservation.Rounds[i];
                        if (measureList.Count <= 0 || measureList[i].Enabled)
                        {
                            MathLog.WriteLine($"Observation {i + 1}:");
                            MathLog.WriteLine($"PPM: {_ppm}");
                            MathLog.WriteLine($"");
                            MathLog.WriteLine($"Van1 - Distance: {round.DistanceVan1}");
                            MathLog.WriteLine($"Van2 - Distance: {round.DistanceVan2}");
                            MathLog.WriteLine($"");

                            MathLog.WriteLine($"Van1 - Angle1: {round.Van1.Face1}");
                            MathLog.WriteLine($"Van1 - Angle2: {round.Van1.Face2}");

                            MathLog.WriteLine($"Van2 - Angle1: {round.Van2.Face1}");
                            MathLog.WriteLine($"Van2 - Angle2: {round.Van2.Face2}");

                            MathLog.WriteLine($"");
                            MathLog.WriteLine($"Van1 - AngleDiff: {angleDifferencesVan1[enabled]}");
                            MathLog.WriteLine($"Van2 - AngleDiff: {angleDifferencesVan2[enabled]}");

                            MathLog.WriteLine($"");
                            MathLog.WriteLine($"AngleDiff: {_anglesDifferences[enabled++]}");
                            
                            MathLog.WriteLine($"\n");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to MathLog_LogInitAndRound", ex);
            }
        }
        
        /// <summary>
        /// Runs GetHorizontalDistance again with the log writer to record its steps, then logs the
        /// controls and criteria. The criterion lines recompute their products from Init and the
        /// corrected distances, so they match CalculateControls as long as neither changed in
        /// between.
        /// </summary>
        private void MathLog_LogPrintObservation()
        {
            try
            {
                string MathLogFile = Resources.LogMathPath;
                CheckAndRollLog(MathLogFile);
                using (var MathLog = new StreamWriter(MathLogFile, true))
                {
                    MathLog.WriteLine($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] === Print Observation Controls ===");
                    
                    // Log DistanceControlValueVan1 and DistanceControlValueVan2 calculation steps
                    if (PrintObservation.Rounds.Count > 0)
                    {
                        MathLog.WriteLine($"CorrectedDistanceVan1 = {_correctedDistanceVan1}");
                        MathLog.WriteLine($"CorrectedDistanceVan2 = {_correctedDistanceVan2}");
                        MathLog.WriteLine($"Round 1: DistanceVan1 = {PrintObservation.Rounds[0].DistanceVan1}");
                        MathLog.WriteLine($"Round 1: DistanceVan2 = {PrintObservation.Rounds[0].DistanceVan2} (Not used)");
                        
                        MathLog.WriteLine($"DistanceControlValueVan1 Calculation Process:");
                        GetHorizontalDistance(_correctedDistanceVan1, PrintObservation.Rounds[0].DistanceVan1, PrintObservation.Rounds[0].Van1.Face1, 
                            PrintObservation.Rounds[0].Van1.Face2, MathLog);
                        
                        MathLog.WriteLine($"DistanceControlValueVan2 Calculation Process:");
                        GetHorizontalDistance(_correctedDistanceVan2, PrintObservation.Rounds[0].DistanceVan1, PrintObservation.Rounds[0].Van2.Face1, 
                            PrintObservation.Rounds[0].Van2.Face2, MathLog);

                        MathLog.WriteLine($"");
                        MathLog.WriteLine($"DistanceControlValueVan1 = {PrintObservation.DistanceControlValueVan1}");
                        MathLog.WriteLine($"DistanceControlValueVan2 = {PrintObservation.DistanceControlValueVan2}");
                    }

                    MathLog.WriteLine($"");
                    
                    MathLog.WriteLine($"Biggest heightDiff - RoundControlVan1 = {PrintObservation.RoundControlVan1}");
                    MathLog.WriteLine($"Biggest heightDiff - RoundControlVan2 = {PrintObservation.RoundControlVan2}");
                    MathLog.WriteLine($"Biggest meanSightDiff - RoundsControlValue = {PrintObservation.RoundsControlValue}");
                    MathLog.WriteLine($"");

                    MathLog.WriteLine($"AnglesControlValue Calculation Process:");
                    MathLog.WriteLine($"  Step 1 - Sum of angle differences: {_anglesDifferences.Sum():F6}");
                    MathLog.WriteLine($"  Step 2 - Mean: {_anglesDifferences.Sum():F6} / {_anglesDifferences.Count} = {_anglesDifferences.Sum() / _anglesDifferences.Count:F6}");
                    MathLog.WriteLine($"  Step 3 - Absolute value: Abs({_anglesDifferences.Sum() / _anglesDifferences.Count:F6}) = {PrintObservation.AnglesControlValue:F6}");
                    
                    MathLog.WriteLine($"");
                    
                    MathLog.WriteLine($"SampleStandardDev Calculation Process:");
                    var sampleStDev = SampleStandardDeviation(_anglesDifferences, MathLog);
                    
                    MathLog.WriteLine($"StandardDeviationMM Calculation Process:");
                    MathLog.WriteLine($"  Step 1 - Sample std dev: {sampleStDev:F6}");
                    MathLog.WriteLine($"  Step 2 - Convert to radians: π * {sampleStDev:F6} / 200 = {Math.PI * sampleStDev / 200:F8}");
                    MathLog.WriteLine($"  Step 3 - Sin calculation: Sin({Math.PI * sampleStDev / 200:F8}) = {Math.Sin(Math.PI * sampleStDev / 200):F8}");
                    MathLog.WriteLine($"  Step 4 - Convert to mm: 1000 * {Math.Sin(Math.PI * sampleStDev / 200):F8} * 100 = {PrintObservation.StandardDeviationMM:F3}");
                    
                    MathLog.WriteLine($"");
                    
                    MathLog.WriteLine($"Control Criteria Calculations:");
                    
                    // RoundControlCriteriaVan1
                    MathLog.WriteLine($"RoundControlCriteriaVan1 Calculation Process:");
                    MathLog.WriteLine($"  Precision mode: {(Init.UsePrecision ? "High precision" : "Standard precision")}");
                    var errorVan1 = Init.UsePrecision ? Init.RoundCheckErrorConstantPrec : Init.RoundCheckErrorConstant;
                    MathLog.WriteLine($"  Error constant: {errorVan1:F6}");
                    MathLog.WriteLine($"  Step 1 - Multiply: {_correctedDistanceVan1:F3} * {errorVan1:F6} = {_correctedDistanceVan1 * errorVan1:F6}");
                    MathLog.WriteLine($"  Step 2 - Divide by 100: {_correctedDistanceVan1 * errorVan1:F6} / 100 = {_correctedDistanceVan1 * errorVan1 / 100:F6}");
                    MathLog.WriteLine($"  Result - RoundControlCriteriaVan1 = {PrintObservation.RoundControlCriteriaVan1:F6}");
                    
                    // RoundControlCriteriaVan2
                    MathLog.WriteLine($"RoundControlCriteriaVan2 Calculation Process:");
                    MathLog.WriteLine($"  Precision mode: {(Init.UsePrecision ? "High precision" : "Standard precision")}");
                    var errorVan2 = Init.UsePrecision ? Init.RoundCheckErrorConstantPrec : Init.RoundCheckErrorConstant;
                    MathLog.WriteLine($"  Error constant: {errorVan2:F6}");
                    MathLog.WriteLine($"  Step 1 - Multiply: {_correctedDistanceVan2:F3} * {errorVan2:F6} = {_correctedDistanceVan2 * errorVan2:F6}");
                    MathLog.WriteLine($"  Step 2 - Divide by 100: {_correctedDistanceVan2 * errorVan2:F6} / 100 = {_correctedDistanceVan2 * errorVan2 / 100:F6}");
                    MathLog.WriteLine($"  Result - RoundControlCriteriaVan2 = {PrintObservation.RoundControlCriteriaVan2:F6}");
                    
                    // RoundsControlCriteria
                    MathLog.WriteLine($"RoundsControlCriteria Calculation Process:");
                    MathLog.WriteLine($"  Precision mode: {(Init.UsePrecision ? "High precision" : "Standard precision")}");
                    var errorRounds = Init.UsePrecision ? Init.RoundsCheckErrorConstantPrec : Init.RoundsCheckErrorConstant;
                    MathLog.WriteLine($"  Error constant: {errorRounds:F6}");
                    MathLog.WriteLine($"  Step 1 - Multiply: {_correctedDistanceVan2:F3} * {errorRounds:F6} = {_correctedDistanceVan2 * errorRounds:F6}");
                    MathLog.WriteLine($"  Step 2 - Divide by 100: {_correctedDistanceVan2 * errorRounds:F6} / 100 = {_correctedDistanceVan2 * errorRounds / 100:F6}");
                    MathLog.WriteLine($"  Result - RoundsControlCriteria = {PrintObservation.RoundsControlCriteria:F6}");
                    
                    // AnglesControlCriteria
                    MathLog.WriteLine($"AnglesControlCriteria Calculation Process:");
                    MathLog.WriteLine($"  Precision mode: {(Init.UsePrecision ? "High precision" : "Standard precision")}");
                    var errorAngles = Init.UsePrecision ? Init.AngleErrorConstantPrec : Init.AngleErrorConstant;
                    MathLog.WriteLine($"  Error constant: {errorAngles:F6}");
                    MathLog.WriteLine($"  Step 1 - Multiply: {_correctedDistanceVan2:F3} * {errorAngles:F6} = {_correctedDistanceVan2 * errorAngles:F6}");
                    MathLog.WriteLine($"  Step 2 - Divide by 100: {_correctedDistanceVan2 * errorAngles:F6} / 100 = {_correctedDistanceVan2 * errorAngles / 100:F6}");
                    MathLog.WriteLine($"  Result - AnglesControlCriteria = {PrintObservation.AnglesControlCriteria:F6}");
                    
                    // DistanceControlCriteria
                    MathLog.WriteLine($"DistanceControlCriteria Calculation Process:");
                    MathLog.WriteLine($"  Precision mode: {(Init.UsePrecision ? "High precision" : "Standard precision")}");
                    var errorDistance = Init.UsePrecision ? Init.DistanceCheckConstantPrec : Init.DistanceCheckConstant;
                    MathLog.WriteLine($"  Error constant: {errorDistance:F6}");
                    MathLog.WriteLine($"  Step 1 - Multiply: {errorDistance:F6} * {CurrentDist:F3} = {errorDistance * CurrentDist:F6}");
                    MathLog.WriteLine($"  Step 2 - Divide by 100: {errorDistance * CurrentDist:F6} / 100 = {errorDistance * CurrentDist / 100:F6}");
                    MathLog.WriteLine($"  Result - DistanceControlCriteria = {PrintObservation.DistanceControlCriteria:F6}");
                    
                    MathLog.WriteLine($"Distance Control Value Calculations:");
                    MathLog.WriteLine($"  Step 1 - Van1 distance control value: {PrintObservation.DistanceControlValueVan1:F6}");
                    MathLog.WriteLine($"  Step 2 - Van2 distance control value: {PrintObservation.DistanceControlValueVan2:F6}");
                    MathLog.WriteLine($"  Step 3 - Absolute difference: Abs({PrintObservation.DistanceControlValueVan1:F6} - {PrintObservation.DistanceControlValueVan2:F6}) = {Math.Abs(PrintObservation.DistanceControlValueVan1 - PrintObservation.DistanceControlValueVan2):F6}");
                    // Assigns DistanceControlValueTotal again from the same two values, which
                    // leaves it as CalculateControls set it.
                    PrintObservation.DistanceControlValueTotal = Math.Abs(PrintObservation.DistanceControlValueVan1 - PrintObservation.DistanceControlValueVan2);
                    MathLog.WriteLine($"  Result - DistanceControlValueTotal = {PrintObservation.DistanceControlValueTotal:F6}");
                    
                    MathLog.WriteLine($"");
                    MathLog.WriteLine($"SignedFromVan: {MainForm.SignedFromVan} - Direction: {MainForm.Direction}");
                    MathLog.WriteLine($"DeltaH: {PrintObservation.DeltaH}");
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to MathLog_LogPrintObservation", ex);
            }
        }

        /// <summary>
        /// Renames the file once it exceeds maxSizeBytes (5242880 by default, 5 × 1024 × 1024), so
        /// the next append starts a new one. Example: "math.log" becomes "math_backup_" plus a
        /// yyyyMMdd_HHmmss stamp plus ".log" in the same folder.
        /// </summary>
        private void CheckAndRollLog(string fileName, long maxSizeBytes = 5242880)
        {
            if (!File.Exists(fileName)) return;

            var fileInfo = new FileInfo(fileName);
            if (fileInfo.Length <= maxSizeBytes) return;

            string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            string newFileName = Path.GetFileNameWithoutExtension(fileName) + "_backup_" + timestamp + Path.GetExtension(fileName);
            string newFilePath = Path.Combine(Path.GetDirectoryName(fileName), newFileName);
            System.IO.File.Move(fileName, newFilePath);
        }
    }
}
