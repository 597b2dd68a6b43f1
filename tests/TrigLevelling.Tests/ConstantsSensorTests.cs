/*
 * Creates two sensors the way the program loads its driver, connects them over Ethernet to the two
 * simulated stations on this machine, and checks the ppm and the average pressure worked out from
 * each station's pressure at 20 °C.
 */
using System;
using System.IO;
using System.Reflection;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.DriverManagement;
using Xunit;

namespace TrigLevelling.Tests
{
    /// <summary>Ppm and pressure as the program reads them from the two simulated total stations.</summary>
    public class ConstantsSensorTests
    {
        [Fact]
        public void PpmAndPressureComeFromEachConnectedInstrument()
        {
            // The sensors are created as MainForm.LoadDriver creates them.
            var driverManager = new DriverManager(new IsvDetails("TrigLevelling.Tests", "tests"));
            // The driver assembly's path is relative, so it is joined to the output folder.
            Assembly driverAssembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Constants.DriverAssemblyPath));
            // Uses the first driver the assembly registers.
            IDriver driver = driverManager.CreateDriver(driverManager.RegisterDriverAssembly(driverAssembly)[0]);
            Constants.Sensor1 = driver.CreateSensor();
            Constants.Sensor2 = driver.CreateSensor();
            Connect(Constants.Sensor1, 5601);
            Connect(Constants.Sensor2, 5602);

            // The temperature is passed as text, as it is typed into the form.
            Constants.UpdatePpmSensor1("20");
            Constants.UpdatePpmSensor2("20");

            // geometry.ini gives 1013.2 and 1012.8 hPa; ppm = 286.34 - 80.65 * p / (273.16 + 20).
            Assert.Equal(7.6029, Constants.PpmSensor1, 4);
            // Van 2: 286.34 - 80.65 * 1012.8 / 293.16 = 7.7129; their mean (7.6029 + 7.7129) / 2 =
            // 7.6579.
            Assert.Equal(7.7129, Constants.PpmSensor2, 4);
            Assert.Equal(7.6579, Constants.GetAvgPpm(), 4);
            // (1013.2 + 1012.8) / 2 = 1013.0, formatted with the current culture's decimal sign,
            // as the program formats it.
            Assert.Equal(string.Format("{0:F1}", 1013.0), Constants.GetAvgPressure());
        }

        /// <summary>As MainForm.GetSettings builds an Ethernet connection to this machine.</summary>
        private static void Connect(ISensor sensor, int port)
        {
            var ipSettings = (IConnectionParameterIPSettings)sensor.CreateConnectionParameter(ConnectionParameterType.IPSettings);
            ipSettings.Port = port;
            ipSettings.Host = "127.0.0.1";
            // The IP settings go in the second place of the parameter array; the first is left
            // null.
            sensor.Connect(new ConnectionSettings(ConnectionType.Ethernet, new IConnectionParameter[] { null, ipSettings }));
        }
    }
}
