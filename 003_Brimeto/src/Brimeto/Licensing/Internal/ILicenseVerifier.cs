using System.Xml;

namespace Brimeto.Licensing.Internal
{
    /// <summary>
    /// An interface which describe a license verifier, which supplies xml which is signed.
    /// </summary>
    internal interface ILicenseVerifier
    {
        XmlDocument LoadAndVerifyLicense();

        /// <summary>
        /// Throws if the license's serial number does not match this device.
        /// </summary>
        void CheckSerialNumberMatches(XmlDocument signedLicense);
    }
}
