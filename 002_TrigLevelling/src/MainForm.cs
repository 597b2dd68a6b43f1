/*
 * Drives the main window that controls two total-station sensors. The constructor fills controls
 * from Init, checks the license, loads a driver from an assembly, creates both sensors from that
 * driver, sets up the measurement grid, opens a second window and reads a thermometer. Connect and
 * GetSettings open a sensor link. DoTieIn picks a sensor by van number and stores the tie-in data
 * in public static fields that other forms can read. Target locking, face changes and unlocking
 * block the calling thread with short sleeps while they wait on the sensor. On close, each
 * connected sensor is disconnected first, and the close is cancelled if that throws.
 */
namespace TrigLevelling
{
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Brimeto.Csi.Licensing;
    using Brimeto.Ssi;
    using Brimeto.Ssi.Connection;
    using Brimeto.Ssi.DriverManagement;
    using Brimeto.Ssi.Interfaces.TotalStation;
    using Brimeto.Ssi.Interfaces.TotalStation.Targets;
    using TrigLevelling.Models;
    using LicenseManager = Brimeto.Csi.Licensing.LicenseManager;
    using LicenseException = Brimeto.Ssi.LicenseException;

    public partial class MainForm : Form
    {
        /// <summary>
        /// LoadDriver passes this name and id as the ISV details to every driver manager it
        /// creates.
        /// </summary>
        private readonly string _applicationName = "TPSDK - VELTEVO HPMSTL v1.0";
        private readonly string _applicationId = "YOUR-APPLICATION-ID";
        
        List<MeasureDataGridViewModel> _measureList = new List<MeasureDataGridViewModel>();
        private BackgroundWorker _bw, _bwTieIn;
        /// <summary>
        /// DoTieIn sets _isConnecting and _isActivelyMeasuring to true when a tie-in starts.
        /// </summary>
        private bool _stopPressed, _lostConnection, _isConnecting, _isTransferred, _isAdding, _isActivelyMeasuring, _distanceCalculated;
        private int _previousTieInRounds, _sensorTargetID;
        private double _targetH;
        /// <summary>
        /// DoTieIn replaces the van 1 angles and sets the van 1 raw distance to zero at the start
        /// of each tie-in, so a new tie-in never mixes in readings from the previous one.
        /// </summary>
        private AngleFaces _van1Angles, _van2Angles;
        private double _rawDistanceVan1 = 0, _rawDistanceVan2 = 0;
        private Project _project;
        /// <summary>
        /// DoTieIn rebuilds TieIn on every call with the target height, the control point and the
        /// serial of the chosen instrument. SignedFromVan records which van it used, 1 or 2. These
        /// fields are static so other forms can read them without a reference to this form.
        /// </summary>
        public static Connection TieIn;
        public static int HasTieIn;
        public static int SignedFromVan;
        public static Enums.Direction Direction;
        public static bool TieInOpen;

        private static readonly ILog _logger = LogManager.GetLogger(typeof(MainForm));
        /// <summary>
        /// _ok and _green hold the same RGB value, and so do _bad and _red. The constructor paints
        /// both station labels with _bad until a sensor connects.
        /// </summary>
        private readonly Color _ok = Color.FromArgb(31, 169, 29);
        private readonly Color _bad = Color.FromArgb(176, 0, 0);
        private readonly Color _mid = Color.FromArgb(230, 140, 0);
        private readonly Color _down = Color.FromArgb(102, 102, 102);
        private readonly Color _gray = Color.FromArgb(159, 159, 159);
        private readonly Color _red = Color.FromArgb(176, 0, 0);
        private readonly Color _green = Color.FromArgb(31, 169, 29);

        private DateTime _startInterval;
        public static int VanId { get; private set; }

        private ISensor _dataGridSensor;
        private double _dataGridTargetHeight;
        private bool _isSaving;

