/*
 * Form built entirely in code with a single label showing the product name and, on a second line,
 * the version of the executing assembly.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace TrigLevelling.Forms
{
    /// <summary>
    /// Shows the product name and the assembly version.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            Controls.Add(new Label { Name = "LblAbout", Location = new Point(12, 12), AutoSize = true,
                Text = Application.ProductName + "\nVersion: " + Assembly.GetExecutingAssembly().GetName().Version });
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(260, 80);
            Text = "About " + Application.ProductName;
            // Called in the constructor so that the form opens centred.
            CenterToScreen();
        }
    } /* AboutBox */

} /* TrigLevelling.Forms */
