/*
 * Entry point: configures log4net from the application config, then runs MainForm on an STA
 * thread.
 */
using System;
using System.Windows.Forms;

namespace TrigLevelling
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            log4net.Config.XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
