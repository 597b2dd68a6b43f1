using System.Drawing;
using System.Windows.Forms;

namespace TrigLevelling
{
    partial class FinishPrompt
    {
        private TextBox TbSummary;
        private TextBox TbJournal;
        private TextBox TbSkydaekketotal;
        private TextBox TbSkydaekkeforanstol;
        private TextBox TbVindhastighed;
        private TextBox TbSigtbarhed;
        private TextBox TbFritekst;
        private Button BtnOk;
        private Button BtnCancel;

        private void InitializeComponent()
        {
            this.TbSummary = new TextBox { Name = "TbSummary", Location = new Point(12, 12), Size = new Size(340, 130), Multiline = true, ReadOnly = true };
            this.TbJournal = new TextBox { Name = "TbJournal", Location = new Point(150, 152), Width = 200 };
            this.TbSkydaekketotal = new TextBox { Name = "TbSkydaekketotal", Location = new Point(150, 182), Width = 200 };
            this.TbSkydaekkeforanstol = new TextBox { Name = "TbSkydaekkeforanstol", Location = new Point(150, 212), Width = 200 };
            this.TbVindhastighed = new TextBox { Name = "TbVindhastighed", Location = new Point(150, 242), Width = 200 };
            this.TbSigtbarhed = new TextBox { Name = "TbSigtbarhed", Location = new Point(150, 272), Width = 200 };
            this.TbFritekst = new TextBox { Name = "TbFritekst", Location = new Point(150, 302), Width = 200 };
            this.BtnOk = new Button { Name = "BtnOk", Text = "Ok", Location = new Point(194, 340) };
            this.BtnCancel = new Button { Name = "BtnCancel", Text = "Cancel", Location = new Point(275, 340), DialogResult = DialogResult.Cancel };
            this.BtnOk.Click += new System.EventHandler(this.BtnOk_Click);
            this.Controls.Add(new Label { Text = "Journal page", Location = new Point(12, 155), AutoSize = true });
            this.Controls.Add(new Label { Text = "Skydække total", Location = new Point(12, 185), AutoSize = true });
            this.Controls.Add(new Label { Text = "Skydække foran sol", Location = new Point(12, 215), AutoSize = true });
            this.Controls.Add(new Label { Text = "Vindhastighed", Location = new Point(12, 245), AutoSize = true });
            this.Controls.Add(new Label { Text = "Sigtbarhed", Location = new Point(12, 275), AutoSize = true });
            this.Controls.Add(new Label { Text = "Fritekst", Location = new Point(12, 305), AutoSize = true });
            this.Controls.AddRange(new Control[] { this.TbSummary, this.TbJournal, this.TbSkydaekketotal, this.TbSkydaekkeforanstol, this.TbVindhastighed, this.TbSigtbarhed, this.TbFritekst, this.BtnOk, this.BtnCancel });
            this.AcceptButton = this.BtnOk;
            this.CancelButton = this.BtnCancel;
            this.BackColor = SystemColors.ControlLightLight;
            this.ClientSize = new Size(364, 376);
            this.Name = "FinishPrompt";
            this.Text = "Finish";
        }
    }
}
