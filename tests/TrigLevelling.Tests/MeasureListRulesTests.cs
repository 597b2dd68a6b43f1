using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using TrigLevelling.Models;
using TrigLevelling.Properties;
using Xunit;

namespace TrigLevelling.Tests
{
    /// <summary>
    /// The rules the measure and tie-in grids rest on. The settings cancel the curvature term
    /// (Refraction 1) and the prism and ppm corrections, so a height difference is
    /// d·cos(z) − target height, and z is picked where the cosine is 1, 0.5, 0, −0.5 or −1.
    /// </summary>
    [Collection("Program working folder")]
    public class MeasureListRulesTests : IDisposable
    {
        private readonly string _previousFolder = Environment.CurrentDirectory;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "MeasureListRulesTests-" + Guid.NewGuid().ToString("N"));
        private readonly string _shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Init.txt");
        private readonly Connection _previousTieIn = MainForm.TieIn;

        public MeasureListRulesTests()
        {
            Directory.CreateDirectory(_folder);
            Environment.CurrentDirectory = _folder;
            UseSettings(false);
        }

        public void Dispose()
        {
            Project.PrintObservation = null;
            MainForm.TieIn = _previousTieIn;
            Init.SetVariables(false, _shipped);
            Environment.CurrentDirectory = _previousFolder;
            Directory.Delete(_folder, true);
        }

        private void UseSettings(bool precision, params (string Key, string Value)[] more)
        {
            var values = new Dictionary<string, string>
            {
                ["Refraction"] = "1", ["prnr1"] = "0", ["prnr2"] = "0", ["prnr3"] = "0", ["prnr4"] = "0",
                ["targetHeightVan1"] = "0.1", ["targetHeightVan2"] = "0.3",
                ["RoundCheckErrorConstant"] = "0.2", ["RoundCheckErrorConstantPrec"] = "0.1",
                ["RoundsCheckErrorConstant"] = "0.3", ["RoundsCheckErrorConstantPrec"] = "0.15",
                ["AngleErrorConstant"] = "0.4", ["AngleErrorConstantPrec"] = "0.2",
                ["DistanceCheckConstant"] = "1.0", ["DistanceCheckConstantPrec"] = "0.5",
                ["usePrecision"] = precision ? "Checked" : "Unchecked",
            };
            foreach (var (key, value) in more) values[key] = value;
            File.WriteAllLines(Resources.IniFilePath, File.ReadAllLines(_shipped)
                .Select(l => values.TryGetValue(l.Split('=')[0], out var v) ? l.Split('=')[0] + "=" + v : l));
            Init.SetVariables(false);
        }

        /// <summary>Face readings whose mean zenith angle is z gon: face 1 = z, face 2 = 400 − z.</summary>
        private static AngleFaces Zeniths(params double[] z) =>
            new AngleFaces { Face1 = z.ToList(), Face2 = z.Select(a => 400 - a).ToList() };

        private static List<MeasureDataGridViewModel> Rows(params bool[] enabled) =>
            enabled.Select(e => new MeasureDataGridViewModel(1, 1, e)).Append(MeasureDataGridViewModel.GetSumRow(0)).ToList();

        [Fact]
        public void MeasureListUpdate_AveragesTheEnabledRows_KeepsTheirSwitches_AndEndsWithTheSumRow()
        {
            // Van 1 sights van 2's target (0.3) and van 2 van 1's (0.1), over 10 m:
            // round 0: 9.7 and −10.1, mean of magnitudes 9.9; round 1: 4.7 and −5.1, 4.9;
            // round 2: 9.7 and −5.1, 7.4.
            var list = new Project("rules.txt").MeasureListUpdate(Rows(true, false),
                Zeniths(0, 200.0 / 3, 0), Zeniths(200, 400.0 / 3, 400.0 / 3), 10, 10);

            Assert.Equal(new[] { true, false, true, false }, list.Select(m => m.Enabled));
            Assert.Equal(new[] { 9.7, 4.7, 9.7 }, list.Take(3).Select(m => Math.Round(m.HeightDiffVan1, 9)));
            Assert.Equal(new[] { -10.1, -5.1, -5.1 }, list.Take(3).Select(m => Math.Round(m.HeightDiffVan2.Value, 9)));
            // The mean of rounds 0 and 2 only: (9.9 + 7.4) / 2 = 8.65; every row gets its deviation.
            Assert.Equal(new[] { 1.25, -3.75, -1.25 }, list.Take(3).Select(m => Math.Round(m.HeightDiffAvgDev, 9)));
            Assert.True(list[3].SumRow);
            Assert.Equal(8.65, list[3].HeightDiffAvg, 9);

            // Level sights: both vans are below the other's target, −0.3 and −0.1, and the
            // average keeps their sign.
            Assert.Equal(-0.2, new Project("rules.txt").MeasureListUpdate(null, Zeniths(100), Zeniths(100), 10, 10)[0].HeightDiffAvg, 9);
        }

        [Fact]
        public void MeasureListConnectionUpdate_AveragesTheSignedHeightsOfTheEnabledRows_AndEndsWithTheSumRow()
        {
            MainForm.TieIn = new Connection();
            // One station over 10 m to a 0.5 m target: 9.5, 4.5 and −0.5.
            var list = new Project("rules.txt").MeasureListConnectionUpdate(Rows(false, true), null,
                Zeniths(0, 200.0 / 3, 100), 10, 0.5, 0);

            Assert.Equal(new[] { false, true, true, false }, list.Select(m => m.Enabled));
            Assert.Equal(new[] { 9.5, 4.5, -0.5 }, list.Take(3).Select(m => Math.Round(m.HeightDiffAvg, 9)));
            Assert.All(list.Take(3), m => Assert.Null(m.HeightDiffVan2));
            // (4.5 − 0.5) / 2 = 2.0.
            Assert.Equal(new[] { 7.5, 2.5, -2.5 }, list.Take(3).Select(m => Math.Round(m.HeightDiffAvgDev, 9)));
            Assert.True(list[3].SumRow);
            Assert.Equal(2.0, list[3].HeightDiffAvg, 9);

            // From van 1 the grid takes van 1's tie-in prism (prnr3), as the data file does:
            // 10.5 − 0.5.
            UseSettings(false, ("prnr3", "0.5"));
            Assert.Equal(10.0, new Project("rules.txt").MeasureListConnectionUpdate(null, Constants.Sensor1,
                Zeniths(0), 10, 0.5, 0)[0].HeightDiffVan1, 9);
        }

