/*
 * Runs the tie-in and measuring workflow of a two-sensor trigonometric levelling form: it creates
 * and connects the sensors, collects face-one and face-two vertical angles on a background worker,
 * and turns them into rows of a measure list shown in a data grid. StartConnectingSurvey loops on
 * the tie-in worker until both face lists of _van1Angles hold enough rounds, and it flips the
 * instrument face after every stored reading. UpdateMeasurement runs on the UI thread and uses
 * those lists to compute distances once and to rebuild the grid. The tolerance passes disable rows
 * whose height deviation is out of tolerance, then DataGridMedianCheck re-enables one row so a
 * non-empty list never ends fully disabled. Fields such as _van1Angles, _van2Angles, the raw
 * distances, _measureList, _isAdding and _previousTieInRounds carry state between these steps, and
 * DoFinalize closes a project and fills the closing panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Brimeto.Ssi; // Base
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Driver; // Driver
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation.Observations; // Measures
using Brimeto.Ssi.Interfaces.TotalStation.Search; // Find target
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.TotalStation;
using static TrigLevelling.Constants;
using TrigLevelling.Models;
using System.Runtime.ExceptionServices;
using System.Security.Policy;
using TrigLevelling.Enums;

namespace TrigLevelling
{
    public partial class MainForm : Form // Handles connection button
    {
        /// <summary>
        /// Stores the reference time that TimerElapsed_Tick subtracts from, so it must be set
        /// before the timer starts or the first tick would measure from an older value.
        /// </summary>
        private void StartTimer()
        {
            _startInterval = DateTime.Now;
            SetLblGray(LblTime); //Set grey on start
            TimerElapsed.Start();
        }

        /// <summary>
        /// Shows the time since StartTimer as minutes and seconds. The "mm" custom format shows
        /// only the minutes component (0–59), so 1 h 5 min 10 s displays as 05:10.
        /// </summary>
        private void TimerElapsed_Tick(object sender, EventArgs e)
        {
            var _measurementTime = DateTime.Now - _startInterval; //Tid der er gået
            LblTime.Text = _measurementTime.ToString(@"mm\:ss"); //Præsenter tid der er gået
        }

        /// <summary>
        /// Only stops the ticks; the label keeps the last elapsed time shown.
        /// </summary>
        private void StopTimer()
        {
            TimerElapsed.Stop();
        }

        /// <summary>
        /// Takes readings on the given sensor until each face list of _van1Angles holds the
        /// required number of new rounds. The first reading of an empty list also records the slope
        /// distance. After each stored angle the face is changed, so the two faces alternate. When
        /// the loop ends, by completion or cancel, the target is reset to direct reflex.
        /// </summary>
        private void StartConnectingSurvey(ISensor sensor)
        {
            int _catchErrorCount = 0,
                _roundCount,
                _oldRounds = 0;

            // In add mode the target is the number of extra rounds, counted on top of the
            // _previousTieInRounds already stored. Example: 3 previous rounds and 2 added means
            // the loop runs until each face list holds 5 entries.
            if (_isAdding)
            {
                _roundCount = decimal.ToInt32(NumUpDownAddRounds.Value);
                _oldRounds = _previousTieInRounds;
            }
            else
            {
                // In normal mode _oldRounds stays 0, so the list counts are compared directly with
                // the configured number of tie-in rounds.
                _roundCount = Init.TieInNumberOfRounds;
            }

            // Runs while either face is short. Example with 3 rounds: Face1 = 3 and Face2 = 2
            // keeps the loop going, and another Face1 reading would be dropped by the per-face
            // guard below.
            while (_van1Angles.Face1.Count - _oldRounds < _roundCount || _van1Angles.Face2.Count - _oldRounds < _roundCount)
            {
                // A cancel from the stop button ends the loop between rounds, and a reading taken
                // after it is not stored.
                if (_bwTieIn.CancellationPending)
                {
                    break;
                }

                try
                {
                    // Reports progress with 0 at the start of every pass, before the target is
                    // locked and the reading is taken.
                    _bwTieIn.ReportProgress(0);
                    LockTarget(sensor.GetInterface<ISsiTargets>());
                    IObservationContainer _observations = null;
                    var _measure = sensor.GetInterface<ISsiMeasurement>();
                    var _settings = new MeasurementSettings(MeasurementType.Angle);

                    // A distance is measured only while Face1 is empty, which is the first reading
                    // of a fresh tie-in. In add mode Face1 already has entries, so the earlier
                    // _rawDistanceVan1 is kept.
                    if (_van1Angles.Face1.Count < 1)
                    {
                        _settings = new MeasurementSettings(MeasurementType.DistanceAngles);
                        _observations = _measure.Measure(_settings);
                        // Checked before the distance is stored, so a measurement that finishes
                        // after a stop leaves _rawDistanceVan1 unchanged.
                        if (_bwTieIn.CancellationPending) { break; }
                        var vDistance = _observations.GetObservation<IDistanceObservation>();
                        _rawDistanceVan1 = vDistance.SlopeDistance;
                    }
                    else
                    {
                        _observations = _measure.Measure(_settings);
                    }

                    if (_bwTieIn.CancellationPending) { break; }
                    if (_observations != null)
                    {
                        var angles = _observations.GetObservation<IAngleObservation>();
                        // The face is read after the measurement, and it decides which list
                        // receives the angle.
                        var currentFace = sensor.GetInterface<ISsiFace>().GetFace();

                        // Each face stores readings only until it has its share of rounds. An
                        // extra reading on a face that is already full is discarded, but the face
                        // is still changed below.
                        if (currentFace == InstrumentFace.FaceOne && _van1Angles.Face1.Count - _oldRounds < _roundCount)
                        {
                            // Vertical angles are stored in gon, converted from the radians the
                            // observation returns.
                            _van1Angles.Face1.Add(RadiansToGon(angles.Angles.VerticalAngle));
                        }
                        else if (currentFace == InstrumentFace.FaceTwo && _van1Angles.Face2.Count - _oldRounds < _roundCount)
                        {
                            _van1Angles.Face2.Add(RadiansToGon(angles.Angles.VerticalAngle));
                        }

                        var _faceChanged = false;
                        // Retries ChangeFace until it reports success, so the next pass always
                        // measures on the opposite face. A face change that keeps failing holds
                        // the worker here until the stop button cancels it.
                        while (!_faceChanged && !_bwTieIn.CancellationPending)
                        {
                            _faceChanged = ChangeFace(sensor, sensor.GetInterface<ISsiFace>().GetFace());
                        }
                    }
                }
                catch (Exception e)
                {
                    // The counter covers the whole call and is never reset, so the errors need not
                    // be consecutive. Every exception is logged. From the third one on, each
                    // further exception also shows a message box and calls StopMeasuring, and the
                    // loop then re-checks its condition.
                    _catchErrorCount += 1;
                    if (_catchErrorCount > 2)
                    {
                        MessageBox.Show(e.Message, "Error");
                        StopMeasuring();
                    }
                    _logger.Error(e);
                }
            }
            // Runs after the loop however it ended, so the sensor is left on a direct reflex
            // target. A failure here is only logged.
            try
            {
                var _targets = sensor.GetInterface<ISsiTargets>();
                var _target = (IDirectReflexTarget)_targets.CreateTarget(TargetType.DirectReflex);
                _targets.SetTarget(_target);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        /// <summary>
        /// Returns the type of the target currently set on the sensor.
        /// </summary>
        private TargetType GetTargetType(ISensor sensor)
        {
            return sensor.GetInterface<ISsiTargets>().GetTarget().TargetType;
        }

        /// <summary>
        /// Does nothing unless the sensor exists and is connected. If the type is supported, a new
        /// target of that type is set first. Then, for the two advanced types, the current target
        /// is fetched and its working mode (and, for 360, its target id) is applied. A busy sensor
        /// makes it wait one second and call itself again with the same arguments, for as long as
        /// the sensor stays busy.
        /// </summary>
        private void SetTargetType(ISensor sensor, TargetType type, WorkingMode mode, int targetID)
        {
            if (sensor != null)
            {
                if (sensor.ConnectionState == ConnectionState.Connected)
                {
                    ISsiTargets targetSensor = sensor.GetInterface<ISsiTargets>();
                    if (targetSensor.IsSupported(type))
                    {
                        try
                        {
                            var _target = targetSensor.CreateTarget(type);
                            targetSensor.SetTarget(_target);
                        }
                        catch (SensorBusyException)
                        {
                            Thread.Sleep(1000);
                            SetTargetType(sensor, type, mode, targetID);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("Error setting prism", ex);
                            StopMeasuring();
                            SetTargetType(sensor, type, mode, targetID);
                        }
                    }

                    // Reads the target back from the sensor rather than reusing the created one.
                    // If it is not an active-track 360 target, the cast gives null and the
                    // resulting exception is only logged.
                    if (type == TargetType.Prism360Advanced)
                    {
                        try
                        {
                            IBrimetoActiveTrack360Target _activeTrackTarget = targetSensor.GetTarget() as IBrimetoActiveTrack360Target;
                            _activeTrackTarget.TargetId = targetID;
                            _activeTrackTarget.WorkingMode = mode;
                            targetSensor.SetTarget(_activeTrackTarget);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("Fejl i target v. 360Target", ex);
                        }
                    }
                    else if (type == TargetType.PrismAdvanced)
                    {
                        try
                        {
                            var _adv = targetSensor.GetTarget() as IPrismAdvancedTarget;
                            _adv.WorkingMode = mode;
                            targetSensor.SetTarget(_adv);
                        }
                        catch (SensorBusyException se)
                        {
                            // Waits, logs, and retries only the whole SetTargetType call, which
                            // also creates and sets the target again.
                            Thread.Sleep(1000);
                            _logger.Error("SensorBusyException", se);
                            SetTargetType(sensor, type, mode, targetID);
                        }
                        catch (NotConnectedException ne)
                        {
                            // A lost connection is not retried: measuring is stopped and the
                            // message is shown.
                            _logger.Error("Connection lost", ne);
                            StopMeasuring();
                            MessageBox.Show(ne.Message, "Connection Lost");
                        }
                        catch (Exception e)
                        {
                            _logger.Error("Error setting prism", e);
                            StopMeasuring();
                            SetTargetType(sensor, type, mode, targetID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts an asynchronous relative-angle search around the current pointing, with both
        /// search angles set to 0.05 in the units the search parameter uses.
        /// </summary>
        public void SearchTarget(ISensor sensor)
        {
            var _searchSensor = sensor.GetInterface<ISsiSearch>();
            ISearchParameterRelativeAngles _parameters = _searchSensor.CreateParameter(SearchParameterType.RelativeAngles) as ISearchParameterRelativeAngles;

            _parameters.HorizontalAngle = 0.05;
            _parameters.VerticalAngle = 0.05;

            _logger.Info("Search - H Angle = " + _parameters.HorizontalAngle.ToString());
            _logger.Info("Search - V Angle = " + _parameters.VerticalAngle.ToString());

            try
            {
                _logger.Info("Searching...");

                // The search runs asynchronously. OnSearchCompleted is called from the callback
                // only after EndSearch succeeds. A busy sensor in the callback is just logged, so
                // no completion follows and the caller gets no signal.
                _searchSensor.BeginSearch(_parameters, searchResult =>
                {
                    try
                    {
                        _searchSensor.EndSearch(searchResult);
                        OnSearchCompleted(sensor);
                    }
                    catch (SensorBusyException ex)
                    {
                        _logger.Error("Error ved search Target : ", ex);
                    }
                    catch (Exception e)
                    {
                        _logger.Error("Error ved search Target : ", e);
                        StopMeasuring();
                        MessageBox.Show(e.Message, e.GetType().ToString());
                    }
                }, null);
            }
            catch (Exception x)
            {
                // Catches only failures raised while starting the search. Failures inside the
                // callback are handled in the callback's own try block.
                _logger.Error("Error ved search Target : ", x);
                StopMeasuring();
                MessageBox.Show(x.Message, x.GetType().ToString());
            }
        }

        /// <summary>
        /// When called off the UI thread, it posts itself to the UI thread and returns at once, so
        /// the caller does not wait for the search to start.
        /// </summary>
        public void StartLockTarget(ISensor sensor)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<ISensor>(StartLockTarget), sensor);
                return;
            }
            try
            {
                SetStatus("Searching...");
                SearchTarget(sensor);
            }
            catch (NotConnectedException n)
            {
                MessageBox.Show(n.Message, n.GetType().ToString());
            }
            catch (Exception r)
            {
                _logger.Error(r.Message);
            }
        }

        #region Measurement process
        /// <summary>
        /// Runs on the UI thread. A null sensor means the main measuring state: it refreshes the
        /// grid from both vans and computes the measurement distance once. A non-null sensor means
        /// the tie-in state: it shows the round status and rebuilds the tie-in grid for that
        /// sensor.
        /// </summary>
        public void UpdateMeasurement(ISensor sensor = null)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<ISensor>(UpdateMeasurement), sensor);
                return;
            }

            // The round display is updated first, in both modes.
            UpdateAngleRound();

            if (sensor == null)
            {
                SetStatus("Measuring...");
                DataGridUpdate();

                // The flag makes CalculateMeasurementDistance run only once, at the first update
                // where all four face lists hold at least one angle.
                if (!_distanceCalculated)
                {
                    if (_van1Angles != null && _van2Angles != null)
                    {
                        if (_van1Angles.Face1.Count > 0 && _van1Angles.Face2.Count > 0 && _van2Angles.Face1.Count > 0 && _van2Angles.Face2.Count > 0)
                        {
                            _project.CalculateMeasurementDistance(_rawDistanceVan1, _rawDistanceVan2);
                            _distanceCalculated = true;
                            SetLblDistRound();
                        }
                    }
                }
            }
            else
            {
                // The round shown is the number of completed face-two readings plus one. Example:
                // Face2 holds 2 → "Tie In Round 3 of N". In add mode with 3 previous rounds and
                // Face2 = 4, the shown round is 5 − 3 = 2.
                int _round = _van1Angles == null ? 1 : _van1Angles.Face2.Count + 1;
                int _total = Init.TieInNumberOfRounds;

                if (_isAdding)
                {
                    _round -= _previousTieInRounds;
                    _total = decimal.ToInt32(NumUpDownAddRounds.Value);
                }

                SetStatus("Tie In Round " + _round.ToString() + " of " + _total.ToString());

                if (_van1Angles != null && _van1Angles.Face1.Count > 0 && _van1Angles.Face2.Count > 0)
                {
                    // The tie-in distance is calculated once, when the first complete round is
                    // done and _round has reached 2. In add mode, _round is already reduced, so this
                    // runs again after the first added round.
                    if (_round == 2)
                    {
                        _project.CalculateTieInDistance(_rawDistanceVan1, PpmSensor1);
                    }

                    // The grid is rebuilt only after both faces have at least one angle, because a
                    // row needs a pair of faces.
                    DataGridConnection(sensor, _targetH);
                }
            }
        }
        #endregion

        /// <summary>
        /// Refreshes the distance/round label and the standard deviation label together.
        /// </summary>
        public void SetControls()
        {
            SetLblDistRound();
            UpdateStdDevLbl();
        }

        /// <summary>
        /// Any argument left out falls back to the current field: PpmSensor1, _van1Angles or
        /// _rawDistanceVan1. The list is computed, out-of-tolerance rows are disabled, one row may
        /// be re-enabled by the median check, and then the list is computed again so the results
        /// reflect the final enabled set.
        /// </summary>
        private void DataGridConnectionWithTolerance(ISensor sensor, double targetHeight, double? ppm = null, AngleFaces van1Angles = null, double? rawDistanceVan1 = null)
        {
            if (!ppm.HasValue)
            {
                ppm = PpmSensor1;
            }

            if (van1Angles == null)
            {
                van1Angles = _van1Angles;
            }

            if (!rawDistanceVan1.HasValue)
            {
                rawDistanceVan1 = _rawDistanceVan1;
            }

            // With either face list empty, nothing is computed and the grid is left as it is.
            if (van1Angles.Face1.Count > 0 && van1Angles.Face2.Count > 0)
            {
                // Remembers the sensor and target height used for this grid, so later refreshes
                // can use the same inputs.
                _dataGridSensor = sensor;
                _dataGridTargetHeight = targetHeight;
                _measureList = _project.MeasureListConnectionUpdate(_measureList, sensor, van1Angles, rawDistanceVan1.Value, targetHeight, ppm.Value);

                // Only enabled rows are switched off here. A row that was already disabled stays
                // disabled, even if it is now within tolerance.
                foreach (var m in _measureList)
                {
                    if (m.Enabled)
                    {
                        if (!m.HeightDevTolerable)
                        {
                            m.ToggleEnabled();
                        }
                    }
                }

                DataGridMedianCheck();

                _measureList = _project.MeasureListConnectionUpdate(_measureList, sensor, van1Angles, rawDistanceVan1.Value, targetHeight, ppm.Value);

                SetLblDistRound();
                DataGridReinitialize();
            }
        }

        /// <summary>
        /// Rebuilds the tie-in list from the current fields without any tolerance filtering, so
        /// rows keep their enabled state as they are.
        /// </summary>
        private void DataGridConnection(ISensor sensor, double targetHeight)
        {
            _dataGridSensor = sensor;
            _dataGridTargetHeight = targetHeight;

            _measureList = _project.MeasureListConnectionUpdate(_measureList, sensor, _van1Angles, _rawDistanceVan1, targetHeight, PpmSensor1);

            SetLblDistRound();
            DataGridReinitialize();
        }

        /// <summary>
        /// Same tolerance pass as the tie-in version, but for the two-van measure list. Both
        /// DataGridUpdate calls change nothing unless all four face lists have readings.
        /// </summary>
        void DataGridUpdateWithTolerance()
        {
            DataGridUpdate();

            foreach (var m in _measureList)
            {
                if (m.Enabled)
                {
                    if (!m.HeightDevTolerable)
                    {
                        m.ToggleEnabled();
                    }
                }
            }

            DataGridMedianCheck();
            DataGridUpdate();
        }

        /// <summary>
        /// Makes sure at least one row stays enabled. If several rows are all disabled, it
        /// re-enables the row whose HeightDiffAvg is closest to the average over non-sum rows.
        /// Average throws if every row is a sum row.
        /// </summary>
        void DataGridMedianCheck()
        {
            if (_measureList.Count > 1)
            {
                if (_measureList.Count(e => e.Enabled) == 0)
                {
                    var _avg = _measureList.Where(e => e.SumRow == false).Average(e => e.HeightDiffAvg);
                    int _index = 0;
                    double _deviation = double.MaxValue;
                    // The last row of the list is never a candidate. Because the test is <=, a tie
                    // goes to the later row. Example: rows 1.0, 1.2, 1.5 plus a final sum row give
                    // an average of 1.2333 and deviations 0.2333, 0.0333 and 0.2667, so index 1 is
                    // enabled.
                    for (int i = 0; i < _measureList.Count - 1; i++)
                    {
                        var _abs = Math.Abs(_measureList[i].HeightDiffAvg - _avg);
                        if (_abs <= _deviation)
                        {
                            _deviation = _abs;
                            _index = i;
                        }
                    }

                    if (!_measureList[_index].Enabled)
                    {
                        _measureList[_index].ToggleEnabled();
                    }
                }
            }
            else if (_measureList.Count == 1)
            {
                if (!_measureList[0].Enabled)
                {
                    _measureList[0].ToggleEnabled();
                }
            }
        }

        /// <summary>
        /// Recomputes the list only when both vans have readings on both faces, and otherwise
        /// leaves the grid unchanged.
        /// </summary>
        void DataGridUpdate()
        {
            if (_van1Angles.Face1.Count > 0 && _van1Angles.Face2.Count > 0 && _van2Angles.Face1.Count > 0 && _van2Angles.Face2.Count > 0)
            {
                _measureList = _project.MeasureListUpdate(_measureList, _van1Angles, _van2Angles, _rawDistanceVan1, _rawDistanceVan2);
                DataGridReinitialize();
            }
        }

        /// <summary>
        /// Replaces the list with a new empty one rather than clearing it, so the grid rebinds to
        /// an empty source.
        /// </summary>
        void DataGridClear()
        {
            _measureList = new List<MeasureDataGridViewModel>();
            DataGridReinitialize();
        }

        /// <summary>
        /// Rebinds the grid to _measureList and sets column sizes and order. Clearing DataSource
        /// first forces the grid to rebuild its columns, even when _measureList is the same list
        /// object as before.
        /// </summary>
        void DataGridReinitialize()
        {
            try
            {
                dataGridMeasurements.DataSource = null;
                dataGridMeasurements.DataSource = _measureList;

                dataGridMeasurements.Columns["HeightDiffAvgDev"].MinimumWidth = 200;
                dataGridMeasurements.Columns["HeightDiffAvgDev"].MinimumWidth = 2;

                dataGridMeasurements.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
                dataGridMeasurements.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);

                dataGridMeasurements.Columns["Enabled"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                // Moves the scatter plot column to the last display position and lets it fill the
                // remaining width.
                dataGridMeasurements.Columns["scatterPlot"].DisplayIndex = dataGridMeasurements.ColumnCount - 1;
                dataGridMeasurements.Columns["scatterPlot"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dataGridMeasurements.Columns["scatterPlot"].MinimumWidth = 200;

                dataGridMeasurements.Columns["HeightDiffVan1"].MinimumWidth = 140;
                dataGridMeasurements.Columns["HeightDiffVan2"].MinimumWidth = 140;
            }
            catch (Exception ex)
            {
                // A failed lookup of a column name is only logged, and the code below still runs.
                _logger.Error("DataGridReinitialize error: " + ex.Message, ex);
            }

            // The wider UI is refreshed only while no measurement is running.
            if (!_isActivelyMeasuring)
            {
                UpdateUI();
            }
        }



        /// <summary>
        /// Closes the current project: the rounds selector is reset, Finalize produces the PDF and
        /// the journal summary, and save is disabled while transfer is enabled. The closing panel
        /// is shown only when both journal pages are non-blank and different and both distances are
        /// present.
        /// </summary>
        void DoFinalize()
        {
            NumUpDownRounds.Value = Init.NumberOfRounds;

            if (_project != null)
            {
                var (_pdfPath, _page1, _page2, _distance1, _distance2, _totalDist) = _project.Finalize(TbAvgTemp.Text);
                if (!string.IsNullOrWhiteSpace(_page1) && !string.IsNullOrWhiteSpace(_page2) && _distance1 != null && _distance2 != null && _page1 != _page2)
                {

                    // Green when the closing error scaled by 1000 is below the criterion. Example:
                    // AppErrorVal = −0.0012 gives 1.2, so the result is green if AppErrorCriteria
                    // is above 1.2.
                    Color _colorResult = Math.Abs(_project.AppErrorVal * 1000) < _project.AppErrorCriteria ? _green : _red;

                    LblJournalPage1Value.Text = _page1;
                    LblJournalPage1DistValue.Text = ((double)_distance1).ToString("0.0000");

                    LblClosingErrorValue.Text = _project.AppErrorVal.ToString("0.00000");
                    LblClosingDistValue.Text = _totalDist.ToString("0.0000");

                    LblJournalPage2Value.Text = _page2;
                    LblJournalPage2DistValue.Text = ((double)_distance2).ToString("0.0000");

                    // Gives the three value labels the width of the widest one, so their columns
                    // line up.
                    var max = 0;
                    if (max < LblJournalPage1Value.Width)
                    {
                        max = LblJournalPage1Value.Width;
                    }
                    if (max < LblJournalPage2Value.Width)
                    {
                        max = LblJournalPage2Value.Width;
                    }
                    if (max < LblClosingErrorValue.Width)
                    {
                        max = LblClosingErrorValue.Width;
                    }

                    LblJournalPage1Value.Width = max;
                    LblJournalPage2Value.Width = max;
                    LblClosingErrorValue.Width = max;

                    LblJournalPage1.ForeColor = _colorResult;
                    LblJournalPage1Value.ForeColor = _colorResult;
                    LblJournalPage1Dist.ForeColor = _colorResult;
                    LblJournalPage1DistValue.ForeColor = _colorResult;

                    LblJournalPage2.ForeColor = _colorResult;
                    LblJournalPage2Value.ForeColor = _colorResult;
                    LblJournalPage2Dist.ForeColor = _colorResult;
                    LblJournalPage2DistValue.ForeColor = _colorResult;

                    LblClosingError.ForeColor = _colorResult;
                    LblClosingErrorValue.ForeColor = _colorResult;
                    LblClosingDist.ForeColor = _colorResult;
                    LblClosingDistValue.ForeColor = _colorResult;

                    PnlClosing.Visible = true;
                }
                else
                {
                    PnlClosing.Visible = false;
                    _logger.Info($"Journal Page hidden, on first journal measure, or if page nr is the same. Page1: {_page1}, Page2: {_page2}. Hidden as desired by Anders. See Email to JMK 23-01-2024 21:34");
                }

                // Outside debug mode, the generated PDF is sent to the shell "PRINT" verb, which
                // prints it with the associated application.
                if (!DEBUG)
                {
                    Process.Start(new ProcessStartInfo(_pdfPath) { Verb = "PRINT" });
                }

                // Resetting HasTieIn to 0 makes the next tie-in start with a fresh log.
                BtnSave.Enabled = false;
                BtnTransfer.Enabled = true;
                HasTieIn = 0;
            }
        }

        /// <summary>
        /// Shows the start dialog and, on OK, resets the UI and creates a new project from its
        /// values. It then creates any missing sensor objects and connects one sensor. If a value
        /// is missing, no project is made, but sensor creation and connecting still run.
        /// </summary>
        private void NewPressed()
        {
            try
            {
                var _startPrompt = new StartPrompt();
                if (_startPrompt.ShowDialog() == DialogResult.OK)
                {
                    ResetUI();
                    LblTitleText.Text = "C:\\TrigLevelling\\Results\\";
                    HasTieIn = 0;

                    if (_startPrompt.FileName == "" || _startPrompt.Initials1 == "" || _startPrompt.Initials2 == "" || _startPrompt.ProjectName == "")
                    {
                        MessageBox.Show("Missing values", "Error");
                    }
                    else
                    {
                        try
                        {
                            // The start time is formatted as a 24-hour time followed by the AM/PM
                            // designator.
                            var _startTime = string.Format("{0:HH:mm:ss tt}", DateTime.Now);
                            _project = new Project(_startPrompt.Initials1, _startPrompt.Initials2, _startTime, _startPrompt.ProjectName, _startPrompt.FileName, _startPrompt.PrintFileName, _startPrompt.Description)
                            {
                                Temperature = Init.Temperature.ToString()
                            };
                            LblTitleText.Text = StringExtensions.FirstLetterToUpper(_startPrompt.FileName);
                            // The a priori value from the dialog is applied to Init before the
                            // project writes its print file.
                            Init.SetAppriori(_startPrompt.Appriori, null);
                            _project.PrintToFile(_startPrompt.FileName, _startPrompt.PrintFileName);
                            TbAvgTemp.Text = _project.Temperature;
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("Start prompt error: " + ex.Message, ex);
                        }
                    }

                    var _connectFailed = false;
                    var _failMessage = "";
                    var _attempts = 0;

                    // A sensor that already exists is kept. Otherwise CreateSensor is called on a
                    // fresh driver up to four times, and reaching the fourth call marks the
                    // connect as failed.
                    while (Sensor1 == null)
                    {
                        Sensor1 = LoadDriver().CreateSensor();
                        _logger.Debug("Sensor1 attempts: " + _attempts.ToString());
                        _attempts++;
                        if (_attempts > 3)
                        {
                            _connectFailed = true;
                            _failMessage = "Sensor 1 failed to connect";
                            break;
                        }
                    }

                    _attempts = 0;
                    while (Sensor2 == null)
                    {
                        Sensor2 = LoadDriver().CreateSensor();
                        _logger.Debug("Sensor2 attempts: " + _attempts.ToString());
                        _attempts++;
                        if (_attempts > 3)
                        {
                            _connectFailed = true;
                            _failMessage += "\nSensor 2 failed to connect";
                            break;
                        }
                    }

                    // On failure, the combined message for one or both sensors is shown, the
                    // dialog is disposed and the method returns before the UI is updated.
                    if (_connectFailed)
                    {
                        MessageBox.Show(_failMessage);
                        _startPrompt.Dispose();
                        return;
                    }

                    // Only one connect runs per call. Sensor2 is connected here only if Sensor1
                    // was already connected, and the rest is left to the connect button.
                    if (Sensor1.ConnectionState != ConnectionState.Connected)
                    {
                        Connect(Sensor1, Init.PortVan1, Init.HostVan1);
                    }
                    else if (Sensor2.ConnectionState != ConnectionState.Connected)
                    {
                        // Sensor2 uses the UHF host or the LAN host, depending on the
                        // configuration.
                        if (Init.UseUhf)
                        {
                            Connect(Sensor2, Init.PortVan2, Init.HostUhf);
                        }
                        else
                        {
                            Connect(Sensor2, Init.PortVan2, Init.HostLan);
                        }
                    }

                    UpdateUI();
                    // Adding rounds stays disabled until there is a tie-in to add to.
                    BtnAddRounds.Enabled = false;
                    Focus();
                    BtnTieIn.Focus();
                }
                // The dialog is disposed when the try block reaches this point or the early return
                // above. An exception skips it.
                _startPrompt.Dispose();
            }
            catch (Exception ex)
            {
                _logger.Error("New error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Sets _stopPressed, requests cancellation of both workers if they exist, and then calls
        /// StopMeasuring.
        /// </summary>
        private void StopPressed()
        {
            // Both background workers get a cancel request. The loops check it between rounds and
            // before a reading is stored, so a reading taken after the stop is dropped.
            _stopPressed = true;

            if (_bw != null)
            {
                _bw.CancelAsync();
            }

            if (_bwTieIn != null)
            {
                _bwTieIn.CancelAsync();
            }

            StopMeasuring();
        }

        private void BtnNew_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnNew");
            NewPressed();
        }

        private void BtnStop_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnStop");
            StopPressed();
        }

        /// <summary>
        /// Works only with an open project. Any sensor that is neither connected nor connecting is
        /// passed to Connect. The tilt state of each sensor object is then read, and the button
        /// states are refreshed even if an exception occurred.
        /// </summary>
        private void BtnConnectVans_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnConnectVans");
            DisplayWaitCursor();

            try
            {
                if (_project != null)
                {
                    if (Sensor1 == null || (Sensor1.ConnectionState != ConnectionState.Connected && Sensor1.ConnectionState != ConnectionState.Connecting))
                    {
                        Connect(Sensor1, Init.PortVan1, Init.HostVan1);
                    }

                    if (Sensor2 == null || (Sensor2.ConnectionState != ConnectionState.Connected && Sensor2.ConnectionState != ConnectionState.Connecting))
                    {
                        if (Init.UseUhf)
                        {
                            Connect(Sensor2, Init.PortVan2, Init.HostUhf);
                        }
                        else
                        {
                            Connect(Sensor2, Init.PortVan2, Init.HostLan);
                        }
                    }

                    // Tilt is read from any existing sensor, whether or not its connect succeeded.
                    // A failure here is caught by the outer handler.
                    if (Sensor1 != null)
                    {
                        SetTiltState(1, Sensor1.GetInterface<ISsiTilt>().GetTilt().State);
                    }

                    if (Sensor2 != null)
                    {
                        SetTiltState(2, Sensor2.GetInterface<ISsiTilt>().GetTilt().State);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error disconn.: " + ex.Message, ex);
            }

            UpdateConnectionButtons();
            DisplayDefaultCursor();
        }

        /// <summary>
        /// For each sensor, it reads the tilt state, then disconnects a connected sensor or cancels
        /// a pending connect. A sensor in another state is left alone.
        /// </summary>
        private void BtnDisconnectVans_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnDisconnectVans");
            DisplayWaitCursor();

            try
            {
                if (Sensor1 != null)
                {
                    SetTiltState(1, Sensor1.GetInterface<ISsiTilt>().GetTilt().State);

                    if (Sensor1.ConnectionState == ConnectionState.Connected)
                    {
                        try
                        {
                            Sensor1.Disconnect();
                            _logger.Info("Sensor1 disconnected");
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("Fejl ved disc. sensor 1: " + ex.Message, ex);
                        }
                    }
                    else if (Sensor1.ConnectionState == ConnectionState.Connecting)
                    {
                        Sensor1.CancelConnect();
                    }
                }

                if (Sensor2 != null)
                {
                    SetTiltState(2, Sensor2.GetInterface<ISsiTilt>().GetTilt().State);

                    if (Sensor2.ConnectionState == ConnectionState.Connected)
                    {
                        try
                        {
                            Sensor2.Disconnect();
                            _logger.Info("Sensor2 disconnected");
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("Fejl ved disc. sensor 2: " + ex.Message, ex);
                        }
                    }
                    else if (Sensor2.ConnectionState == ConnectionState.Connecting)
                    {
                        Sensor2.CancelConnect();
                    }
                }

                // The tilt text is cleared only for a sensor that is absent or fully not
                // connected. A sensor still disconnecting keeps its text.
                if (Sensor1 == null || Sensor1.ConnectionState == ConnectionState.NotConnected)
                {
                    ToolLblStation1TiltText.Text = "";
                }

                if (Sensor2 == null || Sensor2.ConnectionState == ConnectionState.NotConnected)
                {
                    ToolLblStation2TiltText.Text = "";
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error disconn.: " + ex.Message, ex);
            }

            UpdateConnectionButtons();
            DisplayDefaultCursor();
        }

        /// <summary>
        /// Opens the tie-in only when at least one sensor is connected. A first tie-in (HasTieIn 0)
        /// resets the project log in the backwards direction. Existing target locks are released,
        /// and errors from that are ignored.
        /// </summary>
        private void BtnTieIn_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnTieIn");
            PnlClosing.Visible = false;
            TieInOpen = true;
            InitializeThermometer();

            if (Sensor1.ConnectionState == ConnectionState.Connected || Sensor2.ConnectionState == ConnectionState.Connected)
            {
                if (HasTieIn == 0)
                {
                    _project.ResetLog(Direction.Backwards, 0);
                }

                try
                {
                    UnlockTarget(Sensor1.GetInterface<ISsiTargets>());
                    UnlockTarget(Sensor2.GetInterface<ISsiTargets>());
                }
                catch
                {
                }

                PrepareUI();

                // VanId stays −1 unless a tie-in already exists, in which case the project
                // supplies it.
                VanId = -1;
                if (HasTieIn == 1)
                {
                    VanId = _project.FindVanID();
                }

                if (_project != null)
                {
                    DataGridClear();

                    // Only one Browser window is kept: an open one is brought to the front instead
                    // of opening another.
                    Browser _browser = Application.OpenForms.OfType<Browser>().FirstOrDefault();
                    if (_browser != null)
                    {
                        _browser.Activate();
                        return;
                    }

                    new Browser().Show();
                }
            }
        }
    }
}
