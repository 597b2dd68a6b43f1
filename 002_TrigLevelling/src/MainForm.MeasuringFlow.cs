/*
 * Runs a reciprocal vertical-angle survey between two total stations and reacts to their
 * connection, tilt and search events. A background worker loop first takes one face-left distance
 * and angle from each van. It then alternates angle readings between the vans, changing face after
 * each reading, until every face list reaches the round count. The worker, the connection handlers
 * and the UI methods share the angle lists, the two raw distances and the flags `_isAdding`,
 * `_isConnecting` and `_lostConnection`. `StopMeasuring` and `MeasureFinish` move themselves onto
 * the UI thread before they touch controls, and `MeasureFinish` checks that all four lists have
 * the same count before the project computes results.
 */
using log4net;
using System;
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Net.NetworkInformation;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Timer = System.Timers.Timer;
using TrigLevelling.Models;
using TrigLevelling.Properties;
using Brimeto.Ssi;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.Vision;
using Brimeto.Ssi.Connection;
using TargetType = Brimeto.Ssi.Interfaces.TotalStation.Targets.TargetType;

namespace TrigLevelling
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Runs on the `_bw` worker, which is why it polls `CancellationPending` and reports
        /// progress through `_bw`. Trace with 2 rounds and no failures. Pass 1 takes van 1 F1=1,
        /// then van 2 F1=1, then van 1 F2=1 and van 2 F2=1. Pass 2 gives both vans F1=2, and pass 3
        /// gives both F2=2. Only then are all four lists at 2, and the loop ends.
        /// </summary>
        private void FlowFromVan1Autolock()
        {
            // `rounds` is a decimal, and the loop compares it with the integer list counts, which
            // are widened to decimal.
            decimal rounds = NumUpDownRounds.Value;
            bool van2Turn = false;
            bool van1Turn = true;

            // if measuring more rounds with the plus button
            if (_isAdding)
            {
                // When adding rounds, the target becomes the current face-left count plus the
                // extra rounds. For example, 3 stored rounds plus 2 gives a target of 5, so the
                // loop runs until all four lists hold 5.
                rounds = (_van1Angles.Face1.Count + NumUpDownAddRounds.Value);
            }
            // To get double number of rounds
            // Face 1 is: Left from North
            // Face 2 is: Right from North
            while (rounds > _van1Angles.Face1.Count
                   || rounds > _van1Angles.Face2.Count
                   || rounds > _van2Angles.Face1.Count
                   || rounds > _van2Angles.Face2.Count)
            {
                // Cancellation is checked here at the top of each pass and again before a reading
                // is stored, so a pass that is stopped stores nothing after the stop.
                if (_bw.CancellationPending) { return; }

                // Van1  - UHF
                {
                    // A zero distance means van 1 has not yet done its opening face-left distance
                    // reading. Once the distance is nonzero, later passes skip this block.
                    if (_rawDistanceVan1 == 0)
                    {
                        // A single face change is tried here. The face is read again below, so if
                        // the change did not take, van 1 skips this pass and the outer loop tries
                        // again.
                        if (Constants.Sensor1.GetInterface<ISsiFace>().GetFace() != Brimeto.Ssi.Interfaces.TotalStation.InstrumentFace.FaceLeft)
                            ChangeFace(Constants.Sensor1,
                                       Constants.Sensor1.GetInterface<ISsiFace>().GetFace());

                        if (Constants.Sensor1.GetInterface<ISsiFace>().GetFace() ==
                            Brimeto.Ssi.Interfaces.TotalStation.InstrumentFace.FaceLeft)
                        {
                            // If the lock fails, nothing is measured in this pass, and the zero
                            // distance makes the next pass retry.
                            if (LockTarget(Constants.Sensor1.GetInterface<ISsiTargets>()))
                            {
                                try
                                {
                                    ISsiMeasurement measurement1 = Constants.Sensor1.GetInterface<ISsiMeasurement>();
                                    MeasurementSettings settings1 = new MeasurementSettings(MeasurementType.Distance);
                                    // A distance-type measurement is requested, but the same
                                    // observation container is also read for its vertical angle.
                                    IObservationContainer observation1 = measurement1.Measure(settings1);
                                    if (_bw.CancellationPending) { return; }

                                    // This face-left angle is stored as van 1's first Face1 entry,
                                    // before the distance is kept.
                                    _van1Angles.Face1.Add(RadiansToGon(observation1.
                                                          GetObservation<IAngleObservation>().
                                                          Angles.
                                                          VerticalAngle));

                                    IDistanceObservation dist1 = observation1.GetObservation<IDistanceObservation>();
                                    _logger.Info("FlowFromVan1Autolock - Van1 Afstand: " + dist1.SlopeDistance);

                                    // The target is released before the face change, whether or
                                    // not the stored readings are used later.
                                    UnlockTarget(Constants.Sensor1.GetInterface<ISsiTargets>());

                                    // .. towards -266 gon
                                    bool changeFaceResult1 = false;
                                    // ChangeFace is given the current face, and the loop calls it
                                    // again until it returns true. It sets no limit on the number
                                    // of tries.
                                    while (!changeFaceResult1)
                                    {
                                        changeFaceResult1 = ChangeFace(Constants.Sensor1,
                                                                       Constants.Sensor1.GetInterface<ISsiFace>().GetFace());
                                    }

                                    if (_bw.CancellationPending) { return; }
                                    // The distance is stored only after the face change. Its
                                    // nonzero value is what opens the van 2 block and the
                                    // alternating phase.
                                    _rawDistanceVan1 = dist1.SlopeDistance;
                                    // Every progress report in this method passes van 1's Face1
                                    // count, so the progress value tracks van 1's face-left
                                    // readings.
                                    _bw.ReportProgress(_van1Angles.Face1.Count);
                                }
                                catch (InvalidMeasurementException exception)
                                {
                                    // If the exception is thrown before the distance is stored,
                                    // the distance stays zero and the next pass repeats this
                                    // opening step for van 1.
                                    DisplayDefaultCursor();
                                    MessageBox.Show(exception.Message);
                                    _logger.Error("Van1 InvalidMeasurementException: ", exception);
                                }
                                catch (Exception ex1)
                                {
                                    // Other errors are only logged. The same zero-distance rule
                                    // makes the next pass retry.
                                    _logger.Error("Van1 uncaught exception: ", ex1);
                                }
                            }
                        }
                    }
                }
                // Van 2  - UHF
                if (_rawDistanceVan1 > 0 && _rawDistanceVan2 == 0)
                {
                    // Van 2's opening step runs only after van 1's distance is known, and it can
                    // run in the same pass. It follows the same pattern: one face-change attempt,
                    // then a re-check of the face.
                    if (Constants.Sensor2.GetInterface<ISsiFace>().GetFace() != Brimeto.Ssi.Interfaces.TotalStation.InstrumentFace.FaceLeft)
                        ChangeFace(Constants.Sensor2,
                                   Constants.Sensor2.GetInterface<ISsiFace>().GetFace());

                    if (Constants.Sensor2.GetInterface<ISsiFace>().GetFace() ==
                        Brimeto.Ssi.Interfaces.TotalStation.InstrumentFace.FaceLeft)
                    {
                        if (LockTarget(Constants.Sensor2.GetInterface<ISsiTargets>()))
                        {
                            try
                            {
                                ISsiMeasurement measurement2 = Constants.Sensor2.GetInterface<ISsiMeasurement>();
                                MeasurementSettings settings2 = new MeasurementSettings(MeasurementType.Distance);
                                // Unlike van 1, van 2 checks for cancellation only after the face
                                // change, just before anything is stored.
                                IObservationContainer observation2 = measurement2.Measure(settings2);

                                UnlockTarget(Constants.Sensor2.GetInterface<ISsiTargets>());

                                // .. towards -266 gon
                                bool changeFaceResult2 = false;
                                while(!changeFaceResult2)
                                {
                                    changeFaceResult2 = ChangeFace(Constants.Sensor2,
                                                                   Constants.Sensor2.GetInterface<ISsiFace>().GetFace());
                                }

                                // If a cancel arrives during the measurement or the face change,
                                // the reading is dropped and the distance stays zero.
                                if (_bw.CancellationPending) { return; }
                                IDistanceObservation dist2 = observation2.GetObservation<IDistanceObservation>();
                                // The angle comes from the face-left observation, even though the
                                // instrument has already been turned to the other face.
                                _van2Angles.Face1.Add(RadiansToGon(observation2.
                                                      GetObservation<IAngleObservation>().
                                                      Angles.
                                                      VerticalAngle));

                                _logger.Info("FlowFromVan1Autolock - Van2 Afstand: " + dist2.SlopeDistance);

                                _rawDistanceVan2 = dist2.SlopeDistance;
                                // The progress value is still van 1's Face1 count, so van 2's
                                // reading does not change it.
                                _bw.ReportProgress(_van1Angles.Face1.Count);
                            }
                            catch (InvalidMeasurementException exception)
                            {
                                DisplayDefaultCursor();
                                MessageBox.Show(exception.Message);
                                _logger.Error("Van2 InvalidMeasurementException: ", exception);
                            }
                            catch (Exception ex2)
                            {
                                _logger.Error("Van2 uncaught exception: ", ex2);
                            }
                        }
                    }
                }

                // The alternating phase runs only when both distances are known. van2Turn and van1Turn
                // act as handover flags: van 1 measures while van1Turn is true, and van 2 measures
                // while van2Turn is true. This keeps the two vans taking turns.
                if (_rawDistanceVan1 > 0 && _rawDistanceVan2 > 0)
                {
                    // Van1 - LAN
                    if (van1Turn && LockTarget(Constants.Sensor1.GetInterface<ISsiTargets>()))
                    {
                        // `van2Turn` is cleared first, so a failed or skipped van 1 reading cannot
                        // hand the turn to van 2.
                        van2Turn = false;

                        try
                        {
                            // Van 1 measures only while its face-left count is not behind its
                            // face-right count. After the opening step, F1=1 and F2=0 with the
                            // instrument turned, so the next reading lands in Face2 (1,1). The
                            // face is then turned back, and the following reading lands in Face1
                            // (2,1). If Face2 ever gets ahead, measuring is stopped.
                            if (_van1Angles.Face1.Count() >= _van1Angles.Face2.Count())
                            {
                                ISsiMeasurement measurement1 = Constants.Sensor1.GetInterface<ISsiMeasurement>();
                                // A full measurement is taken here, but only its vertical angle is
                                // used.
                                MeasurementSettings settings1 = new MeasurementSettings(MeasurementType.All);
                                IObservationContainer observation1 = measurement1.Measure(settings1);

                                _logger.Info("Måling fra 1");
                                _logger.Info(RadiansToGon(observation1.GetObservation<IAngleObservation>().Angles.VerticalAngle).ToString());

                                // The face read here is only logged. The storage test below reads
                                // the face from the instrument again.
                                InstrumentFace instrumentFace = Constants.Sensor1.GetInterface<ISsiFace>().GetFace();
                                if (_bw.CancellationPending) { return; }

                                // The reading is filed under the instrument's current face:
                                // FaceLeft goes to Face1, and any other face goes to Face2.
                                if (Constants.Sensor1.GetInterface<ISsiFace>().GetFace() == InstrumentFace.FaceLeft)
                                {
                                    _logger.Debug("Bil 1: Face: " + instrumentFace.ToString());
                                    _van1Angles.Face1.Add(RadiansToGon(observation1.GetObservation<IAngleObservation>().Angles.VerticalAngle));
                                }
                                else
                                {
                                    _logger.Debug("Bil 1: Face: " + instrumentFace.ToString());
                                    _van1Angles.Face2.Add(RadiansToGon(observation1.GetObservation<IAngleObservation>().Angles.VerticalAngle));
                                }

                                _bw.ReportProgress(_van1Angles.Face1.Count);

                                // The turn passes to van 2 only after a reading has been stored.
                                van2Turn = true;
                            }
                            else
                            {
                                // StopMeasuring posts itself to the UI thread and cancels `_bw`.
                                // This loop returns at its next cancellation check. `van2Turn`
                                // stays false, so van 2 does not measure in this pass.
                                StopMeasuring();
                            }
                        }
                        catch (InvalidMeasurementException ex)
                        {
                            _logger.Error("Distance InvalidMeasurementException: ", ex);
                            MessageBox.Show(ex.Message);
                            DisplayDefaultCursor();
                            // `van1Turn` is still true, so van 1 stays the one to measure and
                            // retries on the next pass.
                            van2Turn = false;
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("Distance uncaught exception: ", ex);
                            van2Turn = false;
                        }
                        // Runs after success and failure alike, so the target is always released
                        // before van 2 is tried.
                        UnlockTarget(Constants.Sensor1.GetInterface<ISsiTargets>());

                        // .. towards -266 gon
                        if (van2Turn)
                        {
                            // The face is changed only after a successful reading, so a failed
                            // reading is repeated in the same face.
                            bool changeFaceResult1 = false;
                            while (!changeFaceResult1)
                            {
                                changeFaceResult1 = ChangeFace(Constants.Sensor1,
                                                               Constants.Sensor1.GetInterface<ISsiFace>().GetFace());
                            }
                        }
                    }
                    // Reported on every alternating pass, including passes in which no reading was
                    // stored.
                    _bw.ReportProgress(_van1Angles.Face1.Count);

                    // Van2 - LAN
                    if (van2Turn && LockTarget(Constants.Sensor2.GetInterface<ISsiTargets>()))
                    {
                        // `van1Turn` is cleared first. If van 2 fails, `van2Turn` stays true and
                        // `van1Turn` stays false, so the next pass skips van 1 and retries van 2.
                        van1Turn = false;
                        try
                        {
                            // Same ordering rule as van 1. After van 2's opening step its lists
                            // are F1=1 and F2=0, so its first alternating reading goes to Face2.
                            if (_van2Angles.Face1.Count() >= _van2Angles.Face2.Count())
                            {
                                ISsiMeasurement measurement2 = Constants.Sensor2.GetInterface<ISsiMeasurement>();
                                MeasurementSettings settings2 = new MeasurementSettings(MeasurementType.All);
                                IObservationContainer observation2 = measurement2.Measure(settings2);

                                _logger.Info("Måling fra 2");
                                _logger.Info(RadiansToGon(observation2.GetObservation<IAngleObservation>().Angles.VerticalAngle).ToString());

                                InstrumentFace instrumentFace = Constants.Sensor2.GetInterface<ISsiFace>().GetFace();
                                // A cancel arriving during the measurement drops the reading
                                // before it is stored.
                                if (_bw.CancellationPending) { return; }

                                if (Constants.Sensor2.GetInterface<ISsiFace>().GetFace() == InstrumentFace.FaceLeft)
                                {
                                    _logger.Debug("Bil 2: Face: " + instrumentFace.ToString());
                                    _van2Angles.Face1.Add(RadiansToGon(observation2.GetObservation<IAngleObservation>().Angles.VerticalAngle));
                                }
                                else
                                {
                                    _logger.Debug("Bil 2: Face: " + instrumentFace.ToString());
                                    _van2Angles.Face2.Add(RadiansToGon(observation2.GetObservation<IAngleObservation>().Angles.VerticalAngle));
                                }

                                _bw.ReportProgress(_van1Angles.Face1.Count);

                                // Hands the turn back to van 1 only after van 2 has stored a
                                // reading. In a pass without errors, both vans therefore measure
                                // once.
                                van1Turn = true;
                            }
                            else
                            {
                                StopMeasuring();
                            }
                        }
                        catch (InvalidMeasurementException exception)
                        {
                            _logger.Error("measure InvalidMeasurementException exception: ", exception);
                            // `van2Turn` stays true, so the next pass goes straight to van 2
                            // again.
                            van1Turn = false;
                            MessageBox.Show(exception.Message);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("measure uncaught exception: ", ex);
                            van1Turn = false;
                        }
                        UnlockTarget(Constants.Sensor2.GetInterface<ISsiTargets>());

                        // .. towards -266 gon
                        if (van1Turn)
                        {
                            // As for van 1, the face is turned only after a stored reading.
                            bool changeFaceResult2 = false;
                            while (!changeFaceResult2)
                            {
                                changeFaceResult2 = ChangeFace(Constants.Sensor2,
                                                               Constants.Sensor2.GetInterface<ISsiFace>().GetFace());
                            }
                        }
                    }
                }
            }
        }

        // Ping is seldom avaible due to firewalls
        // Timeout is in milliseconds
        public static bool PingTimeAverage(string host, int echoNum)
        {
            // Each echo waits at most this long. The method returns true at the first successful
            // echo and does not average any times. If `echoNum` is zero or negative, no echo is
            // sent and it returns false.
            int timeout = 120;
            using (Ping ping = new Ping())
            {
                for (int i = 0; i < echoNum; i++)
                {
                    // Exceptions thrown by Send are not caught here and reach the caller.
                    if (ping.Send(host, timeout).Status is IPStatus.Success)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void OnTimedEvent(object sender,
                                  ElapsedEventArgs e)
        {
            // The timer handler runs StartUI, and any exception from it is logged by message only,
            // so it does not leave this handler.
            try
            {
                StartUI();
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
        }

        private void OnConnectionStateChangedVan1(object sender,
                                                  ConnectionStateChangedEventArgs e)
        {
            // `_lostConnection`, set on LinkDown, decides later whether a Connected event is a
            // first connect or a reconnect. States without a case, and every handled state, still
            // fall through to the station status update at the end.
            switch (e.ConnectionState)
            {
                case ConnectionState.LinkDown:
                    _logger.Info("sensor 1 er nede - link down");
                    _lostConnection = true;
                    break;

                case ConnectionState.Disconnected:
                    _logger.Info("sensor 1 er disconnected!");
                    // Blocks the thread that raised the event for two seconds. `_lostConnection`
                    // is not set here, unlike in van 2's handler.
                    Thread.Sleep(2000);
                    break;

                case ConnectionState.Connecting:
                    _logger.Info("Sensor 1 connecting!");
                    break;

                case ConnectionState.Connected:
                    _logger.Info("sensor 1 er connected!");
                    // Pressure is read as soon as the link is up, and ppm is recomputed from the
                    // average-temperature text box. Both feed the project update below.
                    Constants.PressureSensor1 = Constants.Sensor1.GetInterface<ISsiPressure>().GetPressure();
                    Constants.UpdatePpmSensor1(TbAvgTemp.Text);

                    // `Constants.OnConnectionVan2` guards the subscription, so van 2's state
                    // handler is attached only once while that flag stays true.
                    if (!Constants.OnConnectionVan2)
                    {
                        Constants.Sensor2.ConnectionStateChanged += OnConnectionStateChangedVan2;
                        Constants.OnConnectionVan2 = true;
                    }
                    // The handler is removed before it is added, so a reconnect keeps one handler.
                    Constants.Sensor1.GetInterface<ISsiTilt>().TiltStateChanged -= OnTiltChangedVan1;
                    Constants.Sensor1.GetInterface<ISsiTilt>().TiltStateChanged += OnTiltChangedVan1;
                    // The current tilt state is pushed to the UI right away, because the tilt
                    // event fires only on later changes.
                    SetTiltState(1, Constants.Sensor1.GetInterface<ISsiTilt>().GetTilt().State);

                    // On a reconnect, FirstConnect is skipped. The status text is restored only if
                    // a measurement was running.
                    if (!_lostConnection)
                    {
                        FirstConnect(Constants.Sensor1);
                    }
                    else
                    {
                        if (_isActivelyMeasuring)
                        {
                            SetStatus("Measuring...");
                        }
                    }

                    // The UI is started only when both sensors report Connected. The
                    // null-conditional checks make a missing sensor count as not connected.
                    if (Constants.Sensor1?.ConnectionState == ConnectionState.Connected &&
                        Constants.Sensor2?.ConnectionState == ConnectionState.Connected)
                    {
                        _project.UpdatePpmAndPressure();
                        StartUI();
                    }

                    // Sensor 2 is connected to the UHF or the LAN host, chosen by `Init.UseUhf`.
                    // This runs on every Connected event of sensor 1, including reconnects.
                    if (Init.UseUhf)
                        Connect(Constants.Sensor2,
                                Init.PortVan2,
                                Init.HostUhf);
                    else
                        Connect(Constants.Sensor2,
                                Init.PortVan2,
                                Init.HostLan);

                    break;
            }

            // Runs for every state, so the station indicator follows each transition of sensor 1.
            SetStationStatus(1);
        }

        private void OnTiltChangedVan1(object sender,
                                       TiltStateChangedEventArgs e)
        {
            try
            {
                // Any exception from updating the tilt display is swallowed, so it cannot escape
                // the tilt event.
                SetTiltState(1, e.TiltState);
            }
            catch { }
        }

        private void OnConnectionStateChangedVan2(object sender,
                                                  ConnectionStateChangedEventArgs e)
        {
            switch (e.ConnectionState)
            {
                case ConnectionState.LinkDown:
                    // Unlike sensor 1, sensor 2 marks the connection as lost on both LinkDown and
                    // Disconnected.
                    _lostConnection = true;
                    _logger.Info("Sensor 2 Linkdown!");
                    break;

                case ConnectionState.Disconnected:
                    _logger.Info("Sensor 2 Disconnected!");
                    Thread.Sleep(2000);
                    // The sleep is followed by DoEvents, which processes pending window messages
                    // on the calling thread.
                    Application.DoEvents();
                    _lostConnection = true;
                    break;
                case ConnectionState.Connecting:
                    _logger.Info("Sensor 2 connecting!");
                    Thread.Sleep(2000);
                    break;
                case ConnectionState.Connected:
                    _logger.Info("sensor 2 er connected");
                    // Waits two seconds after the link is up before reading pressure and updating
                    // ppm for sensor 2.
                    Thread.Sleep(2000);
                    Constants.PressureSensor2 = Constants.Sensor2.GetInterface<ISsiPressure>().GetPressure();
                    Constants.UpdatePpmSensor2(TbAvgTemp.Text);

                    // Removing the handler before adding it keeps exactly one tilt subscription
                    // across reconnects.
                    Constants.Sensor2.GetInterface<ISsiTilt>().TiltStateChanged -= OnTiltChangedVan2;
                    Constants.Sensor2.GetInterface<ISsiTilt>().TiltStateChanged += OnTiltChangedVan2;
                    SetTiltState(2, Constants.Sensor2.GetInterface<ISsiTilt>().GetTilt().State);

                    // Unlike sensor 1's handler, this one also requires a project before it
                    // updates ppm and pressure and starts the UI.
                    if (Constants.Sensor1?.ConnectionState == ConnectionState.Connected &&
                        Constants.Sensor2?.ConnectionState == ConnectionState.Connected &&
                        _project != null)
                    {
                        _project.UpdatePpmAndPressure();
                        StartUI();
                    }
                    break;
            }
            SetStationStatus(2);
        }

        private void OnTiltChangedVan2(object sender,
                                       TiltStateChangedEventArgs e)
        {
            try
            {
                SetTiltState(2, e.TiltState);
            }
            catch { }
        }

        /// <summary>
        /// A Connected sensor is disconnected and a Connecting one has its connect cancelled. Any
        /// other state is left alone. A sensor that matches neither Sensor1 nor Sensor2 is ignored.
        /// </summary>
        private void Disconnect(ISensor sensor)
        {
            // Van 1
            if (sensor == Constants.Sensor1 && Constants.Sensor1 != null)
            {
                if (Constants.Sensor1.ConnectionState == ConnectionState.Connected)
                {
                    try
                    {
                        // A failure while disconnecting sensor 1 is logged. Sensor 2's disconnect
                        // below has no handler, so its exceptions reach the caller.
                        sensor.Disconnect();
                        _logger.Info("Sensor1 disconnected");
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Fejl ved disc. " + ex.Message, ex);
                    }
                }
                else if (Constants.Sensor1.ConnectionState == ConnectionState.Connecting)
                {
                    sensor.CancelConnect();
                    _logger.Info("Sensor1 disconnected");
                }

            }
            // Van 2
            else if (sensor == Constants.Sensor2 && Constants.Sensor2 != null)
            {
                if (Constants.Sensor2.ConnectionState == ConnectionState.Connected)
                {
                    Constants.Sensor2.Disconnect();
                    _logger.Info("Sensor2 disconnected");
                }
                else if (Constants.Sensor2.ConnectionState == ConnectionState.Connecting)
                {
                    sensor.CancelConnect();
                    _logger.Info("Sensor2 disconnected");
                }
            }
        }

        private void MeasureFinish()
        {
            // The worker and search paths call this method off the UI thread, so it reposts itself
            // with BeginInvoke before touching any control.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(MeasureFinish));
                return;
            }

            // The Measure button is enabled before validation, so it is enabled again even when
            // the result is rejected.
            BtnMeasure.Enabled = true;

            try
            {
                // Together the three tests require all four lists to have the same count. For
                // example, counts of 3, 3, 3 and 2 fail as VaryingCounts.
                if ((_van1Angles.Face2.Count != _van1Angles.Face1.Count)
                    || (_van2Angles.Face1.Count != _van2Angles.Face2.Count)
                    || (_van1Angles.Face1.Count != _van2Angles.Face1.Count))
                {
                    throw new ApplicationException("VaryingCounts");
                }

                // Because the counts are already known to be equal, this test passes only when
                // every list holds at least one reading. When all four are empty, it fails as
                // LowCount.
                if ((_van1Angles.Face1.Count > 0)
                    || (_van1Angles.Face2.Count > 0
                        || (_van2Angles.Face1.Count > 0
                            || (_van2Angles.Face2.Count > 0))))
                {
                    DataGridClear();
                    _isActivelyMeasuring = false;
                    UpdateStopVisibility(false);
                    BtnMeasure.Enabled = true;
                    SetLblGreen(LblTime);
                    StopTimer();

                    _isAdding = false;
                    BtnAddRounds.Enabled = true;

                    // The raw distances are turned into a measurement distance only if no distance
                    // has been calculated yet.
                    if (!_distanceCalculated)
                    {
                        _project.CalculateMeasurementDistance(_rawDistanceVan1,
                                                              _rawDistanceVan2);
                    }

                    // The order matters: the print observation is built from the angles and raw
                    // distances before the controls are calculated from `_measureList` and shown
                    // in the grid.
                    _project.InitializePrintObservation(_van1Angles, _rawDistanceVan1, _van2Angles, _rawDistanceVan2);

                    _project.CalculateControls(_measureList);

                    SetControls();

                    DataGridUpdateWithTolerance();
                    DisplayDefaultCursor();
                    SetStatus("Measuring finished");
                    BtnSave.Focus();
                }
                else
                {
                    throw new ApplicationException("LowCount");
                }

            }
            catch (ApplicationException exception)
            {
                // Both rejection cases end here. The four counts are logged so the reason for the
                // rejection can be seen.
                _logger.Error("ApplicationException: " + exception.Message +
                              "\nvan1Face1: " + _van1Angles.Face1.Count +
                              "\nvan1Face2: " + _van1Angles.Face2.Count +
                              "\nvan2Face1: " + _van2Angles.Face1.Count +
                              "\nvan2Face2: " + _van2Angles.Face2.Count, exception);

                MessageBox.Show("An exception has occured, please try again");

                StoppedUI();
                SetStatus("Measuring failed");
            }
            catch (Exception ex)
            {
                _logger.Error("Measuring errror", ex);
                DisplayDefaultCursor();
                MessageBox.Show("An exception has occured, please try again");
                StoppedUI();
                SetStatus("Measuring failed");
            }
        }

        private void StopMeasuring()
        {
            // StopMeasuring is also called from the measuring loop on the worker thread, and
            // BeginInvoke moves it onto the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(StopMeasuring));
                return;
            }

            SoundPlayer player = new SoundPlayer();
            player.PlaySync();
            DisplayDefaultCursor();
            SetStatus("Measurement stopped");
            // The workers are cancelled before the angle data is cleared, and the measuring worker
            // stores no reading once it is cancelled, so its pass under way cannot add to the new
            // lists.
            if (_bw != null)
                _bw.CancelAsync();

            if (_bwTieIn != null)
                _bwTieIn.CancelAsync();

            // During a tie-in, only van 1's angles and distance are reset, and van 2's data is
            // kept. Otherwise both vans start again from empty lists and zero distances, which
            // makes the next run repeat the opening distance step.
            if (_isConnecting)
            {
                _van1Angles = new AngleFaces();
                _rawDistanceVan1 = 0;
            }
            else
            {
                _van1Angles = new AngleFaces();
                _van2Angles = new AngleFaces();
                _rawDistanceVan1 = 0;
                _rawDistanceVan2 = 0;
            }

            DataGridClear();
            ResetRoundData();
            UpdateStopEnabled(false);
            UpdateUI();
            StoppedUI();
            BtnAddRounds.Enabled = false;

            // Focus depends on `_isConnecting`, so that flag is read here before it is cleared
            // below.
            if (_isConnecting)
            {
                BtnTieIn.Focus();
            }
            else
            {
                BtnMeasure.Focus();
            }

            _isAdding = false;
            _isConnecting = false;
        }

        /// <summary>
        /// 200 gon equals π radians. For example, π/2 rad gives 100 gon.
        /// </summary>
        private double RadiansToGon(double rad)
        {
            return rad * 200 / Math.PI;
        }
        /// <summary>
        /// This is the inverse of RadiansToGon: 100 gon gives π/2 rad.
        /// </summary>
        private double GonToRadians(double gon)
        {
            return gon * Math.PI / 200;
        }

        /// <summary>
        /// Called when the SearchCompleted event is raised.
        /// Action is taken depending on which instrument was searched.
        /// </summary>
        /// <param name="sensor">The searched instrument.</param>
        private void OnSearchCompleted(ISensor sensor)
        {
            _logger.Info("Search completed");

            try
            {
                // A Spatial target sends the instrument into another search. Every other target
                // type is handled by the mode and sensor branches below.
                if (GetTargetType(sensor) == TargetType.Spatial)
                {
                    SearchTarget(sensor);
                }
                else if (_isConnecting)
                {
                    // Each tie-in gets a new worker. Its completion handler either shows the
                    // stopped UI, when stop was pressed, or finishes the tie-in, and then disposes
                    // that worker.
                    _bwTieIn = new BackgroundWorker { WorkerSupportsCancellation = true, WorkerReportsProgress = true };

                    _bwTieIn.DoWork += (bwSender, bwArg) => StartConnectingSurvey(sensor);
                    _bwTieIn.ProgressChanged += (bwSender, bwArg) => UpdateMeasurement(sensor);
                    _bwTieIn.RunWorkerCompleted += (bwSender, bwArg) =>
                    {
                        if (_stopPressed)
                        {
                            StoppedUI();
                        }
                        else
                        {
                            FinishTieIn(sensor);
                        }
                        _bwTieIn.Dispose();
                    };

                    _bwTieIn.RunWorkerAsync();
                }
                else if (Constants.Sensor1 == sensor)
                {
                    ISsiTargets targets = Constants.Sensor1.GetInterface<ISsiTargets>();

                    // The target is set to PrismAdvanced in Remote mode again and again until the
                    // instrument reports that type. Once it does, locking continues with sensor 2.
                    while (targets.GetTarget().TargetType != TargetType.PrismAdvanced)
                    {
                        _logger.Info("Sensor1 - sætter til prismadvanced");
                        targets.SetTarget(targets.CreateTarget(TargetType.PrismAdvanced));
                        ((IPrismAdvancedTarget)targets.GetTarget()).WorkingMode = WorkingMode.Remote;
                    }

                    StartLockTarget(Constants.Sensor2);
                }
                else
                {
                    ISsiTargets targets = Constants.Sensor2.GetInterface<ISsiTargets>();

                    // Sensor 2's search closes the sequence: its target is set the same way, the
                    // target types of both instruments are set, and the results are finished.
                    while (targets.GetTarget().TargetType != TargetType.PrismAdvanced)
                    {
                        _logger.Info("Sensor2 - sætter til prismadvanced");
                        targets.SetTarget(targets.CreateTarget(TargetType.PrismAdvanced));
                        ((IPrismAdvancedTarget)targets.GetTarget()).WorkingMode = WorkingMode.Remote;
                    }

                    SetTargetType(Constants.Sensor1, TargetType.PrismAdvanced, 0, Init.TargetIdVan2);
                    SetTargetType(Constants.Sensor2, TargetType.PrismAdvanced, 0, 2);
                    MeasureFinish();
                }
            }
            catch (Exception ex)
            {
                // All errors in the search handling are only logged, so a failed branch leaves the
                // sequence where it stopped.
                _logger.Error(ex);
            }
        }

        private void FinishTieIn(ISensor sensor)
        {
            // The tie-in worker's completion handler can call this method, so it reposts itself
            // with the sensor as its argument when it is not on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<ISensor>(FinishTieIn), sensor);
                return;
            }

            SoundPlayer player = new SoundPlayer();
            player.PlaySync();

            SetStatus("Search finished");
            _isActivelyMeasuring = false;
            _isAdding = false;
            // The tie-in results are shown with tolerances computed from the tie-in target height
            // for this sensor.
            DataGridConnectionWithTolerance(sensor, TieIn.TargetHeight);
            SetLblGreen(LblTime);
            StopTimer();
            // The Add Rounds button is enabled again after a tie-in, just as it is after a
            // finished measurement.
            BtnAddRounds.Enabled = true;

            DisplayDefaultCursor();
            UpdateUI();

            BtnSave.Focus();
        }
    }
}
