// Stand-in input: the geometry of a simulated total station, read from geometry.ini beside the driver.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Brimeto.Ssi.Driver.SSeries
{
    /// <summary>
    /// One section per IP port: horizontal distance to the sighted prism [m], height of that prism above the
    /// instrument's own axis [m], horizontal direction to it [rad] and air pressure [hPa].
    /// </summary>
    internal class Geometry
    {
        public double Distance { get; private set; }
        public double PrismHeight { get; private set; }
        public double Direction { get; private set; }
        public double Pressure { get; private set; }

        public double SlopeDistance => Math.Sqrt(Distance * Distance + PrismHeight * PrismHeight);

        /// <summary>Zenith angle to the prism: pi/2 when level, smaller when the prism is higher.</summary>
        public double ZenithAngle => Math.Atan2(Distance, PrismHeight);

        /// <summary>The geometry for the port, or null when the file has no section for it.</summary>
        public static Geometry Read(int port)
        {
            // CodeBase is where the driver was loaded from, also when the host runs a shadow copy of it.
            string driverFolder = Path.GetDirectoryName(new Uri(typeof(Geometry).Assembly.CodeBase).LocalPath);
            string path = Path.Combine(driverFolder, "geometry.ini");
            var values = new Dictionary<string, double>();
            string section = null;
            foreach (string fileLine in File.ReadAllLines(path))
            {
                string line = fileLine.Split('#')[0].Trim();
                string[] keyValue = line.Split('=');
                if (line.StartsWith("["))
                {
                    section = line.Trim('[', ']').Trim();
                }
                else if (keyValue.Length == 2 && section == port.ToString(CultureInfo.InvariantCulture))
                {
                    values[keyValue[0].Trim()] = double.Parse(keyValue[1], CultureInfo.InvariantCulture);
                }
            }
            if (values.Count == 0)
            {
                return null;
            }
            return new Geometry
            {
                Distance = values["distance"],
                PrismHeight = values["prismHeight"],
                Direction = values["direction"],
                Pressure = values["pressure"]
            };
        }
    }
}
