/*
 * Loads stored test observations from text files of key=value lines into lists of raw angles and
 * distances for two instruments and two faces. readOpstillinger maps a setup index to a fixed log
 * file path and calls readTestFile, which resets all results before reading. Errors are shown in a
 * message box and not thrown.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;
using System.Windows.Forms;

namespace TrigLevelling
{
    public class Testing
    {
        public List<double> rawAnglesVan1Face1;
        public List<double> rawAnglesVan1Face2;
        public List<double> rawAnglesVan2Face1;
        public List<double> rawAnglesVan2Face2;
        /// <summary>
        /// Gets one entry per Van1 Face1 angle, added at the same time, so both lists share
        /// indices; every entry starts false.
        /// </summary>
        public List<bool> deleted;

        public double rawDistanceVan1;
        public double rawDistanceVan2;
        public double ppm;

        private Observation opstilling;
        public Connection tilbage;
        public Projekt projekt;

        public Testing()
        {
        }

        public void readOpstillinger(Projekt projekt, int obs, int direction)
        {
            // Only obs 0 to 3 have a file; any other value reads nothing and leaves the previous
            // results in place.
            switch (obs)
            {
                case 0:
                    readTestFile(@"C:\TrigLevelling\Results\\Logs\\Opstilling1.txt", direction);
                    break;

                case 1:
                    readTestFile(@"C:\TrigLevelling\\Results\\Logs\\Opstilling2.txt", direction);
                    break;

                case 2:
                    readTestFile(@"C:\TrigLevelling\\Results\\Logs\\Opstilling3.txt", direction);
                    break;

                case 3:
                    readTestFile(@"C:\TrigLevelling\\Results\\Logs\\Opstilling4.txt", direction);
                    break;
            }
        }

        public void readTestFile(string filename, int direction)
        {
            try
            {
                // Reset inside the try before the file is opened, so a missing file leaves empty
                // lists and zero values, while a later parse error keeps what was read up to that
                // line.
                rawAnglesVan1Face1 = new List<double>();
                rawAnglesVan1Face2 = new List<double>();
                rawAnglesVan2Face1 = new List<double>();
                rawAnglesVan2Face2 = new List<double>();
                deleted = new List<bool>();
                rawDistanceVan1 = 0;
                rawDistanceVan2 = 0;
                ppm = 0;

                string[] allLines = File.ReadAllLines(filename);
                string[] data = Regex.Split(allLines[0], "=");

                for (int i = 0; i < allLines.Length; i++)
                {
                    string[] line = Regex.Split(allLines[i], "=");

                    switch (line[0])
                    {
                        case "1":
                            // Key 1 counts only on the first line; later lines with key 1 are
                            // ignored.
                            if (i == 0)
                            {
                                rawDistanceVan1 = double.Parse(line[1], CultureInfo.InvariantCulture);
                            }
                            break;

                        case "4":
                            // Unlike key 1, keys 4 and 7 are taken from any line, and the last one
                            // wins.
                            rawDistanceVan2 = double.Parse(line[1], CultureInfo.InvariantCulture);
                            break;

                        case "2":
                            rawAnglesVan1Face1.Add(double.Parse(line[1], CultureInfo.InvariantCulture));
                            deleted.Add(false);
                            break;

                        case "3":
                            rawAnglesVan1Face2.Add(double.Parse(line[1], CultureInfo.InvariantCulture));
                            break;

                        case "5":
                            rawAnglesVan2Face1.Add(double.Parse(line[1], CultureInfo.InvariantCulture));
                            break;

                        case "6":
                            rawAnglesVan2Face2.Add(double.Parse(line[1], CultureInfo.InvariantCulture));
                            break;
                        case "7":
                            ppm = double.Parse(line[1], CultureInfo.InvariantCulture);

                            break;
                    }
                }
            } catch(Exception e)
            {
                // A line with a known key but no = makes line[1] throw and also ends up here.
                MessageBox.Show("Error: Could not read file from disk.");
            }
        }
    }
}
