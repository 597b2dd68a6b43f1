using System.Drawing;
using System.Windows.Forms;

namespace TrigLevelling
{
    partial class MainForm
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new MenuStrip();
            this.MenuProject = new ToolStripMenuItem("Project");
            this.MnItmNew = new ToolStripMenuItem("New", null, this.MnItmNew_Click);
            this.MnItmOpenProject = new ToolStripMenuItem("Open project  (Ctrl+O)", null, this.MnItmOpenProject_Click);
            this.MnItmConnectVans = new ToolStripMenuItem("Connect vans", null, this.BtnConnectVans_Click);
            this.MnItmDisconnectVans = new ToolStripMenuItem("Disconnect vans", null, this.BtnDisconnectVans_Click);
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.MnItmStop = new ToolStripMenuItem("Stop", null, this.MnItmStop_Click);
            this.MnItmStop.Visible = false;
            this.MnItmDeleteLastHead = new ToolStripMenuItem("Delete last journal", null, this.MnItmDeleteLastHead_Click);
            this.MnItmDeleteLastSetup = new ToolStripMenuItem("Delete last setup", null, this.MnItmDeleteLastSetup_Click);
            this.MnItmPrint = new ToolStripMenuItem("Print  (Ctrl+P)", null, this.MnItmPrint_Click);
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.MnItmExit = new ToolStripMenuItem("Exit  (Ctrl+Q)", null, this.MnItmExit_Click);
            this.initToolStripMenuItem = new ToolStripMenuItem("Init");
            this.MnItmOpenInit = new ToolStripMenuItem("Open Init  (Ctrl+I)", null, this.MnItmOpenInit_Click);
            this.MnItmResetInit = new ToolStripMenuItem("Reset Init", null, this.MnItmResetInit_Click);
            this.tieInSurveyToolStripMenuItem = new ToolStripMenuItem("Tie In survey");
            this.MnItmImportRaw = new ToolStripMenuItem("Import raw file  (Ctrl+R)", null, this.MnItmImportRawFile_Click);
            this.helpToolStripMenuItem = new ToolStripMenuItem("Help");
            this.MnItmAbout = new ToolStripMenuItem("About", null, this.MnItmAbout_Click);
            this.MnItmCreateErrorReport = new ToolStripMenuItem("Create error report", null, this.MnItmCreateErrorReport_Click);
            this.statusStrip1 = new StatusStrip();
            this.ToolLblStation1 = new ToolStripStatusLabel("Station 1:");
            this.ToolLblStation1Text = new ToolStripStatusLabel();
            this.ToolLblStation1Tilt = new ToolStripStatusLabel("Tilt:");
            this.ToolLblStation1TiltText = new ToolStripStatusLabel();
            this.ToolLblStation2 = new ToolStripStatusLabel("Station 2:");
            this.ToolLblStation2Text = new ToolStripStatusLabel();
            this.ToolLblStation2Tilt = new ToolStripStatusLabel("Tilt:");
            this.ToolLblStation2TiltText = new ToolStripStatusLabel();
            this.statusStrip2 = new StatusStrip();
            this.ToolLblStatus = new ToolStripStatusLabel("Status:");
            this.ToolLblStatusText = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
            this.ToolLblStdDev = new ToolStripStatusLabel("Std. dev.:");
            this.ToolLblStdDevText = new ToolStripStatusLabel();
            this.ToolLblVersion = new ToolStripStatusLabel();
            this.TimerElapsed = new Timer(this.components) { Interval = 1000 };
            this.panel1 = new Panel();
            this.LblTitleText = new Label();
            this.panel2 = new Panel();
            this.BtnNew = new Button();
            this.BtnConnectVans = new Button();
            this.BtnDisconnectVans = new Button();
            this.BtnTieIn = new Button();
            this.BtnMeasure = new Button();
            this.BtnTransfer = new Button();
            this.BtnSave = new Button();
            this.BtnStop = new Button();
            this.panel12 = new Panel();
            this.label1 = new Label();
            this.NumUpDownRounds = new NumericUpDown();
            this.panel13 = new Panel();
            this.label3 = new Label();
            this.NumUpDownAddRounds = new NumericUpDown();
            this.BtnAddRounds = new Button();
            this.panel14 = new Panel();
            this.label2 = new Label();
            this.TbAvgTemp = new TextBox();
            this.panel3 = new Panel();
            this.panel5 = new Panel();
            this.panel9 = new Panel();
            this.label4 = new Label();
            this.LblTime = new Label();
            this.panel10 = new Panel();
            this.label5 = new Label();
            this.LblDistRound = new Label();
            this.panel11 = new Panel();
            this.label8 = new Label();
            this.LblDistChk = new Label();
            this.panel18 = new Panel();
            this.label6 = new Label();
            this.LblAngleRound = new Label();
            this.panel6 = new Panel();
            this.StatusLayoutPanel = new TableLayoutPanel();
            this.panel4 = new Panel();
            this.label7 = new Label();
            this.LblHeight = new Label();
            this.panel7 = new Panel();
            this.label11 = new Label();
            this.LblDist = new Label();
            this.panel8 = new Panel();
            this.label13 = new Label();
            this.LblSetups = new Label();
            this.LblResultLine = new Label();
            this.PnlClosing = new Panel();
            this.PnlJournalPage1 = new Panel();
            this.LblJournalPage1 = new Label();
            this.LblJournalPage1Value = new Label();
            this.LblJournalPage1Dist = new Label();
            this.LblJournalPage1DistValue = new Label();
            this.panel16 = new Panel();
            this.LblJournalPage2 = new Label();
            this.LblJournalPage2Value = new Label();
            this.LblJournalPage2Dist = new Label();
            this.LblJournalPage2DistValue = new Label();
            this.panel17 = new Panel();
            this.LblClosingError = new Label();
            this.LblClosingErrorValue = new Label();
            this.LblClosingDist = new Label();
            this.LblClosingDistValue = new Label();
            this.panel15 = new Panel();
            this.dataGridMeasurements = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.NumUpDownRounds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumUpDownAddRounds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridMeasurements)).BeginInit();
            this.SuspendLayout();
            //
            // menu and status strips
            //
            this.MenuProject.DropDownItems.AddRange(new ToolStripItem[] { this.MnItmNew, this.MnItmOpenProject, this.MnItmConnectVans, this.MnItmDisconnectVans, this.toolStripMenuItem1, this.MnItmStop, this.MnItmDeleteLastHead, this.MnItmDeleteLastSetup, this.MnItmPrint, this.toolStripMenuItem2, this.MnItmExit });
            this.initToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.MnItmOpenInit, this.MnItmResetInit });
            this.tieInSurveyToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.MnItmImportRaw });
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.MnItmAbout, this.MnItmCreateErrorReport });
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.MenuProject, this.initToolStripMenuItem, this.tieInSurveyToolStripMenuItem, this.helpToolStripMenuItem });
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.ToolLblStation1, this.ToolLblStation1Text, this.ToolLblStation1Tilt, this.ToolLblStation1TiltText, this.ToolLblStation2, this.ToolLblStation2Text, this.ToolLblStation2Tilt, this.ToolLblStation2TiltText });
            this.statusStrip2.Items.AddRange(new ToolStripItem[] { this.ToolLblStatus, this.ToolLblStatusText, this.ToolLblStdDev, this.ToolLblStdDevText, this.ToolLblVersion });
            this.TimerElapsed.Tick += new System.EventHandler(this.TimerElapsed_Tick);
            //
            // title
            //
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Height = 40;
            this.LblTitleText.Dock = DockStyle.Fill;
            this.LblTitleText.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            this.LblTitleText.TextAlign = ContentAlignment.MiddleLeft;
            this.LblTitleText.DoubleClick += new System.EventHandler(this.LblTitleText_DoubleClick);
            this.panel1.Controls.Add(this.LblTitleText);
            //
            // buttons, round counters and temperature
            //
            this.panel2.Dock = DockStyle.Left;
            this.panel2.Width = 210;
            SetButton(this.BtnNew, "New", 0, this.BtnNew_Click);
            SetButton(this.BtnConnectVans, "Connect vans", 1, this.BtnConnectVans_Click);
            SetButton(this.BtnDisconnectVans, "Disconnect vans", 2, this.BtnDisconnectVans_Click);
            SetButton(this.BtnTieIn, "Tie In", 3, this.BtnTieIn_Click);
            SetButton(this.BtnMeasure, "Measure", 4, this.BtnMeasure_Click);
            SetButton(this.BtnTransfer, "Transfer", 5, this.BtnTransfer_Click);
            this.BtnTransfer.Enabled = false;
            SetButton(this.BtnSave, "Save", 6, this.BtnSave_Click);
            SetButton(this.BtnStop, "Stop", 7, this.BtnStop_Click);
            this.BtnStop.Visible = false;
            this.panel12.SetBounds(10, 350, 190, 30);
            this.label1.SetBounds(0, 6, 105, 20);
            this.label1.Text = "Rounds";
            this.NumUpDownRounds.SetBounds(110, 3, 70, 24);
            this.panel12.Controls.AddRange(new Control[] { this.label1, this.NumUpDownRounds });
            this.panel13.SetBounds(10, 385, 190, 70);
            this.label3.SetBounds(0, 6, 105, 20);
            this.label3.Text = "Extra rounds";
            this.NumUpDownAddRounds.SetBounds(110, 3, 70, 24);
            this.NumUpDownAddRounds.Minimum = 1;
            this.BtnAddRounds.SetBounds(0, 33, 190, 32);
            this.BtnAddRounds.Text = "Add rounds";
            this.BtnAddRounds.Click += new System.EventHandler(this.BtnAddRounds_Click);
            this.panel13.Controls.AddRange(new Control[] { this.label3, this.NumUpDownAddRounds, this.BtnAddRounds });
            this.panel14.SetBounds(10, 460, 190, 30);
            this.label2.SetBounds(0, 6, 105, 20);
            this.label2.Text = "Temperature";
            this.TbAvgTemp.SetBounds(110, 3, 70, 24);
            this.panel14.Controls.AddRange(new Control[] { this.label2, this.TbAvgTemp });
            this.panel2.Controls.AddRange(new Control[] { this.BtnNew, this.BtnConnectVans, this.BtnDisconnectVans, this.BtnTieIn, this.BtnMeasure, this.BtnTransfer, this.BtnSave, this.BtnStop, this.panel12, this.panel13, this.panel14 });
            //
            // round values and project results
            //
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Height = 140;
            this.panel5.Dock = DockStyle.Top;
            this.panel5.Height = 70;
            SetValueBox(this.panel9, this.label4, "Time", this.LblTime, 0);
            SetValueBox(this.panel10, this.label5, "Distance round", this.LblDistRound, 1);
            SetValueBox(this.panel11, this.label8, "Distance check", this.LblDistChk, 2);
            SetValueBox(this.panel18, this.label6, "Angle round", this.LblAngleRound, 3);
            this.panel5.Controls.AddRange(new Control[] { this.panel9, this.panel10, this.panel11, this.panel18 });
            this.panel6.Dock = DockStyle.Fill;
            this.StatusLayoutPanel.Dock = DockStyle.Fill;
            this.StatusLayoutPanel.ColumnCount = 3;
            this.StatusLayoutPanel.RowCount = 1;
            SetValueBox(this.panel4, this.label7, "Height", this.LblHeight, 0);
            SetValueBox(this.panel7, this.label11, "Distance", this.LblDist, 1);
            SetValueBox(this.panel8, this.label13, "Setups", this.LblSetups, 2);
            this.StatusLayoutPanel.Controls.AddRange(new Control[] { this.panel4, this.panel7, this.panel8 });
            this.LblResultLine.Dock = DockStyle.Fill;
            this.LblResultLine.Font = new Font("Courier New", 10F);
            this.panel6.Controls.AddRange(new Control[] { this.StatusLayoutPanel, this.LblResultLine });
            this.panel3.Controls.AddRange(new Control[] { this.panel6, this.panel5 });
            //
            // closing panel
            //
            this.PnlClosing.Dock = DockStyle.Bottom;
            this.PnlClosing.Height = 70;
            SetClosingBox(this.PnlJournalPage1, 0, this.LblJournalPage1, "Journal page 1", this.LblJournalPage1Value, this.LblJournalPage1Dist, "Distance", this.LblJournalPage1DistValue);
            SetClosingBox(this.panel16, 1, this.LblJournalPage2, "Journal page 2", this.LblJournalPage2Value, this.LblJournalPage2Dist, "Distance", this.LblJournalPage2DistValue);
            SetClosingBox(this.panel17, 2, this.LblClosingError, "Closing error", this.LblClosingErrorValue, this.LblClosingDist, "Total distance", this.LblClosingDistValue);
            this.PnlClosing.Controls.AddRange(new Control[] { this.PnlJournalPage1, this.panel16, this.panel17 });
            //
            // measurements grid
            //
            this.panel15.Dock = DockStyle.Fill;
            this.dataGridMeasurements.Dock = DockStyle.Fill;
            this.dataGridMeasurements.AllowUserToAddRows = false;
            this.dataGridMeasurements.AllowUserToDeleteRows = false;
            this.dataGridMeasurements.ReadOnly = true;
            this.dataGridMeasurements.RowHeadersVisible = false;
            this.dataGridMeasurements.BackgroundColor = SystemColors.Window;
            this.dataGridMeasurements.RowsDefaultCellStyle = new DataGridViewCellStyle { BackColor = SystemColors.Window, ForeColor = SystemColors.ControlText, Font = Control.DefaultFont };
            // Mono names generated columns by their display name; the code looks them up by the
            // property name, as the Windows grid names them, and the header keeps the display name.
            this.dataGridMeasurements.ColumnAdded += (sender, e) =>
            {
                if (e.Column.DataPropertyName != "")
                {
                    e.Column.HeaderText = e.Column.Name;
                    e.Column.Name = e.Column.DataPropertyName;
                }
            };
            this.panel15.Controls.Add(this.dataGridMeasurements);
            //
            // MainForm
            //
            this.ClientSize = new Size(1150, 760);
            this.Controls.AddRange(new Control[] { this.panel15, this.PnlClosing, this.panel3, this.panel2, this.panel1, this.statusStrip2, this.statusStrip1, this.menuStrip1 });
            this.MainMenuStrip = this.menuStrip1;
            this.Text = "TrigLevelling";
            ((System.ComponentModel.ISupportInitialize)(this.NumUpDownRounds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NumUpDownAddRounds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridMeasurements)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void SetButton(Button button, string text, int row, System.EventHandler click)
        {
            button.SetBounds(10, 10 + 42 * row, 190, 35);
            button.Text = text;
            button.Click += click;
        }

        private void SetValueBox(Panel panel, Label caption, string text, Label value, int column)
        {
            panel.SetBounds(5 + 175 * column, 3, 170, 64);
            caption.SetBounds(5, 3, 160, 18);
            caption.Text = text;
            value.SetBounds(5, 22, 160, 36);
            value.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            value.Text = "-";
            panel.Controls.AddRange(new Control[] { caption, value });
        }

        private void SetClosingBox(Panel panel, int column, Label name, string nameText, Label nameValue, Label dist, string distText, Label distValue)
        {
            panel.SetBounds(5 + 300 * column, 3, 295, 64);
            name.SetBounds(5, 5, 120, 20);
            name.Text = nameText;
            nameValue.SetBounds(130, 5, 150, 20);
            dist.SetBounds(5, 35, 120, 20);
            dist.Text = distText;
            distValue.SetBounds(130, 35, 150, 20);
            panel.Controls.AddRange(new Control[] { name, nameValue, dist, distValue });
        }
    }
}
