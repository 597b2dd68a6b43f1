/*
 * Reads a temperature from a serial-line sensor and loads total-station readings from a raw file
 * picked by the user. The sensor class opens the port for one sample at a time, checks the reply
 * against a fixed pattern and parses the number. Connection clears its previous results, then
 * fills its face angle lists and scalar settings from the file's code=value lines. It pairs the
 * face 1 and face 2 vertical angles into height differences through
 * MeasureRound.GetHeightDifference, and then derives a direction-signed mean and a spread from
 * them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TrigLevelling.Enums;
using TrigLevelling.Models;

namespace TrigLevelling
{
    internal class PapouchSensorTM
    {
        #region FIELDS

        /// <summary>
        /// The expected reply is a sign, three digits, a point, one digit and a trailing C, for
        /// example "+023.5C" or "-004.0C".
        /// </summary>
        private const string _serialDataFormat = "^[\\+\\-]\\d{3}\\.\\d{1}C$";

        private string _portName;
        /// <summary>
        /// Starts at 5000 ms; values set through ReadTimeout must be at least 1000.
        /// </summary>
        private int _readTimeout = 5000; //miliseconds

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Time to wait for sensor response (milliseconds)
        /// </summary>
        public int ReadTimeout
        {
            get { return _readTimeout; }
            set
            {
                // The check runs before assignment, so a rejected value leaves the previous
                // timeout in place; 999 throws and 1000 is accepted.
                if (value < 1000)
                { //timeout lower than 1 sec
                    throw new ArgumentException("ReadTimeout must be at least 1000 miliseconds.");
                }
                _readTimeout = value;
            }
        }

        /// <summary>
        /// Name of the serial port the sensor is connected to
        /// </summary>
        public string PortName
        {
            get { return _portName; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // The match is case-sensitive and needs at least one digit, so "COM3" and "COM12"
                // pass while "com3" or "COM" throw.
                if (!Regex.IsMatch(value, @"^COM[0-9]{1,}$"))
                {
                    throw new ArgumentException("Port name must be in format 'COMx' where x is number.");
                }
                _portName = value;
            }
        }
        #endregion

        #region C-TOR

        public PapouchSensorTM(string portName)
        {
            // Assigning through the property applies the same validation, so an invalid name fails
            // at construction.
            PortName = portName;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Reads sample from sensor and returns it
        /// </summary>
        /// <returns>Temperature in degrees Celsius, parsed from sensor data in format ±AAA.AC</returns>
        public float ReadSample()
        {
            // A new port is opened and disposed for every sample at 9600 baud, 8 data bits, no
            // parity and one stop bit, so two calls never share a handle.
            using (var port = new SerialPort(PortName, 9600, Parity.None, 8, StopBits.One))
            {
                port.ReadTimeout = ReadTimeout;
                // The sensor's reply is terminated by a carriage return, so ReadLine returns once
                // it receives "\r".
                port.NewLine = "\r";
                port.Open();

                //trigger data measurement by setting DTR to TRUE
                port.DtrEnable = true;

                // ReadLine blocks for up to ReadTimeout and throws TimeoutException if no full
                // line arrives.
                string dataString = port.ReadLine();

                if (string.IsNullOrEmpty(dataString))
                {
                    throw new FormatException("Sensor returned empty data.");
                }

                if (!Regex.IsMatch(dataString, _serialDataFormat))
                {
                    throw new FormatException("Sensor returned data in unexpected format: '" + dataString + "'.");
                }

                // Parse temperature with a length check to avoid ArgumentOutOfRangeException
                float temperature;
                if (dataString.Length >= 6)
                {
                    // The first six characters drop the trailing C, so "-012.3C" becomes "-012.3"
                    // and then -12.3. InvariantCulture keeps the point as the decimal separator on
                    // any locale.
                    temperature = float.Parse(dataString.Substring(0, 6), NumberStyles.Float, CultureInfo.InvariantCulture);
                }
                else
                {
                    throw new FormatException("Sensor data too short (expected at least 6 characters): '" + dataString + "'.");
                }

                return temperature;
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds one sighting loaded from a raw file: a fixpoint name, angles for both faces, the
    /// distance, instrument settings, and the height differences computed from them.
    /// </summary>
    public class Connection
    {
        public string Fixpoint { get; set; }
        public double TargetHeight { get; set; }
        public double PPM { get; set; }
        public string Serial { get; set; }
        public double MeanHeightDifference { get; set; }
        public double MinMaxHeightDifference { get; set; }
        public double RawDistance { get; set; }
        /// <summary>
        /// These are initialised so both face lists exist before any file has been read.
        /// </summary>
        public AngleFaces HorizontalAngles { get; set; } = new AngleFaces();
        public AngleFaces VerticalAngles { get; set; } = new AngleFaces();
        public List<double> HeightDifference { get; set; }
        /// <summary>
        /// Set by a non-gon unit code or by a failed read; ReadRawFile does not reset it, so once
        /// true it stays true across later calls.
        /// </summary>
        public bool Error;

        public string _date;
        public Direction _direction;
        public string _pc;
        public string _temperature;
        public string _pressure;
        public double _refraction;
        public double _curvation;

        public Connection()
        {
            HeightDifference = new List<double>();
        }

        //Read all angles and distance data from external raw file
        public void ReadRawFile(Direction direction)
        {
            //Reset paremeters
            this.HorizontalAngles = new AngleFaces();
            // These resets ensure that a second call starts from empty lists and zero results
            // instead of appending to the previous file.
            this.VerticalAngles = new AngleFaces();
            this.HeightDifference = new List<double>();
            this.MeanHeightDifference = 0;
            this.MinMaxHeightDifference = 0;

            //Open daialog window to select RAW file
            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Title = "Open Raw File",
                Filter = "RAW files|*.raw",
                InitialDirectory = @"E:\"
            };

            //Read Raw file data into arrays
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    string[] rawfile = File.ReadAllLines(openFileDialog.FileName);
                    // Regex.Split on "=" returns the text between the first and second '=', so a
                    // first line "X=ABC" yields "ABC".
                    this.Fixpoint = Regex.Split(rawfile[0], "=")[1];
                    _date = Regex.Split(rawfile[1], "=")[1];
                    _direction = direction;

                    // From the third line on, each line is code=value. Unknown codes are ignored.
                    // Single-valued codes such as 6 or 9 keep their last occurrence, while the
                    // angle codes append every occurrence.
                    for (int i = 2; i < rawfile.Length; i++)
                    {
                        string[] ls = Regex.Split(rawfile[i], "=");
                        switch (ls[0])
                        {
                            case "6":
                                this.TargetHeight = double.Parse(ls[1], CultureInfo.InvariantCulture);
                                break;
                            case "7":
                                // Each code 7 line adds one more face 1 horizontal reading, so a
                                // file can hold several rounds per face.
                                this.HorizontalAngles.Face1.Add(double.Parse(ls[1], CultureInfo.InvariantCulture));
                                break;
                            case "8":
                                this.VerticalAngles.Face1.Add(double.Parse(ls[1], CultureInfo.InvariantCulture));
                                break;
                            case "9":
                                this.RawDistance = double.Parse(ls[1], CultureInfo.InvariantCulture);
                                break;

                            //Face 2
                            case "17":
                                this.HorizontalAngles.Face2.Add(double.Parse(ls[1], CultureInfo.InvariantCulture));
                                break;
                            case "18":
                                this.VerticalAngles.Face2.Add(double.Parse(ls[1], CultureInfo.InvariantCulture));
                                break;

                            //Gon check code END WITH 1 = Gon, 2 = Degrees, 3 = Mil
                            case "23":
                                // Only a value ending in "1" is accepted. Any other value shows a
                                // message and sets Error, but parsing of the remaining lines
                                // continues.
                                if (!ls[1].EndsWith("1"))
                                {
                                    MessageBox.Show("Error: Angles is not in gon");
                                    this.Error = true;
                                }
                                break;

                            //MISC
                            case "30":
                                this.PPM = double.Parse(ls[1], CultureInfo.InvariantCulture);
                                break;
                            case "33":
                                // The value is parsed with InvariantCulture but stored as text
                                // formatted in the current culture.
                                this._pc = double.Parse(ls[1], CultureInfo.InvariantCulture).ToString();
                                break;
                            case "55":
                                this.Serial = ls[1];
                                break;
                            case "56":
                                this._temperature = double.Parse(ls[1], CultureInfo.InvariantCulture).ToString();
                                break;
                            case "58":
                                this._curvation = double.Parse(ls[1], CultureInfo.InvariantCulture);
                                break;
                            case "59":
                                this._refraction = double.Parse(ls[1], CultureInfo.InvariantCulture);
                                break;
                            case "74":
                                this._pressure = double.Parse(ls[1], CultureInfo.InvariantCulture).ToString();
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception while reading or parsing ends up here. Fields parsed before
                    // the failure keep their values.
                    MessageBox.Show("Error: Could not read file from disk.");
                    // A file read only in part gives no angles, as a cancelled dialog does.
                    this.VerticalAngles = new AngleFaces();
                    this.Error = true;
                }
            }

            //Set min and max
            double min = 100000, max = 0;


            //Calulate height difference and required parameters for latter calculations
            for (int i = 0; i < this.VerticalAngles.Face1.Count && i < this.VerticalAngles.Face2.Count; i++)
            {
                // Face1 and Face2 are paired by index, up to the shorter list. The prism constant
                // is -0.040 m.
                double h = MeasureRound.GetHeightDifference(this.TargetHeight, this.VerticalAngles.Face1[i], this.VerticalAngles.Face2[i], this.RawDistance, this.PPM, -40.0 / 1000);
                // Backward sights are negated only for the mean; HeightDifference keeps the
                // unsigned value h.
                double directedHeight = direction == Direction.Backwards ? -h : h;

                this.HeightDifference.Add(h);
                this.MeanHeightDifference += directedHeight;
                // Min and max track magnitudes; min starts at 100000 and max at 0, so the first
                // pair sets both.
                max = Math.Max(max, Math.Abs(h));
                min = Math.Min(min, Math.Abs(h));
            }

            // Without a pair of angles (a cancelled dialog, too) mean and spread stay at zero.
            if (this.HeightDifference.Count == 0)
            {
                return;
            }

            // For h values 1.203, 1.199 and 1.201, the spread is 1.203 - 1.199 = 0.004 and the
            // mean is 1.201, or -1.201 for a backward direction.
            this.MinMaxHeightDifference = Math.Abs(max) - Math.Abs(min);
            this.MeanHeightDifference /= this.HeightDifference.Count;
        }
    }
}
