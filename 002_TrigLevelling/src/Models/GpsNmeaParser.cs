using System;
using System.Globalization;

namespace TrigLevelling.Models
{
    /// <summary>
    /// Reads position fixes out of the NMEA text a GPS receiver sends.
    /// </summary>
    public static class GpsNmeaParser
    {
        private const string _rmcStart = "$GPRMC";

        /// <summary>
        /// Returns the last complete $GPRMC sentence whose checksum matches, or null when there is none.
        /// </summary>
        public static string FetchGprmc(string nmeaData)
        {
            string lastSentence = null;
            foreach (var line in nmeaData.Split('\r', '\n'))
            {
                var start = line.LastIndexOf(_rmcStart, StringComparison.Ordinal);
                if (start >= 0 && HasValidChecksum(line.Substring(start)))
                {
                    lastSentence = line.Substring(start);
                }
            }
            return lastSentence;
        }

        /// <summary>
        /// Latitude and longitude in decimal degrees (south and west negative); status V gives an
        /// invalid fix.
        /// </summary>
        public static GpsCoordinates ParseGprmc(string sentence)
        {
            var fields = sentence.Split('*')[0].Split(',');
            if (fields.Length < 7 || fields[2] != "A")
            {
                return new GpsCoordinates();
            }
            return new GpsCoordinates
            {
                IsValid = true,
                Latitude = ToDecimalDegrees(fields[3], fields[4] == "S"),
                Longitude = ToDecimalDegrees(fields[5], fields[6] == "W")
            };
        }

        /// <summary>
        /// The checksum is the XOR of every character between '$' and '*', as two hex digits.
        /// </summary>
        private static bool HasValidChecksum(string sentence)
        {
            var star = sentence.IndexOf('*');
            if (star < 0 || sentence.Length != star + 3)
            {
                return false;
            }
            var checksum = 0;
            for (var i = 1; i < star; i++)
            {
                checksum ^= sentence[i];
            }
            return int.TryParse(sentence.Substring(star + 1), NumberStyles.AllowHexSpecifier,
                       CultureInfo.InvariantCulture, out var expected) && expected == checksum;
        }

        /// <summary>
        /// NMEA writes degrees and minutes run together: 5540.1234 is 55 degrees 40.1234 minutes.
        /// </summary>
        private static double ToDecimalDegrees(string degreesMinutes, bool negative)
        {
            var value = double.Parse(degreesMinutes, CultureInfo.InvariantCulture);
            var degrees = Math.Floor(value / 100);
            var result = degrees + (value - degrees * 100) / 60;
            return negative ? -result : result;
        }
    }

    public class GpsCoordinates
    {
        public bool IsValid { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