        private IContainer components;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel ToolLblStation1;
        private Button BtnMeasure;
        private Button BtnAddRounds;
        private EventLog eventLog1;
        private Button BtnSave;
        private Button BtnTransfer;
        private Button BtnTieIn;
        private Button BtnConnectVans;
        private Button BtnDisconnectVans;
        private Label LblTitleText;
        private NumericUpDown NumUpDownRounds;
        private NumericUpDown NumUpDownAddRounds;
        private TextBox TbAvgTemp;
        private ToolStripStatusLabel ToolLblStation2;
        private StatusStrip statusStrip2;
        private ToolStripStatusLabel ToolLblStation1Tilt;
        private ToolStripStatusLabel ToolLblStation2Tilt;
        private Label label3;
        private DataGridView dataGridMeasurements;
        private Panel panel3;
        private Panel panel2;
        private Panel panel1;
        private TableLayoutPanel StatusLayoutPanel;
        private Label label1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem MenuProject;
        private ToolStripMenuItem MnItmOpenProject;
        private ToolStripMenuItem MnItmNew;
        private ToolStripMenuItem MnItmConnectVans;
        private ToolStripMenuItem MnItmDisconnectVans;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem MnItmStop;
        private ToolStripMenuItem MnItmDeleteLastHead;
        private ToolStripMenuItem MnItmDeleteLastSetup;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem MnItmExit;
        private ToolStripMenuItem initToolStripMenuItem;
        private ToolStripMenuItem MnItmOpenInit;
        private ToolStripMenuItem MnItmResetInit;
        private ToolStripMenuItem tieInSurveyToolStripMenuItem;
        private ToolStripMenuItem MnItmImportRaw;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem MnItmAbout;
        private ToolStripMenuItem MnItmPrint;
        private ToolStripStatusLabel ToolLblStdDev;
        private Panel panel6;
        private Button BtnStop;
        private Button BtnNew;
        private Panel panel5;
        private ToolStripStatusLabel ToolLblStatus;
        private ToolStripStatusLabel ToolLblStation1TiltText;
        private ToolStripStatusLabel ToolLblStation2TiltText;
        private ToolStripStatusLabel ToolLblStatusText;
        private ToolStripStatusLabel ToolLblStation1Text;
        private ToolStripStatusLabel ToolLblStation2Text;
        private ToolStripStatusLabel ToolLblStdDevText;
        private Label label2;
        private Label label4;
        private Label LblTime;
        private Label LblDistChk;
        private Label label8;
        private Panel panel4;
        private Label label7;
        private Label LblHeight;
        private Panel panel8;
        private Label LblSetups;
        private Label label13;
        private Panel panel7;
        private Label LblDist;
        private Label label11;
        private System.Windows.Forms.Timer TimerElapsed;
        private Panel panel9;
        private Panel panel10;
        private Panel panel11;
        private Panel panel12;
        private Panel panel13;
        private ToolStripStatusLabel ToolLblVersion;
        private Label LblDistRound;
        private Label label5;
        private Label LblResultLine;
        private Panel PnlClosing;
        private Label LblJournalPage1Dist;
        private Label LblJournalPage1DistValue;
        private Label LblJournalPage1Value;
        private Label LblJournalPage1;
        private Panel panel17;
        private Label LblClosingDistValue;
        private Label LblClosingDist;
        private Label LblClosingErrorValue;
        private Label LblClosingError;
        private Panel panel16;
        private Label LblJournalPage2DistValue;
        private Label LblJournalPage2Dist;
        private Label LblJournalPage2Value;
        private Label LblJournalPage2;
        private Panel PnlJournalPage1;
        private Panel panel14;
        private ToolStripMenuItem MnItmCreateErrorReport;
        private Label label6;
        private Label LblAngleRound;
        private Panel panel18;
        private Panel panel15;

