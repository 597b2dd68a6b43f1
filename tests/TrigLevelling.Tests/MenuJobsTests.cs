/*
 * Runs the menu's file, report and settings handlers on a main window that each test builds in the
 * output folder from the shipped settings, with file and message dialogs answered by scope
 * objects. Result files get random names in the results folder together with a matching log, so no
 * test meets another's files. Dispose closes the settings and browser windows that the jobs open
 * and copies the shipped settings back, because every test in the collection shares that settings
 * file.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using TrigLevelling.Enums;
using TrigLevelling.Models;
using TrigLevelling.Properties;
using Xunit;

namespace TrigLevelling.Tests
{
    /// <summary>
    /// The menu's file and settings jobs, run from their menu items on a MainForm built in the
    /// output folder, with the program's dialogs answered.
    /// </summary>
    [Collection("Program working folder")]
    public class MenuJobsTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can give back the working folder that the constructor changes.
        /// </summary>
        private readonly string _previousFolder = Environment.CurrentDirectory;
        private readonly MainForm _main;

        public MenuJobsTests()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // The working settings are overwritten with the shipped file so each window starts
            // from the same values.
            File.Copy("Init.txt", Resources.IniFilePath, true);
            // Message boxes of the start (a missing thermometer or GPS receiver) are closed.
            using (new DialogAnswers())
            {
                _main = new MainForm();
            }
        }

        public void Dispose()
        {
            _main.Dispose();
            // Settings and browser windows are forms separate from the main window, so they are
            // closed here.
            Application.OpenForms.OfType<Form>().Where(f => f is Browser || f is Init).ToList().ForEach(f => f.Close());
            // Tests such as the reset one rewrite the working settings, so they are put back for
            // the next test.
            File.Copy("Init.txt", Resources.IniFilePath, true);
            Environment.CurrentDirectory = _previousFolder;
        }

        /// <summary>A result file as New writes it, and its log after three setups, last from van 2.</summary>
        private static string ResultFile()
        {
            var path = Resources.ResultsFolder + "h9" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".txt";
            File.WriteAllLines(path, new[] { "Created in TrigLevelling", "Refraction: 0.13", "Mean corrected distance (m) 100.0000" });
            // Open shows the third log line, 3, as the setup count; afterwards SignedFromVan is 2
            // and HasTieIn is 1, matching the last two lines.
            File.WriteAllLines(Resources.ResultsLogFolder + Path.GetFileNameWithoutExtension(path) + ".txt",
                new[] { "1.5", "300", "3", "12", "P1", "", "1", "2" });
            return Path.GetFullPath(path);
        }

        private void Open(string path)
        {
            // The file dialog answer returns the given path, and the dialog answers close any
            // message box the open raises.
            using (new FileDialogAnswer(path))
            using (new DialogAnswers())
            {
                ProgramMembers.Click(_main, "MnItmOpenProject_Click");
            }
        }

        [Fact]
        public void OpenProject_TakesTheChosenFile_AndContinuesFromItsLog()
        {
            var path = ResultFile();
            // Set to Backwards first, so the assertion proves that opening changed it.
            MainForm.Direction = Direction.Backwards;

            Open(path);

            Assert.Equal(path, ProgramMembers.Field<Project>(_main, "_project").FileName);
            Assert.Equal(path, ProgramMembers.Field<Label>(_main, "LblTitleText").Text);
            Assert.Equal("Mean corrected distance (m) 100.0000", ProgramMembers.Field<Label>(_main, "LblResultLine").Text);
            Assert.Equal("3", ProgramMembers.Field<Label>(_main, "LblSetups").Text);
            Assert.Equal(Direction.Forwards, MainForm.Direction);
            Assert.Equal(2, MainForm.SignedFromVan);
            Assert.Equal(1, MainForm.HasTieIn);
        }

        [Fact]
        public void ImportRawFile_FillsTheTieInGridFromTheFilesCodes_AndReportsAnAngleUnitOtherThanGon()
        {
            Open(ResultFile());
            var raw = Path.GetFullPath("h9-" + Guid.NewGuid().ToString("N") + ".raw");
            // Key=value lines of a raw file; the serial is taken from the 55 entry, and with
            // 23=0011 the import reports no error.
            var lines = new[] { "Point=FP17", "Date=2024-05-02", "6=1.500", "55=1001", "23=0011", "30=0",
                "7=12.3456", "8=100.0000", "9=100.000", "17=212.3456", "18=300.0000",
                "7=12.3458", "8=99.9000", "9=100.000", "17=212.3458", "18=300.1000" };
            File.WriteAllLines(raw, lines);

            using (new FileDialogAnswer(raw))
            {
                ProgramMembers.Click(_main, "MnItmImportRawFile_Click");
            }

            Assert.Equal("FP17", MainForm.TieIn.Fixpoint);
            Assert.Equal("1001", MainForm.TieIn.Serial);
            Assert.False(MainForm.TieIn.Error);
            // Two rounds and the sum row; a level sight gives the target height below the station.
            var rows = ProgramMembers.Field<DataGridView>(_main, "dataGridMeasurements").DataSource as System.Collections.Generic.List<MeasureDataGridViewModel>;
            Assert.Equal(3, rows.Count);
            Assert.True(rows[2].SumRow);
            Assert.Equal(-1.5, rows[0].HeightDiffVan1, 2);

            File.WriteAllLines(raw, lines.Select(l => l == "23=0011" ? "23=0012" : l));
            using (new FileDialogAnswer(raw))
            using (var answers = new DialogAnswers())
            {
                ProgramMembers.Click(_main, "MnItmImportRawFile_Click");
                // Changing the 23 entry to 0012 makes the import close exactly one message box and
                // set the tie-in's error flag.
                Assert.Single(answers.Closed);
            }

            Assert.True(MainForm.TieIn.Error);
        }

        [Fact]
        public void ImportRawFile_PairsTheFacesUpToTheShorterList_AndGivesNoMeanWithoutAPair()
        {
            Open(ResultFile());
            var raw = Path.GetFullPath("h9-" + Guid.NewGuid().ToString("N") + ".raw");
            // Two 8 entries and one 18 entry: pairing stops at the shorter list and gives one
            // round.
            var lines = new[] { "Point=FP17", "Date=2024-05-02", "6=1.500", "30=0", "9=100.000", "8=100.0000", "18=300.0000", "8=99.9000" };
            File.WriteAllLines(raw, lines);
            using (new FileDialogAnswer(raw))
            {
                ProgramMembers.Click(_main, "MnItmImportRawFile_Click");
            }

            // One round and the sum row.
            Assert.Equal(2, (ProgramMembers.Field<DataGridView>(_main, "dataGridMeasurements").DataSource as System.Collections.Generic.List<MeasureDataGridViewModel>).Count);
            Assert.Single(MainForm.TieIn.HeightDifference);

            // Without the 18 entry nothing pairs, so the mean and the MinMaxHeightDifference stay
            // 0.
            File.WriteAllLines(raw, lines.Where(l => l != "18=300.0000"));
            using (new FileDialogAnswer(raw))
            {
                ProgramMembers.Click(_main, "MnItmImportRawFile_Click");
            }

            Assert.Equal(0, MainForm.TieIn.MeanHeightDifference);
            Assert.Equal(0, MainForm.TieIn.MinMaxHeightDifference);
        }

        [Fact]
        public void CreateErrorReport_ZipsTheLogTheSettingsAndTheMathLog()
        {
            var logFile = Path.GetFullPath("h9-report.log");
            // A file appender gives the report a log file to pack, and a throwaway project writes
            // one entry to the math log.
            var appender = new RollingFileAppender { File = logFile, Layout = new SimpleLayout() };
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);
            new Project("x.txt").MathLog_Log("report");

            // The appender is removed and closed right after, so later tests do not keep logging
            // into this file.
            ProgramMembers.Click(_main, "MnItmCreateErrorReport_Click");
            ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.RemoveAppender(appender).Close();

            using (var zip = new ZipArchive(File.OpenRead(Resources.TrigLevellingFolder + "TrigRapport.zip")))
            {
                // The names are compared sorted, so the order inside the zip does not matter;
                // exactly these three files are expected.
                Assert.Equal(new[] { Path.GetFileName(logFile), Path.GetFileName(Resources.IniFilePath), Path.GetFileName(Resources.LogMathPath) }.OrderBy(n => n),
                    zip.Entries.Select(e => e.FullName).OrderBy(n => n));
            }
            Assert.StartsWith("The ZIP Report can be found here", ProgramMembers.Field<ToolStripStatusLabel>(_main, "ToolLblStatusText").Text);
        }

        [Fact]
        public void ResetInit_ShowsTheOriginalSettings_OpenInit_TheWorkingOnes()
        {
            // Different round counts in the original and the working settings show which file each
            // menu item loads.
            File.WriteAllLines(Resources.IniOriginalFilePath, File.ReadAllLines("Init.txt").Select(l => l.StartsWith("NumberOfRounds=") ? "NumberOfRounds=4" : l));
            File.WriteAllLines(Resources.IniFilePath, File.ReadAllLines("Init.txt").Select(l => l.StartsWith("NumberOfRounds=") ? "NumberOfRounds=6" : l));

            ProgramMembers.Click(_main, "MnItmResetInit_Click");
            var reset = Application.OpenForms.OfType<Init>().Last();
            Assert.Equal(4, ProgramMembers.Field<NumericUpDown>(reset, "NumericUpDownNumberOfRounds").Value);
            // Reset loads the original values into the static settings too, not only into its
            // form.
            Assert.Equal(4, Init.NumberOfRounds);

            ProgramMembers.Click(_main, "MnItmOpenInit_Click");
            var opened = Application.OpenForms.OfType<Init>().Last();
            // Open builds a new settings window instead of reusing the reset one, and the main
            // window's rounds box takes the working file's value.
            Assert.NotSame(reset, opened);
            Assert.Equal(6, ProgramMembers.Field<NumericUpDown>(opened, "NumericUpDownNumberOfRounds").Value);
            Assert.Equal(6, ProgramMembers.Field<NumericUpDown>(_main, "NumUpDownRounds").Value);
        }
    }
}
