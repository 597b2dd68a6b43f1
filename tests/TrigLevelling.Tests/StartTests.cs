/*
 * Starts MainForm from the test output folder with the settings file copied into place, then
 * checks the start log, the two station labels, the grid columns and that one map window opened. A
 * timer closes modal dialogs so the constructor cannot block on them. The finally block closes
 * only the map windows this test opened and restores the old working folder. Other tests in the
 * same collection do not run alongside this one while it changes the process-wide working folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using log4net.Appender;
using log4net.Config;
using TrigLevelling.Properties;
using Xunit;

namespace TrigLevelling.Tests
{
    /// <summary>
    /// The program's start: MainForm built in the output folder (the working folder the start
    /// uses), with the simulated instruments' driver and the map window's stand-ins.
    /// </summary>
    [Collection("Program working folder")]
    public class StartTests
    {
        [Fact]
        public void MainForm_StartsWithBothStationsDisconnected_TheGridColumns_AndTheMapWindow()
        {
            var previousFolder = Environment.CurrentDirectory;
            // From here on, relative paths such as Init.txt resolve against the output folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy("Init.txt", Resources.IniFilePath, true);
            // This snapshot of map windows that were already open lets the assertion and the
            // cleanup count only the window this MainForm opens.
            var earlierMaps = Application.OpenForms.OfType<Browser>().ToList();
            var log = new MemoryAppender();
            // BasicConfigurator sends log4net events into the MemoryAppender, which the first
            // assertion searches.
            BasicConfigurator.Configure(log);
            // Message boxes (a missing thermometer or GPS receiver) would wait for a click.
            var closer = new Timer { Interval = 200 };
            // A modal dialog runs its own message loop, so this Windows Forms timer still ticks
            // and closes the dialog within about 200 ms.
            closer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.Close());
            closer.Start();
            try
            {
                using (var main = new MainForm())
                {
                    Assert.Contains(log.GetEvents(), e => e.RenderedMessage == "Initialization succesful");
                    Assert.Equal("Disconnected", ProgramMembers.Field<ToolStripStatusLabel>(main, "ToolLblStation1Text").Text);
                    Assert.Equal("Disconnected", ProgramMembers.Field<ToolStripStatusLabel>(main, "ToolLblStation2Text").Text);
                    // The column names are sorted so the comparison ignores the grid's column
                    // order.
                    var columns = ProgramMembers.Field<DataGridView>(main, "dataGridMeasurements").Columns.Cast<DataGridViewColumn>().Select(c => c.Name).OrderBy(n => n);
                    Assert.Equal(new[] { "AngleCheck", "Enabled", "HeightDiffAvg", "HeightDiffAvgDev", "HeightDiffVan1", "HeightDiffVan2", "scatterPlot" }, columns);
                    Assert.Single(Application.OpenForms.OfType<Browser>().Except(earlierMaps));
                }
            }
            finally
            {
                closer.Dispose();
                Application.OpenForms.OfType<Browser>().Except(earlierMaps).ToList().ForEach(b => b.Close());
                Environment.CurrentDirectory = previousFolder;
            }
        }
    }
}
