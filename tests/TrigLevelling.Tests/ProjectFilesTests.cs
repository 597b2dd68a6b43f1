/*
 * Tests the project files TrigLevelling writes: New run from the main window, the result block and
 * closing error that Finalize appends, the log read back from an opened project, and printing a
 * text file page by page. DialogAnswers answers the modal prompts and message boxes these steps
 * open, from a timer inside their message loop. NewProject builds a project the way New does,
 * TieIn adds rounds to it and FinalizeWithJournal closes them. The static Constants that RunNew
 * changes are put back in a finally, so the tests that follow see them unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TrigLevelling.Models;
using TrigLevelling.Properties;
using Xunit;

namespace TrigLevelling.Tests
{
    public class ProjectFilesTests
    {
        /// <summary>
        /// A fresh name on each call: the prefix plus the first 8 hex digits of a new GUID, so each
        /// test writes its own file in the results folder and never reads one left by another run.
        /// </summary>
        private static string NewName() => "h4" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Runs New from the menu with the prompt answered. The sensors are cleared and the driver
        /// path points nowhere, so New stops at the sensor step, after the project job.
        /// </summary>
        private static (Project Project, string Title, List<string> Closed) RunNew(params (string, string)[] fields)
        {
            // Creates the ini with only the error constant when it is missing; an existing ini is
            // left as it is.
            if (!File.Exists(Resources.IniFilePath)) File.WriteAllText(Resources.IniFilePath, "AppAppriroriErrorConstant=2\n");
            var driverPath = Constants.DriverAssemblyPath;
            // The answers must exist before the click, because their timer ticks inside the modal
            // loop the handler opens; the captions of the message boxes it closes come back to the
            // caller in Closed.
            using (var answers = new DialogAnswers(fields))
            using (var main = new MainForm())
            {
                // Saved before the try, so the finally restores the values this test found even
                // when the handler throws.
                var sensor1 = Constants.Sensor1;
                var sensor2 = Constants.Sensor2;
                try
                {
                    Constants.Sensor1 = null;
                    Constants.Sensor2 = null;
                    Constants.DriverAssemblyPath = "missing.dll";
                    // Called by reflection with a null sender; it returns only after the prompt
                    // has closed and New has finished or stopped.
                    ProgramMembers.Click(main, "MnItmNew_Click");
                    // Reads private fields; the project is null when New made none, as the
                    // empty-field test expects.
                    return (ProgramMembers.Field<Project>(main, "_project"), ProgramMembers.Field<Label>(main, "LblTitleText").Text, answers.Closed);
                }
                finally
                {
                    Constants.Sensor1 = sensor1;
                    Constants.Sensor2 = sensor2;
                    Constants.DriverAssemblyPath = driverPath;
                }
            }
        }

        /// <summary>A project made from an answered StartPrompt, the way New makes it.</summary>
        private static Project NewProject()
        {
            // Created outside the using, so its answered properties can still be read after
            // ShowDialog returns and the answers are disposed.
            var prompt = new StartPrompt();
            using (new DialogAnswers(("TbFileName", NewName()), ("TbInitials1", "AB"), ("TbInitials2", "CD"), ("TbProjectName", "Line 7")))
            {
                // ShowDialog blocks until the timer fills the fields and clicks OK; any other
                // result means the prompt refused the fields.
                Assert.Equal(DialogResult.OK, prompt.ShowDialog());
            }

            var project = new Project(prompt.Initials1, prompt.Initials2, "12:00:00", prompt.ProjectName, prompt.FileName, prompt.PrintFileName, prompt.Description);
            // Writes the header to both files, so later tie-ins and Finalize append to files that
            // already exist.
            project.PrintToFile(prompt.FileName, prompt.PrintFileName);
            return project;
        }

        /// <summary>Writes one tie-in of one round to both files and the project's log.</summary>
        private static void TieIn(Project project, string fixpoint, double rawDistance)
        {
            // One connection with one vertical reading per face; the two readings add up to 400.
            var connection = new Connection { Fixpoint = fixpoint, TargetHeight = 1.5, RawDistance = rawDistance };
            connection.VerticalAngles.Face1.Add(99.9);
            connection.VerticalAngles.Face2.Add(300.1);
            project.PrintConnectionToFile(new List<MeasureDataGridViewModel> { new MeasureDataGridViewModel(0, true) }, connection, false, "12");
        }

        private static void FinalizeWithJournal(Project project, string journal)
        {
            // Finalize opens the FinishPrompt modally, so the answers must be running before it is
            // called.
            using (new DialogAnswers(("TbJournal", journal), ("TbSigtbarhed", "god")))
            {
                project.Finalize("12.4");
            }
        }

        [Fact]
        public void New_WithPromptAnsweredOk_CreatesProjectWritesHeaderToBothFilesAndSetsTitle()
        {
            var name = NewName();
            var (project, title, _) = RunNew(("TbFileName", name), ("TbInitials1", "AB"), ("TbInitials2", "CD"), ("TbProjectName", "Line 7"), ("TbDescription", "North"));

            // Plain concatenation, so the results folder setting must end with a separator for
            // this to match.
            Assert.Equal(Resources.ResultsFolder + name + ".txt", project.FileName);
            Assert.Equal(project.FileName, title);
            // The file and the print file get the same header.
            foreach (var file in new[] { project.FileName, project.PrintFileName })
            {
                var lines = File.ReadAllLines(file);
                Assert.StartsWith("Created in TrigLevelling", lines[0]);
                Assert.Contains("Program: Line 7", lines);
                Assert.Contains("Initials : AB CD", lines);
            }
        }

        [Fact]
        public void New_WithAnEmptyField_MakesNoProject()
        {
            var name = NewName();
            // The empty second initials make the prompt show an "Error" message box, which
            // DialogAnswers closes and records.
            var (project, _, closed) = RunNew(("TbFileName", name), ("TbInitials1", "AB"), ("TbInitials2", ""), ("TbProjectName", "Line 7"));

            Assert.Null(project);
            Assert.Contains("Error", closed);
            Assert.False(File.Exists(Resources.ResultsFolder + name + ".txt"));
        }

        [Fact]
        public void Finalize_AppendsResultBlockAndHashLineToBothFiles_AndClosingErrorFromMatchingJournalPage()
        {
            // A temporary ini starting at constant 1 keeps the change off the shared ini; the
            // criteria checked below uses 2, the value set here.
            var ini = Path.GetTempFileName();
            File.WriteAllText(ini, "AppAppriroriErrorConstant=1\n");
            Init.SetAppriori("2", ini);
            var project = NewProject();
            // Two tie-ins make the first round: P1 becomes its start point and P2 its end point.
            TieIn(project, "P1", 100);
            TieIn(project, "P2", 200);

            FinalizeWithJournal(project, "AB1234-1");

            foreach (var file in new[] { project.FileName, project.PrintFileName })
            {
                var lines = File.ReadAllLines(file);
                Assert.Contains("Observation result", lines);
                Assert.Contains("Start point: P1", lines);
                Assert.Contains("End point: P2", lines);
                Assert.Contains("Journal page: AB1234-1", lines);
                // The hash line is the last line of each file and begins with the round's start
                // and end points.
                Assert.StartsWith("# P1 P2 ", lines.Last());
                // The time and the distance are separate fields; the temperature is whole degrees.
                Assert.Contains("300.00", lines.Last().Split(' '));
                Assert.Contains("12.0", lines.Last().Split(' '));
            }
            Assert.True(project.IsFinalized());
            // No earlier page matches the first journal page.
            Assert.Equal(0.0, project.AppErrorVal);

            // A third tie-in starts a second round, closed under the next page of the same
            // journal.
            TieIn(project, "P3", 300);
            FinalizeWithJournal(project, "AB1234-2");

            // Pages AB1234-1 and AB1234-2 match: the error is the sum of their two height
            // differences, the criteria the constant times the root of their mean distance in km.
            var heights = File.ReadAllLines(project.FileName).Where(l => l.StartsWith("HeightDifference: ")).Select(l => double.Parse(l.Substring(18))).ToList();
            // One HeightDifference line for each finalized round.
            Assert.Equal(2, heights.Count);
            Assert.Equal(heights[0] + heights[1], project.AppErrorVal, 9);
            // Worked: round distances 300 m and 600 m give a mean of 450 m = 0.45 km; its root
            // 0.6708 times the constant 2 gives about 1.3416.
            Assert.Equal(2 * Math.Sqrt((300.0 + 600.0) / 2 / 1000), project.AppErrorCriteria, 9);
        }

        [Fact]
        public void LogFile_IsTheSameFromANewAndAnOpenedProject()
        {
            var project = NewProject();
            TieIn(project, "P1", 100);

            // Opening the same file by full path rebuilds the log from the file, which must match
            // the log the new project kept while writing.
            var opened = new Project(Path.GetFullPath(project.FileName));

            Assert.Contains("From forward connection: P1", opened.PrintFinalizeToScreen());
            Assert.Equal(project.PrintFinalizeToScreen(), opened.PrintFinalizeToScreen());
            Assert.Equal(project.FindVanID(), opened.FindVanID());
        }

        [Fact]
        public void PrintPage_PrintsTheFilesLinesPageByPage()
        {
            var path = Path.GetTempFileName();
            // 200 lines, more than one page holds.
            File.WriteAllLines(path, Enumerable.Range(1, 200).Select(i => "line " + i));
            var pages = 0;
            bool morePages;
            // One reader for all pages: each PrintLines call resumes where the last page stopped,
            // as PrintDocument calls it page after page.
            using (var reader = new StreamReader(path))
            {
                do
                {
                    using (var page = new Bitmap(850, 1100))
                    using (var graphics = Graphics.FromImage(page))
                    {
                        graphics.Clear(Color.White);
                        // Margin bounds 100,100,650,900 inside an 850 by 1100 page; no page
                        // settings are passed.
                        var e = new PrintPageEventArgs(graphics, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), null);
                        MainForm.PrintLines(reader, e);
                        // HasMorePages drives the loop as it drives PrintDocument; the cap of 10
                        // ends the loop if it is never cleared.
                        morePages = e.HasMorePages;
                        pages++;
                        // The page's first line is drawn at the top margin.
                        Assert.Contains(Enumerable.Range(100, 15), y => Enumerable.Range(100, 40).Any(x => page.GetPixel(x, y).R < 128));
                    }
                } while (morePages && pages < 10);

                // Every line was consumed by the pages printed.
                Assert.True(reader.EndOfStream);
            }

            // At least 2 pages shows the text was split; fewer than 10 shows printing ended by
            // itself and not by the cap.
            Assert.InRange(pages, 2, 9);
        }
    }
}
