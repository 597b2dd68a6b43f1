/*
 * Holds the license XML obtained through an ILicenseVerifier and turns one product entry in it
 * into a ProductLicense. Construction loads the document and then checks its serial number against
 * the device, so a failure in either step stops the object from being built. Lookups scan the
 * root's product children, match them by GUID value, and fill in defaults for any element that is
 * absent.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Brimeto.Licensing.Internal
{
    /// <summary>
    /// A class which is responsible for verifying product and serial number
    /// </summary>
    internal class LicenseFile
    {
        private XmlDocument _signedLicense;

        internal LicenseFile(ILicenseVerifier licenseVerifier)
        {
            // Loading must come first, because the serial check reads the document this call
            // returns.
            _signedLicense = licenseVerifier.LoadAndVerifyLicense();
            licenseVerifier.CheckSerialNumberMatches(_signedLicense);
        }

        internal ProductLicense ExtractProductLicense(string appId)
        {
            // Comparing as Guid values ignores case and formatting, so upper- and lowercase forms
            // of the same id match; a string that is not a GUID throws FormatException here.
            var expectedAppId = new Guid(appId);
            foreach (var node in _signedLicense.DocumentElement.SelectNodes("product").Cast<XmlElement>())
            {
                // Products without a guid child are skipped, and the first product whose guid
                // matches is returned.
                if (node.SelectSingleNode("guid") is XmlElement guid)
                {
                    var productAppId = new Guid(guid.InnerText);

                    if (expectedAppId == productAppId)
                    {
                        // Parse product license information
                        ProductLicense.LicenseType type = ProductLicense.LicenseType.None;
                        DateTime activation = DateTime.MinValue;
                        DateTime expiration = DateTime.MaxValue;
                        string applicationdata = string.Empty;

                        if (node.SelectSingleNode("type") is XmlElement typeData)
                        {
                            switch (typeData.InnerText.ToLower())
                            {
                                case "timed":
                                    type = ProductLicense.LicenseType.Timed;
                                    break;
                                case "full":
                                    type = ProductLicense.LicenseType.Full;
                                    break;
                                // Any type text other than timed or full, compared in lower case,
                                // becomes Demo.
                                default:
                                    type = ProductLicense.LicenseType.Demo;
                                    break;
                            }
                        }

                        // Parse activation and expiration dates
                        if (node.SelectSingleNode("activation") is XmlElement activationData)
                        {
                            activation = DateTime.Parse(activationData.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (node.SelectSingleNode("expiration") is XmlElement expirationData)
                        {
                            expiration = DateTime.Parse(expirationData.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (node.SelectSingleNode("applicationdata") is XmlElement data)
                        {
                            applicationdata = data.InnerText;
                        }

                        // The product keeps the appId string as passed, not the guid text from the
                        // XML.
                        var product = new ProductLicense(appId, type, activation, expiration, applicationdata);
                        return product;
                    }
                }

            }

            // Null tells the caller that no product matched.
            return null;
        }
    }
}
