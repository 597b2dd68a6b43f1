using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TrigLevelling.Enums;
using TrigLevelling.Models;
using TrigLevelling.Properties;
using Xunit;

namespace TrigLevelling.Tests
{
    /// <summary>
    /// The rules the levelling jobs rest on: the height and angle formulas, the corrected
    /// distance, the height sign, the per-project log and its undo, the van after a setup, and
    /// how Delete last head cuts the files back. Expected values are worked out by hand.
    /// </summary>
    [Collection("Program working folder")]
    public class LevellingRulesTests : IDisposable
    {
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        private const double Radius = 6371000, Refraction = 0.13;
        private readonly string _previousFolder = Environment.CurrentDirectory;

        public LevellingRulesTests()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var settings = Path.GetTempFileName();
            File.WriteAllLines(settings, new[] { "EarthCurvation=6371000", "Refraction=0.13", "prnr1=0.01", "prnr2=0.02", "prnr3=0.03" });
            Init.SetVariables(false, settings);
        }

        public void Dispose()
        {
            Init.SetVariables(false, "Init.txt");
            Environment.CurrentDirectory = _previousFolder;
        }

        private static string NewFileName() => Resources.ResultsFolder + "h9r" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".txt";

        private static string LogOf(Project project) => Resources.ResultsLogFolder + Path.GetFileNameWithoutExtension(project.FileName) + ".txt";

        [Fact]
        public void GetHeightDifference_IsTheVerticalComponentOfTheCorrectedSlopeMinusTargetHeightPlusCurvatureAndRefraction()
        {
            // Level sight (100 gon in both faces): no vertical component; only the target height
            // and the (1 - k) / 2R * horizontal² term, 0.87 / 12742000 * 100² = 0.00068278 m.
            Assert.Equal(-1.5 + 0.87 / 12742000 * 100 * 100, MeasureRound.GetHeightDifference(1.5, 100, 300, 100, 0, 0), 9);

            // 45° zenith, the 1 mgon index error cancels between the faces. The slope distance gets
            // the prism constant, then 10 ppm: 100.03 * 1.00001.
            var d = 100.03 * 1.00001;
            var expected = d * Math.Sqrt(0.5) - 1.5 + (1 - Refraction) / (2 * Radius) * (d * Math.Sqrt(0.5)) * (d * Math.Sqrt(0.5));
            Assert.Equal(expected, MeasureRound.GetHeightDifference(1.5, 50.001, 350.001, 100, 10, 0.03), 9);

            // No distance: only the target height.
            Assert.Equal(-1.5, MeasureRound.GetHeightDifference(1.5, 99, 301, 0.0005, 10, 0.03));
        }

        [Fact]
        public void GetAngleCorrection_AddsTheTargetsAngleAtTheStationAndTakesOffHalfTheCentralAngle()
        {
            var round = new MeasureRound();
            double Gon(double radians) => radians * 200 / Math.PI;

            // No target height: the mean zenith angle less half the central angle of 100 m of arc.
            Assert.Equal(99.9 - Gon(Math.Asin(50 / Radius)), round.GetAngleCorrection(100, 100, 99.9, 300.1, 0, Radius), 9);

            // Level sight to a target 1 m high, 100 m off: the target is seen atan(1 / 100) higher.
            Assert.Equal(100 + Gon(Math.Atan(0.01)) - Gon(Math.Asin(50 / Radius)), round.GetAngleCorrection(100, 100, 100, 300, 1, Radius), 9);

            // No horizontal distance: no correction.
            Assert.Equal(0, round.GetAngleCorrection(100, 0.0005, 100, 300, 1, Radius));
        }

        [Fact]
        public void CorrectedDistance_AddsThePrismConstantThenThePpm_AndAMeasurementTakesTheMeanOfBothVans()
        {
            var project = new Project(NewFileName());

            project.CalculateTieInDistance(100, 10);
            Assert.Equal(100.03 + 100.03 * 0.00001, project.CurrentDist, 9);

            // Under 0.1 mm counts as no reading: the prism constant does not make it a distance.
            project.CalculateTieInDistance(0.00005, 10);
            Assert.Equal(0, project.CurrentDist);

            // A new project has 0 ppm: (100 + 0.01 + 102 + 0.02) / 2.
            project.CalculateMeasurementDistance(100, 102);
            Assert.Equal(101.015, project.CurrentDist, 9);
        }

