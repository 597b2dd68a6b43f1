/*
 * Drives the main window end to end on two simulated stations through its private handlers,
 * reached by reflection helpers, while a scope object answers the modal dialogs. StartWithTieIn
 * resets static state, copies the shipped settings, creates a project, connects both vans and
 * measures a tie-in. Each job runs in the background and reports through the status label, so
 * every step waits on that text before asserting. Both tests close the main window and any browser
 * windows and restore the working folder, because the tests of this collection share that folder
 * and are not run in parallel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TrigLevelling.Models;
using TrigLevelling.Properties;
using Xunit;

namespace TrigLevelling.Tests
{
    /// <summary>
    /// The measuring jobs of the main window on the two simulated stations: New connects the vans,
    /// a tie-in is measured and saved, then the reciprocal measurement runs from the Measure button.
    /// </summary>
    [Collection("Program working folder")]
    public class MeasureJobsTests
    {
        /// <summary>
        /// The status label is where the background jobs report, so the tests wait on its text and
        /// assert it.
        /// </summary>
        private static string Status(MainForm main) => ProgramMembers.Field<ToolStripStatusLabel>(main, "ToolLblStatusText").Text;

        private static T Member<T>(MainForm main, string name) => ProgramMembers.Field<T>(main, name);

        private static List<MeasureDataGridViewModel> Rows(MainForm main) => Member<List<MeasureDataGridViewModel>>(main, "_measureList");

        /// <summary>
        /// New with the prompt answered (it connects van 1, whose connection connects van 2),
        /// Connect vans, then a tie-in from van 1 on point P1 as the map's tie-in dialog hands it on.
        /// </summary>
        private static MainForm StartWithTieIn(string name)
        {
            // Relative paths such as Init.txt resolve against the test output folder; the copy
            // overwrites the working settings so each start sees the shipped values.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy("Init.txt", Resources.IniFilePath, true);
            // As at the program's start: no connection handlers yet, direction not set.
            Constants.OnConnectionVan1 = Constants.OnConnectionVan2 = false;
            // These fields are static and outlive a window, so values left by an earlier test
            // would otherwise carry into this one.
            MainForm.Direction = default;
            // The answers fill the text boxes of the prompts New shows: the file name, both sets
            // of initials and the project name. They apply only inside this scope.
            using (new DialogAnswers(("TbFileName", name), ("TbInitials1", "AB"), ("TbInitials2", "CD"), ("TbProjectName", "Line 7")))
            {
                var main = new MainForm();
                ProgramMembers.Click(main, "MnItmNew_Click");
                ProgramMembers.Click(main, "BtnConnectVans_Click");
                // Van 2 is connected from van 1's connection in the background, so messages are
                // pumped until the second station shows Connected.
                ProgramMembers.PumpUntil(() => Member<ToolStripStatusLabel>(main, "ToolLblStation2Text").Text == "Connected");
                TieIn(main, "P1", "RdBtnVan1");
                return main;
            }
        }

        /// <summary>Tie In, then the map's tie-in dialog answered for the van and the point, as the map hands it on.</summary>
        private static void TieIn(MainForm main, string point, string vanButton)
        {
            ProgramMembers.Click(main, "BtnTieIn_Click");
            // The tie-in dialog is built directly for the point instead of through the map.
            // Checking the van's radio button and pressing measure fill it before it is handed to
            // DoTieIn.
            using (var connect = new ConnectForm(point))
            {
                ProgramMembers.Field<RadioButton>(connect, vanButton).Checked = true;
                ProgramMembers.Click(connect, "RdBtnVan_Click");
                ProgramMembers.Click(connect, "BtnMeasureControlPoint_Click");
                main.DoTieIn(connect);
            }
            // The tie-in search runs in the background; its end shows only in the status text.
            Pump(main, "Search finished");
        }

        /// <summary>
        /// Pumps messages until the status equals any of the given texts, so a failed run also ends
        /// the wait and is caught by the next assertion.
        /// </summary>
        private static void Pump(MainForm main, params string[] statuses) => ProgramMembers.PumpUntil(() => statuses.Contains(Status(main)));

        /// <summary>
        /// The log lies in the results log folder under the project's file name with a .txt
        /// extension. Its first three lines hold the height, the distance and the setup count, as
        /// Boxes and the assertions compare them.
        /// </summary>
        private static string[] LogLines(Project project) =>
            File.ReadAllLines(Resources.ResultsLogFolder + Path.GetFileNameWithoutExtension(project.FileName) + ".txt");

        /// <summary>
        /// Joins the height, distance and setup labels, the same three values as the log's first
        /// lines, so one string comparison checks all three.
        /// </summary>
        private static string Boxes(MainForm main) =>
            string.Join("|", new[] { "LblHeight", "LblDist", "LblSetups" }.Select(l => Member<Label>(main, l).Text));

        [Fact]
        public void Measure_RunsTheRoundsShowsTheResult_AddsRounds_TogglesRows_AndStops()
        {
            var previousFolder = Environment.CurrentDirectory;
            // A random eight-character suffix gives each run its own result file and log.
            using (var main = StartWithTieIn("h8" + Guid.NewGuid().ToString("N").Substring(0, 8)))
            using (new DialogAnswers())
            {
                try
                {
                    // Init's three tie-in rounds and the sum row; one more round added to the tie-in.
                    Assert.Equal(4, Rows(main).Count);
                    // After one added round the tie-in grid holds four rounds and the sum row.
                    Member<NumericUpDown>(main, "NumUpDownAddRounds").Value = 1;
                    ProgramMembers.Click(main, "BtnAddRounds_Click");
                    Pump(main, "Search finished");
                    Assert.Equal(5, Rows(main).Count);
                    // Saving writes the tie-in to the result file and the log before the
                    // reciprocal measurement starts.
                    ProgramMembers.Click(main, "BtnSave_Click");

                    // With two rounds set, the grid afterwards holds two rounds and the sum row.
                    Member<NumericUpDown>(main, "NumUpDownRounds").Value = 2;
                    ProgramMembers.Click(main, "BtnMeasure_Click");
                    Pump(main, "Measuring finished", "Measuring failed");

                    Assert.Equal("Measuring finished", Status(main));
                    // geometry.ini: both slope distances 152.4310 m, at the simulated air's 7.7 ppm;
                    // van 1 sees its prism 0.1275 m up, a zenith angle of 99.947 gon.
                    Assert.Equal("152.432", Member<Label>(main, "LblDistRound").Text);
                    Assert.Equal("OK", Member<Label>(main, "LblDistChk").Text);
                    Assert.Equal("99.947", Member<Label>(main, "LblAngleRound").Text);
                    // Every simulated round is the same, so the angle differences do not scatter.
                    Assert.Equal("0.00000", Member<ToolStripStatusLabel>(main, "ToolLblStdDevText").Text);
                    var rows = Rows(main);
                    Assert.Equal(3, rows.Count);
                    // Both rounds pass the height tolerance, and because the rounds are identical,
                    // the sum row's average equals the first round's.
                    Assert.All(rows.Take(2), r => Assert.True(r.Enabled && r.HeightDevTolerable));
                    Assert.Equal(rows[0].HeightDiffAvg, rows[2].HeightDiffAvg, 9);

                    // Switching both rounds off leaves nothing in the sum; one back on restores it.
                    var grid = Member<DataGridView>(main, "dataGridMeasurements");
                    // The click handler is private, so it is invoked by reflection on column 1 of
                    // row 0, then row 1, then row 0 again, which ends with round 0 on and round 1
                    // off.
                    foreach (var row in new[] { 0, 1, 0 })
                    {
                        main.GetType().GetMethod("DataGridMeasurements_CellClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                            .Invoke(main, new object[] { grid, new DataGridViewCellEventArgs(1, row) });
                        if (row == 1) Assert.Equal(0, Rows(main)[2].HeightDiffAvg);
                    }
                    Assert.Equal(new[] { true, false }, Rows(main).Take(2).Select(r => r.Enabled));
                    Assert.Equal(rows[2].HeightDiffAvg, Rows(main)[2].HeightDiffAvg, 9);

                    // The add-rounds count is still 1 from the tie-in, so one more round is
                    // measured, giving three rounds and the sum row.
                    ProgramMembers.Click(main, "BtnAddRounds_Click");
                    Pump(main, "Measuring finished", "Measuring failed");
                    Assert.Equal(4, Rows(main).Count);

                    ProgramMembers.Click(main, "BtnMeasure_Click");
                    // Measure starts the background worker and sets the status at once; Stop then
                    // empties the grid and resets the distance label before the worker ends.
                    Assert.Equal("Measuring...", Status(main));
                    ProgramMembers.Click(main, "BtnStop_Click");
                    Assert.Empty(Rows(main));
                    Assert.Equal("-", Member<Label>(main, "LblDistRound").Text);
                    // The pass under way stores no reading after the stop.
                    ProgramMembers.PumpUntil(() => !Member<System.ComponentModel.BackgroundWorker>(main, "_bw").IsBusy);
                    Application.DoEvents();
                    Assert.Equal("Measurement stopped", Status(main));
                    Assert.Empty(Rows(main));
                    Assert.Equal(0, Member<double>(main, "_rawDistanceVan1"));
                }
                finally
                {
                    main.Close();
                    // Browser windows opened by the jobs are separate forms, so they are closed
                    // here as well as the main window.
                    Application.OpenForms.OfType<Browser>().ToList().ForEach(b => b.Close());
                    Environment.CurrentDirectory = previousFolder;
                }
            }
        }

        [Fact]
        public void SaveAfterMeasure_DeleteLastSetup_Transfer_AndDeleteLastHead_WriteTheFilesAndTheLog()
        {
            var previousFolder = Environment.CurrentDirectory;
            using (var main = StartWithTieIn("h8" + Guid.NewGuid().ToString("N").Substring(0, 8)))
            using (new DialogAnswers(("TbJournal", "AB1234-1"), ("TbSigtbarhed", "god")))
            {
                try
                {
                    var project = Member<Project>(main, "_project");
                    ProgramMembers.Click(main, "BtnSave_Click");
                    // The log as saved after the tie-in alone, the baseline for the distance sum
                    // and for undoing the setup.
                    var tieIn = LogLines(project);
                    Member<NumericUpDown>(main, "NumUpDownRounds").Value = 2;
                    ProgramMembers.Click(main, "BtnMeasure_Click");
                    Pump(main, "Measuring finished", "Measuring failed");

                    ProgramMembers.Click(main, "BtnSave_Click");

                    var lines = File.ReadAllLines(project.FileName);
                    Assert.Contains(lines, l => l.StartsWith("Van1 Mean Temperature:"));
                    // The mean corrected distance is written as the file's last line and shown on
                    // the result label.
                    Assert.Equal("Mean corrected distance (m) 152.4322", lines.Last());
                    Assert.Equal(lines.Last(), Member<Label>(main, "LblResultLine").Text);
                    var log = LogLines(project);
                    // The setup count is now 2, and the distance line has grown by the measured
                    // 152.4322 m.
                    Assert.Equal("2", log[2]);
                    Assert.Equal(double.Parse(tieIn[1]) + 152.4322, double.Parse(log[1]), 3);
                    Assert.Equal($"{double.Parse(log[0]):F5}|{double.Parse(log[1]):F2}|2", Boxes(main));

                    // Deleting the last setup marks each non-blank line from Van1 Mean on with a
                    // leading ! instead of removing it, and the log and boxes go back to the
                    // tie-in values with one setup.
                    ProgramMembers.Click(main, "MnItmDeleteLastSetup_Click");
                    Assert.All(File.ReadAllLines(project.FileName).Skip(Array.FindIndex(lines, l => l.StartsWith("Van1 Mean"))).Where(l => l.Trim() != ""),
                        l => Assert.StartsWith("!", l));
                    Assert.Equal(tieIn.Take(3), LogLines(project).Take(3));
                    Assert.Equal($"{double.Parse(tieIn[0]):F5}|{double.Parse(tieIn[1]):F2}|1", Boxes(main));

                    // The closing tie-in from van 2 on P2, saved and finalized with a journal page.
                    TieIn(main, "P2", "RdBtnVan2");
                    ProgramMembers.Click(main, "BtnSave_Click");
                    // Saving the closing tie-in ends the file with a # line that names P1 and P2.
                    Assert.StartsWith("# P1 P2 ", File.ReadAllLines(project.FileName).Last());

                    ProgramMembers.Click(main, "BtnTransfer_Click");
                    Assert.Equal("Transfered", Status(main));
                    // After Transfer the log holds seven 0 lines and a last line of 1.
                    Assert.Equal(new[] { "0", "0", "0", "0", "0", "0", "0", "1" }, LogLines(project));
                    ProgramMembers.Click(main, "BtnSave_Click");
                    Assert.Contains("T Van2 Point:    P2   TargetHeight: 0    Ppm: 7.7", File.ReadAllLines(project.FileName));
                    // The log's third line, the setup count, becomes 1 and its fifth line names
                    // P2.
                    Assert.Equal(new[] { "1", "P2" }, LogLines(project).Skip(2).Where((l, i) => i != 1).Take(2));

                    // Deleting the last head leaves the # line in the file and on the label, and
                    // the three boxes fall to zero.
                    ProgramMembers.Click(main, "MnItmDeleteLastHead_Click");
                    Assert.StartsWith("# P1 P2 ", File.ReadAllLines(project.FileName).Last());
                    Assert.StartsWith("# P1 P2 ", Member<Label>(main, "LblResultLine").Text);
                    Assert.Equal("0.00000|0.00|0", Boxes(main));
                }
                finally
                {
                    main.Close();
                    Application.OpenForms.OfType<Browser>().ToList().ForEach(b => b.Close());
                    Environment.CurrentDirectory = previousFolder;
                }
            }
        }
    }
}
