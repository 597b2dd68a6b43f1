using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace TrigLevelling.Tests
{
    /// <summary>
    /// PapouchSensorTM against the thermometer stand-in (stubs/serial/serialdevice.py) on a pty. The test
    /// host needs stubs/serial/modemlines.so in LD_PRELOAD, as the test command in the README sets it.
    /// </summary>
    public class ThermometerTests
    {
        [Fact]
        public void ReadSample_GivesTheThermometersTemperature_RoundedUpAsMainFormShowsIt()
        {
            using (Thermometer("COM71", "21.2"))
            {
                var termometer = new PapouchSensorTM("COM71");
                Assert.Equal(22, (int)Math.Ceiling(termometer.ReadSample()));
            }
        }

        [Fact]
        public void ReadSample_RefusesAReadingOutsideTheSensorFormat()
        {
            // "+1000.0C" has four integer digits, the format allows three.
            using (Thermometer("COM72", "1000"))
            {
                Assert.Throws<FormatException>(() => new PapouchSensorTM("COM72").ReadSample());
            }
        }

        [Fact]
        public void ReadTimeout_UnderOneSecond_IsRefusedAndTheOldValueKept()
        {
            // Setting 1000 first gives a known value, so the test can check that the refused 999
            // leaves it unchanged.
            var termometer = new PapouchSensorTM("COM3") { ReadTimeout = 1000 };
            Assert.Throws<ArgumentException>(() => termometer.ReadTimeout = 999);
            Assert.Equal(1000, termometer.ReadTimeout);
        }

        [Fact]
        public void PortName_AcceptsOnlyUpperCaseComAndDigits()
        {
            // The port name must be upper-case "COM" followed by digits. Lower case, a bare "COM"
            // and Unix device paths are all rejected.
            Assert.Throws<ArgumentNullException>(() => new PapouchSensorTM(null));
            Assert.Throws<ArgumentException>(() => new PapouchSensorTM("com3"));
            Assert.Throws<ArgumentException>(() => new PapouchSensorTM("COM"));
            Assert.Throws<ArgumentException>(() => new PapouchSensorTM("/dev/ttyS0"));
            Assert.Equal("COM12", new PapouchSensorTM("COM12").PortName);
        }

        /// <summary>
        /// Starts the thermometer stand-in, linked as the port in the working folder where Mono opens it.
        /// </summary>
        private static IDisposable Thermometer(string port, string temperature)
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "stubs", "serial", "serialdevice.py")))
            {
                // BaseDirectory ends with '/'. Without TrimEnd, GetDirectoryName would return the
                // same folder and the loop would never move up.
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            }
            // Removes a port link left by an earlier run, so the wait below sees only the new one.
            File.Delete(port);
            var process = Process.Start(new ProcessStartInfo("python3",
                $"\"{Path.Combine(folder, "stubs", "serial", "serialdevice.py")}\" thermometer {port} {temperature}")
            {
                UseShellExecute = false,
                WorkingDirectory = Environment.CurrentDirectory
            });
            // Polls up to 100 × 50 ms, which is 5 seconds, for the link to appear, then returns
            // whether or not it did.
            for (int i = 0; i < 100 && !File.Exists(port); i++)
            {
                Thread.Sleep(50);
            }
            return new Stopper(process, port);
        }

        private sealed class Stopper : IDisposable
        {
            private readonly Process _process;
            private readonly string _port;

            public Stopper(Process process, string port)
            {
                _process = process;
                _port = port;
            }

            public void Dispose()
            {
                // The process is killed and waited for before the link is deleted.
                _process.Kill();
                _process.WaitForExit();
                File.Delete(_port);
            }
        }
    }
}