        [Fact]
        public void ApplyHeightSign_TakesTheSignOfTheSigningVan_InvertedWhenGoingBackwards()
        {
            var apply = typeof(Project).GetMethod("ApplyHeightSign", Hidden);
            double Sign(int signedFromVan, Direction direction, int signVan1, int signVan2) =>
                (double)apply.Invoke(null, new object[] { 1.25, direction, signedFromVan, signVan1, signVan2 });

            Assert.Equal(-1.25, Sign(1, Direction.Forwards, -1, 1));
            Assert.Equal(1.25, Sign(1, Direction.Backwards, -1, 1));
            Assert.Equal(1.25, Sign(2, Direction.Forwards, -1, 1));
            Assert.Equal(-1.25, Sign(2, Direction.Backwards, -1, 1));
        }

        [Fact]
        public void LogFile_AddsUpHeightsDistancesAndSetups_AndDeleteLastSetupRestoresTheOneBefore()
        {
            var project = new Project(NewFileName());
            var update = typeof(Project).GetMethod("UpdateLogVariableFile", Hidden);
            MainForm.HasTieIn = 1;

            MainForm.Direction = Direction.Forwards;
            MainForm.SignedFromVan = 1;
            Assert.False((bool)update.Invoke(project, new object[] { 100.0, 1.25, "P1", "12" }));
            MainForm.Direction = Direction.Backwards;
            MainForm.SignedFromVan = 2;
            // Start and end point are known now.
            Assert.True((bool)update.Invoke(project, new object[] { 200.0, -0.5, "P2", "15" }));

            // The first temperature stays.
            Assert.Equal(new[] { 0.75.ToString(), "300", "2", "12", "P1", "P2", "0", "2" }, File.ReadAllLines(LogOf(project)));

            project.DeleteLastSetupUpdateLog();

            Assert.Equal(new[] { 1.25.ToString(), "100", "1", "12", "P1", "P2", "1", "1" }, File.ReadAllLines(LogOf(project)));
            // The program goes on opposite to the restored setup's direction.
            Assert.Equal(Direction.Backwards, MainForm.Direction);
            Assert.Equal(1, MainForm.SignedFromVan);
        }

        [Fact]
        public void FindVanID_SwitchesVanAfterAnEvenNumberOfSetups()
        {
            var project = new Project(NewFileName());
            int VanAfter(int setups, int lastVan)
            {
                File.WriteAllLines(LogOf(project), new[] { "0", "0", setups.ToString(), "0", "P1", "", "1", lastVan.ToString() });
                return project.FindVanID();
            }

            Assert.Equal(2, VanAfter(0, 2));
            Assert.Equal(2, VanAfter(1, 2));
            Assert.Equal(1, VanAfter(2, 2));
            Assert.Equal(2, VanAfter(3, 2));
            Assert.Equal(2, VanAfter(4, 1));
        }

        [Fact]
        public void ClearSaveFileOfLastHead_CutsBackToTheLastJournalHeader_ElseOnRequestToTheFirstTieIn()
        {
            MainForm main;
            using (new DialogAnswers())
            {
                main = new MainForm();
            }

            var header = new[] { "Created in TrigLevelling", "Initials : AB CD", "Refraction: 0.13 Earth curvation: 6371000" };
            var firstHead = new[] { "Point:    P1", "Observation result", "# P1 P2 13/12/2026 300.00 2.52535 AB1234-1" };
            var lastHead = new[] { "Refraction: 0.13 Earth curvation: 6371000", "Point:    P3" };
            var project = new Project(Path.GetFullPath(NewFileName()));
            typeof(MainForm).GetField("_project", Hidden).SetValue(main, project);
            var clear = typeof(MainForm).GetMethod("ClearSaveFileOfLastHead", Hidden);
            bool Clear(bool? toFirstTieIn) => (bool)clear.Invoke(main, new object[] { false, toFirstTieIn });
            try
            {
                File.WriteAllLines(project.FileName, header.Concat(firstHead).Concat(lastHead));
                Assert.False(Clear(null));
                Assert.Equal(header.Concat(firstHead), File.ReadAllLines(project.FileName));

                File.WriteAllLines(project.FileName, header.Concat(lastHead));
                Assert.False(Clear(false));
                Assert.Equal(header.Concat(lastHead), File.ReadAllLines(project.FileName));
                Assert.True(Clear(true));
                Assert.Equal(header, File.ReadAllLines(project.FileName));
            }
            finally
            {
                main.Dispose();
                Application.OpenForms.OfType<Browser>().ToList().ForEach(b => b.Close());
            }
        }
    }
}
