/*
 * Keeps the main form's controls in step with the project and measurement state. UpdateUI derives
 * enable flags from _project, _van1Angles, _measureList and _isConnecting, and StoppedUI re-runs
 * it after a stop. The remaining helpers recolour result labels gray, green, mid or red against
 * fixed thresholds, marshal status, tilt and station updates onto the UI thread, and restyle and
 * custom-paint the measurements grid. Grid formatting and painting index _measureList by row
 * index, so the grid's rows have to line up one-to-one with that list.
 */
using log4net;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using Brimeto.Ssi.Interfaces.Tilt;
using TrigLevelling.Models;
namespace TrigLevelling
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Recomputes every enable flag from current state; it is meant to be called again whenever
        /// project, angles, measure list or connection mode change, as StoppedUI does.
        /// </summary>
        private void UpdateUI()
        {
            _logger.Info("Update UI");
            bool noProject = _project == null;
            bool hasTieIn = HasTieIn > 0;
            bool noFileName = !noProject && string.IsNullOrWhiteSpace(_project.FileName);
            bool noVan1Face1 = _van1Angles == null;
            bool noVan1Face2 = _van1Angles == null;
            bool noMeasureList = _measureList == null;
            // A null list counts as zero, and disabled rows are ignored: three enabled plus one
            // disabled entry gives 3.
            int activeMeasures = noMeasureList ? 0 : _measureList.Count(e => e.Enabled);
            bool moreThanTwoActiveMeasures = activeMeasures > 2;
            bool anyActiveMeasures = activeMeasures > 0;
            _logger.Info("- IsProjectNull?: " + noProject);
            _logger.Info("- IsTieInAbove0?: " + hasTieIn);
            _logger.Info("- IsFileNameNull?: " + noFileName);
            _logger.Info("- IsVan1Face1Null?: " + noVan1Face1);
            _logger.Info("- IsVan1Face2Null?: " + noVan1Face2);
            _logger.Info("- IsMeasureListNull?: " + noMeasureList);
            _logger.Info("- IsMeasureListAbove2?: " + moreThanTwoActiveMeasures);
            _logger.Info("- IsMeasureListAbove0?: " + anyActiveMeasures);
            _logger.Info("- ActiveMeasures: " + activeMeasures);
            MnItmDeleteLastHead.Enabled = !noProject;
            // Deleting the last setup also needs the project to report earlier setups.
            MnItmDeleteLastSetup.Enabled = !noProject && _project.AnyPreviousSetups;
            // Printing needs a saved project, i.e. a non-blank FileName.
            MnItmPrint.Enabled = !noProject && !noFileName;
            BtnTieIn.Enabled = !noProject;
            // Measuring is allowed only after at least one tie-in (HasTieIn above zero).
            BtnMeasure.Enabled = !noProject && hasTieIn;
            UpdateConnectionButtons();
            // Save needs a project and a measure list; when _isConnecting, Van1 angles must exist
            // and more than two measures be enabled, otherwise one enabled measure suffices.
            // Example: connecting with 2 enabled gives false, not connecting with 1 enabled gives
            // true.
            BtnSave.Enabled = (!noProject && ((_isConnecting && !noVan1Face1 && !noVan1Face2) || !_isConnecting) && !noMeasureList && ((_isConnecting && moreThanTwoActiveMeasures) || (!_isConnecting && anyActiveMeasures)));
        }

        /// <summary>
        /// Shows and enables the stop control, clears _stopPressed and blanks the status text.
        /// </summary>
        private void PrepareUI()
        {
            UpdateStopVisibility(visible: true);
            UpdateStopEnabled(enabled: true);
            _stopPressed = false;
            SetStatus("");
        }

        /// <summary>
        /// Reports the stop, halts the timer, marks the elapsed time red and re-evaluates the
        /// buttons.
        /// </summary>
        private void StoppedUI()
        {
            SetStatus("Measurement stopped");
            StopTimer();
            SetLblRed(LblTime);
            UpdateUI();
        }

        /// <summary>
        /// Shows the current distance to three decimals and, when a print observation exists,
        /// grades it against its control criterion.
        /// </summary>
        private void SetLblDistRound()
        {
            if (_project != null)
            {
                LblDistRound.Text = _project.CurrentDist.ToString("0.000");
                if (Project.PrintObservation != null)
                {
                    // The test is inclusive: a control total of 0.005 against a criterion of 0.005
                    // is accepted, 0.006 is not.
                    bool distanceAccepted = Project.PrintObservation.DistanceControlValueTotal <= Project.PrintObservation.DistanceControlCriteria;
                    // Writes a header and a value row to the project's math log on each call, so
                    // the log grows every time the label is refreshed.
                    _project.MathLog_Log("LblDistLabel\tCurrentDist\tControlVal\tControlCrit\tAccept");
                    _project.MathLog_Log($"-----------\t\t{_project.CurrentDist:0.000}\t\t\t\t{Project.PrintObservation.DistanceControlValueTotal:0.000}\t\t\t\t{Project.PrintObservation.DistanceControlCriteria:0.000}\t\t\t\t{distanceAccepted}");
                    if (distanceAccepted)
                    {
                        LblDistChk.Text = "OK";
                        SetLblGreen(LblDistChk);
                        SetLblGreen(LblDistRound);
                    }
                    else
                    {
                        LblDistChk.Text = "NOT OK";
                        SetLblRed(LblDistChk);
                        SetLblRed(LblDistRound);
                    }
                }
                else
                {
                    // With no observation to check against, only the distance is coloured;
                    // LblDistChk keeps its previous text and colour.
                    SetLblGreen(LblDistRound);
                }
            }
        }

        /// <summary>
        /// Returns the result area to its empty state: grid cleared, closing panel hidden, counters
        /// back to gray placeholders and round labels reset through ResetRoundData.
        /// </summary>
        private void ResetUI()
        {
            DataGridClear();
            PnlClosing.Visible = false;
            LblResultLine.Text = "#";
            SetLblGray(LblTime);
            LblTime.Text = "00:00";
            SetLblGray(LblHeight);
            LblHeight.Text = "-";
            SetLblGray(LblDist);
            LblDist.Text = "-";
            SetLblGray(LblSetups);
            LblSetups.Text = "0";
            ResetRoundData();
            SetStatus("");
        }

        private void DisplayWaitCursor()
        {
            Cursor = Cursors.WaitCursor;
        }

        /// <summary>
        /// Also resets the grid's own cursor, which DisplayWaitCursor does not touch.
        /// </summary>
        private void DisplayDefaultCursor()
        {
            Cursor = Cursors.Default;
            dataGridMeasurements.Cursor = Cursor;
        }

        /// <summary>
        /// Switches between the status boxes and the single result line; exactly one of the two is
        /// visible after the call.
        /// </summary>
        private void ToggleStatusLineVsBoxes(bool showBoxes)
        {
            StatusLayoutPanel.Visible = showBoxes;
            LblResultLine.Visible = !showBoxes;
        }

        /// <summary>
        /// Fills the result line and the height, distance and setup boxes from files on disk; the
        /// two reads sit in separate try blocks so a failure in one still lets the other update.
        /// </summary>
        private void UpdateStatusBoxes()
        {
            try
            {
                // The result line shows the last line of the project file; an empty file leaves
                // the label unchanged. A null _project or missing file ends up in the catch and is
                // only logged.
                string[] resultLines = File.ReadAllLines(_project.FileName);
                if (resultLines.Length != 0)
                {
                    LblResultLine.Text = resultLines.Last();
                }
            }
            catch (Exception exception)
            {
                _logger.Error("Failed to update result line : " + exception.Message, exception);
            }
            try
            {
                // The path is built by plain concatenation, so ResultsLogFolder must already end
                // with a directory separator; the log file shares the project file's base name
                // with a .txt extension.
                string[] logLines = File.ReadAllLines(Properties.Resources.ResultsLogFolder + Path.GetFileNameWithoutExtension(_project.FileName) + ".txt");
                // Expects height, distance and setup count on the first three lines, parsed with
                // the current culture; fewer lines or unparsable text throws, and the boxes keep
                // their previous text and colour.
                double height = double.Parse(logLines[0]);
                double distance = double.Parse(logLines[1]);
                int setups = int.Parse(logLines[2]);
                LblHeight.Text = $"{height:F5}";
                LblDist.Text = $"{distance:F2}";
                LblSetups.Text = $"{setups}";
                SetLblGreen(LblHeight);
                SetLblGreen(LblDist);
                SetLblGreen(LblSetups);
            }
            catch (Exception exception)
            {
                _logger.Error("Failed to update statusboxes : " + exception.Message, exception);
            }
        }

        /// <summary>
        /// Shows the first Face1 reading and colours it by its distance to the nearer of 100 and
        /// 300; nothing changes when there are no readings.
        /// </summary>
        private void UpdateAngleRound()
        {
            if (_van1Angles != null && _van1Angles.Face1.Count > 0)
            {
                LblAngleRound.Text = _van1Angles.Face1[0].ToString("0.000");
                // Example: 312.5 gives min(212.5, 12.5) = 12.5, which falls in the middle band; 98
                // gives 2 and turns green; 20 gives 80 and turns red.
                double offsetFromHorizontal = Math.Min(Math.Abs(100.0 - _van1Angles.Face1[0]), Math.Abs(300.0 - _van1Angles.Face1[0]));
                if (offsetFromHorizontal < 10.0)
                {
                    SetLblGreen(LblAngleRound);
                }
                else if (offsetFromHorizontal < 15.0)
                {
                    LblAngleRound.ForeColor = _mid;
                }
                else
                {
                    SetLblRed(LblAngleRound);
                }
            }
        }

        private void ResetRoundData()
        {
            SetLblGray(LblDistRound);
            LblDistRound.Text = "-";
            SetLblGray(LblDistChk);
            LblDistChk.Text = "-";
            SetLblGray(LblAngleRound);
            LblAngleRound.Text = "-";
        }

        private void SetLblGray(Label lbl)
        {
            lbl.ForeColor = _gray;
        }

        private void SetLblRed(Label lbl)
        {
            lbl.ForeColor = _red;
        }

        private void SetLblGreen(Label lbl)
        {
            lbl.ForeColor = _green;
        }

        /// <summary>
        /// Safe to call from any thread: off the UI thread it queues itself with BeginInvoke and
        /// returns before the label actually changes.
        /// </summary>
        private void SetStatus(string text)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(SetStatus), text);
            }
            else
            {
                ToolLblStatusText.Text = text;
            }
        }

        /// <summary>
        /// Sensor 1 maps to the station 1 tilt label and every other id to station 2. A state
        /// outside the listed cases leaves the label unchanged but is still logged.
        /// </summary>
        private void SetTiltState(int sensorId, TiltState tiltState)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int, TiltState>(SetTiltState), sensorId, tiltState);
                return;
            }
            ToolStripStatusLabel toolStripStatusLabel = ((sensorId == 1) ? ToolLblStation1TiltText : ToolLblStation2TiltText);
            switch (tiltState)
            {
                case TiltState.TiltInRange:
                    toolStripStatusLabel.ForeColor = _ok;
                    toolStripStatusLabel.Text = "OK";
                    break;
                case TiltState.TiltNeedsCheck:
                    toolStripStatusLabel.ForeColor = _mid;
                    toolStripStatusLabel.Text = "Needs check";
                    break;
                case TiltState.TiltNeedsCalibration:
                    toolStripStatusLabel.ForeColor = _mid;
                    toolStripStatusLabel.Text = "Needs calibration";
                    break;
                case TiltState.TiltOutOfRange:
                    toolStripStatusLabel.ForeColor = _bad;
                    toolStripStatusLabel.Text = "Out of range";
                    break;
                case TiltState.NotKnown:
                    toolStripStatusLabel.ForeColor = _down;
                    toolStripStatusLabel.Text = "Unknown";
                    break;
            }
            _logger.Debug($"State Sensor{sensorId}: " + tiltState);
        }

        /// <summary>
        /// The connection state is read from Constants.Sensor1 or Sensor2 when the queued call runs
        /// on the UI thread, not when it was requested, so it reflects the latest state. Any id
        /// other than 1 maps to station 2.
        /// </summary>
        private void SetStationStatus(int stationId)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int>(SetStationStatus), stationId);
                return;
            }
            Brimeto.Ssi.Connection.ConnectionState connectionState = ((stationId == 1) ? Constants.Sensor1.ConnectionState : Constants.Sensor2.ConnectionState);
            ToolStripStatusLabel toolStripStatusLabel = ((stationId == 1) ? ToolLblStation1Text : ToolLblStation2Text);
            _logger.Info($"TotalStation {stationId}: " + connectionState);
            switch (connectionState)
            {
                case Brimeto.Ssi.Connection.ConnectionState.DataLinkEstablished:
                    toolStripStatusLabel.ForeColor = _ok;
                    toolStripStatusLabel.Text = "Connected";
                    break;
                case Brimeto.Ssi.Connection.ConnectionState.Connecting:
                    toolStripStatusLabel.ForeColor = _mid;
                    toolStripStatusLabel.Text = "Connecting";
                    break;
                case Brimeto.Ssi.Connection.ConnectionState.Disconnecting:
                    toolStripStatusLabel.ForeColor = _mid;
                    toolStripStatusLabel.Text = "Disconnecting";
                    break;
                case Brimeto.Ssi.Connection.ConnectionState.Disconnected:
                    toolStripStatusLabel.ForeColor = _bad;
                    toolStripStatusLabel.Text = "Disconnected";
                    break;
                case Brimeto.Ssi.Connection.ConnectionState.DataLinkDown:
                    toolStripStatusLabel.ForeColor = _down;
                    toolStripStatusLabel.Text = "Link down";
                    break;
            }
            // Connection buttons are refreshed after each state change so they match the new link
            // state.
            UpdateConnectionButtons();
        }

        /// <summary>
        /// Keeps the grid free of any selection. The handler detaches itself while clearing because
        /// ClearSelection raises SelectionChanged again, which would otherwise re-enter this
        /// method.
        /// </summary>
        private void DataGridMeasurements_SelectionChanged(object sender, EventArgs e)
        {
            dataGridMeasurements.SelectionChanged -= DataGridMeasurements_SelectionChanged;
            dataGridMeasurements.ClearSelection();
            dataGridMeasurements.SelectionChanged += DataGridMeasurements_SelectionChanged;
        }

        /// <summary>
        /// Styles each data cell from the matching _measureList entry; any exception, such as a
        /// missing column name or a row without an entry, is swallowed and the cell keeps its
        /// default style.
        /// </summary>
        private void DataGridMeasurements_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.RowIndex >= 0 && _measureList != null)
                {
                    Color foreColor = dataGridMeasurements.RowsDefaultCellStyle.ForeColor;
                    Color backColor = dataGridMeasurements.RowsDefaultCellStyle.BackColor;
                    // Gray used for text of disabled rows.
                    Color disabledColor = Color.FromArgb(102, 102, 102);
                    MeasureDataGridViewModel measureDataGridViewModel = _measureList[e.RowIndex];
                    if (measureDataGridViewModel == null)
                    {
                        return;
                    }
                    // Sum rows are bolded and keep the default colours in every column.
                    if (measureDataGridViewModel.SumRow)
                    {
                        e.CellStyle.Font = new Font(dataGridMeasurements.RowsDefaultCellStyle.Font, FontStyle.Bold);
                    }
                    else if (e.ColumnIndex == dataGridMeasurements.Columns["HeightDiffVan1"].Index || e.ColumnIndex == dataGridMeasurements.Columns["HeightDiffVan2"].Index)
                    {
                        if (measureDataGridViewModel.Enabled && !measureDataGridViewModel.HeightDiffTolerable)
                        {
                            foreColor = _red;
                        }
                        else if (!measureDataGridViewModel.Enabled && measureDataGridViewModel.HeightDiffTolerable)
                        {
                            foreColor = disabledColor;
                        }
                        else if (!measureDataGridViewModel.Enabled && !measureDataGridViewModel.HeightDiffTolerable)
                        {
                            foreColor = Color.FromArgb(58, 148, 59, 65);
                        }
                    }
                    else if (!measureDataGridViewModel.Enabled)
                    {
                        foreColor = disabledColor;
                    }
                    // Disabled measurement rows also get a light gray background, which sum rows
                    // never receive.
                    if (!measureDataGridViewModel.Enabled && !measureDataGridViewModel.SumRow)
                    {
                        backColor = Color.FromArgb(240, 240, 240);
                    }
                    if (!measureDataGridViewModel.SumRow && e.ColumnIndex == dataGridMeasurements.Columns["AngleCheck"].Index)
                    {
                        // AngleCheck values show four decimals except on sum rows.
                        e.CellStyle.Format = "0.0000";
                    }
                    e.CellStyle.ForeColor = foreColor;
                    e.CellStyle.BackColor = backColor;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Custom-paints sum rows and the scatter-plot column; header rows and other cells fall
        /// through to default painting because Handled starts false.
        /// </summary>
        private void DataGridMeasurements_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            e.Handled = false;
            if (e.RowIndex < 0)
            {
                return;
            }
            try
            {
                Color gridColor = dataGridMeasurements.GridColor;
                Color backgroundColor = dataGridMeasurements.BackgroundColor;
                Pen gridLinePen = new Pen(gridColor);
                Pen backgroundPen = new Pen(backgroundColor);
                MeasureDataGridViewModel measureDataGridViewModel = _measureList[e.RowIndex];
                if (measureDataGridViewModel.SumRow)
                {
                    // On sum rows every cell except the height-difference average is filled with
                    // the grid background, hiding the row apart from that one value.
                    if (e.ColumnIndex != dataGridMeasurements.Columns["HeightDiffAvg"].Index)
                    {
                        e.Graphics.FillRectangle(backgroundPen.Brush, e.CellBounds.Left, e.CellBounds.Top, e.CellBounds.Width, e.CellBounds.Height);
                        e.Handled = true;
                    }
                }
                else if (e.ColumnIndex == dataGridMeasurements.Columns["scatterPlot"].Index)
                {
                    Color outOfToleranceDotColor = Color.FromArgb(179, 0, 0);
                    Color dotColor = Color.FromArgb(0, 115, 169);
                    Color paleGreen = Color.FromArgb(226, 244, 230);
                    Color mistyRose = Color.FromArgb(244, 214, 217);
                    Pen dotPen = new Pen(dotColor);
                    Pen bandPen = new Pen(paleGreen);
                    Pen outerZonePen = new Pen(mistyRose);
                    Pen bandEdgePen = new Pen(_red);
                    Pen centreLinePen = new Pen(_green);
                    if (measureDataGridViewModel != null && !measureDataGridViewModel.SumRow)
                    {
                        int dotSize = 12;
                        double centreX = e.CellBounds.Left - 1 + e.CellBounds.Width / 2;
                        // The tolerance switches with Init.UsePrecision between the precision and
                        // the normal height-deviation constant.
                        double tolerance = (Init.UsePrecision ? Init.HeightDevCheckConstantPrec : Init.HeightDevCheckConstant);
                        double deviationPercent = Math.Abs(measureDataGridViewModel.HeightDiffAvgDev / tolerance * 100.0);
                        // Integer division: a 203-pixel cell gives 50. A deviation equal to the
                        // tolerance lands exactly on the band edge.
                        double bandHalfWidth = e.CellBounds.Width / 4;
                        // Example: width 200 gives centreX = Left + 99 and half width 50; a
                        // deviation of -0.5 times the tolerance is 50 percent, so the dot sits 25
                        // pixels left of centre.
                        double dotX = ((measureDataGridViewModel.HeightDiffAvgDev == 0.0) ? centreX : ((measureDataGridViewModel.HeightDiffAvgDev < 0.0) ? (centreX - bandHalfWidth / 100.0 * deviationPercent) : (centreX + bandHalfWidth / 100.0 * deviationPercent)));
                        // Out-of-tolerance dots turn red and are clamped just inside the cell
                        // edges by half a dot.
                        if (!measureDataGridViewModel.HeightDevTolerable)
                        {
                            dotPen.Color = outOfToleranceDotColor;
                            if (dotX > e.CellBounds.Right - dotSize / 2.0)
                            {
                                dotX = e.CellBounds.Right - dotSize / 2.0;
                            }
                            else if (dotX < e.CellBounds.Left + dotSize / 2.0)
                            {
                                dotX = e.CellBounds.Left + dotSize / 2.0;
                            }
                        }
                        else if (dotX > centreX + bandHalfWidth + dotSize / 2.0)
                        {
                            dotX = centreX + bandHalfWidth - dotSize / 2.0;
                        }
                        else if (dotX < centreX - bandHalfWidth - dotSize / 2.0)
                        {
                            dotX = centreX - bandHalfWidth + dotSize / 2.0;
                        }
                        // Disabled rows draw the dot gray, overriding the red.
                        if (!measureDataGridViewModel.Enabled)
                        {
                            dotPen.Color = _gray;
                        }
                        // Draws the outer rose zones, the green band between them, the green
                        // centre line and the red band edges, then the dot on top.
                        e.Graphics.FillRectangle(outerZonePen.Brush, e.CellBounds.Left, e.CellBounds.Top, (int)(e.CellBounds.Width / 2 - bandHalfWidth), e.CellBounds.Height);
                        e.Graphics.FillRectangle(bandPen.Brush, (int)(centreX - bandHalfWidth), e.CellBounds.Top, (int)(2.0 * bandHalfWidth), e.CellBounds.Height);
                        e.Graphics.FillRectangle(outerZonePen.Brush, (int)(centreX + bandHalfWidth), e.CellBounds.Top, e.CellBounds.Right - (int)(e.CellBounds.Width / 2 + bandHalfWidth), e.CellBounds.Height);
                        e.Graphics.DrawLine(centreLinePen, (int)centreX, e.CellBounds.Top, (int)centreX, e.CellBounds.Bottom);
                        e.Graphics.DrawLine(bandEdgePen, (int)(centreX - bandHalfWidth), e.CellBounds.Top, (int)(centreX - bandHalfWidth), e.CellBounds.Bottom);
                        e.Graphics.DrawLine(bandEdgePen, (int)(centreX + bandHalfWidth), e.CellBounds.Top, (int)(centreX + bandHalfWidth), e.CellBounds.Bottom);
                        e.Graphics.FillEllipse(dotPen.Brush, (int)(dotX - dotSize / 2.0), e.CellBounds.Top + e.CellBounds.Height / 2 - dotSize / 2, dotSize, dotSize);
                    }
                    // Default painting is suppressed for this cell, so the bottom and right grid
                    // lines are drawn by hand to match neighbouring cells.
                    e.Graphics.DrawLine(gridLinePen, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                    e.Graphics.DrawLine(gridLinePen, e.CellBounds.Right - 1, e.CellBounds.Top, e.CellBounds.Right - 1, e.CellBounds.Bottom);
                    e.Handled = true;
                    dotPen.Dispose(); bandPen.Dispose(); outerZonePen.Dispose(); bandEdgePen.Dispose(); centreLinePen.Dispose();
                }
                gridLinePen.Dispose(); backgroundPen.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disposes the designer's component container only on an explicit dispose, then lets the
        /// base form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
