/*
 * Handles the main form's commands: measuring, adding rounds, transferring into a tie-in, saving,
 * editing project files, and menu actions such as open, print, import and error report. A
 * measurement starts in BtnMeasure_Click, which runs a prism search on Sensor1 and then Sensor2.
 * Measuring then runs FlowFromVan1Autolock on a BackgroundWorker and picks the UI outcome when the
 * worker finishes. The handlers share form state: _project, _van1Angles/_van2Angles, _measureList,
 * _isConnecting, HasTieIn and Direction. BtnTransfer_Click sets HasTieIn to 0, and BtnSave_Click
 * raises it again and flips Direction on each successful save.
 */
#region

using Brimeto.Csi.Licensing;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.TotalStation.Search;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.Vision;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TrigLevelling.Enums;
using TrigLevelling.Forms;
using TrigLevelling.Models;
using TrigLevelling.Properties;
using AngleFaces = TrigLevelling.Models.AngleFaces;
using StringExtensions = TrigLevelling.Models.StringExtensions;
using System.Runtime.InteropServices.ComTypes;

#endregion

namespace TrigLevelling
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Clears the previous round, then takes up to two search passes before handing off to
        /// Measuring. Each pass searches Sensor1 and then Sensor2 with one shared relative-angle
        /// parameter, after setting an Autolock prism target on each. A search failure on either
        /// sensor stops the process before any measuring happens.
        /// </summary>
        private async void BtnMeasure_Click(object sender, System.EventArgs e)
        {
            _logger.Info("Pressed - BtnMeasure");
            try
            {
                // Unsaved observations from an earlier round are written out before ResetRoundData
                // and DataGridClear below clear the round and the grid.
                if (_project.Printed == false && _van1Angles != null)
                {
                    _project.PrintObservationsToFile(_measureList);
                }

                ResetRoundData();
                DataGridClear();
                BtnAddRounds.Enabled = false;
                PnlClosing.Visible = false;
                _distanceCalculated = false;
                _project.Printed = false;
                BtnMeasure.Enabled = false;
                _isAdding = false;
                _isConnecting = false;
                _isActivelyMeasuring = true;

                InitializeThermometer();
                PrepareUI();

                // With HasTieIn at 0, the handler only resets and prepares the UI. Searching and
                // measuring run only when the tie-in counter is above zero.
                if (HasTieIn > 0)
                {
                    DisplayWaitCursor();
                    _van1Angles = new AngleFaces();
                    _van2Angles = new AngleFaces();
                    _project.Temperature = TbAvgTemp.Text;
                    _rawDistanceVan1 = 0;
                    _rawDistanceVan2 = 0;
                    if (_project == null)
                    {
                        MessageBox.Show("You need to create or open a project before measuring", "Error");
                        return;
                    }

                    if (Constants.Sensor1 != null && Constants.Sensor2 != null &&
                        Constants.Sensor1.ConnectionState == ConnectionState.Connected &&
                        Constants.Sensor2.ConnectionState == ConnectionState.Connected)
                    {
                        var keepGoing1 = true;
                        var keepGoing2 = true;
                        UnlockTarget(Constants.Sensor2.GetInterface<ISsiTargets>());
                        StartTimer();
                        var attempts = 0;
                        var searching = true;
                        // searching turns false only once the Sensor2 branch is reached. A pass
                        // that throws before that point lands in the outer catch and leads to the
                        // second and last pass. Example: pass 1 throws while creating the
                        // parameter, so keepGoing1 becomes false and attempts is 1. Pass 2 then
                        // sets keepGoing1 back to true and tries again.
                        while (searching && attempts < 2)
                        {
                            attempts++;
                            try
                            {
                                // Only keepGoing1 is reset on a retry; keepGoing2 keeps its value
                                // from the earlier pass.
                                if (attempts > 1)
                                {
                                    keepGoing1 = true;
                                    SetStatus("Attempting search again... Attempt " + attempts);
                                }
                                else
                                {
                                    SetStatus("Searching...");
                                }

                                if (Constants.Sensor1.IsSupported<ISsiSearch>())
                                {
                                    var search = Constants.Sensor1.GetInterface<ISsiSearch>();
                                    var param =
                                        (ISearchParameterRelativeAngles)search.CreateParameter(
                                            SearchParameterType.RelativeAngles);
                                    param.HorizontalAngle = 0.03491;
                                    param.VerticalAngle = 0.03491;

                                    _logger.Info("Search - H Angle = " + param.HorizontalAngle);
                                    _logger.Info("Search - V Angle = " + param.VerticalAngle);

                                    var targetS1 = Constants.Sensor1.GetInterface<ISsiTargets>();
                                    var prismS1 =
                                        (IPrismAdvancedTarget)targetS1.CreateTarget(TargetType
                                            .PrismAdvanced);
                                    // The Autolock prism target is set on Sensor1 before its
                                    // search runs.
                                    prismS1.WorkingMode = WorkingMode.Autolock;
                                    targetS1.SetTarget(prismS1);

                                    if (Constants.Sensor1.IsSupported<ISsiSearch>())
                                    {
                                        search = Constants.Sensor1.GetInterface<ISsiSearch>();
                                        try
                                        {
                                            _logger.Info("Searching sensor1...");
                                            search.Search(param);
                                        }
                                        catch (NoTargetException noTargetE)
                                        {
                                            // A failed Sensor1 search does not end the loop. The
                                            // pass still goes on to Sensor2 and sets searching to
                                            // false, and the method then returns at the keepGoing
                                            // check.
                                            StopMeasuring();
                                            keepGoing1 = false;
                                            MessageBox.Show(noTargetE.Message, "Error");
                                            _logger.Error("Error searching sensor1 - " + noTargetE.Message,
                                                noTargetE);
                                        }
                                        catch (Exception exception)
                                        {
                                            keepGoing1 = false;
                                            StopMeasuring();
                                            MessageBox.Show(exception.Message, "Error");
                                            _logger.Error("Error searching sensor1 - " + exception.Message,
                                                exception);
                                        }

                                        // Sensor1 is unlocked after its search. Sensor2 then gets
                                        // the same kind of target and is searched with the same
                                        // param object.
                                        UnlockTarget(Constants.Sensor1.GetInterface<ISsiTargets>());

                                        search = Constants.Sensor2.GetInterface<ISsiSearch>();
                                        var targetS2 = Constants.Sensor2.GetInterface<ISsiTargets>();
                                        // The prismS1 variable is reused here for Sensor2's
                                        // target.
                                        prismS1 =
                                            (IPrismAdvancedTarget)targetS2.CreateTarget(TargetType
                                                .PrismAdvanced);
                                        prismS1.WorkingMode = WorkingMode.Autolock;
                                        targetS2.SetTarget(prismS1);

                                        if (Constants.Sensor2.IsSupported<ISsiSearch>())
                                        {
                                            search = Constants.Sensor2.GetInterface<ISsiSearch>();
                                            try
                                            {
                                                _logger.Info("Searching sensor2...");
                                                search.Search(param);
                                            }
                                            catch (NoTargetException noTargetE)
                                            {
                                                keepGoing2 = false;
                                                StopMeasuring();
                                                MessageBox.Show(noTargetE.Message, "Error");
                                                _logger.Error(
                                                    "Error searching sensor2 - " + noTargetE.Message,
                                                    noTargetE);
                                            }
                                            catch (Exception exception)
                                            {
                                                keepGoing2 = false;
                                                StopMeasuring();
                                                MessageBox.Show(exception.Message, "Error");
                                                _logger.Error("Error searching sensor2 - " + exception.Message,
                                                    exception);
                                            }

                                            // This is the only place that ends the retry loop
                                            // early, so a pass that reaches Sensor2 is never
                                            // repeated.
                                            searching = false;
                                        }
                                    }
                                }
                            }
                            catch (Exception exception)
                            {
                                keepGoing1 = false;
                                _logger.Error(exception.Message, exception);
                                StopMeasuring();
                            }
                        }


                        // A failed search on either sensor, or a pass that threw and was not
                        // followed by a good one, aborts before Measuring starts.
                        // StopMeasuring has already been called in the catch block, so the UI is
                        // back in its stopped state.
                        if (keepGoing1 == false || keepGoing2 == false)
                        {
                            return;
                        }

                        // After both searches succeed, Sensor2 is unlocked again and the
                        // worker-based flow is started.
                        UnlockTarget(Constants.Sensor2.GetInterface<ISsiTargets>());
                        Measuring();
                    }
                    else
                    {
                        // The connection check covers both null sensors and sensors that exist but
                        // are not Connected.
                        MessageBox.Show("Both devices must be connected", "Error");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception that escapes is only logged; no message box is shown on this path.
                _logger.Error("Measure Btn Error", ex);
            }
        }

        /// <summary>
        /// Switches the form into tie-in (connecting) mode. It sets VanId from the project, sets
        /// HasTieIn to 0 and sets _isConnecting. When both faces of the Van1 angles hold data, it
        /// shows the connection grid with tolerance for that van's sensor. The log is reset to
        /// Backwards whether or not any data was shown.
        /// </summary>
        private void BtnTransfer_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnTransfer");
            SetStatus("Transfering...");
            _isTransferred = true;

            VanId = _project.FindVanID();
            HasTieIn = 0;
            _isConnecting = true;
            BtnTransfer.Enabled = false;
            BtnSave.Enabled = true;
            PnlClosing.Visible = false;

            // A VanId of 1 picks Sensor1; any other value picks Sensor2.
            ISensor sensor = VanId == 1 ? Constants.Sensor1 : Constants.Sensor2;
            if (_van1Angles == null)
            {
                // With no angle data, only a status is shown, but the log reset below still runs.
                SetStatus("There is no data to transfer");
                _logger.Debug("Har forsøgt at transfer - men variable er tomme - sikkert pga. stop har været trykket");
            }
            else if (_van1Angles.Face1.Count > 0 && _van1Angles.Face2.Count > 0)
            {
                DataGridConnectionWithTolerance(sensor, _targetH);
                BtnSave.Focus();
            }

            // Set Direction to Backwards
            _project.ResetLog(Enums.Direction.Backwards, VanId);
            SetStatus("Transfered");
        }

        /// <summary>
        /// Adds more rounds to the current measurement. In tie-in mode it retargets and locks the
        /// sensor of the van given by SignedFromVan. Otherwise it starts the normal two-sensor
        /// Measuring flow.
        /// </summary>
        private void BtnAddRounds_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnAddRounds");
            _isActivelyMeasuring = true;
            BtnMeasure.Enabled = false;
            BtnAddRounds.Enabled = false;
            BtnSave.Enabled = false;
            PnlClosing.Visible = false;
            UpdateStopEnabled(true);
            UpdateStopVisibility(true);
            StartTimer();
            // Records how many face-2 rounds already exist, using 0 when there are no angles.
            // Example: 3 face-2 entries give _previousTieInRounds = 3.
            _previousTieInRounds = _van1Angles == null ? 0 : _van1Angles.Face2.Count;

            // SignedFromVan comes from the project's log file when a project is opened. A value of
            // 1 or 2 picks the sensor that receives the added tie-in rounds.
            if (_isConnecting && SignedFromVan == 1)
            {
                _isAdding = true;
                _logger.Info("Add Rounds - Tie In - Sensor 1");

                // Set the targets to the Vision1 (Tie In);
                if (Constants.Sensor1 != null && Constants.Sensor1.ConnectionState == ConnectionState.Connected)
                {
                    // The sensor gets an Autolock PrismAdvanced target with _sensorTargetID before
                    // locking starts.
                    SetTargetType(Constants.Sensor1, TargetType.PrismAdvanced, WorkingMode.Autolock, _sensorTargetID);
                    _logger.Info("Adding to Tie In - Van1 - PrismAdv - Autolock - TargetID: " + _sensorTargetID);
                    StartLockTarget(Constants.Sensor1);
                }
                else
                {
                    UpdateUI();
                    SetStatus("Sensor1 not connected");
                }
            }
            else if (_isConnecting && SignedFromVan == 2)
            {
                _isAdding = true;
                _logger.Info("Add Rounds - Tie In - Sensor 2");

                // Set the targets to the Vision2 (Tie In);
                if (Constants.Sensor2 != null && Constants.Sensor2.ConnectionState == ConnectionState.Connected)
                {
                    SetTargetType(Constants.Sensor2, TargetType.PrismAdvanced, WorkingMode.Autolock, _sensorTargetID);
                    _logger.Info("Adding to Tie In - Van2 - PrismAdv - Autolock - TargetID: " + _sensorTargetID);
                    StartLockTarget(Constants.Sensor2);
                }
                else
                {
                    UpdateUI();
                    SetStatus("Sensor2 not connected");
                }
            }
            else
            {
                // This branch is taken outside tie-in mode, and also when SignedFromVan is neither
                // 1 nor 2. Both sensors then run the normal Measuring flow.
                _isAdding = true;
                StartTimer();
                Measuring();
            }
        }

        /// <summary>
        /// Needs both sensors connected. Each call creates a new BackgroundWorker that runs
        /// FlowFromVan1Autolock off the UI thread. Progress reports call UpdateMeasurement(null).
        /// On completion, the handler picks the stopped, failed or finished path and then disposes
        /// the worker, and the _bw field keeps pointing at it until the next call.
        /// </summary>
        private void Measuring()
        {
            if (Constants.Sensor1 != null && Constants.Sensor2 != null &&
                Constants.Sensor1.ConnectionState == ConnectionState.Connected &&
                Constants.Sensor2.ConnectionState == ConnectionState.Connected)
            {
                SetStatus("Measuring...");
                // Cancellation and progress reporting are both switched on, so the flow can report
                // rounds and be cancelled through _bw.
                _bw = new BackgroundWorker {WorkerSupportsCancellation = true, WorkerReportsProgress = true};
                // The flow runs on a worker thread, so any exception inside it is logged here and
                // passed on to RunWorkerCompleted, which fires either way.
                _bw.DoWork += (bwSender, bwArg) =>
                {
                    try
                    {
                        FlowFromVan1Autolock();
                    }
                    catch (System.Exception ex)
                    {
                        _logger.Error(ex);
                        throw;
                    }
                };

                // ProgressChanged is raised on the UI thread, since RunWorkerAsync is called from
                // the form. This lets UpdateMeasurement touch controls directly.
                _bw.ProgressChanged += (bwSender, bwArg) => { UpdateMeasurement(null); };

                _bw.RunWorkerCompleted += (bwSender, bwArg) =>
                {
                    // _stopPressed decides between the stopped UI and the normal finish with its
                    // completion sound. A flow that threw ends as a failed measurement.
                    if (_stopPressed)
                    {
                        StoppedUI();
                    }
                    else if (bwArg.Error != null)
                    {
                        MessageBox.Show("An exception has occured, please try again");
                        StoppedUI();
                        SetStatus("Measuring failed");
                    }
                    else
                    {
                        new SoundPlayer().PlaySync();
                        MeasureFinish();
                    }

                    _bw.Dispose();
                };

                // Stop is enabled just before the worker starts, so it can be pressed while the
                // flow runs.
                UpdateStopEnabled(true);
                _bw.RunWorkerAsync();
            }
            else
            {
                // When either sensor is missing or disconnected, no worker is created. The UI is
                // refreshed and an error is shown.
                UpdateUI();
                MessageBox.Show("Both devices must be connected", "Error");
            }
        }

        /// <summary>
        /// Saves the current result once per press. _isSaving makes a repeat press return early
        /// while a save is in progress. In tie-in mode it writes the connection to the print file
        /// and raises HasTieIn, then finalizes when that print returns true. Otherwise it appends
        /// the observations. A successful save then flips Direction and clears the round.
        /// </summary>
        private void BtnSave_Click(object sender, EventArgs e)
        {
            _logger.Info($"Pressed - BtnSave - Blocked? {_isSaving}");
            if (_isSaving) { return; }
            
            _isSaving = true;
            
            try
            {
                // Throwing here sends control to the catch, which clears _isSaving and reports
                // that nothing was saved.
                if (_project == null)
                    throw new ApplicationException("ProjektNull");

                bool isPrintFile = false;
                _project.Printed = true;
                BtnSave.Enabled = false;

                if (_isConnecting)
                {
                    // TieIn takes the Van1 raw distance and angles gathered during the tie-in
                    // before it is printed.
                    TieIn.RawDistance = _rawDistanceVan1;
                    TieIn.VerticalAngles = _van1Angles;
                    // The average temperature text is passed as is, with "0" used when the box is
                    // empty or only whitespace.
                    isPrintFile = _project.PrintConnectionToFile(_measureList, TieIn, _isTransferred,
                        !string.IsNullOrWhiteSpace(TbAvgTemp.Text) ? TbAvgTemp.Text : "0");
                    _isConnecting = false;
                    // After a transfer set HasTieIn to 0, this raises it to 1. That turns on the
                    // search-and-measure path in BtnMeasure_Click.
                    HasTieIn++;

                    if (isPrintFile)
                    {
                        DoFinalize();
                    }
                }
                else
                {
                    _project.PrintObservationsToFile(_measureList);
                }

                _isSaving = false;
                // Direction flips on every successful save, in both branches. Example: Forwards
                // becomes Backwards, and the next save turns it back to Forwards.
                Direction = Direction == Direction.Forwards ? Direction.Backwards : Direction.Forwards;
                SetStatus("Observation saved");
                ResetRoundData();
                DataGridClear();
                UpdateUI();
                UpdateStatusBoxes();
                // isPrintFile is true only when a connection print succeeded. Focus and the status
                // display then follow the finalized path; otherwise Measure gets focus.
                if (isPrintFile)
                {
                    BtnTransfer.Focus();
                    ToggleStatusLineVsBoxes(false);
                }
                else
                {
                    BtnMeasure.Focus();
                    PnlClosing.Visible = false;
                    ToggleStatusLineVsBoxes(true);
                }

                _isTransferred = false;
                new SoundPlayer().PlaySync();
                _logger.Info("Save - END");
            }
            catch (Exception err)
            {
                // _isSaving is cleared here as well, so a later press can try the save again.
                _isSaving = false;
                _logger.Error("Save error", err);
                SetStatus("Observation not saved!");
                UpdateUI();
                _isTransferred = false;
                UpdateStatusBoxes();
                MessageBox.Show("Der skete en fejl. Målingen er ikke blevet gemt", "FEJL", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A click flips the enabled state of a measurement row, but not of a sum row. The grid is
        /// then redrawn: the connection view with the stored sensor and target height in tie-in
        /// mode, or the normal grid otherwise. During active measuring the controls are
        /// recalculated too. Any exception is swallowed. This includes a header click, whose
        /// RowIndex of -1 is out of range for _measureList.
        /// </summary>
        private void DataGridMeasurements_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (!_measureList[e.RowIndex].SumRow)
                {
                    _measureList[e.RowIndex].ToggleEnabled();

                    if (_isConnecting)
                    {
                        DataGridConnection(_dataGridSensor, _dataGridTargetHeight);
                    }
                    else
                    {
                        DataGridUpdate();
                        if (_isActivelyMeasuring)
                        {
                            _project.CalculateControls(_measureList);
                            SetControls();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void LblTitleText_DoubleClick(object sender, EventArgs e)
        {
            // Only in DEBUG builds, and only with non-blank title text, the shell opens that text.
            // After opening a project, the title holds the project file path.
            if (Constants.DEBUG && !string.IsNullOrWhiteSpace(LblTitleText.Text))
            {
                Process.Start(LblTitleText.Text);
            }
        }

        /// <summary>
        /// Opens a project .txt file from the results folder and rebuilds state from the log file
        /// of the same base name in the results-log folder. Log lines at index 7, 6 and 4 supply
        /// SignedFromVan, the direction and the tie-in flag. Only Sensor1 is then connected.
        /// </summary>
        private void MnItmOpenProject_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - MnItmOpenProject");
            var path = Resources.ResultsFolder;
            var fdlg = new OpenFileDialog
            {
                Title = "Open Text File",
                Filter = "TXT files|*.txt",
                InitialDirectory = path
            };
            if (fdlg.ShowDialog() == DialogResult.OK)
            {
                ResetUI();
                _project = new Project(fdlg.FileName);
                LblTitleText.Text = StringExtensions.FirstLetterToUpper(fdlg.FileName);
                var filename = Path.GetFileNameWithoutExtension(fdlg.FileName);
                string logFile = Resources.ResultsLogFolder + filename + ".txt";
                if (File.Exists(logFile))
                {
                    var logLines = File.ReadAllLines(logFile);
                    // No try/catch wraps this. A log with fewer than eight lines, or a non-integer
                    // at index 7, throws out of the handler before the status boxes and sensor
                    // connection are reached.
                    SignedFromVan = int.Parse(logLines[7]);
                    int directionNum;
                    // The direction line may hold a number or a Direction name. A name is
                    // converted to its underlying enum value first.
                    var direction = int.TryParse(logLines[6], out directionNum)
                        ? directionNum
                        : (int)Enum.Parse(typeof(Direction), logLines[6]);
                    // 0 maps to Backwards and any other value to Forwards. Example: "1" gives
                    // Forwards.
                    Direction = direction == 0 ? Direction.Backwards : Direction.Forwards;
                    // A "0" line gives HasTieIn 0 and any other text gives 1. A finalized project
                    // always ends at 0.
                    HasTieIn = logLines[4] == "0" ? 0 : 1;
                    if (_project.IsFinalized())
                    {
                        HasTieIn = 0;
                    }
                }

                UpdateStatusBoxes();
                ToggleStatusLineVsBoxes(false);
                // Sensor1 is connected with the Van1 port and host from Init; Sensor2 is not
                // connected here.
                Connect(Constants.Sensor1, Init.PortVan1, Init.HostVan1);
            }

            UpdateUI();
        }

        private void MnItmNew_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - MnItmNew");
            NewPressed();
        }

        private void MnItmStop_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - MnItmStop");
            StopPressed();
        }

        /// <summary>
        /// Cuts the save file, or the print file when isPrintFile is set, back to the last line
        /// starting with "#". That line is kept. If no such line is found, the user is asked,
        /// unless an answer is passed in, whether to cut back to the first line starting with
        /// "Refraction". Returns that fallback decision so a second call can reuse it, and returns
        /// false when the fallback is declined or its line is missing.
        /// </summary>
        private bool ClearSaveFileOfLastHead(bool isPrintFile, bool? deleteToPriorJournal = null)
        {
            var path = isPrintFile ? _project.PrintFileName : _project.FileName;
            var lines = File.ReadAllLines(path);

            var lineIndex = 0;
            // The scan stops at index 1, so a "#" on the first line counts as not found. Example:
            // lines ["A","#x","b","c"] give lineIndex 1, and the first two lines are kept.
            for (int i = lines.Length - 1; i > 0; i--)
            {
                if (lines[i].StartsWith("#"))
                {
                    lineIndex = i;
                    break;
                }
            }

            // Could not find # so assume there are no Journals - Revert to before the first Tie In
            if (lineIndex == 0)
            {
                // A null argument means nobody has answered yet, so the dialog appears. A passed
                // value skips the dialog.
                if (deleteToPriorJournal == null)
                {
                    var result = MessageBox.Show(
                        "Ingen forrige journal blev fundet, vil du slette tilbage til før første Tie In?",
                        "Delete Last" + (isPrintFile ? " Print" : ""), MessageBoxButtons.YesNo);
                    deleteToPriorJournal = result == DialogResult.Yes;
                }

                if ((bool)deleteToPriorJournal)
                {
                    deleteToPriorJournal = true;
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (lines[i].StartsWith("Refraction"))
                        {
                            lineIndex = i;
                            break;
                        }
                    }

                    // A Refraction line at index 0 also counts as not found, and the file is left
                    // unchanged.
                    if (lineIndex == 0)
                    {
                        SetStatus("First Tie In not found" + (isPrintFile ? "in Print File" : ""));
                        return false;
                    }
                }
                else
                {
                    SetStatus("Last Journal not found" + (isPrintFile ? "in Print File" : ""));
                    // This is always false here, so a later call made with this value also
                    // declines the fallback.
                    return (bool)deleteToPriorJournal;
                }

                ToggleStatusLineVsBoxes(true);
            }
            else
            {
                ToggleStatusLineVsBoxes(false);
            }

            var readFile = File.ReadAllLines(path);
            // The file is read again and only the first lineIndex + 1 lines are written back.
            File.WriteAllLines(path, readFile.Take(lineIndex + 1).ToArray());
            // After a "#" is found this returns the passed value, or false if none was passed.
            return deleteToPriorJournal.GetValueOrDefault();
        }

        /// <summary>
        /// Drops the last tie-in head. It clears the in-memory angles and tie-in counter, then
        /// truncates the save file and the print file. The print file is cut using the answer given
        /// for the save file.
        /// </summary>
        private void MnItmDeleteLastHead_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - MnItmDeleteLastHead");
            if (_project != null)
            {
                HasTieIn = 0;
                _van1Angles = new AngleFaces();
                _van2Angles = new AngleFaces();
                _rawDistanceVan1 = 0;
                _rawDistanceVan2 = 0;
                PnlClosing.Visible = false;

                // Only the first call can prompt. Example: no "#" in the save file and the user
                // answers Yes, so both files are cut back to their Refraction line without a
                // second prompt.
                var msgboxResult = ClearSaveFileOfLastHead(false);
                ClearSaveFileOfLastHead(true, msgboxResult);

                // The log is reset with the current Direction and VanId after both files are cut.
                _project.ResetLog(Direction, VanId);
                UpdateStatusBoxes();
                UpdateUI();
            }
        }

        /// <summary>
        /// Marks the most recent setup as deleted instead of removing it. The scan from the end
        /// looks for the last "Van1 Mean Temperature:" line. If a "#" line comes first, the tie-in
        /// is treated as finalized and nothing changes. Otherwise each non-blank line from that
        /// point on that starts with a non-whitespace character gets a "!" prefix.
        /// </summary>
        private void MnItmDeleteLastSetup_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - MnItmDeleteLastSetup");

            if (_project != null)
            {
                _van1Angles = new AngleFaces();
                _van2Angles = new AngleFaces();
                _rawDistanceVan1 = 0;
                _rawDistanceVan2 = 0;
                PnlClosing.Visible = false;
                var lines = File.ReadAllLines(_project.FileName);

                var lineIndex = 0;
                // As in ClearSaveFileOfLastHead, index 0 is never checked, so a setup line that is
                // the file's first line is not found.
                for (int i = lines.Length - 1; i > 0; i--)
                {
                    if (lines[i].StartsWith("#"))
                    {
                        MessageBox.Show("Tie In Færdiggjort, der er intet setup at slette", "Sletning ikke muligt",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        SetStatus("Tie In Finalized. No Setup to Delete.");
                        return;
                    }

                    if (lines[i].StartsWith("Van1 Mean Temperature:"))
                    {
                        lineIndex = i;
                        break;
                    }
                }

                if (lineIndex == 0)
                {
                    // Pressed Stop or haven't got any setup
                    SetStatus("Last Setup not found");
                    return;
                }

                // Example: "Van1 Mean Temperature: 12" becomes "!Van1 Mean Temperature: 12", while
                // an indented line or an empty line stays as it is.
                for (int i = lineIndex; i < lines.Length; i++)
                {
                    if (!string.IsNullOrWhiteSpace(lines[i]) && !char.IsWhiteSpace(lines[i][0]))
                        lines[i] = "!" + lines[i];
                }

                File.WriteAllLines(_project.FileName, lines);

                // Tilpas log filen til førnævnte slettede linjer.
                _project.DeleteLastSetupUpdateLog();
                UpdateStatusBoxes();
                UpdateUI();
            }
        }

        private void MnItmExit_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - MnItmExit");
            Application.Exit();
        }

        private void MnItmOpenInit_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - MnItmOpenInit");
            // The Init form is shown modelessly, so the next line reads Init.NumberOfRounds at
            // once and not after the user edits it.
            Init init = new Init();
            init.Show();
            NumUpDownRounds.Value = Init.NumberOfRounds;
        }

        private void MnItmResetInit_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - MnItmResetInit");
            // Init's stored variables are reset before the form opens.
            Init.SetVariables(true);
            Init init = new Init(true);
            init.Show();
        }

        /// <summary>
        /// Loads a raw tie-in file as if it had just been measured. It picks the direction from the
        /// parity of HasTieIn and enters connecting mode. It takes the raw distance and vertical
        /// angles, and shows them when face 1 has data.
        /// </summary>
        private void MnItmImportRawFile_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - MnItmImportRaw");
            PnlClosing.Visible = false;
            TieIn = new Connection();
            // An even HasTieIn gives Forwards and an odd one Backwards. Example: 0 gives Forwards
            // and 1 gives Backwards.
            Direction = HasTieIn % 2 == 0 ? Direction.Forwards : Direction.Backwards;
            var raw = new Connection();
            raw.ReadRawFile(Direction);
            _isConnecting = true;
            _rawDistanceVan1 = raw.RawDistance;
            _van1Angles = raw.VerticalAngles;
            // With an empty face 1, connecting mode and the empty angle set remain, and TieIn
            // stays the fresh Connection created above.
            if (raw.VerticalAngles.Face1.Count > 0)
            {
                // Sensor1 is passed as the sensor, together with the target height, PPM, angles
                // and distance read from the file.
                DataGridConnectionWithTolerance(Constants.Sensor1, raw.TargetHeight, raw.PPM, raw.VerticalAngles,
                    raw.RawDistance);
                TieIn = raw;
                TieIn.PPM = raw.PPM;
                TieIn.TargetHeight = raw.TargetHeight;
                TieIn.Serial = raw.Serial;
            }

            UpdateUI();
        }

        private void MnItmAbout_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - MnItmAbout");
            AboutBox aboutBox = new AboutBox();
            aboutBox.Show();
        }

        /// <summary>
        /// Builds a ZIP in the TrigLevelling folder from a temp folder. The temp folder holds
        /// copies of the log4net rolling log file, the ini file and the log-math file, each only if
        /// it exists. The temp folder is removed afterward. Any failure only sets an error status
        /// and is logged.
        /// </summary>
        private void MnItmCreateErrorReport_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - MnItmCreateErrorReport");

            try
            {
                var reportPath = $@"{Resources.TrigLevellingFolder}TrigRapport.zip";
                var tempPath = $@"{Resources.TrigLevellingFolder}TrigRapport";
                string logPath = string.Empty;
                try
                {
                    // The first RollingFileAppender supplies the log path. If the lookup fails,
                    // logPath stays empty and File.Exists returns false for it, so no log is
                    // copied.
                    var fileAppender = _logger
                        .Logger.Repository.GetAppenders().OfType<log4net.Appender.RollingFileAppender>()
                        .FirstOrDefault();
                    logPath = fileAppender != null ? fileAppender.File : string.Empty;
                }
                catch (Exception)
                {
                }

                if (File.Exists(reportPath))
                {
                    // ZipFile.CreateFromDirectory throws if the archive already exists, so an old
                    // report is removed first.
                    File.Delete(reportPath);
                }

                if (Directory.Exists(tempPath))
                {
                    // A leftover temp folder from an earlier run is deleted recursively so stale
                    // files do not get into the ZIP.
                    Directory.Delete(tempPath, true);
                }

                Directory.CreateDirectory(tempPath);
                if (File.Exists(logPath))
                {
                    File.Copy(logPath, Path.Combine(tempPath, Path.GetFileName(logPath)));
                }

                if (File.Exists(Resources.IniFilePath))
                {
                    File.Copy(Resources.IniFilePath,
                        Path.Combine(tempPath, Path.GetFileName(Resources.IniFilePath)));
                }

                if (File.Exists(Resources.LogMathPath))
                {
                    File.Copy(Resources.LogMathPath,
                        Path.Combine(tempPath, Path.GetFileName(Resources.LogMathPath)));
                }

                ZipFile.CreateFromDirectory(tempPath, reportPath);

                if (Directory.Exists(tempPath))
                {
                    Directory.Delete(tempPath, true);
                }

                SetStatus("The ZIP Report can be found here: " + reportPath);
            }
            catch (Exception ex)
            {
                SetStatus("There was an error creating the report");
                _logger.Error("Error creating report - ", ex);
            }
        }

        /// <summary>
        /// Prints the project file. One StreamReader is shared by every PrintPage call, so each
        /// page continues where the last one stopped. The reader is closed after Print returns.
        /// </summary>
        private void MnItmPrint_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - MnItmPrint");
            var readFile = new StreamReader(_project.FileName);
            try
            {
                PrintDocument p = new PrintDocument();
                p.DocumentName = _project.FileName;
                p.PrintPage += (s, ev) => PrintLines(readFile, ev);
                p.Print();
            }
            finally
            {
                readFile.Close();
            }
        }

        /// <summary>
        /// Prints the reader's lines from the top margin down, and asks for another page while
        /// lines are left.
        /// </summary>
        internal static void PrintLines(StreamReader reader, PrintPageEventArgs e)
        {
            // Drawing starts at the top margin, and each line moves down by the height of the
            // default font on this page's Graphics.
            float y = e.MarginBounds.Top;
            float lineHeight = DefaultFont.GetHeight(e.Graphics);
            string line;
            // Space is checked before a line is read, so a line that would not fit stays unread
            // for the next page. Example: top 100, bottom 1000 and height 15 fit 60 lines, with
            // the last one at y = 985.
            while (y + lineHeight <= e.MarginBounds.Bottom && (line = reader.ReadLine()) != null)
            {
                e.Graphics.DrawString(line, DefaultFont, System.Drawing.Brushes.Black, e.MarginBounds.Left, y);
                y += lineHeight;
            }

            // Peek returns -1 only at end of stream, and that ends the print job.
            e.HasMorePages = reader.Peek() != -1;
        }

        private void UpdateStopVisibility(bool visible)
        {
            // The Stop menu item and Stop button are always shown or hidden together.
            MnItmStop.Visible = visible;
            BtnStop.Visible = visible;
        }

        private void UpdateStopEnabled(bool enabled)
        {
            // Their enabled state is likewise always kept in step.
            MnItmStop.Enabled = enabled;
            BtnStop.Enabled = enabled;
        }

        private void UpdateStdDevLbl()
        {
            // The standard deviation is shown with five decimals, for example 0.0123456 becomes
            // "0.01235". The label is left unchanged when there is no printed observation.
            if (Project.PrintObservation != null)
                ToolLblStdDevText.Text =
                    $"{Project.PrintObservation.StandardDeviationMM:F5}";
        }

        public void StartUI()
        {
            // Calls from other threads are queued onto the UI thread with BeginInvoke, which does
            // not wait, and the rest runs there.
            if (InvokeRequired)
            {
                BeginInvoke(new System.Action(StartUI));
                return;
            }

            // PPM and pressure are refreshed only when both sensors report Connected.
            if (Constants.Sensor1.ConnectionState == ConnectionState.Connected &&
                Constants.Sensor2.ConnectionState == ConnectionState.Connected)
            {
                _project.UpdatePpmAndPressure();
            }
        }

        /// <summary>
        /// Enables Connect only when a project is open and neither sensor is connected or
        /// connecting, and enables Disconnect otherwise.
        /// </summary>
        private void UpdateConnectionButtons()
        {
            var sensorsConnecting = false;
            // sensorsConnecting is computed only when both sensor objects exist, so one null
            // sensor leaves it false. Otherwise one sensor that is Connected or Connecting is
            // enough. Example: Sensor1 Connecting and Sensor2 Disconnected give true.
            if (Constants.Sensor1 != null &&
                Constants.Sensor2 != null)
                sensorsConnecting = Constants.Sensor1 != null &&
                       (Constants.Sensor1.ConnectionState == ConnectionState.Connected ||
                        Constants.Sensor1.ConnectionState == ConnectionState.Connecting) ||
                       Constants.Sensor2 != null && (Constants.Sensor2.ConnectionState == ConnectionState.Connected ||
                                                     Constants.Sensor2.ConnectionState ==
                                                     ConnectionState.Connecting);
            _logger.Info("- IsSensorsConnecting?: " + sensorsConnecting);

            // Connect button is enabled if project is not null and the Vans are not connecting
            BtnConnectVans.Enabled = _project != null && !sensorsConnecting;

            // Disconnect button is enabled if any of the Vans are connecting
            BtnDisconnectVans.Enabled = sensorsConnecting;
        }
    }
}
