/*
 * Immutable record of one product's license entry, with helpers that read comma-separated lists
 * out of its application data. ApplicationData is treated as a sequence of |Tag:value sections. A
 * list accessor finds its section, splits it on commas and trims each item.
 */
using System;
using System.Collections.Generic;

namespace Brimeto.Licensing.Internal
{
    /// <summary>
    /// A class that represent a product license
    /// </summary>
    internal class ProductLicense
    {
        public enum LicenseType
        {
            Full,
            Timed,
            Demo,
            None,
        }

        public ProductLicense(string appId, LicenseType type, DateTime activation, DateTime expiration, string applicationdata)
        {
            ApplicationId = appId;
            Type = type;
            Activation = activation;
            Expiration = expiration;
            ApplicationData = applicationdata;
        }

        public string ApplicationId { get; private set; }
        public LicenseType Type { get; private set; }
        public DateTime Activation { get; private set; }
        public DateTime Expiration { get; private set; }
        public string ApplicationData { get; private set; }

        public IList<string> GetSensorDrivers()
        {
            return GetTaggedList("SensorDriver");
        }

        public IList<string> GetSensorTypes()
        {
            return GetTaggedList("SensorType");
        }

        public IList<string> GetSensorFeatures() {
            return GetTaggedList("Features");
        }

        private IList<string> GetTaggedList(string tag)
        {
            var substring = GetTaggedSubstring(tag);

            if (string.IsNullOrEmpty(substring))
            {
                return new List<string>();
            }

            IList<string> list = new List<string>();
            // Items are trimmed, so "A, B" gives A and B, while empty items between commas stay as
            // empty strings.
            foreach (var item in substring.Split(new char[] { ',' }))
            {
                list.Add(item.Trim());
            }

            return list;
        }

        /// <summary>
        /// Example: with ApplicationData "|SensorDriver:A, B|Features:X" the tag becomes
        /// "|SensorDriver:" (14 chars), fromIndex is 0 and the next | is at 18, so Substring(14, 4)
        /// yields "A, B". When no | follows, the section runs to the end of the string.
        /// </summary>
        private string GetTaggedSubstring(string tag)
        {
            tag = "|" + tag + ":";
            var fromIndex = ApplicationData.IndexOf(tag);
            if (fromIndex == -1)
            {
                return string.Empty;
            }

            var toIndex = ApplicationData.IndexOf('|', fromIndex + 1);
            if (toIndex == -1)
            {
                toIndex = ApplicationData.Length;
            }

            var s = ApplicationData.Substring(fromIndex + tag.Length, toIndex - fromIndex - tag.Length);

            // An empty section, as in "|SensorDriver:|", returns nolicense, so the list becomes
            // one item instead of empty; only an absent tag gives an empty list.
            if (string.IsNullOrEmpty(s))
            {
                s = "nolicense";
            }

            return s;

        }

    }
}
