using System.Drawing;
using System.Windows.Forms;

namespace TrigLevelling
{
    partial class StartPrompt
    {
        private TextBox TbFileName;
        private TextBox TbInitials1;
        private TextBox TbInitials2;
        private TextBox TbProjectName;
        private TextBox TbDescription;
        private TextBox TbAppriori;
        private Button BtnOk;
        private Button BtnCancel;

        private void InitializeComponent()
        {
            this.TbFileName = new TextBox { Name = "TbFileName", Location = new Point(130, 12), Width = 220 };
            this.TbInitials1 = new TextBox { Name = "TbInitials1", Location = new Point(130, 42), Width = 220 };
            this.TbInitials2 = new TextBox { Name = "TbInitials2", Location = new Point(130, 72), Width = 220 };
            this.TbProjectName = new TextBox { Name = "TbProjectName", Location = new Point(130, 102), Width = 220 };
            this.TbDescription = new TextBox { Name = "TbDescription", Location = new Point(130, 132), Width = 220 };
            this.TbAppriori = new TextBox { Name = "TbAppriori", Location = new Point(130, 162), Width = 220 };
            this.BtnOk = new Button { Name = "BtnOk", Text = "Ok", Location = new Point(194, 200) };
            this.BtnCancel = new Button { Name = "BtnCancel", Text = "Cancel", Location = new Point(275, 200), DialogResult = DialogResult.Cancel };
            this.BtnOk.Click += new System.EventHandler(this.BtnOk_Click);
            this.Controls.Add(new Label { Text = "File name", Location = new Point(12, 15), AutoSize = true });
            this.Controls.Add(new Label { Text = "Initials 1", Location = new Point(12, 45), AutoSize = true });
            this.Controls.Add(new Label { Text = "Initials 2", Location = new Point(12, 75), AutoSize = true });
            this.Controls.Add(new Label { Text = "Project name", Location = new Point(12, 105), AutoSize = true });
            this.Controls.Add(new Label { Text = "Description", Location = new Point(12, 135), AutoSize = true });
            this.Controls.Add(new Label { Text = "Appriori", Location = new Point(12, 165), AutoSize = true });
            this.Controls.AddRange(new Control[] { this.TbFileName, this.TbInitials1, this.TbInitials2, this.TbProjectName, this.TbDescription, this.TbAppriori, this.BtnOk, this.BtnCancel });
            this.AcceptButton = this.BtnOk;
            this.CancelButton = this.BtnCancel;
            this.BackColor = SystemColors.ControlLightLight;
            this.ClientSize = new Size(364, 236);
            this.Name = "StartPrompt";
            this.Text = "New project";
        }
    }
}
