/*
 * Shows a map page in an embedded Chromium browser, fills its point layers from a SQLite database,
 * and moves the map to follow a serial GPS receiver. The constructor opens the database and builds
 * the browser; each finished frame load pushes every point into the page's four layers as script
 * commands. Once the browser is initialized, the serial port is opened and its data handler turns
 * RMC sentences into map-centre commands. The page calls back through the registered script
 * object, and the public methods pass that work to the UI thread. Checkbox and key events redraw
 * or clear layers by sending script to the page.
 */
using System;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using TrigLevelling.DAL;
using TrigLevelling.Models;
using TrigLevelling.Properties;

namespace TrigLevelling
{
    public class Browser : Form
    {
        /// <summary>
        /// One logger is shared by all instances of the form.
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Browser));

        /// <summary>
        /// Opened in the constructor before the repository is built, kept open for the form's
        /// lifetime, and disposed in Dispose.
        /// </summary>
        private readonly SQLiteConnection _connection;
        private readonly GeoReferenceRepository _geoRepository;

        private CheckBox _cbHsLayer;
        private CheckBox _cbHsLostLayer;
        private CheckBox _cbGpsLayer;
        private CheckBox _cbGmGiLayer;
        private CheckBox _cbGpsLocked;
        private Panel _panel1;
        private Label _lblDescription;
        private TextBox _tbKote;
        private PictureBox _pictureBoxSketch;
        private PictureBox _pictureBoxGpsState;

        /// <summary>
        /// Hosts the map page and receives every script command this class sends.
        /// </summary>
        private readonly ChromiumWebBrowser _browser;
        private readonly CefCustomObject _cefObj;
        private SerialPort _port;
        /// <summary>
        /// Set once the first valid RMC fix arrives, and not reset anywhere in this class. While it
        /// is false, each received chunk of data blinks the GPS icon.
        /// </summary>
        private bool _gpsfixed;
        /// <summary>
        /// Limits coordinate logging to the first 10 valid fixes, so a long session does not flood
        /// the log.
        /// </summary>
        private int _logSuccessfulDataCount;

        public Browser()
        {
            // The connection must be open before the repository uses it and before any layer setup
            // runs after a frame load.
            _connection = new SQLiteConnection("Data Source = C:\\TrigLevelling\\DB\\geo_ref.sqlite");
            _connection.Open();
            _geoRepository = new GeoReferenceRepository(_connection);
            InitializeComponent();

            // CefSharp allows Cef.Initialize only once per process, so a second Browser form
            // reuses the existing runtime.
            if (!Cef.IsInitialized)
            {
                var settings = new CefSettings();
                // Exposes the Chromium remote debugging endpoint on local port 8088.
                settings.RemoteDebuggingPort = 8088;
                Cef.Initialize(settings);
            }

            // The map page is index.html in the application's startup folder.
            _browser = new ChromiumWebBrowser(string.Format("{0}\\index.html", Application.StartupPath), null);
            _cefObj = new CefCustomObject(_browser, this);

            // Legacy binding makes the object visible to page script as cefCustomObject without an
            // explicit bind call in the page. CefCustomObject also holds this form, so calls from
            // the page can reach the public methods here.
            _browser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            _browser.JavascriptObjectRepository.Register("cefCustomObject", _cefObj, true);

            _browser.Dock = DockStyle.Fill;
            _panel1.Controls.Add(_browser);

            KeyDown += Browser_KeyDown;

            // FrameLoadEnd can fire more than once, and each time all four layers are reloaded
            // from the database. The order is GM/GI, GPS, HS, then HS lost.
            _browser.FrameLoadEnd += (sender, args) =>
            {
                SetupGmgiLayer();
                SetupGpsLayer();
                SetupHsLayer();
                SetupHsLostLayer();
            };

            _browser.IsBrowserInitializedChanged += Browser_IsBrowserInitializedChanged;
        }

        /// <summary>
        /// Opens the GPS port named by Init.GpsPort once the browser exists, so the first centre
        /// command has a page to run in. If the port is missing or busy, the error is swallowed,
        /// and a message is shown only outside DEBUG builds.
        /// </summary>
        private void Browser_IsBrowserInitializedChanged(object sender, EventArgs e)
        {
            try
            {
                SetupGPS(Init.GpsPort.ToString());
            }
            catch (Exception)
            {
                if (!Constants.DEBUG)
                {
                   MessageBox.Show("Unable to Connect GPS reciever");
                }
            }
        }

        /// <summary>
        /// Takes only the port number, for example "4", and makes "COM4". The 4800 baud, 8N1
        /// setting is the usual NMEA 0183 rate. Open throws if the port cannot be opened, and
        /// callers handle that.
        /// </summary>
        private void SetupGPS(string port)
        {
            _port = new SerialPort
            {
                PortName = "COM" + port,
                BaudRate = 4800,
                Parity = Parity.None,
                DataBits = 8,
                StopBits = StopBits.One,
                ReadBufferSize = 1000
            };
            _port.DataReceived += Port_OnReceiveData;
            _port.Open();
        }

        /// <summary>
        /// Called from the serial thread, so it re-posts itself to the UI thread. Each call flips
        /// the icon's visibility, so repeated data makes it flash.
        /// </summary>
        private void Blink()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(Blink));
                return;
            }
            _pictureBoxGpsState.Visible = !_pictureBoxGpsState.Visible;
        }

        /// <summary>
        /// Runs on a serial-port worker thread. Any UI change must go through BeginInvoke, and
        /// script goes through ExecuteScriptAsync.
        /// </summary>
        private void Port_OnReceiveData(object sender, SerialDataReceivedEventArgs e)
        {
            //Ignore if GPS-locked checkbox is not checked
            if (!_cbGpsLocked.Checked)
            {
                return;
            }

            if (!_gpsfixed)
            {
                Blink();
            }

            var sp = (SerialPort)sender;

            // Don't read immediately, wait until buffer has enough data
            if (sp.BytesToRead <= 250)
            {
                return;
            }

            var buffer = new byte[sp.BytesToRead];
            sp.Read(buffer, 0, buffer.Length);

            if (buffer == null || buffer.Length == 0)
            {
                return;
            }

            // The bytes are decoded with code page 1252. FetchGprmc returns an empty or blank
            // result when no usable RMC sentence is present, and that chunk is then dropped.
            var nmeaData = Encoding.GetEncoding(1252).GetString(buffer);
            var validRmcString = GpsNmeaParser.FetchGprmc(nmeaData);

            if (string.IsNullOrWhiteSpace(validRmcString))
            {
                return;
            }

            var coordinates = GpsNmeaParser.ParseGprmc(validRmcString);
            // An RMC sentence that parses but has no valid fix still leaves the icon blinking and
            // the map unmoved.
            if (!coordinates.IsValid)
            {
                return;
            }

            _gpsfixed = true;
            // Update GPS icon to show connected. This runs on the UI thread, and shows the icon
            // whichever way the last blink left it.
            BeginInvoke(new Action(() =>
            {
                _pictureBoxGpsState.Image = Resources.Icon_GPS_Signal_48;
                _pictureBoxGpsState.Visible = true;
            }));

            // The command takes longitude first, then latitude.
            var command = JavaScriptBuilder.SetCenterCommand(coordinates.Longitude, coordinates.Latitude);

            if (_logSuccessfulDataCount < 10)
            {
                _logger.Info($"GPS Coordinates - Lat: {coordinates.Latitude}, Lon: {coordinates.Longitude}");
                _logSuccessfulDataCount++;
            }

            // Fire-and-forget: the handler does not wait for the map to move.
            _browser.ExecuteScriptAsync(command);
        }

        /// <summary>
        /// KeyPreview is enabled, so the form sees these keys first. Plus and minus on the numeric
        /// keypad zoom the map.
        /// </summary>
        private void Browser_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Add)
            {
                ZoomIn();
            }

            if (e.KeyCode == Keys.Subtract)
            {
                ZoomOut();
            }

            // Page Down copies GM/GI's current state to HS and then inverts GM/GI. For example,
            // with HS on and GM/GI off, HS turns off and GM/GI turns on. Each change fires
            // ReloadLayers through the checkbox handlers.
            if (e.KeyCode == Keys.Next)
            {
                _cbHsLayer.CheckState = _cbGmGiLayer.Checked ? CheckState.Checked : CheckState.Unchecked;
                _cbGmGiLayer.CheckState = !_cbGmGiLayer.Checked ? CheckState.Checked : CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Each GPS point is sent as a separate script command. A database error stops the loop,
        /// leaving any points already sent, and is logged and shown to the user. The other three
        /// setup methods follow the same pattern.
        /// </summary>
        private void SetupGpsLayer()
        {
            try
            {
                var gpsPoints = _geoRepository.GetGpsPoints();
                foreach (var point in gpsPoints)
                {
                    var command = JavaScriptBuilder.SetupGpsLayerCommand(point.Easting, point.Northing, point.Name, point.Id);
                    _browser.ExecuteScriptAsync(command);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to load GPS layer", ex);
                MessageBox.Show("GPS layer error: " + ex.Message);
            }
        }

        private void SetupGmgiLayer()
        {
            try
            {
                var gmgiPoints = _geoRepository.GetGmgiPoints();
                foreach (var point in gmgiPoints)
                {
                    var command = JavaScriptBuilder.SetupGmgiLayerCommand(point.Easting, point.Northing, point.Name, point.Id);
                    _browser.ExecuteScriptAsync(command);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to load GMGI layer", ex);
                MessageBox.Show("GMGI layer error: " + ex.Message);
            }
        }

        private void SetupHsLayer()
        {
            try
            {
                var hsPoints = _geoRepository.GetHsPoints();
                foreach (var point in hsPoints)
                {
                    // HS points also carry Kvalitet, which the other layers do not send.
                    var command = JavaScriptBuilder.SetupHsLayerCommand(point.Easting, point.Northing, point.Name, point.Id, point.Kvalitet);
                    _browser.ExecuteScriptAsync(command);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to load HS layer", ex);
                MessageBox.Show("HS layer error: " + ex.Message);
            }
        }

        private void SetupHsLostLayer()
        {
            try
            {
                var hsLostPoints = _geoRepository.GetHsLostPoints();
                foreach (var point in hsLostPoints)
                {
                    var command = JavaScriptBuilder.SetupHsLostLayerCommand(point.Easting, point.Northing, point.Name, point.Id);
                    _browser.ExecuteScriptAsync(command);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to load HS lost layer", ex);
                MessageBox.Show("HS lost layer error: " + ex.Message);
            }
        }

        /// <summary>
        /// Can be called from the page's script thread, so it re-posts to the UI thread. At most
        /// one ConnectForm is open at a time: an existing one is brought forward instead.
        /// </summary>
        public void UpdatePoint(string name, string id)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string, string>(UpdatePoint), name, id);
                return;
            }

            var existingConnectForm = Application.OpenForms.OfType<ConnectForm>().FirstOrDefault();
            if (existingConnectForm != null)
            {
                existingConnectForm.Activate();
                return;
            }

            // A tie-in is started only while MainForm.TieInOpen is set. Cancelling the dialog
            // clears that flag.
            if (!MainForm.TieInOpen)
            {
                return;
            }

            var connectForm = new ConnectForm(name);
            var dialogResult = connectForm.ShowDialog();
            if (dialogResult == DialogResult.Cancel)
            {
                MainForm.TieInOpen = false;
                connectForm.Dispose();
                return;
            }

            // The dialog result goes to an open MainForm through DoTieIn. If no MainForm is open,
            // a new one is shown. The dialog is disposed on every path after ShowDialog.
            var mainForm = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
            if (mainForm != null)
            {
                mainForm.DoTieIn(connectForm);
                mainForm.Activate();
            }
            else
            {
                new MainForm().Show();
            }

            connectForm.Dispose();
        }

        /// <summary>
        /// Invoke blocks the caller until the dialog closes, unlike the BeginInvoke calls
        /// elsewhere.
        /// </summary>
        private void OpenComDialog()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(OpenComDialog));
                return;
            }
            var dialog = new ComPort();
            var result = dialog.ShowDialog();

            if (result == DialogResult.Cancel)
            {
                return;
            }
            // The dialog returns the full name ("COM4"), and SetupGPS prepends "COM" itself.
            SetupGPS(dialog.Port.Replace("COM", string.Empty));
        }

        /// <summary>
        /// Each change resends all four layers, drawing checked ones and clearing unchecked ones,
        /// so the page always matches every checkbox.
        /// </summary>
        private void ReloadLayers()
        {
            if (_cbHsLayer.Checked)
            {
                var drawHsLayerCommand = JavaScriptBuilder.DrawHsLayerCommand();
                _browser.ExecuteScriptAsync(drawHsLayerCommand);
            }
            else
            {
                ClearHSLayer();
            }

            if (_cbGmGiLayer.Checked)
            {
                var drawGmgiLayerCommand = JavaScriptBuilder.DrawGmgiLayerCommand();
                _browser.ExecuteScriptAsync(drawGmgiLayerCommand);
            }
            else
            {
                ClearGMLayer();
            }

            if (_cbGpsLayer.Checked)
            {
                var drawGpsLayerCommand = JavaScriptBuilder.DrawGpsLayerCommand();
                _browser.ExecuteScriptAsync(drawGpsLayerCommand);
            }
            else
            {
                ClearGPSLayer();
            }

            if (_cbHsLostLayer.Checked)
            {
                var drawHsLostLayerCommand = JavaScriptBuilder.DrawHsLostLayerCommand();
                _browser.ExecuteScriptAsync(drawHsLostLayerCommand);
            }
            else
            {
                ClearLostLayer();
            }
        }

        private void ClearHSLayer()
        {
            var clearHsLayerCommand = JavaScriptBuilder.ClearHsLayerCommand();
            _browser.ExecuteScriptAsync(clearHsLayerCommand);
        }

        private void ClearLostLayer()
        {
            var clearHsLostLayerCommand = JavaScriptBuilder.ClearHsLostLayerCommand();
            _browser.ExecuteScriptAsync(clearHsLostLayerCommand);
        }

        private void ClearGPSLayer()
        {
            var clearGpsLayerCommand = JavaScriptBuilder.ClearGpsLayerCommand();
            _browser.ExecuteScriptAsync(clearGpsLayerCommand);
        }

        private void ClearGMLayer()
        {
            var clearGmgiLayerCommand = JavaScriptBuilder.ClearGmgiLayerCommand();
            _browser.ExecuteScriptAsync(clearGmgiLayerCommand);
        }

        public void ZoomIn()
        {
            var zoomInCommand = JavaScriptBuilder.ZoomInCommand();
            _browser.ExecuteScriptAsync(zoomInCommand);
        }

        private void ZoomOut()
        {
            var zoomOutCommand = JavaScriptBuilder.ZoomOutCommand();
            _browser.ExecuteScriptAsync(zoomOutCommand);
        }

        private void ZoomInButton_Click(object sender, EventArgs e)
        {
            ZoomIn();
        }

        private void ZoomOutButton_Click(object sender, EventArgs e)
        {
            ZoomOut();
        }

        /// <summary>
        /// GetThumbnailImage scales to exactly 500 by 500 pixels whatever the source's aspect
        /// ratio. The result is returned as GIF bytes, and the caller owns the stream.
        /// </summary>
        public byte[] ShowImage(Stream stream)
        {
            using (var image = Image.FromStream(stream))
            using (var thumb = image.GetThumbnailImage(500, 500, null, IntPtr.Zero))
            using (var ms = new MemoryStream())
            {
                thumb.Save(ms, ImageFormat.Gif);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Can be called off the UI thread, so it re-posts itself. Any failure, including a
        /// non-numeric id that long.Parse rejects, is logged and shown as "not levelled" text.
        /// </summary>
        public void GetDescription(string id)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(GetDescription), id);
                return;
            }

            try
            {
                // The previous sketch and description are cleared first, so a point without them
                // does not show the last one. The old sketch is disposed, which releases its file.
                var previousSketch = _pictureBoxSketch.Image;
                _pictureBoxSketch.Image = null;
                previousSketch?.Dispose();
                _lblDescription.Text = string.Empty;

                var target = long.Parse(id);
                var point = _geoRepository.GetPointDescription(target);

                // A point with no description record shows the "not levelled" text with the fields
                // already cleared.
                if (point == null)
                {
                    _tbKote.Text = "Højde: Ikke koteret";
                    return;
                }

                _tbKote.Text = point.GetDisplayText();
                _lblDescription.Text = point.Description;

                // The sketch path is chosen from the point's HS, GPS and GM/GI names. A missing
                // file simply leaves the picture box empty.
                var sketchPath = SketchPathResolver.ResolveSketchPath(point.HsName, point.GpsName, point.GmgiName);

                if (!string.IsNullOrEmpty(sketchPath) && File.Exists(sketchPath))
                {
                    // Image.FromFile keeps the file locked until the image is disposed, which the
                    // next call does before loading another.
                    _pictureBoxSketch.Image = Image.FromFile(sketchPath);
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"Failed to get description for ID: {id}", ex);
                _tbKote.Text = "Højde: Ikke koteret";
            }
        }

        private void CbHsLayer_CheckedChanged(object sender, EventArgs e)
        {
            _logger.Info("Pressed - _cbHsLayer");
            ReloadLayers();
        }

        private void CbGpsLayer_CheckedChanged(object sender, EventArgs e)
        {
            _logger.Info("Pressed - _cbGpsLayer");
            ReloadLayers();
        }

        private void CbHsLostLayer_CheckedChanged(object sender, EventArgs e)
        {
            _logger.Info("Pressed - _cbHsLostLayer");
            ReloadLayers();
        }

        private void CbGmGiLayer_CheckedChanged(object sender, EventArgs e)
        {
            _logger.Info("Pressed - _cbGmGiLayer");
            ReloadLayers();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The port is closed before it is disposed, so no more DataReceived events arrive.
                // The browser and database connection are released after it.
                _port?.Close();
                _port?.Dispose();
                _browser?.Dispose();
                _connection?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. HS and "Lås GPS" start checked, so GPS data moves the map from the
        /// start, and the GPS icon starts as the disconnected image until a fix arrives.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(Browser));
            this._cbHsLayer = new System.Windows.Forms.CheckBox();
            this._panel1 = new System.Windows.Forms.Panel();
            this._cbGpsLayer = new System.Windows.Forms.CheckBox();
            this._cbGmGiLayer = new System.Windows.Forms.CheckBox();
            this._cbHsLostLayer = new System.Windows.Forms.CheckBox();
            this._tbKote = new System.Windows.Forms.TextBox();
            this._cbGpsLocked = new System.Windows.Forms.CheckBox();
            this._lblDescription = new System.Windows.Forms.Label();
            this._pictureBoxGpsState = new System.Windows.Forms.PictureBox();
            this._pictureBoxSketch = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxGpsState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxSketch)).BeginInit();
            this.SuspendLayout();
            // 
            // _cbHsLayer
            // 
            this._cbHsLayer.AutoSize = true;
            this._cbHsLayer.Checked = true;
            this._cbHsLayer.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbHsLayer.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F);
            this._cbHsLayer.Location = new System.Drawing.Point(1062, 13);
            this._cbHsLayer.Name = "_cbHsLayer";
            this._cbHsLayer.Size = new System.Drawing.Size(71, 35);
            this._cbHsLayer.TabIndex = 0;
            this._cbHsLayer.Text = "HS";
            this._cbHsLayer.UseVisualStyleBackColor = true;
            this._cbHsLayer.CheckedChanged += new System.EventHandler(this.CbHsLayer_CheckedChanged);
            // 
            // _panel1
            // 
            this._panel1.Location = new System.Drawing.Point(7, 13);
            this._panel1.Name = "panel1";
            this._panel1.Size = new System.Drawing.Size(1039, 814);
            this._panel1.TabIndex = 1;
            // 
            // _cbGpsLayer
            // 
            this._cbGpsLayer.AutoSize = true;
            this._cbGpsLayer.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F);
            this._cbGpsLayer.Location = new System.Drawing.Point(1388, 12);
            this._cbGpsLayer.Name = "_cbGpsLayer";
            this._cbGpsLayer.Size = new System.Drawing.Size(90, 35);
            this._cbGpsLayer.TabIndex = 2;
            this._cbGpsLayer.Text = "GPS";
            this._cbGpsLayer.UseVisualStyleBackColor = true;
            this._cbGpsLayer.CheckedChanged += new System.EventHandler(this.CbGpsLayer_CheckedChanged);
            // 
            // _cbGmGiLayer
            // 
            this._cbGmGiLayer.AutoSize = true;
            this._cbGmGiLayer.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F);
            this._cbGmGiLayer.Location = new System.Drawing.Point(1203, 13);
            this._cbGmGiLayer.Name = "_cbGmGiLayer";
            this._cbGmGiLayer.Size = new System.Drawing.Size(113, 35);
            this._cbGmGiLayer.TabIndex = 3;
            this._cbGmGiLayer.Text = "GM/GI";
            this._cbGmGiLayer.UseVisualStyleBackColor = true;
            this._cbGmGiLayer.CheckedChanged += new System.EventHandler(this.CbGmGiLayer_CheckedChanged);
            // 
            // _cbHsLostLayer
            // 
            this._cbHsLostLayer.AutoSize = true;
            this._cbHsLostLayer.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F);
            this._cbHsLostLayer.Location = new System.Drawing.Point(1523, 12);
            this._cbHsLostLayer.Name = "_cbHsLostLayer";
            this._cbHsLostLayer.Size = new System.Drawing.Size(141, 35);
            this._cbHsLostLayer.TabIndex = 4;
            this._cbHsLostLayer.Text = "Tabtgået";
            this._cbHsLostLayer.UseVisualStyleBackColor = true;
            this._cbHsLostLayer.CheckedChanged += new System.EventHandler(this.CbHsLostLayer_CheckedChanged);
            // 
            // _tbKote
            // 
            this._tbKote.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F);
            this._tbKote.Location = new System.Drawing.Point(7, 833);
            this._tbKote.Name = "_tbKote";
            this._tbKote.Size = new System.Drawing.Size(1039, 38);
            this._tbKote.TabIndex = 6;
            // 
            // _cbGpsLocked
            // 
            this._cbGpsLocked.AutoSize = true;
            this._cbGpsLocked.Checked = true;
            this._cbGpsLocked.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbGpsLocked.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F);
            this._cbGpsLocked.Location = new System.Drawing.Point(1062, 54);
            this._cbGpsLocked.Name = "_cbGpsLocked";
            this._cbGpsLocked.Size = new System.Drawing.Size(141, 35);
            this._cbGpsLocked.TabIndex = 9;
            this._cbGpsLocked.Text = "Lås GPS";
            this._cbGpsLocked.UseVisualStyleBackColor = true;
            // 
            // _lblDescription
            // 
            this._lblDescription.AutoSize = true;
            this._lblDescription.Location = new System.Drawing.Point(1068, 453);
            this._lblDescription.Name = "_lblDescription";
            this._lblDescription.Size = new System.Drawing.Size(0, 31);
            this._lblDescription.TabIndex = 10;
            // 
            // _pictureBoxGpsState
            // 
            this._pictureBoxGpsState.Image = global::TrigLevelling.Properties.Resources.Icon_GPS_Disconnected_48;
            this._pictureBoxGpsState.InitialImage = null;
            this._pictureBoxGpsState.Location = new System.Drawing.Point(1062, 95);
            this._pictureBoxGpsState.Name = "_pictureBoxGpsState";
            this._pictureBoxGpsState.Size = new System.Drawing.Size(49, 49);
            this._pictureBoxGpsState.TabIndex = 11;
            this._pictureBoxGpsState.TabStop = false;
            // 
            // _pictureBoxSketch
            // 
            this._pictureBoxSketch.Anchor = System.Windows.Forms.AnchorStyles.Bottom
                                            | System.Windows.Forms.AnchorStyles.Right;
            this._pictureBoxSketch.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this._pictureBoxSketch.Location = new System.Drawing.Point(1244, 90);
            this._pictureBoxSketch.Name = "_pictureBoxSketch";
            this._pictureBoxSketch.Size = new System.Drawing.Size(420, 400);
            this._pictureBoxSketch.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._pictureBoxSketch.TabIndex = 8;
            this._pictureBoxSketch.TabStop = false;
            // 
            // Browser
            // 
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(1692, 883);
            this.Controls.Add(this._pictureBoxGpsState);
            this.Controls.Add(this._lblDescription);
            this.Controls.Add(this._cbGpsLocked);
            this.Controls.Add(this._pictureBoxSketch);
            this.Controls.Add(this._tbKote);
            this.Controls.Add(this._cbHsLostLayer);
            this.Controls.Add(this._cbGmGiLayer);
            this.Controls.Add(this._cbGpsLayer);
            this.Controls.Add(this._panel1);
            this.Controls.Add(this._cbHsLayer);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "Browser";
            this.Text = "Map";
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxGpsState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBoxSketch)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