        [Theory]
        [InlineData(false, 0.02, 0.03, 0.04, 0.1)]
        [InlineData(true, 0.01, 0.015, 0.02, 0.05)]
        public void CalculateControls_ComparesTheEnabledRounds_WithTheModesCriteria(bool precision,
            double roundCriteria, double roundsCriteria, double anglesCriteria, double distanceCriteria)
        {
            UseSettings(precision);
            var project = new Project("rules.txt");
            // Van 1 heights 9.7, −10.3, 4.7; van 2 −10.1, 9.9, −0.1; means of magnitudes 9.9, 10.1, 2.4.
            AngleFaces van1 = Zeniths(0, 200, 200.0 / 3), van2 = Zeniths(200, 0, 100);
            project.CalculateMeasurementDistance(10, 10);
            project.InitializePrintObservation(van1, 10, van2, 10);
            Observation controls = Project.PrintObservation;

            // Round 1 switched off: the spreads of rounds 0 and 2.
            project.CalculateControls(project.MeasureListUpdate(Rows(true, false, true), van1, van2, 10, 10));
            Assert.Equal(5.0, controls.RoundControlVan1, 9);
            Assert.Equal(10.0, controls.RoundControlVan2, 9);
            Assert.Equal(7.5, controls.RoundsControlValue, 9);

            // A criterion is the distance (10 m) times the mode's constant / 100.
            Assert.Equal(roundCriteria, controls.RoundControlCriteriaVan1, 9);
            Assert.Equal(roundCriteria, controls.RoundControlCriteriaVan2, 9);
            Assert.Equal(roundsCriteria, controls.RoundsControlCriteria, 9);
            Assert.Equal(anglesCriteria, controls.AnglesControlCriteria, 9);
            Assert.Equal(distanceCriteria, controls.DistanceControlCriteria, 9);

            // No grid rows yet: every round counts.
            project.CalculateControls(new List<MeasureDataGridViewModel>());
            Assert.Equal(20.0, controls.RoundControlVan1, 9);
            Assert.Equal(20.0, controls.RoundControlVan2, 9);
            Assert.Equal(7.7, controls.RoundsControlValue, 9);
        }

        [Fact]
        public void PrintObservationsToFile_WritesVan2WithItsOwnPrism_AndTheControlsAngleChecks_AndAMeanForAnUnsavedObservation()
        {
            UseSettings(false, ("prnr2", "0.5"));
            var project = new Project("rules.txt");
            AngleFaces van1 = Zeniths(50, 50), van2 = Zeniths(100, 120);
            project.CalculateMeasurementDistance(10, 10);
            project.InitializePrintObservation(van1, 10, van2, 10);
            var rows = project.MeasureListUpdate(Rows(true, true), van1, van2, 10, 10);
            project.CalculateControls(rows);
            List<double?> Checks() => project.MeasureListUpdate(rows, van1, van2, 10, 10).Take(2).Select(m => m.AngleCheck).ToList();
            var checks = Checks();

            // Not saved (Printed is false): written with no round counted.
            project.PrintObservationsToFile(rows);

            var lines = File.ReadAllLines("rules.txt");
            // The mean of 10 and 10.5, as on the screen.
            Assert.Contains($"Mean corrected distance (m) {project.CurrentDist:F4}", lines);
            Assert.Contains($"Mean rounds height difference (m): {0:F5}", lines);
            // Each van's angles are corrected with its own face readings, as in the controls.
            Assert.All(checks, c => Assert.NotNull(c));
            Assert.Equal(checks, Checks());
        }

        [Fact]
        public void DataGridMedianCheck_TurnsOnTheRowNearestTheMean_OnlyWhenEveryRowIsOff()
        {
            // Only the grid list is used, so the window itself is not built.
            var main = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
            GC.SuppressFinalize(main);
            FieldInfo measureList = typeof(MainForm).GetField("_measureList", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo check = typeof(MainForm).GetMethod("DataGridMedianCheck", BindingFlags.NonPublic | BindingFlags.Instance);
            List<MeasureDataGridViewModel> Grid(bool firstOn) => new List<MeasureDataGridViewModel>
            {
                new MeasureDataGridViewModel(1.0, firstOn), new MeasureDataGridViewModel(1.2, false),
                new MeasureDataGridViewModel(1.5, false), MeasureDataGridViewModel.GetSumRow(0),
            };

            // The mean of 1.0, 1.2 and 1.5 (the sum row left out) is 1.233: the 1.2 row comes back.
            measureList.SetValue(main, Grid(false));
            check.Invoke(main, null);
            Assert.Equal(new[] { false, true, false, false }, ((List<MeasureDataGridViewModel>)measureList.GetValue(main)).Select(m => m.Enabled));

            measureList.SetValue(main, Grid(true));
            check.Invoke(main, null);
            Assert.Equal(new[] { true, false, false, false }, ((List<MeasureDataGridViewModel>)measureList.GetValue(main)).Select(m => m.Enabled));
        }
    }
}
