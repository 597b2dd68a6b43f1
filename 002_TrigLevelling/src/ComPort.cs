/*
 * Dialog that asks for the GPS receiver's COM port, prefilled as "COM" followed by Init.GpsPort.
 * Pressing Ok stores the text box contents in Port unchanged and closes with DialogResult.OK.
 */
using System;
using System.Windows.Forms;
using log4net;

namespace TrigLevelling
{
    public partial class ComPort : Form
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ComPort));

        public ComPort()
        {
            InitializeComponent();
            TbComPort.Text = "COM" + Init.GpsPort.ToString();
            CenterToScreen();
        } // Constructor

        public string Port;

        private void BtnOk_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnOk");
            Port = TbComPort.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
    } /* ComPort */

} /* TrigLevelling */
