/*
 * Dialog for typing the GPS receiver's port name; Ok stores the text and closes with
 * DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace TrigLevelling
{
    public partial class COMport : Form
    {
        public string port;

        public COMport()
        {
            InitializeComponent();

            textBox1.Text = "COM" + Init.GpsPort;

            CenterToScreen();
        }

        private void OkBtn_Click(object sender, EventArgs e)
        {
            // port stays null unless Ok is clicked.
            port = textBox1.Text;

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
