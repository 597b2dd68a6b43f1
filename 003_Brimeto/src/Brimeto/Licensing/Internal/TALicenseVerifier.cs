/*
 * Supplies the license XML and the device serial number for LicenseFile, drawing both from
 * delegates that default to the native Licensing calls. Loading parses the license text into an
 * XmlDocument. The serial check compares the document's serialnumber element with the device
 * serial.
 */
using System;
using System.Xml;

namespace Brimeto.Licensing.Internal
{
    /// <summary>
    /// a class which loads signed xml license from BrimetoAtivation component
    /// </summary>
    internal class TALicenseVerifier : ILicenseVerifier
    {
        internal delegate string GetLicenseDelegate();
        internal delegate string GetSerialNumberDelegate();

        private GetLicenseDelegate _getLicense = Licensing.GetLicense;
        private GetSerialNumberDelegate _getSerialNumber = Licensing.GetSerialNumber;

        internal TALicenseVerifier() { }

        /// <summary>
        /// Replaces both sources, so other functions can stand in for the native calls.
        /// </summary>
        internal TALicenseVerifier(GetLicenseDelegate getLicenseDelegate, GetSerialNumberDelegate getSerialNumberDelegate)
        {
            _getLicense = getLicenseDelegate;
            _getSerialNumber = getSerialNumberDelegate;
        }

        public XmlDocument LoadAndVerifyLicense()
        {
            // A parse error keeps the original as inner exception, while a LicensingException
            // passes on only its message, dropping the error code; other exceptions propagate
            // unchanged.
            try
            {
                XmlDocument xmlDocument = new XmlDocument();

                xmlDocument.LoadXml(_getLicense());

                return xmlDocument;
            }
            catch (XmlException ex)
            {
                throw new Exception("License file corrupt.", ex);
            }
            catch (Licensing.LicensingException ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void CheckSerialNumberMatches(XmlDocument signedLicense)
        {
            if (!(signedLicense.DocumentElement.SelectSingleNode("serialnumber") is XmlElement serialNumbersElement))
            {
                throw new Exception("No serial number found in license file.");
            }

            // Ordinal, case-insensitive comparison; a null serial from the delegate compares
            // unequal and is reported as invalid.
            if (serialNumbersElement.InnerText.Equals(this._getSerialNumber(), StringComparison.OrdinalIgnoreCase) == false)
            {
                throw new Exception("Invalid serial number.");
            }

        }
    }
}