        /// <summary>
        /// The order of steps matters. Init.SetVariables must run before its temperature and round
        /// count are copied into the controls, licensing runs before the driver is loaded, and the
        /// driver must exist before the two sensors can be created. Any exception in the try block
        /// is logged and shown as a message box, and the constructor still returns with whatever
        /// had been set up before the failure.
        /// </summary>
        public MainForm()
        {
            _logger.Info("Logging is initialized");
            InitializeComponent();
            // KeyPreview lets the form's own key events fire before those of the focused control.
            // The Ctrl shortcuts are handled separately in ProcessCmdKey.
            KeyPreview = true;
            ToolLblVersion.Text = "Version: " + Assembly.GetExecutingAssembly().GetName().Version;
            ToolLblStation1Text.Text = "Disconnected";
            ToolLblStation2Text.Text = "Disconnected";

            ToolLblStation1Text.ForeColor = _bad;
            ToolLblStation2Text.ForeColor = _bad;
            ToolLblStation1TiltText.Text = "";
            ToolLblStation2TiltText.Text = "";
            ToolLblStdDevText.Text = "";
            ToolLblStatusText.Text = "";

            try
            {
                PnlClosing.Visible = false;
                CenterToScreen();
                UpdateUI();
                Init.SetVariables(false, null);

                TbAvgTemp.Text = Init.Temperature.ToString();
                NumUpDownRounds.Value = Init.NumberOfRounds;


                // With DEBUG off, LoadDriver takes the release assembly path and GetSettings never
                // chooses the simulated connection.
                Constants.DEBUG = false;
                Constants.DriverAssemblyPath = "Brimeto.Ssi.Driver.SSeries.dll";

                StartLicensing();

                /* Driver */
                IDriver driver = LoadDriver();

                /* SENSORS */
                Constants.Sensor1 = driver.CreateSensor(); // first sensor
                // Both sensors come from the same driver instance. SetStationStatus then draws
                // their state for the first time.
                Constants.Sensor2 = driver.CreateSensor(); // second sensor

                SetStationStatus(1);
                SetStationStatus(2);

                // Gathers the driver's license capabilities into one log entry. The three
                // IsSensorDriverAllowed queries pass different model identifiers but are logged
                // under the same label.
                string _logString = "";
                _logString += "License - SerialNr: " + driver.License.HostSerialNumber;
                _logString += "\nLicense - IsGNSSAdvancedAllowed: " + driver.License.IsGNSSAdvancedAllowed();
                _logString += "\nLicense - IsTotalStationAdvancedAllowed: " + driver.License.IsTotalStationAdvancedAllowed();
                _logString += "\nLicense - IsSensorDriverAllowed - Totalstation S9: " + driver.License.IsSensorDriverAllowed("Totalstation S9 HP");
                _logString += "\nLicense - IsSensorDriverAllowed - Totalstation S9: " + driver.License.IsSensorDriverAllowed("S9HP");
                _logString += "\nLicense - IsSensorDriverAllowed - Totalstation S9: " + driver.License.IsSensorDriverAllowed("S9023201");
                _logString += "\nLicense - Licensed Interface Types: " + String.Join(" | ", Constants.Sensor1.ListLicensedInterfaceTypes());
                _logger.Info(_logString);

                // These grid handlers are attached in code, not in the designer.
                this.dataGridMeasurements.CellClick += new DataGridViewCellEventHandler(this.DataGridMeasurements_CellClick);
                this.dataGridMeasurements.SelectionChanged += new EventHandler(this.DataGridMeasurements_SelectionChanged);
                this.dataGridMeasurements.CellPainting += new DataGridViewCellPaintingEventHandler(DataGridMeasurements_CellPainting);
                this.dataGridMeasurements.CellFormatting += new DataGridViewCellFormattingEventHandler(this.DataGridMeasurements_CellFormatting);
                // Cells show five decimals, for example 1.2 appears as 1.20000. The read-only plot
                // column is added after the designer's columns and before DataGridReinitialize
                // runs.
                dataGridMeasurements.RowsDefaultCellStyle.Format = "0.00000";
                dataGridMeasurements.RowTemplate.Height = 35;
                dataGridMeasurements.Columns.Add("scatterPlot", "Plot");
                dataGridMeasurements.Columns["scatterPlot"].ReadOnly = true;

                DataGridReinitialize();

                ToggleStatusLineVsBoxes(true);
                /* SHOW THE MAIN APPLICATION */
                Form browser = new Browser();
                browser.Show();
                Show();

                // Reading the thermometer comes last. When it succeeds, it overwrites the
                // temperature that was just copied from Init.
                InitializeThermometer();

                _logger.Info("Initialization succesful");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Program start fejl");
                _logger.Error("Initialization failed: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs three licensing steps in a fixed order: get the device serial number, fetch the
        /// license online for that serial, then complete online licensing. Each Begin/End pair is
        /// wrapped into a Task with FromAsync and waited on before the next starts, so the calling
        /// thread stays blocked until all three finish. The callbacks are empty because completion
        /// is observed through Wait. Failures are only logged and shown, so the constructor goes on
        /// to load the driver either way.
        /// </summary>
        private void StartLicensing()
        {
            try
            {
                SetStatus("Checking license...");
                _logger.Debug("Starting licensing...");
                Task<string> serialNoTask = Task<string>.Factory.FromAsync(
                    LicenseManager.BeginGetSerialNumber(delegate (IAsyncResult paramAstate) { }),
                    LicenseManager.EndGetSerialNumber
                    );

                serialNoTask.Wait();
                Task<string> licenseGetTask = Task<string>.Factory.FromAsync(
                    LicenseManager.BeginFetchLicenseOnline(serialNoTask.Result, delegate (IAsyncResult paramAstate) { }),
                    LicenseManager.EndFetchLicenseOnline
                    );

                licenseGetTask.Wait();
                Task licenseOnlineTask = Task.Factory.FromAsync(
                    LicenseManager.BeginLicenseOnline(delegate (IAsyncResult paramAstate) { }),
                    LicenseManager.EndLicenseOnline
                    );
                licenseOnlineTask.Wait();
                _logger.Debug("License valid...");
                SetStatus("License valid...");
            }
            catch (LicenseException licenseEx)
            {
                MessageBox.Show("There was a problem licensing this device");
                _logger.Error("LicenseError failed: " + licenseEx.Message, licenseEx);
            }
            catch (Exception ex)
            {
                _logger.Error($"License failed, Exception occured: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Each call creates a new driver manager, loads the assembly from the path chosen by
        /// Constants.DEBUG, registers it, and creates a driver from the first driver information it
        /// finds. Every failure is logged in a catch and then ends at the final throw, so callers
        /// get either a driver or an exception.
        /// </summary>
        private IDriver LoadDriver()
        {
            try
            {
                /* Loads driver manager instance */
                Brimeto.Ssi.DriverManagement.DriverManager driverManager = new Brimeto.Ssi.DriverManagement.DriverManager(new  Brimeto.Ssi.DriverManagement.IsvDetails(_applicationName, _applicationId));

                /* Loads driver assemblies */
                Assembly driverAssembly;
                if (Constants.DEBUG)
                    driverAssembly = Assembly.LoadFrom(Constants.DriverAssemblyPathDebug);
                else
                    driverAssembly = Assembly.LoadFrom(Constants.DriverAssemblyPath);
                _logger.Debug($"DriverAssembly: {driverAssembly.Location}\t{driverAssembly.FullName}");

                /* Register the assembly with the DriverManager */
                IList<IDriverInformation> drivers = driverManager.RegisterDriverAssembly(driverAssembly);

                /* See how many drivers were found in the assembly */
                if (drivers == null || drivers.Count == 0)
                {
                    _logger.Error("No drivers were found after assembly registration.");
                    // This exception is caught by the general handler below, logged, and then
                    // replaced by the final "Driver is null" exception.
                    throw new InvalidOperationException("No drivers were found after assembly registration.");
                }

                /* Get the first driver's information */
                IDriverInformation driverInformation = drivers[0];

                /* Create a driver using the DriverManager */
                return driverManager.CreateDriver(driverInformation);
            }
            catch (LicenseException ex)
            {
                _logger.Error("License error: " + ex.Message, ex);
                SetStatus("License fejl");
            }
            catch (Exception ex)
            {
                _logger.Error("Error driver " + ex.Message, ex);
                // Logs the message two levels deep into the inner exceptions. The null-conditional
                // chain yields null when either level is missing.
                _logger.Error(ex.InnerException?.InnerException?.Message);
            }
            throw new Exception("Driver is null");
        }

        /// <summary>
        /// Maps Ctrl+O, Q, Delete, I, R and P to the open, exit, stop, init, import-raw and print
        /// menu items through PerformClick. The base method is still called for every key,
        /// including the handled ones, so normal key processing continues after the menu action.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.O))
            {
                MnItmOpenProject.PerformClick();
            }
            else if (keyData == (Keys.Control | Keys.Q))
            {
                MnItmExit.PerformClick();
            }
            else if (keyData == (Keys.Control | Keys.Delete))
            {
                MnItmStop.PerformClick();
            }
            else if (keyData == (Keys.Control | Keys.I))
            {
                MnItmOpenInit.PerformClick();
            }
            else if(keyData == (Keys.Control | Keys.R))
            {
                MnItmImportRaw.PerformClick();
            }
            else if (keyData == (Keys.Control | Keys.P))
            {
                MnItmPrint.PerformClick();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Before the window closes, disconnects each sensor that exists and reports Connected. If
        /// a disconnect throws, the cursor is restored, the error is shown and the close is
        /// cancelled, so the user can try again. base.OnClosing runs in both cases, so Closing
        /// handlers see the final Cancel value.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                if (Constants.Sensor1 != null && Constants.Sensor1.ConnectionState == ConnectionState.Connected)
                {
                    Disconnect(Constants.Sensor1);
                }

                if (Constants.Sensor2 != null && Constants.Sensor2.ConnectionState == ConnectionState.Connected)
                {
                    Disconnect(Constants.Sensor2);
                }
            }
            catch (Exception ex)
            {
                DisplayDefaultCursor();
                _logger.Error("Error disconnection devices", ex);
                MessageBox.Show(ex.Message, ex.GetType().ToString());
                e.Cancel = true;
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Starts a tie-in measurement. It disables the tie-in, add-rounds and transfer buttons,
        /// shows the wait cursor, starts the timer and enables Stop. It then sets a prism target in
        /// Autolock mode on the chosen sensor and hands that sensor to StartLockTarget. The buttons
        /// are not re-enabled here.
        /// </summary>
        internal void DoTieIn(ConnectForm connect)
        {
            _logger.Info("Starting Tie In...");
            BtnTieIn.Enabled = false;
            BtnAddRounds.Enabled = false;
            BtnTransfer.Enabled = false;

            SetStatus("Searching...");

            DisplayWaitCursor();
            StartTimer();


            _van1Angles = new AngleFaces(); // New object replaces the previous values
            _rawDistanceVan1 = 0;

            _isConnecting = true;
            _isActivelyMeasuring = true;

            // Removes every space from the control point, so "A 1 2" becomes "A12". A null control
            // point becomes an empty string, so Fixpoint is never null.
            string controlPoint = connect.ControlPoint == null ? "" : connect.ControlPoint.Replace(" ", string.Empty);
            TieIn = new Connection
            {
                TargetHeight = connect.TargetHeight,
                Fixpoint = controlPoint
            };
            _targetH = connect.TargetHeight;
            _sensorTargetID = connect.TargetID;

            UpdateStopEnabled(true);

            // VanID 1 selects Sensor1 and the van 1 serial. Any other value falls to Sensor2 and
            // the van 2 serial.
            if (connect.VanID == 1)
            {
                SetTargetType(Constants.Sensor1, TargetType.PrismAdvanced, WorkingMode.Autolock, connect.TargetID);
                _logger.Info("Starter Tie In - Van1 - PrismAdv - Autolock - TargetID: " + connect.TargetID);
                TieIn.Serial = Init.SerialVan1;
                SignedFromVan = 1;
                StartLockTarget(Constants.Sensor1);
            }
            else
            {
                SetTargetType(Constants.Sensor2, TargetType.PrismAdvanced, WorkingMode.Autolock, connect.TargetID);
                _logger.Info("Starter Tie In - Van2 - PrismAdv - Autolock - TargetID: " + connect.TargetID);
                TieIn.Serial = Init.SerialVan2;
                SignedFromVan = 2;
                StartLockTarget(Constants.Sensor2);
            }            
        }

        /// <summary>
        /// The OnConnectionVan1 flag makes sure the state-change handler is added only once,
        /// however often Connect is called. On AlreadyConnectedException the existing link is kept
        /// and only logged. Any other failure cancels the attempt on whichever sensor was passed
        /// and redraws that station's status.
        /// </summary>
        private void Connect(ISensor sensor, int port, string host)
        {
            _logger.Info("starter med at forbinde til sensor...");
            if (!Constants.OnConnectionVan1)
            {
                Constants.Sensor1.ConnectionStateChanged += OnConnectionStateChangedVan1;
                Constants.OnConnectionVan1 = true;
            }

            _logger.Info($"Forbinder til comport: {port}");
            LoadDriver();
            _logger.Info("Driver loaded");
            ConnectionSettings settings = GetSettings(sensor, port, host);
            try
            {
                _logger.Info($"Connect, host: {host} port: {port}");
                sensor.Connect(settings);
            }
            catch (AlreadyConnectedException)
            {
                _logger.Error("Already connected");
            }
            catch (Exception ex)
            {
                _logger.Error("Error Connecting", ex);
                SetStatus(ex.Message);
                if (sensor == Constants.Sensor1)
                {
                    Constants.Sensor1.CancelConnect();
                    SetStationStatus(1);
                }
                else
                {
                    Constants.Sensor2.CancelConnect();
                    SetStationStatus(2);
                }
            }
        }

        /// <summary>
        /// Chooses the connection type in order: simulated when DEBUG is set, comm port when
        /// Init.UseUsb is true, and Ethernet otherwise. Only the Ethernet branch uses host and
        /// port; it builds IP parameters from the sensor's own factory. Any exception is logged and
        /// the method returns null.
        /// </summary>
        private ConnectionSettings GetSettings(ISensor sensor, int port, string host)
        {
            IConnectionParameterCommPortSettings connCommPortSettings = null;
            ConnectionSettings settings = null;
            try
            {
                if (Constants.DEBUG)
                {
                    IConnectionParameterCommPortSettings commportSettings = null;
                    IEnumerable<IConnectionParameter> connectionParameters = new IConnectionParameter[] { commportSettings };

                    settings = new ConnectionSettings(ConnectionType.Simulated, connectionParameters);
                }
                else if (Init.UseUsb)
                {
                    settings = new ConnectionSettings(ConnectionType.CommPort,
                        new IConnectionParameter[] { connCommPortSettings, null });
                }
                else
                {
                    IConnectionParameterIPSettings connIpSettings = (sensor.CreateConnectionParameter(ConnectionParameterType.IPSettings) as IConnectionParameterIPSettings);
                    connIpSettings.Port = port;
                    connIpSettings.Host = host;
                    settings = new ConnectionSettings(ConnectionType.Ethernet,
                        new IConnectionParameter[] { connCommPortSettings, connIpSettings });
                }

            }
            catch (Exception ex)
            {
                _logger.Error($"GetSettings error: ", ex);
            }
            return settings;
        }

        /// <summary>
        /// If the instrument reports FaceRight, ChangeFace is called again and again until the
        /// reported face differs from the one read just before the call. This leaves the instrument
        /// on the other face. A busy sensor makes ChangeFace sleep 2 seconds and return false, so
        /// the loop simply tries again. The sensor is compared by reference with Sensor1, and any
        /// other sensor is treated as sensor 2.
        /// </summary>
        public void FirstConnect(ISensor sensor)
        {
            _logger.Info("FirstConnect");
            try
            {
                if (sensor == Constants.Sensor1)
                {                   
                    if (Constants.Sensor1.GetInterface<ISsiFace>().GetFace() == InstrumentFace.FaceRight)
                        while (!ChangeFace(Constants.Sensor1, Constants.Sensor1.GetInterface<ISsiFace>().GetFace()))
                        {
                            // wait to change face.
                        }
                }
                else
                {
                    if (Constants.Sensor2.GetInterface<ISsiFace>().GetFace() == InstrumentFace.FaceRight)
                        while (!ChangeFace(Constants.Sensor2, Constants.Sensor2.GetInterface<ISsiFace>().GetFace()))
                        {
                            // wait to change face.
                        }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("FirstConnect Error: " + ex.Message, ex);
            }
        }

        
        /// <summary>
        /// Releases a prism lock by setting a DirectReflex target in its place. If the sensor is
        /// busy, it waits 2 seconds and tries once more. An exception from that second try is not
        /// caught here and goes up to the caller.
        /// </summary>
        private void UnlockTarget(ISsiTargets targets)
        {
            try
            {
                _logger.Info("Unlocking target");
                IDirectReflexTarget directReflexTarget = (IDirectReflexTarget)targets.CreateTarget(TargetType.DirectReflex);
                targets.SetTarget(directReflexTarget);
            }
            catch (SensorBusyException)
            {
                Thread.Sleep(2000);
                IDirectReflexTarget directReflexTarget = (IDirectReflexTarget)targets.CreateTarget(TargetType.DirectReflex);
                targets.SetTarget(directReflexTarget);
            }
            catch (Exception ex)
            {
                _logger.Error("Unlocking error: " + ex.Message, ex);
            }
        }
        /// <summary>
        /// Replaces the current target with a prism target in Autolock mode, then waits for the
        /// lock.
        /// </summary>
        private bool LockTarget(ISsiTargets targets)
        {
            _logger.Info("Locking target");
            IPrismAdvancedTarget prismTarget = (IPrismAdvancedTarget)targets.CreateTarget(TargetType.PrismAdvanced);
            prismTarget.WorkingMode = WorkingMode.Autolock;
            targets.SetTarget(prismTarget);
            // Waits at most 30 seconds (150 polls of 200 ms) for the prism to report Locked; a
            // prism that never comes into view gives false instead of holding the calling thread.
            for (int i = 0; i < 150 && prismTarget.State != TargetState.Locked; i++)
            {
                Thread.Sleep(200);
            }
            // Reads the state again after the loop. The result is true only if the prism reports
            // Locked at that moment.
            _logger.Info(prismTarget.State == TargetState.Locked ? "LOCKED" : "Not locked");
            return prismTarget.State == TargetState.Locked;
        }
        /// <summary>
        /// Returns true only when the face reported 200 ms after the change differs from the face
        /// passed in. For example, if FaceRight is passed and FaceLeft is read afterwards, the
        /// result is true. A busy sensor gives false after a 2-second pause. Other exceptions are
        /// not caught here.
        /// </summary>
        private bool ChangeFace(ISensor sensor, InstrumentFace face)
        {
            try
            {
                sensor.GetInterface<ISsiFace>().ChangeFace();
                Thread.Sleep(200);
            }
            catch (SensorBusyException ex)
            {
                _logger.Error("Change face error: ", ex);
                Thread.Sleep(2000);
                return false;
            }
            return face != sensor.GetInterface<ISsiFace>().GetFace();
        }

        private void InitializeThermometer()
        {
            try
            {
                // The port number from Init is appended to "COM", so 3 gives "COM3". Only one
                // sample is read.
                PapouchSensorTM termometer = new PapouchSensorTM("COM" + Init.PortTermometer);
                // Math.Ceiling rounds up before the cast, so 21.2 becomes 22 and -0.5 becomes 0.
                int tempCel = (int)Math.Ceiling(termometer.ReadSample());
                TbAvgTemp.Text = tempCel.ToString();
                _logger.Info("Termometer er OK");
            }
            catch (Exception ex)
            {
                // A failed read is only logged. The text box keeps the temperature that was copied
                // from Init in the constructor.
                _logger.Error("Termometer error: COM" + Init.PortTermometer, ex);
            }
        }
    }
}
