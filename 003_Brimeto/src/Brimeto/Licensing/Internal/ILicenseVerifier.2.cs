namespace Brimeto.Licensing.Internal
{
    /// <summary>
    /// Loads a license document and checks it against the device serial number.
    /// </summary>
    internal interface ILicenseVerifier
    {
        System.Xml.XmlDocument LoadAndVerifyLicense();
        void CheckSerialNumberMatches(System.Xml.XmlDocument license);
    }
}
