/*
 * Collects the settings for one tie-in measurement: the van, target height, target ID and point
 * ID, with an optional live camera view from the chosen van's sensor. Picking a van sets _sensor
 * and refills the height drop-down. Picking a height entry sets TargetHeight from Init values.
 * Measuring first removes any camera view, then copies the choices into the public properties and
 * closes with DialogResult.OK so the caller can read them. _hasCamera, together with the
 * visibility of the remove button and the add-camera picture, follows whether a camera control is
 * set up, and van changes are refused while one is.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using TrigLevelling.Models;
using TrigLevelling.Properties;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces.Servo;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.Vision;

namespace TrigLevelling
{
    public class ConnectForm : Form
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ConnectForm));

        /// <summary>
        /// Handed to every camera control built in AddCameraUI; nothing in this form adds to it.
        /// </summary>
        private readonly List<SurveyPoint> _points = new List<SurveyPoint>();
        /// <summary>
        /// The sensor of the selected van, reassigned by the add-camera click, the van radio
        /// buttons and DoMeasure.
        /// </summary>
        private ISensor _sensor;
        private ISsiServo _servo;
        private CameraInteractionControl _cameraInteractionControl;
        /// <summary>
        /// Keys are the values the height drop-down handler switches on: 3 is the "More ..." entry
        /// that relists both vans, and 10 is a blank placeholder for an otherwise empty list.
        /// </summary>
        readonly Dictionary<int, string> _vanHeights = new Dictionary<int, string>();
        /// <summary>
        /// DoMeasure sets TargetID, VanID and ControlPoint, and the height drop-down sets
        /// TargetHeight, for the caller to read after the form returns OK.
        /// </summary>
        public int TargetID { get; private set; }
        public int VanID { get; private set; }
        public string ControlPoint { get; private set; }
        public double TargetHeight { get; private set; }
        /// <summary>
        /// Copied from IsCameraSetup after every camera add or remove; RdBtnVan_Click reads it to
        /// block van changes.
        /// </summary>
        private bool _hasCamera;

        public ConnectForm(string text)
        {
            InitializeComponent();

            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, 0);


            // The spinner's range is 0 to 8 (Maximum set in InitializeComponent), so a stored
            // value outside it makes the Value setter throw.
            NumSearchIdVan1Conn.Value = decimal.Parse(Init.TargetIdTieInVan1.ToString());

            TbPointID.Text = text;

            //Kontrolpunkt
            SelectNextControl(TbPointID, false, false, false, false);

            // For any other van ID no radio button is checked, the drop-down is never bound and
            // _sensor stays null.
            if (MainForm.VanId == 1)
            {
                RdBtnVan1.Checked = true;
                SetDropDownBox(1, false);
            }
            else if (MainForm.VanId == 2)
            {
                RdBtnVan2.Checked = true;
                SetDropDownBox(2, false);
            }
        }

        /// <summary>
        /// Clears and rebuilds _vanHeights, then rebinds the combo box. With all false only the
        /// given van's four heights are listed, plus "More ..." when a van radio is checked. With
        /// all true both vans' eight heights are listed and "More ..." is left out. Example: vanID
        /// 2 with Van 2 checked gives keys 4, 5, 6, 8 and 3, and the second entry is selected.
        /// </summary>
        private void SetDropDownBox(int vanID, bool all)
        {
            _vanHeights.Clear();

            // Moves to 1 only after four entries were added, so index 1 always exists; a list
            // holding only the placeholder or only "More ..." keeps index 0.
            var selectedIndex = 0;
            if (vanID == 1 || all)
            {
                selectedIndex = 1;
                _vanHeights.Add(0, @"1 m. - van1");
                _vanHeights.Add(1, @"2 m. - van1");
                _vanHeights.Add(2, @"3 m. - van1");
                _vanHeights.Add(7, @"Extra - van1");
            }

            if (vanID == 2 || all)
            {
                selectedIndex = 1;
                _vanHeights.Add(4, @"1 m. - van2");
                _vanHeights.Add(5, @"2 m. - van2");
                _vanHeights.Add(6, @"3 m. - van2");
                _vanHeights.Add(8, @"Extra - van2");
            }

            if (!all)
            {
                if (RdBtnVan1.Checked || RdBtnVan2.Checked)
                {
                    _vanHeights.Add(3, @"More ...");
                }
            }

            if (_vanHeights.Count == 0)
            {
                _vanHeights.Add(10, " ");
            }

            // A BindingSource over a dictionary yields key/value pairs, so the text shown is the
            // label and SelectedValue is the integer key.
            ComboBoxTargetHVan1.DisplayMember = "Value";
            ComboBoxTargetHVan1.ValueMember = "Key";
            ComboBoxTargetHVan1.DataSource = new BindingSource(_vanHeights, null);
            ComboBoxTargetHVan1.SelectedIndex = selectedIndex;
            TbPointID.Focus();
        }

        #region Connection

        /// <summary>
        /// Does nothing when Init.UseUhf is set, and builds a camera view only for a connected
        /// sensor. Any failure removes a half-built camera control before the error is shown.
        /// </summary>
        private void PicBoxAddUI_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - PicBoxAddUI");
            if (Init.UseUhf) return;
            _sensor = RdBtnVan1.Checked ? Constants.Sensor1 : Constants.Sensor2;

            try
            {
                if (_sensor != null && _sensor.ConnectionState == ConnectionState.Connected)
                    AddCameraUI(_sensor);
            }
            catch (Exception ex)
            {
                RemoveCameraUI(_sensor);
                MessageBox.Show(ex.Message, "Error");
            }

            TbPointID.Focus();
        }

       

        // show vision specific camera ui 
        private void AddCameraUI(ISensor sensor)
        {
            // Off the UI thread it queues itself with BeginInvoke and returns at once, so
            // exceptions raised in that later call never reach this caller's catch.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<ISensor>(AddCameraUI), new object[] { sensor });
                return;
            }

            ISsiVision vision = null;

            if (sensor == null)        
                throw new ApplicationException("No Sensor found");

            _servo = sensor.GetInterface<ISsiServo>(); // only needed if aiming on camera image is possible 
            vision = sensor.GetInterface<ISsiVision>();

            if (vision == null)
                throw new ApplicationException("No Sensor vision found");
            // The previous camera control is disposed before a new one takes its place.
            _cameraInteractionControl?.Dispose();
            _cameraInteractionControl = new CameraInteractionControl(vision, _points);
            _cameraInteractionControl.Dock = DockStyle.Fill;

            //Handle camera interaction specific UI here, not in the control
            var cameraSetUp = IsCameraSetup();
            // If the new control reports it is not set up, it is kept in the field but not shown,
            // and the add picture stays visible.
            _hasCamera = cameraSetUp;
            BtnRemoveCamera.Visible = cameraSetUp;
            PicBoxAddUI.Visible = !cameraSetUp;

            if (cameraSetUp)
            {
                // One subscription per new control, since a fresh control is built on every call.
                _cameraInteractionControl.TurnToRequested += OnTurnToRequested;
                _cameraInteractionControl.InteractionMode = GetCameraInteractionMode();

                panelDevice1.Controls.Clear();
                panelDevice1.Controls.Add(_cameraInteractionControl);
                BtnMeasureControlPoint.Focus();
            }
        }

        private CameraInteractionControl.CameraInteractionMode GetCameraInteractionMode()
        {   
            return  CameraInteractionControl.CameraInteractionMode.TurnTo;
        }

        private bool IsCameraSetup()
        {
            return _cameraInteractionControl != null && _cameraInteractionControl.IsSetup();
        }

        /// <summary>
        /// Completion callback for BeginTurnTo; EndTurnTo raises any error from the turn, which is
        /// then shown to the user.
        /// </summary>
        private void OnTurnToCompleted(IAsyncResult ar)
        {
            try
            {
                _servo.EndTurnTo(ar);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.GetType().ToString());
            }
        }

        /// <summary>
        /// The requested angles go into an angle-type turn parameter. If the sensor offered no
        /// servo interface, _servo is null and the resulting exception is shown in a message box.
        /// </summary>
        private void OnTurnToRequested(double horizontalAngle, double verticalAngle)
        {
            try
            {
                var param = (ITurnToParameterAngle)_servo.CreateTurnToParameter(TurnToParameterType.Angle);
                param.Angles = new SphericalAngles(horizontalAngle, verticalAngle);
                _servo.BeginTurnTo(param, OnTurnToCompleted);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.GetType().ToString());
            }
        }

        private void CameraInteractionModeChanged(object sender, EventArgs e)
        {
            if (IsCameraSetup())
            {
                _cameraInteractionControl.InteractionMode = GetCameraInteractionMode();
            }
        }

        /// <summary>
        /// Returns true when no camera control is set up afterwards. With a null sensor the control
        /// is left untouched, so an active camera makes this return false.
        /// </summary>
        private bool RemoveCameraUI(ISensor sensor)
        {
                try
                {
                    if (sensor != null && _cameraInteractionControl != null)
                    {
                        _cameraInteractionControl.StopVideo();
                        _cameraInteractionControl.Dispose();
                        _cameraInteractionControl = null;
                    }
                }
                catch (Exception ex)
                {
                    // The "No active video camera" failure is silent. In every failure case the
                    // control is disposed and cleared anyway.
                    if (!ex.Message.Equals("No active video camera"))
                    {
                        MessageBox.Show("Camera couldn't turn off","Error");
                    }
                    _cameraInteractionControl?.Dispose();
                    _cameraInteractionControl = null;
                   
                }

            //Handle camera interaction specific UI here, not in the control
            var cameraSetUp = IsCameraSetup();
            _hasCamera = cameraSetUp;
            BtnRemoveCamera.Visible = cameraSetUp;
            PicBoxAddUI.Visible = !cameraSetUp;

            if (!cameraSetUp)
            {
                // Puts the add-camera picture back as the panel's only control.
                panelDevice1.Controls.Clear();
                panelDevice1.Controls.Add(PicBoxAddUI);
            }

            return !cameraSetUp;
        }

        private void BtnRemoveCamera_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnRemoveCamera");
            if (Init.UseUhf) return;
            var cameraRemoved = RemoveCameraUI(_sensor);
            if (cameraRemoved)
            {
                TbPointID.Focus();
            }
        }

        #endregion

        #region Tie-In

        /// <summary>
        /// An empty point ID is rejected. If the camera view cannot be removed the form stays open,
        /// so the caller only sees OK with a camera stopped.
        /// </summary>
        private void DoMeasure()
        {
            if (TbPointID.Text == "")
            {
                MessageBox.Show(@"Remember to enter a PointID", @"Error");
                return;
            }
            //if camera is active close camera 
            var cameraRemoved = RemoveCameraUI(_sensor);

            if (cameraRemoved)
            {
                if (RdBtnVan1.Checked)
                {
                    _sensor = Constants.Sensor1;
                    VanID = 1;
                }
                else
                {
                    _sensor = Constants.Sensor2;
                    VanID = 2;
                }

                ControlPoint = TbPointID.Text;
                // The spinner has no decimal places by default, so its value prints as a whole
                // number that int.Parse accepts.
                TargetID = int.Parse(NumSearchIdVan1Conn.Value.ToString());

                // Cleared only on this OK path; closing the form any other way leaves it
                // unchanged.
                MainForm.TieInOpen = false;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        #endregion

        private void BtnMeasureControlPoint_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnMeasureControlPoint");
            DoMeasure();
        }

        #region Other

        /// <summary>
        /// Has no effect when the sensor is missing or not connected, and any error from the face
        /// change is swallowed.
        /// </summary>
        private void ChangeFace()
        {
            if (_sensor != null && _sensor.ConnectionState == ConnectionState.Connected)
            {
                try
                {
                    var face = _sensor.GetInterface<ISsiFace>();
                    face.ChangeFace();
                }
                catch
                {
                    // ignored
                }
            }
            
            TbPointID.Focus();
        }

        private void BtnChangeFace_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnChangeFace");
            ChangeFace();
        }

        /// <summary>
        /// Each van radio button's Click event runs this handler, which reads the radio state
        /// rather than the sender.
        /// </summary>
        private void RdBtnVan_Click(object sender, EventArgs e)
        {
            if (!_hasCamera)
            {
                if (RdBtnVan1.Checked)
                {
                    _logger.Info("Pressed - RdBtnVan1");
                    _sensor = Constants.Sensor1;
                    SetDropDownBox(1, false);
                    VanID = 1;
                }
                else
                {
                    _logger.Info("Pressed - RdBtnVan2");
                    _sensor = Constants.Sensor2;
                    SetDropDownBox(2, false);
                    VanID = 2;
                }
            }
            else
            {
                MessageBox.Show("You cannot change van while camera is active", "Error");
                // The check goes back to the van whose camera is shown.
                (_sensor == Constants.Sensor1 ? RdBtnVan1 : RdBtnVan2).Checked = true;
            }
           
            TbPointID.Focus();
        }

        /// <summary>
        /// Maps the selected key to a target height. For example, "3 m. - van2" has key 6, which
        /// sets TargetHeight to Init.Psh6. Key 3 rebuilds the list with both vans using
        /// MainForm.VanId rather than the checked radio button. Key 10 leaves TargetHeight
        /// unchanged. A null or non-integer SelectedValue during rebinding throws in the cast, and
        /// the empty catch ignores it.
        /// </summary>
        private void ComboBoxTargetHVan1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                switch ((int)ComboBoxTargetHVan1.SelectedValue)
                {
                    case 0:
                        TargetHeight = Init.Psh1;
                        break;
                    case 1:
                        TargetHeight = Init.Psh2;
                        break;
                    case 2:
                        TargetHeight = Init.Psh3;
                        break;
                    case 3:
                        SetDropDownBox(MainForm.VanId, true);
                        break;
                    case 4:
                        TargetHeight = Init.Psh4;
                        break;
                    case 5:
                        TargetHeight = Init.Psh5;
                        break;
                    case 6:
                        TargetHeight = Init.Psh6;
                        break;
                    case 7:
                        TargetHeight = Init.Psh1More;
                        break;
                    case 8:
                        TargetHeight = Init.Psh2More;
                        break;
                }

                TbPointID.Focus();
            }
            catch { }
        }

        /// <summary>
        /// Releases the designer's component container before the base form disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter in the point ID box behaves like pressing the measure button; other keys pass
        /// through.
        /// </summary>
        private void TbPointID_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) return;
            _logger.Info("Pressed - TbPointID enter");
            BtnMeasureControlPoint.PerformClick();
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxCar1;
        private Button BtnRemoveCamera;
        private Panel panelDevice1;
        private PictureBox PicBoxAddUI;
        private Label label18;
        private Button BtnChangeFace;
        private ComboBox ComboBoxTargetHVan1;
        private Button BtnMeasureControlPoint;
        private Label label2;
        public TextBox TbPointID;
        private Label thVan1Label;
        private NumericUpDown NumSearchIdVan1Conn;
        private ContextMenuStrip contextMenuStrip1;
        private RadioButton RdBtnVan2;
        private RadioButton RdBtnVan1;

        /// <summary>
        /// Builds and lays out the controls, caps the target ID spinner at 8, hides the
        /// remove-camera button at first, places the add-camera picture inside the device panel and
        /// wires each event handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectForm));
            this.groupBoxCar1 = new GroupBox();
            this.RdBtnVan2 = new RadioButton();
            this.RdBtnVan1 = new RadioButton();
            this.NumSearchIdVan1Conn = new NumericUpDown();
            this.label2 = new Label();
            this.TbPointID = new TextBox();
            this.thVan1Label = new Label();
            this.BtnMeasureControlPoint = new Button();
            this.BtnRemoveCamera = new Button();
            this.panelDevice1 = new Panel();
            this.PicBoxAddUI = new PictureBox();
            this.label18 = new Label();
            this.BtnChangeFace = new Button();
            this.ComboBoxTargetHVan1 = new ComboBox();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.groupBoxCar1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NumSearchIdVan1Conn)).BeginInit();
            this.panelDevice1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicBoxAddUI)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxCar1
            // 
            this.groupBoxCar1.Controls.Add(this.RdBtnVan2);
            this.groupBoxCar1.Controls.Add(this.RdBtnVan1);
            this.groupBoxCar1.Controls.Add(this.NumSearchIdVan1Conn);
            this.groupBoxCar1.Controls.Add(this.label2);
            this.groupBoxCar1.Controls.Add(this.TbPointID);
            this.groupBoxCar1.Controls.Add(this.thVan1Label);
            this.groupBoxCar1.Controls.Add(this.BtnMeasureControlPoint);
            this.groupBoxCar1.Controls.Add(this.BtnRemoveCamera);
            this.groupBoxCar1.Controls.Add(this.panelDevice1);
            this.groupBoxCar1.Controls.Add(this.label18);
            this.groupBoxCar1.Controls.Add(this.BtnChangeFace);
            this.groupBoxCar1.Controls.Add(this.ComboBoxTargetHVan1);
            this.groupBoxCar1.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxCar1.Location = new Point(5, 12);
            this.groupBoxCar1.Name = "groupBoxCar1";
            this.groupBoxCar1.Size = new Size(587, 750);
            this.groupBoxCar1.TabIndex = 37;
            this.groupBoxCar1.TabStop = false;
            this.groupBoxCar1.Text = "Van";
            // 
            // RdBtnVan2
            // 
            this.RdBtnVan2.AutoSize = true;
            this.RdBtnVan2.Location = new Point(120, 37);
            this.RdBtnVan2.Name = "RdBtnVan2";
            this.RdBtnVan2.Size = new Size(102, 35);
            this.RdBtnVan2.TabIndex = 73;
            this.RdBtnVan2.Text = "Van 2";
            this.RdBtnVan2.UseVisualStyleBackColor = true;
            this.RdBtnVan2.Click += new EventHandler(this.RdBtnVan_Click);
            // 
            // RdBtnVan1
            // 
            this.RdBtnVan1.AutoSize = true;
            this.RdBtnVan1.Location = new Point(12, 36);
            this.RdBtnVan1.Name = "RdBtnVan1";
            this.RdBtnVan1.Size = new Size(102, 35);
            this.RdBtnVan1.TabIndex = 72;
            this.RdBtnVan1.Text = "Van 1";
            this.RdBtnVan1.UseVisualStyleBackColor = true;
            this.RdBtnVan1.Click += new EventHandler(this.RdBtnVan_Click);
            // 
            // NumSearchIdVan1Conn
            // 
            this.NumSearchIdVan1Conn.Location = new Point(324, 34);
            this.NumSearchIdVan1Conn.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
            this.NumSearchIdVan1Conn.Name = "NumSearchIdVan1Conn";
            this.NumSearchIdVan1Conn.Size = new Size(52, 38);
            this.NumSearchIdVan1Conn.TabIndex = 69;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(216, 89);
            this.label2.Name = "label2";
            this.label2.Size = new Size(81, 25);
            this.label2.TabIndex = 68;
            this.label2.Text = "PointID:";
            // 
            // TbPointID
            // 
            this.TbPointID.Location = new Point(221, 117);
            this.TbPointID.Name = "TbPointID";
            this.TbPointID.Size = new Size(155, 38);
            this.TbPointID.TabIndex = 1;
            this.TbPointID.KeyDown += new KeyEventHandler(this.TbPointID_KeyDown);
            // 
            // thVan1Label
            // 
            this.thVan1Label.AutoSize = true;
            this.thVan1Label.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.thVan1Label.Location = new Point(7, 88);
            this.thVan1Label.Name = "thVan1Label";
            this.thVan1Label.Size = new Size(133, 25);
            this.thVan1Label.TabIndex = 66;
            this.thVan1Label.Text = "Target height:";
            // 
            // BtnMeasureControlPoint
            // 
            this.BtnMeasureControlPoint.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.BtnMeasureControlPoint.Location = new Point(344, 663);
            this.BtnMeasureControlPoint.Name = "BtnMeasureControlPoint";
            this.BtnMeasureControlPoint.Size = new Size(233, 76);
            this.BtnMeasureControlPoint.TabIndex = 64;
            this.BtnMeasureControlPoint.Text = "Measure to Control Point";
            this.BtnMeasureControlPoint.UseVisualStyleBackColor = true;
            this.BtnMeasureControlPoint.Click += new EventHandler(this.BtnMeasureControlPoint_Click);
            // 
            // BtnRemoveCamera
            // 
            this.BtnRemoveCamera.Location = new Point(165, 663);
            this.BtnRemoveCamera.Name = "BtnRemoveCamera";
            this.BtnRemoveCamera.Size = new Size(149, 76);
            this.BtnRemoveCamera.TabIndex = 48;
            this.BtnRemoveCamera.Text = "Remove Camera";
            this.BtnRemoveCamera.UseVisualStyleBackColor = true;
            this.BtnRemoveCamera.Visible = false;
            this.BtnRemoveCamera.Click += new EventHandler(this.BtnRemoveCamera_Click);
            // 
            // panelDevice1
            // 
            this.panelDevice1.AutoScroll = true;
            this.panelDevice1.BackColor = SystemColors.Window;
            this.panelDevice1.BorderStyle = BorderStyle.Fixed3D;
            this.panelDevice1.Controls.Add(this.PicBoxAddUI);
            this.panelDevice1.Location = new Point(8, 161);
            this.panelDevice1.Name = "panelDevice1";
            this.panelDevice1.Size = new Size(569, 485);
            this.panelDevice1.TabIndex = 3;
            // 
            // PicBoxAddUI
            // 
            this.PicBoxAddUI.BackColor = Color.White;
            this.PicBoxAddUI.Image = Resources.NoCamera;
            this.PicBoxAddUI.Location = new Point(275, 238);
            this.PicBoxAddUI.Name = "PicBoxAddUI";
            this.PicBoxAddUI.Size = new Size(52, 43);
            this.PicBoxAddUI.TabIndex = 0;
            this.PicBoxAddUI.TabStop = false;
            this.PicBoxAddUI.Click += new EventHandler(this.PicBoxAddUI_Click);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label18.Location = new Point(230, 44);
            this.label18.Name = "label18";
            this.label18.Size = new Size(99, 25);
            this.label18.TabIndex = 30;
            this.label18.Text = "TargetID: ";
            // 
            // BtnChangeFace
            // 
            this.BtnChangeFace.Location = new Point(10, 663);
            this.BtnChangeFace.Name = "BtnChangeFace";
            this.BtnChangeFace.Size = new Size(149, 76);
            this.BtnChangeFace.TabIndex = 2;
            this.BtnChangeFace.Text = "Change Face";
            this.BtnChangeFace.UseVisualStyleBackColor = true;
            this.BtnChangeFace.Click += new EventHandler(this.BtnChangeFace_Click);
            // 
            // ComboBoxTargetHVan1
            // 
            this.ComboBoxTargetHVan1.BackColor = SystemColors.Window;
            this.ComboBoxTargetHVan1.FormattingEnabled = true;
            this.ComboBoxTargetHVan1.Location = new Point(12, 116);
            this.ComboBoxTargetHVan1.Name = "ComboBoxTargetHVan1";
            this.ComboBoxTargetHVan1.Size = new Size(203, 39);
            this.ComboBoxTargetHVan1.TabIndex = 9;
            this.ComboBoxTargetHVan1.SelectedIndexChanged += new EventHandler(this.ComboBoxTargetHVan1_SelectedIndexChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(61, 4);
            // 
            // ConnectForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(600, 785);
            this.Controls.Add(this.groupBoxCar1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "ConnectForm";
            this.Text = "Tie In";
            this.groupBoxCar1.ResumeLayout(false);
            this.groupBoxCar1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NumSearchIdVan1Conn)).EndInit();
            this.panelDevice1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PicBoxAddUI)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
