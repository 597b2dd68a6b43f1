/*
 * Decides what one application may use under a loaded license file. The constructor looks up the
 * application's product entry, rejects a missing or expired one, and records whether the caller is
 * the developer id and whether the file also holds either add-on product. The query methods then
 * answer from these flags and from the product's SensorDriver list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Licensing.Internal
{
    internal class AppLicense
    {
        /// <summary>
        /// Product ids looked up in the same license file: the first two enable add-ons when
        /// present, and the third grants every check when it is the application id itself.
        /// </summary>
        private static string _gnssAdvancedId = "2096ca1c-d70d-41ec-8cf5-24135dbccb61";
        private static string _totalstationAdvancedId = "8022ff31-d87a-4b57-ae18-e6544ede9b0c";
        private static string _developerId = "dd151e93-0b8c-4148-ba41-0406ae6383cd";
        private readonly LicenseFile _LicenseFile;
        private readonly ProductLicense _ProductLicense;
        private readonly bool _gnssAdvanced;
        private readonly bool _totalstationAdvanced;
        private readonly bool _developer;

        public AppLicense(LicenseFile licenseFile, string applicationId, string hostSerialNumber)
        {
            _LicenseFile = licenseFile;
            HostSerialNumber = hostSerialNumber;

            _ProductLicense = _LicenseFile.ExtractProductLicense(applicationId);
            if (_ProductLicense == null)
            {
                throw new Exception("Invalid application id for given license file.");
            }

            // A product without an expiration element carries DateTime.MaxValue and never fails
            // this test.
            if (_ProductLicense.Expiration < DateTime.UtcNow)
            {
                throw new Exception("The license is expired.");
            }

            // Plain string equality, so the id must arrive in exactly this lowercase form; it
            // still needs its own product entry, or the lookup above has already thrown.
            _developer = (applicationId == _developerId);

            // Check first if AddOn is included
            _gnssAdvanced = false;
            // An add-on counts once its entry exists; its own type and expiration are not checked.
            if (_LicenseFile.ExtractProductLicense(_gnssAdvancedId) != null)
            {
                _gnssAdvanced = true;
            }

            _totalstationAdvanced = false;
            if (_LicenseFile.ExtractProductLicense(_totalstationAdvancedId) != null)
            {
                _totalstationAdvanced = true;
            }
        }

        public string ApplicationId
        {
            get { return _ProductLicense.ApplicationId; }
        }

        public string HostSerialNumber { get; private set; }

        public bool IsSensorDriverAllowed(string sensorModel)
        {
            if (string.IsNullOrEmpty(sensorModel))
            {
                throw new ArgumentNullException("sensorModel", "The sensor model must not be null or empty.");
            }

            if (_developer)
            {
                return true;
            }

            var sensorDrivers = _ProductLicense.GetSensorDrivers();
            // Count is zero only when ApplicationData lacks a SensorDriver tag, since an empty tag
            // yields the item nolicense; the id comparison is case-sensitive.
            if (sensorDrivers.Count == 0 && this.ApplicationId == "D4B04577-C850-4B37-A258-D2BC649AF8AC")
            {
                return true; 
            }

            // Allow all mock sensors
            if (sensorModel.ToLower().StartsWith("brimetomock"))
            {
                return true; 
            }

            if (sensorModel == "AndroidInternalGPS")
            {
                return true; 
            }

            // Listed drivers match ignoring case, so abc matches a listed ABC.
            return sensorDrivers.Contains(sensorModel, new OrdinalIgnoreCaseComparer());
        
        }

        public bool IsSensorTypeAllowed(string sensorType)
        {

            return true;
        }

        public bool IsSensorFeatureAllowed(string sensorFeature)
        {
            return true;
        }

        public bool IsGNSSAdvancedAllowed()
        {

            return _developer || _gnssAdvanced;
        }

        public bool IsTotalStationAdvancedAllowed()
        {

            return _developer || _totalstationAdvanced;
        }


        private class OrdinalIgnoreCaseComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                return x.Equals(y, StringComparison.OrdinalIgnoreCase);
            }
            public int GetHashCode(string obj)
            {
                return obj.GetHashCode();
            }
        }


    }
}
