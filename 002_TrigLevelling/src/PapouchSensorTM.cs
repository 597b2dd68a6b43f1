/*
 * Reads one temperature sample from a serial sensor. The setters validate the port name and
 * timeout, and the constructor goes through the PortName setter, so a bad name fails at
 * construction. Each ReadSample call opens its own port, reads one line, closes the port and
 * parses the reply.
 */
using System;
using System.Text.RegularExpressions;
using System.IO.Ports;
using System.Globalization;

namespace TrigLevelling
{
    class PapouchSensorTM
    {
        private string portName;
        /// <summary>
        /// In milliseconds; the default is 5000, and the setter refuses anything under 1000.
        /// </summary>
        private int readTimeout = 5000;

        //Sensor din forberedes med TMSPY.exe program (https://papouch.com/home/downloads/cat_software/)
        //1. Skriv Tvalue
        //2. Send COR1,Va Vbc1, hvor Va er parameter fra Trimle noterbog.
        //3. Skriv CORx,Rd hvor x er 2,3,4. Rd er refraktion fra Brimeto
        //4. Send COR0,T2.35 (allways 2,35)

        //format of data returned by the sensor
        private const string SerialDataFormat = @"^[\+\-]\d{3}\.\d{1}C$";

        public int ReadTimeout
        {
            get
            {
                return this.readTimeout;
            }
            set
            {
                if (value < 1000)
                {
                    throw new ArgumentException("ReadTimeout must be at least 1000 miliseconds.");
                }
                else
                {
                    this.readTimeout = value;
                }
            }
        }
        public string PortName
        {
            get
            {
                return this.portName;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // Case-sensitive: COM3 and COM12 pass, while com3, COM and COM3A do not.
                if (!Regex.IsMatch(value, "^COM[0-9]{1,}$"))
                {
                    throw new ArgumentException("Port name must be in format 'COMx' where x is number.");
                }
                else
                {
                    this.portName = value;
                }
            }
        }
        public PapouchSensorTM(string portName)
        {
            this.PortName = portName;
        }

        public float ReadSample()
        {
            using (SerialPort sp = new SerialPort(this.PortName, 9600, Parity.None, 8, StopBits.One))
            {
                sp.ReadTimeout = this.ReadTimeout;
                sp.NewLine = "\r";

                String line = null;
                try
                {
                    sp.Open();
                    // DTR is raised only after Open; ReadLine then waits up to ReadTimeout ms for
                    // a carriage-return-terminated line and throws TimeoutException otherwise,
                    // which propagates after the finally closes the port.
                    sp.DtrEnable = true;
                    line = sp.ReadLine();
                }
                finally
                {
                    sp.Close();
                }
                //Check if sensor sent back data in correct format
                if (!Regex.IsMatch(line, SerialDataFormat))
                {
                    throw new FormatException(String.Format("Sensor returned data in unexpected format: '{0}'.", line));
                }
                // Example: "+023.4C" matches, and its first six characters "+023.4" parse to 23.4;
                // the trailing C is dropped.
                return float.Parse(line.Substring(0, 6), NumberStyles.Float, CultureInfo.InvariantCulture);

            }
        }
    }
}
