/*
 * Checks license validation: string helpers build license XML, a verifier reads it through
 * delegates for the license text and the host serial, a license file wraps that verifier, and an
 * application license checks the file against an application id and a serial. The tests assert the
 * exception messages and the answers about drivers and features.
 */
extern alias Provider;

using System;
using Provider::Brimeto.Licensing.Internal;
using Xunit;

namespace TrigLevelling.Tests
{
    public class LicensingTests
    {
        /// <summary>
        /// Application ids; the tests need only that they match or differ.
        /// </summary>
        private const string SpatialImaging = "4BEC3006-EE57-4472-90E2-E7BB309D5A82";
        private const string GnssAdvanced = "2096ca1c-d70d-41ec-8cf5-24135dbccb61";
        private const string Developer = "dd151e93-0b8c-4148-ba41-0406ae6383cd";

        private static string Product(string guid, string expiration = "2999-01-01", string data = "")
        {
            return "<product><guid>" + guid + "</guid><type>timed</type><expiration>" + expiration +
                "</expiration><applicationdata>" + data + "</applicationdata></product>";
        }

        /// <summary>
        /// Delegates supply the license text and the host serial, so no file or device is needed;
        /// the license's serial sn-1 is accepted for the host serial SN-1.
        /// </summary>
        private static LicenseFile File(string license, string hostSerial = "SN-1")
        {
            return new LicenseFile(new TALicenseVerifier(() => license, () => hostSerial));
        }

        private static string License(params string[] products)
        {
            return "<license><serialnumber>sn-1</serialnumber>" + string.Concat(products) + "</license>";
        }

        [Fact]
        public void LicenseFile_RefusesCorruptFile_MissingOrMismatchedSerial()
        {
            // Unclosed XML, then a license with no serialnumber element, then a host serial that
            // differs from the license's.
            Assert.Equal("License file corrupt.", Assert.Throws<Exception>(() => File("<license>")).Message);
            Assert.Equal("No serial number found in license file.", Assert.Throws<Exception>(() => File("<license/>")).Message);
            Assert.Equal("Invalid serial number.", Assert.Throws<Exception>(() => File(License(), "SN-2")).Message);
        }

        [Fact]
        public void AppLicense_RefusesWrongApplicationAndExpiredLicence()
        {
            // First a product for another id, then the right id with an expiration already past.
            Assert.Equal("Invalid application id for given license file.",
                Assert.Throws<Exception>(() => new AppLicense(File(License(Product(GnssAdvanced))), SpatialImaging, "SN-1")).Message);
            Assert.Equal("The license is expired.",
                Assert.Throws<Exception>(() => new AppLicense(File(License(Product(SpatialImaging, "2001-01-01"))), SpatialImaging, "SN-1")).Message);
        }

        [Fact]
        public void IsSensorDriverAllowed_FollowsTheLicensedDriverList()
        {
            // The listed SX10 matches sx10 despite the space after the comma and the lower case;
            // unlisted R10 is refused, while the mock station and the internal GPS pass without
            // being listed. The second product allows GNSS advanced.
            var license = new AppLicense(File(License(Product(SpatialImaging, data: "|SensorDriver:S7, SX10|Features:Scan"), Product(GnssAdvanced))), SpatialImaging, "SN-1");

            Assert.True(license.IsSensorDriverAllowed("sx10"));
            Assert.False(license.IsSensorDriverAllowed("R10"));
            Assert.True(license.IsSensorDriverAllowed("BrimetoMockTotalStation"));
            Assert.True(license.IsSensorDriverAllowed("AndroidInternalGPS"));
            Assert.Throws<ArgumentNullException>(() => license.IsSensorDriverAllowed(""));
            Assert.True(license.IsGNSSAdvancedAllowed());
            Assert.False(license.IsTotalStationAdvancedAllowed());

            // The developer product has no driver list, yet it allows R10 and total-station
            // advanced.
            var developer = new AppLicense(File(License(Product(Developer))), Developer, "SN-1");
            Assert.True(developer.IsSensorDriverAllowed("R10"));
            Assert.True(developer.IsTotalStationAdvancedAllowed());
        }
    }
}
