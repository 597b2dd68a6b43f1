/*
 * Finds the last complete GPRMC sentence with a good checksum in received serial text, then turns
 * its ddmm.mmm fields into signed decimal degrees. A sentence with status V parses as not valid.
 */
using TrigLevelling.Models;
using Xunit;

namespace TrigLevelling.Tests
{
    public class GpsNmeaParserTests
    {
        private const string _north = "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A";
        private const string _south = "$GPRMC,101500,A,3351.600,S,15112.600,W,000.0,000.0,010120,,*17";

        [Fact]
        public void ReceivedTextGivesTheLastCompleteFixInDecimalDegrees()
        {
            // The text starts with the tail of a sentence, holds a GPGGA sentence, and ends with a
            // GPRMC cut short, so the last complete GPRMC is the southern one.
            var received = "596,E,,,010120,,*08\r\n" + _north + "\r\n"
                           + "$GPGGA,101500,3351.600,S,15112.600,W,1,08,0.9,10.0,M,,M,,*64\r\n"
                           + _south + "\r\n$GPRMC,101501,A,3351.6";

            var sentence = GpsNmeaParser.FetchGprmc(received);
            var coordinates = GpsNmeaParser.ParseGprmc(sentence);

            Assert.Equal(_south, sentence);
            Assert.True(coordinates.IsValid);
            // 3351.600 S is 33 + 51.6 / 60 = 33.86, negative for south; 15112.600 W is 151 + 12.6
            // / 60 = 151.21, negative for west.
            Assert.Equal(-33.86, coordinates.Latitude, 9);
            Assert.Equal(-151.21, coordinates.Longitude, 9);
            var north = GpsNmeaParser.ParseGprmc(_north);
            // 4807.038 N is 48 + 7.038 / 60 = 48.1173.
            Assert.Equal(48.1173, north.Latitude, 9);
            Assert.Equal(11 + 31.0 / 60, north.Longitude, 9);
        }

        [Fact]
        public void StatusVoidGivesAnInvalidFix()
        {
            var sentence = GpsNmeaParser.FetchGprmc("$GPRMC,101501,V,5540.123,N,01234.567,E,,,010120,,*08\r\n");

            Assert.NotNull(sentence);
            // Status V: the sentence is still found, but the fix parsed from it is not valid.
            Assert.False(GpsNmeaParser.ParseGprmc(sentence).IsValid);
        }

        [Fact]
        public void SentenceWithAWrongOrMissingChecksumIsSkipped()
        {
            Assert.Null(GpsNmeaParser.FetchGprmc(_north.Replace("*6A", "*6B") + "\r\n"));
            Assert.Null(GpsNmeaParser.FetchGprmc(_north.Replace("*6A", "") + "\r\n"));
            // A bad checksum in the later sentence makes it skipped, so the earlier good one is
            // returned.
            Assert.Equal(_north, GpsNmeaParser.FetchGprmc(_north + "\r\n" + _south.Replace("*17", "*18")));
        }
    }
}
