/*
 * Drives the main window's handlers on two simulated total stations to connect and disconnect the
 * vans, run a tie-in from a map click, stop one mid-reading, open a camera view on a disconnected
 * van, and save after a tie-in. Every test goes through WithProject, which puts the working folder
 * at the output folder, restores the shipped settings, answers the New dialog and hands the new
 * project's MainForm to the test. TieInFromMap then stands in for the map page and the modal
 * connect dialog. Results are read back through private fields, status labels, the measurement
 * grid and the written files.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.Vision;
using TrigLevelling.Models;
using TrigLevelling.Properties;
using Xunit;

namespace TrigLevelling.Tests
{
    /// <summary>
    /// Connect vans, Tie In and Save after a tie-in, run through MainForm's handlers on the two
    /// simulated stations (geometry.ini: van 1 sights a prism 152.4310 m away and 0.1275 m up).
    /// </summary>
    [Collection("Program working folder")]
    public class ConnectAndTieInTests
    {
        /// <summary>
        /// The prism geometry of the simulated van 1, used to work out the expected zenith angles
        /// and height differences.
        /// </summary>
        private const double Distance = 152.4310, PrismHeight = 0.1275;

        /// <summary>
        /// Reads a status-strip label held in a private field of the form.
        /// </summary>
        private static string Text(MainForm main, string label) => ProgramMembers.Field<ToolStripStatusLabel>(main, label).Text;

        /// <summary>MainForm in the output folder after New: New connects van 1, van 1's handler van 2.</summary>
        private static void WithProject(Action<MainForm> job)
        {
            var previousFolder = Environment.CurrentDirectory;
            // The program opens its files by relative path, so the tests run from the output
            // folder, where Init.txt and the other shipped files lie.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Overwrites the settings file with the shipped Init.txt, so each test starts from the
            // same settings whatever an earlier test saved.
            File.Copy("Init.txt", Resources.IniFilePath, true);
            // The handlers are attached once a run; each test's MainForm makes new sensors.
            Constants.OnConnectionVan1 = false;
            Constants.OnConnectionVan2 = false;
            // Map windows already open are noted here so that the finally block closes only those
            // this test opened.
            var earlierMaps = Application.OpenForms.OfType<Browser>().ToList();
            try
            {
                // A random file name per run keeps each test's project files from clashing with
                // earlier runs.
                using (var answers = new DialogAnswers(("TbFileName", "h7" + Guid.NewGuid().ToString("N").Substring(0, 8)), ("TbInitials1", "AB"), ("TbInitials2", "CD"), ("TbProjectName", "Line 7")))
                using (var main = new MainForm())
                {
                    ProgramMembers.Click(main, "MnItmNew_Click");
                    // Disposed right after New, so these answers are not given to dialogs the job
                    // opens.
                    answers.Dispose();
                    job(main);
                }
            }
            finally
            {
                // Closes only the map windows this test opened, then puts the working folder back
                // even when an assertion failed.
                Application.OpenForms.OfType<Browser>().Except(earlierMaps).ToList().ForEach(b => b.Close());
                Environment.CurrentDirectory = previousFolder;
            }
        }

        /// <summary>
        /// Tie In, then the map page's click on a point; the dialog gets van 1, "2 m. - van1" and
        /// the measure button, after the given look at it. Returns once the tie-in has finished,
        /// or at once when untilFinished is false.
        /// </summary>
        private static void TieInFromMap(MainForm main, Action<ConnectForm> inDialog = null, bool untilFinished = true)
        {
            // Tie In opens the map; the dialog only opens later, when a point is clicked on it.
            ProgramMembers.Click(main, "BtnTieIn_Click");
            // The connect dialog is shown modally and blocks the call below, so a timer, ticking
            // inside the modal message loop, finds and fills it.
            var answer = new Timer { Interval = 50 };
            answer.Tick += (sender, e) =>
            {
                // The form must be visible and modal: before that its controls are not ready to be
                // clicked.
                var form = Application.OpenForms.OfType<ConnectForm>().FirstOrDefault(f => f.Visible && f.Modal);
                if (form == null) return;
                // Stopped first so the next tick cannot fill the same dialog again while its
                // buttons run.
                answer.Stop();
                ((RadioButton)form.Controls.Find("RdBtnVan1", true)[0]).PerformClick();
                // Runs before the target height is set and the measure button pressed, so the
                // caller sees the dialog in its first state.
                inDialog?.Invoke(form);
                ((ComboBox)form.Controls.Find("ComboBoxTargetHVan1", true)[0]).SelectedValue = 1;
                ((Button)form.Controls.Find("BtnMeasureControlPoint", true)[0]).PerformClick();
            };
            // Started just before the map click, so it is already running when the dialog opens.
            answer.Start();
            // Takes the browser control of the first open map window from its private field.
            var map = ProgramMembers.Field<CefSharp.WinForms.ChromiumWebBrowser>(Application.OpenForms.OfType<Browser>().First(), "_browser");
            // Acts as the map page reporting a click on point "HS 7", with id "7"; this returns
            // once the dialog has closed.
            map.JavascriptObjectRepository.Invoke("cefCustomObject", "clicked", "HS 7", "7");
            answer.Dispose();
            // Waits on the status text, since the tie-in goes on after the dialog closes.
            if (untilFinished) ProgramMembers.PumpUntil(() => Text(main, "ToolLblStatusText") == "Search finished");
        }

        [Fact]
        public void DisconnectAndConnectVans_ShowTheStations_AndReadPressureAndPpmOnConnect()
        {
            // Each project from New starts with both vans connected; the test disconnects them,
            // connects them again and checks what they read.
            WithProject(main =>
            {
                Assert.Equal("Connected", Text(main, "ToolLblStation2Text"));
                ProgramMembers.Field<ToolStripMenuItem>(main, "MnItmDisconnectVans").PerformClick();
                // Disconnecting sets both station labels to "Disconnected" and clears both tilt
                // labels.
                Assert.Equal(new[] { "Disconnected", "Disconnected", "", "" }, new[] { "ToolLblStation1Text", "ToolLblStation2Text", "ToolLblStation1TiltText", "ToolLblStation2TiltText" }.Select(l => Text(main, l)));

                // Zeroed so the pressures asserted below can only come from this connection.
                Constants.PressureSensor1 = Constants.PressureSensor2 = 0;
                // With 15 °C the temperature term in the ppm formula is 273.16 + 15 = 288.16.
                ProgramMembers.Field<TextBox>(main, "TbAvgTemp").Text = "15";
                ProgramMembers.Field<Button>(main, "BtnConnectVans").PerformClick();
                // Van 2's tilt label is the one the test waits on before checking all four labels.
                ProgramMembers.PumpUntil(() => Text(main, "ToolLblStation2TiltText") == "OK");

                Assert.Equal(new[] { "Connected", "Connected", "OK", "OK" }, new[] { "ToolLblStation1Text", "ToolLblStation2Text", "ToolLblStation1TiltText", "ToolLblStation2TiltText" }.Select(l => Text(main, l)));
                Assert.Equal(1013.2, Constants.PressureSensor1);
                Assert.Equal(1012.8, Constants.PressureSensor2);
                // The simulated distance meter's constants: ppm = 286.34 - 80.65 p / (273.16 + t).
                Assert.Equal(286.34 - 80.65 * 1013.2 / 288.16, Constants.PpmSensor1, 9);
                Assert.Equal(286.34 - 80.65 * 1012.8 / 288.16, Constants.PpmSensor2, 9);

                // New over UHF with van 1 still connected connects van 2 on van 2's port.
                File.WriteAllLines("h7-uhf.txt", File.ReadAllLines("Init.txt").Select(l => l == "useUhf=Unchecked" ? "useUhf=Checked" : l));
                // Loads settings from the UHF copy; only the useUhf line differs from Init.txt.
                Init.SetVariables(false, "h7-uhf.txt");
                // Van 2 is disconnected so that the New below has to connect it again.
                Constants.Sensor2.Disconnect();
                using (new DialogAnswers(("TbFileName", "h7" + Guid.NewGuid().ToString("N").Substring(0, 8)), ("TbInitials1", "AB"), ("TbInitials2", "CD"), ("TbProjectName", "Line 7")))
                {
                    ProgramMembers.Click(main, "MnItmNew_Click");
                }
                // Puts back the shipped settings so later tests do not run over UHF.
                Init.SetVariables(false, "Init.txt");
                Assert.Equal("Connected", Text(main, "ToolLblStation2Text"));
                Assert.Equal(1012.8, Constants.PressureSensor2);
            });
        }

        /// <summary>
        /// An unnamed connect dialog must refuse to measure; then a full tie-in from the map is
        /// run, and the dialog, the angles of both faces and the grid are checked.
        /// </summary>
        [Fact]
        public void TieIn_FromAMapPoint_MeasuresTheRoundsInBothFaces_AndTheGridChecksThem()
        {
            // With an empty name, Measure shows one "Error" box and leaves DialogResult at None,
            // so the dialog stays open.
            using (var answers = new DialogAnswers())
            using (var unnamed = new ConnectForm(""))
            {
                ProgramMembers.Click(unnamed, "BtnMeasureControlPoint_Click");
                Assert.Equal(new[] { "Error" }, answers.Closed);
                Assert.Equal(DialogResult.None, unnamed.DialogResult);
            }

            // The values seen in the dialog are stored in locals and checked once it has closed,
            // outside the timer's tick.
            WithProject(main =>
            {
                string[] heights = null, moreHeights = null;
                string pointId = null;
                bool cameraShown = false;
                InstrumentFace faceAfterChange = InstrumentFace.FaceOne;
                TieInFromMap(main, form =>
                {
                    var list = (ComboBox)form.Controls.Find("ComboBoxTargetHVan1", true)[0];
                    heights = list.Items.Cast<object>().Select(list.GetItemText).ToArray();
                    // Selecting value 3 grows the list: eight entries instead of the five read
                    // above.
                    list.SelectedValue = 3;
                    moreHeights = list.Items.Cast<object>().Select(list.GetItemText).ToArray();
                    pointId = form.TbPointID.Text;

                    ProgramMembers.Click(form, "PicBoxAddUI_Click");
                    // The camera control sits in van 1's panel; IsSetup tells whether it was set
                    // up.
                    cameraShown = form.Controls.Find("panelDevice1", true)[0].Controls.OfType<CameraInteractionControl>().Single().IsSetup();
                    // Van 2 is refused while van 1's camera is shown; its message box is closed.
                    using (var refusal = new Timer { Interval = 50 })
                    {
                        // Closes any modal window other than the connect dialog, such as the
                        // refusal box.
                        refusal.Tick += (sender, e) => Application.OpenForms.OfType<Form>().Where(f => f.Visible && f.Modal && f != form).ToList().ForEach(f => f.Close());
                        refusal.Start();
                        ((RadioButton)form.Controls.Find("RdBtnVan2", true)[0]).PerformClick();
                    }
                    // Calls the dialog's face change, then reads the face from van 1's instrument.
                    ProgramMembers.Click(form, "BtnChangeFace_Click");
                    faceAfterChange = Constants.Sensor1.GetInterface<ISsiFace>().GetFace();
                });

                Assert.Equal(new[] { "1 m. - van1", "2 m. - van1", "3 m. - van1", "Extra - van1", "More ..." }, heights);
                Assert.Equal(8, moreHeights.Length);
                Assert.Equal("HS 7", pointId);
                Assert.True(cameraShown);
                // Signed from van 1 because van 1 was chosen in the dialog.
                Assert.Equal(1, MainForm.SignedFromVan);
                Assert.Equal(InstrumentFace.FaceTwo, faceAfterChange);

                // The clicked "HS 7" is stored as "HS7", without the space.
                Assert.Equal("HS7", MainForm.TieIn.Fixpoint);
                var angles = ProgramMembers.Field<AngleFaces>(main, "_van1Angles");
                // Zenith in gon from horizontal distance over height: atan(0.1275 / 152.431) is
                // 0.05325 gon, so Face 1 reads 99.94675 and Face 2 reads 400 - 99.94675 =
                // 300.05325.
                var zenith = Math.Atan2(Distance, PrismHeight) * 200 / Math.PI;
                Assert.Equal(new[] { Init.TieInNumberOfRounds, Init.TieInNumberOfRounds }, new[] { angles.Face1.Count, angles.Face2.Count });
                Assert.All(angles.Face1, a => Assert.Equal(zenith, a, 9));
                Assert.All(angles.Face2, a => Assert.Equal(400 - zenith, a, 9));

                // Prism height plus curvature and refraction over the distance; the target height (psh2) is 0.
                var rows = ProgramMembers.Field<DataGridView>(main, "dataGridMeasurements").DataSource as System.Collections.Generic.List<MeasureDataGridViewModel>;
                // One row for each round and one sum row at the end.
                Assert.Equal(Init.TieInNumberOfRounds + 1, rows.Count);
                Assert.All(rows.Take(Init.TieInNumberOfRounds), r =>
                {
                    // 0.87 is 1 - k with k = 0.13; 0.87 * 152.431² / 2 / 6371000 = 0.0015865, so
                    // each row should be 0.1290865 ± 0.00001 m.
                    Assert.InRange(r.HeightDiffVan1, PrismHeight + 0.87 * Distance * Distance / 2 / 6371000 - 1e-5, PrismHeight + 0.87 * Distance * Distance / 2 / 6371000 + 1e-5);
                    Assert.True(r.Enabled && r.HeightDevTolerable);
                });
                Assert.True(rows.Last().SumRow);
                // The rows' values are drawn (dark text in the first row's Van 1 cell).
                var grid = ProgramMembers.Field<DataGridView>(main, "dataGridMeasurements");
                // The display rectangle of row 0 in the HeightDiffVan1 column.
                var cell = grid.GetCellDisplayRectangle(grid.Columns["HeightDiffVan1"].Index, 0, false);
                using (var picture = new System.Drawing.Bitmap(grid.Width, grid.Height))
                {
                    grid.DrawToBitmap(picture, new System.Drawing.Rectangle(0, 0, grid.Width, grid.Height));
                    // Passes when any pixel in that cell has a red value under 100, that is, dark
                    // text was drawn.
                    Assert.Contains(Enumerable.Range(cell.Left, cell.Width), x => Enumerable.Range(cell.Top, cell.Height).Any(y => picture.GetPixel(x, y).R < 100));
                }
            });
        }

        [Fact]
        public void Stop_DuringATieInReading_StoresNoReadingTakenAfterIt()
        {
            WithProject(main =>
            {
                // Does not wait for the tie-in to finish, so it can be stopped while it runs.
                TieInFromMap(main, untilFinished: false);
                // The null check covers the time before the background worker has been created.
                ProgramMembers.PumpUntil(() => ProgramMembers.Field<System.ComponentModel.BackgroundWorker>(main, "_bwTieIn")?.IsBusy == true);
                // The simulated instrument takes 0.2 s a reading: Stop comes while the first is taken.
                System.Threading.Thread.Sleep(100);
                ProgramMembers.Click(main, "BtnStop_Click");
                // The worker must have finished before the stored readings are checked.
                ProgramMembers.PumpUntil(() => !ProgramMembers.Field<System.ComponentModel.BackgroundWorker>(main, "_bwTieIn").IsBusy);

                Assert.Empty(ProgramMembers.Field<AngleFaces>(main, "_van1Angles").Face1);
                Assert.Equal(0.0, ProgramMembers.Field<double>(main, "_rawDistanceVan1"));
            });
        }

        [Fact]
        public void CameraView_OfAVanNotConnected_ReportsIt_AndDisposes()
        {
            WithProject(main =>
            {
                // Both vans are disconnected, so van 1's vision interface has no instrument behind
                // it.
                ProgramMembers.Field<ToolStripMenuItem>(main, "MnItmDisconnectVans").PerformClick();
                using (var answers = new DialogAnswers())
                using (var view = new CameraInteractionControl(Constants.Sensor1.GetInterface<ISsiVision>(), new System.Collections.Generic.List<SurveyPoint>()))
                {
                    // Building the control shows exactly one "Error" box and leaves it not set up.
                    Assert.Equal(new[] { "Error" }, answers.Closed);
                    Assert.False(view.IsSetup());
                }
            });
        }

        [Fact]
        public void Save_AfterATieIn_WritesTheConnectionToBothFiles_AndUpdatesTheProjectLog()
        {
            WithProject(main =>
            {
                TieInFromMap(main);
                using (var answers = new DialogAnswers())
                {
                    ProgramMembers.Click(main, "BtnSave_Click");
                    // Saving after a full tie-in shows no dialog at all.
                    Assert.Empty(answers.Closed);
                }

                var project = ProgramMembers.Field<Project>(main, "_project");
                foreach (var file in new[] { project.FileName, project.PrintFileName })
                {
                    var lines = File.ReadAllLines(file);
                    Assert.Contains(lines, l => l.StartsWith("Van1 Point:    HS7   TargetHeight: 0    Ppm: "));
                    // Each round line holds the Face 1 and Face 2 zeniths worked out above, two
                    // distances and the height difference 0.12909 m, the value worked out in the
                    // grid test.
                    Assert.Equal(Init.TieInNumberOfRounds, lines.Count(l => l.StartsWith("99.94675  300.05325 152.4311  152.4322  0.12909")));
                    Assert.Contains("Mean corrected distance (m) 152.4322", lines);
                }
                // The project log has the project file's name and lies in the results log folder.
                var log = File.ReadAllLines(Resources.ResultsLogFolder + Path.GetFileNameWithoutExtension(project.FileName) + ".txt");
                Assert.Equal(new[] { "1", "HS7" }, new[] { log[2], log[4] });
                // The log's first line holds the height as -0.12909, the tie-in height with its
                // sign flipped.
                Assert.Equal(-0.12909, double.Parse(log[0]), 5);
                Assert.Equal("1", ProgramMembers.Field<Label>(main, "LblSetups").Text);
            });
        }
    }
}
