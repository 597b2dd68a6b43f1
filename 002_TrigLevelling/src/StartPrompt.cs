using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using log4net;
using TrigLevelling.Properties;

namespace TrigLevelling
{
    public partial class StartPrompt : Form
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(StartPrompt));

        /// <summary>
        /// Pre-fills the appriori box with the current Init value in the invariant form that
        /// Init.SetAppriori parses.
        /// </summary>
        public StartPrompt()
        {
            InitializeComponent();
            TbAppriori.Text = Init.AppAppriroriErrorConstant.ToString(CultureInfo.InvariantCulture);
            CenterToScreen();
        } // Constructor

        public string FileName = "";
        public string PrintFileName = "";
        public string Initials1 = "";
        public string Initials2 = "";
        public string ProjectName = "";
        public string Description = "";
        public string Appriori = "";

        private void BtnOk_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnOk");
            // The typed name becomes a .txt in the results folder, and the print file is derived
            // the way Project(string filename) derives it. An empty name leaves both empty.
            if (TbFileName.Text != "")
            {
                FileName = Resources.ResultsFolder + TbFileName.Text + ".txt";
                PrintFileName = Resources.ResultsFolder + Path.GetFileNameWithoutExtension(FileName) + "_print.txt";
            }

            Initials1 = TbInitials1.Text;
            Initials2 = TbInitials2.Text;
            ProjectName = TbProjectName.Text;
            Description = TbDescription.Text;
            Appriori = TbAppriori.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
    } /* StartPrompt */

} /* TrigLevelling */
