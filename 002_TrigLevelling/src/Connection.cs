/*
 * Loads one total-station raw file, chosen by the user, into a Connection and reduces it to height
 * differences. readRawFile clears earlier results and reads key=value lines into the header fields
 * and four angle lists. It then pairs each Face1 and Face2 vertical angle through
 * MeasureRound.GetHeightDifference, using the file's single distance and ppm. The results fill
 * heightDifference, a direction-signed mean and the spread of the absolute values. Read failures
 * show a message box and set Error instead of throwing.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;
using System;
using System.Windows.Forms;

namespace TrigLevelling
{
    public class Connection
    {
        public string fixpoint;
        public string date;
        public string serial;

        /// <summary>
        /// Set by readRawFile from its argument; 0 negates each height difference in the mean, and
        /// any other value keeps its sign.
        /// </summary>
        public int direction;
        /// <summary>
        /// Taken from the last line with key 6; repeated keys overwrite, as for rawDistance and the
        /// other single values.
        /// </summary>
        public double targetHeight;

        /// <summary>
        /// pc, temperature and pressure are parsed as invariant-culture numbers, then stored as
        /// text formatted in the current culture.
        /// </summary>
        public string pc;
        public string temperature;
        public string pressure;
        public double ppm;
        public double refraction;
        public double curvation;

        public double distanceCheck;
        public double meanHeightDifference;
        public double meanCorrectedHeightDifference;
        public double minMaxHeightDifference;
        public int targetID;
        /// <summary>
        /// Only ever set to true in this class, by a wrong angle unit or a failed read; readRawFile
        /// does not clear it.
        /// </summary>
        public bool Error;

        public List<double> rawHZListFace1;
        public List<double> rawVListFace1;
        public List<double> rawHZListFace2;
        public List<double> rawVListFace2;
        /// <summary>
        /// One distance per file; every angle pair uses this same value.
        /// </summary>
        public double rawDistance;

        /// <summary>
        /// Holds each pair's value without the direction sign, so its entries can differ in sign
        /// from the mean.
        /// </summary>
        public List<double> heightDifference;

        public Connection() {
            rawHZListFace1 = new List<double>();
            rawHZListFace2 = new List<double>();
            rawVListFace1 = new List<double>();
            rawVListFace2 = new List<double>();
            heightDifference = new List<double>();
        }

        /// <summary>
        /// Opens a file dialog and message boxes, so it runs on the UI thread; results land in
        /// fields, not in a return value.
        /// </summary>
        public void readRawFile(int direction)
        {
            // New lists replace the old ones, so a list a caller took earlier keeps its old
            // values.
            rawHZListFace1 = new List<double>();
            rawHZListFace2 = new List<double>();
            rawVListFace1 = new List<double>();
            rawVListFace2 = new List<double>();
            heightDifference = new List<double>();
            // Zeroed here because the loop below accumulates into meanHeightDifference.
            meanHeightDifference = 0;
            minMaxHeightDifference = 0;

            OpenFileDialog open_file = new OpenFileDialog();
            open_file.Title = "Open Raw File";
            open_file.Filter = "RAW files|*.raw";
            open_file.InitialDirectory = @"E:\";
            if (open_file.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    string[] allLines = File.ReadAllLines(open_file.FileName);
                    // The first two lines form the header: the text after the first = becomes
                    // fixpoint, then date; a header line without = throws and lands in the catch.
                    fixpoint = Regex.Split(allLines[0], "=")[1];
                    date = Regex.Split(allLines[1], "=")[1];
                    this.direction = direction;
                    for (int i = 2; i < allLines.Length; i++)
                    {
                        // A line with no = yields one element, so it matches no key unless the
                        // whole line is a key, where line[1] then throws.
                        string[] line = Regex.Split(allLines[i], "=");
                        switch (line[0])
                        {
                            case "6":
                                targetHeight = double.Parse(line[1], CultureInfo.InvariantCulture);
                                break;

                            case "7":
                                rawHZListFace1.Add(double.Parse(line[1], CultureInfo.InvariantCulture));
                                break;

                            case "8":
                                rawVListFace1.Add(double.Parse(line[1], CultureInfo.InvariantCulture));
                                break;

                            case "9":
                                rawDistance = double.Parse(line[1], CultureInfo.InvariantCulture);
                                break;

                            case "17":
                                rawHZListFace2.Add(double.Parse(line[1], CultureInfo.InvariantCulture));
                                break;

                            case "18":
                                rawVListFace2.Add(double.Parse(line[1], CultureInfo.InvariantCulture));
                                break;

                            case "23":
                                // The unit code must end in 1; any other value is reported, but
                                // reading goes on.
                                if (!line[1].EndsWith("1"))
                                {
                                    MessageBox.Show("Error: Angles is not in gon");
                                    Error = true;
                                }
                                break;

                            case "30":
                                ppm = double.Parse(line[1], CultureInfo.InvariantCulture);
                                break;

                            case "33":
                                pc = double.Parse(line[1], CultureInfo.InvariantCulture).ToString();
                                break;

                            case "55":
                                serial = line[1];
                                break;

                            case "56":
                                temperature = double.Parse(line[1], CultureInfo.InvariantCulture).ToString();
                                break;

                            case "58":
                                curvation = double.Parse(line[1], CultureInfo.InvariantCulture);
                                break;

                            case "59":
                                refraction = double.Parse(line[1], CultureInfo.InvariantCulture);
                                break;

                            case "74":
                                pressure = double.Parse(line[1], CultureInfo.InvariantCulture).ToString();
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("Error: Could not read file from disk.");
                    // A file read only in part gives no angles, as a cancelled dialog does.
                    rawVListFace1 = new List<double>();
                    rawVListFace2 = new List<double>();
                    // HZ lists and single values read before the failure are kept.
                    Error = true;
                }
            }

            // Runs even when the dialog is cancelled or reading failed; then both lists are empty.
            double minVal = 100000;
            // The first absolute value below 100000 replaces minVal; maxVal can start at 0 because
            // only absolute values are compared.
            double maxVal = 0;
            for (int i = 0; i < rawVListFace1.Count && i < rawVListFace2.Count; i++)
            {
                // Face1 and Face2 vertical lists are read pairwise, up to the shorter list. The
                // prism constant is fixed at -0.04 m.
                double roundHeightDifference = MeasureRound.GetHeightDifference(targetHeight, rawVListFace1[i], rawVListFace2[i], rawDistance, ppm, -0.04);
                // Example: with direction 0, pair values 1.20 and 1.22 add -1.20 and -1.22, giving
                // a mean of -1.21.
                double signedHeightDifference = direction == 0 ? -roundHeightDifference : roundHeightDifference;
                heightDifference.Add(roundHeightDifference);
                meanHeightDifference += signedHeightDifference;
                maxVal = Math.Max(maxVal, Math.Abs(roundHeightDifference));
                minVal = Math.Min(minVal, Math.Abs(roundHeightDifference));
            }
            // Without a pair of angles mean and spread stay at zero.
            if (heightDifference.Count == 0)
            {
                return;
            }
            // Spread of the absolute values: 1.20, -1.25 and 1.22 give 1.25 - 1.20 = 0.05.
            minMaxHeightDifference = Math.Abs(maxVal) - Math.Abs(minVal);
            // Divides by the pair count, which the check above keeps above zero.
            meanHeightDifference = meanHeightDifference / heightDifference.Count;
        }
    }
}
