/*
 * Modal dialog that shows a read-only summary and collects six free-text closing fields. Ok copies
 * the text boxes into public fields and closes with DialogResult.OK, so callers read those fields
 * after ShowDialog returns OK. Cancel closes through the button's DialogResult and leaves the
 * fields unchanged.
 */
using System;
using System.Windows.Forms;
using log4net;

namespace TrigLevelling
{
    public partial class FinishPrompt : Form
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(FinishPrompt));

        /// <summary>
        /// Shows the summary that Project.PrintFinalizeToScreen builds above the closing fields.
        /// </summary>
        public FinishPrompt(string summary)
        {
            InitializeComponent();
            TbSummary.Text = summary;
            CenterToScreen();
        } // Constructor

        /// <summary>
        /// The fields start as empty strings, so a cancelled dialog yields "" rather than null.
        /// </summary>
        public string Journal = "";
        public string SkydaekketotalText = "";
        public string SkydaekkeforanstolText = "";
        public string VindhastighedText = "";
        public string SigtbarhedText = "";
        public string FritekstText = "";

        private void BtnOk_Click(object sender, EventArgs e)
        {
            _logger.Info("Pressed - BtnOk");
            Journal = TbJournal.Text;
            SkydaekketotalText = TbSkydaekketotal.Text;
            SkydaekkeforanstolText = TbSkydaekkeforanstol.Text;
            VindhastighedText = TbVindhastighed.Text;
            SigtbarhedText = TbSigtbarhed.Text;
            FritekstText = TbFritekst.Text;
            // Setting DialogResult is what tells ShowDialog's caller the values were accepted.
            DialogResult = DialogResult.OK;
            Close();
        }
    } /* FinishPrompt */

} /* TrigLevelling */
