namespace TrigLevelling.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx: the program's Windows paths and its images.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("TrigLevelling.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string TrigLevellingFolder => ResourceManager.GetString("TrigLevellingFolder", Culture);

        internal static string ResultsFolder => ResourceManager.GetString("ResultsFolder", Culture);

        internal static string ResultsLogFolder => ResourceManager.GetString("ResultsLogFolder", Culture);

        internal static string IniFilePath => ResourceManager.GetString("IniFilePath", Culture);

        internal static string IniOriginalFilePath => ResourceManager.GetString("IniOriginalFilePath", Culture);

        internal static string LogMathPath => ResourceManager.GetString("LogMathPath", Culture);

        internal static global::System.Drawing.Bitmap Icon_GPS_Signal_48 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Icon_GPS_Signal_48", Culture);

        internal static global::System.Drawing.Bitmap Icon_GPS_Disconnected_48 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Icon_GPS_Disconnected_48", Culture);

        internal static global::System.Drawing.Bitmap NoCamera => (global::System.Drawing.Bitmap)ResourceManager.GetObject("NoCamera", Culture);
    }
}
