using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace Galdevia.Collaboration.ConferenceBridgeConfiguration
{
    /// <summary>
    /// The user's conference bridges. Configuration is kept as XML in the current user's registry
    /// key of the product.
    /// </summary>
    [Serializable]
    public class ConferenceConfiguration
    {
        public const int MaxNumberOfBridges = 10;
        public const int MaxNumberOfAccessNumbers = 10;

        internal const string UserRegistryKey = @"SOFTWARE\Galdevia\Collaboration";
        internal const string ValueName = "ConferenceConfiguration";

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ConferenceConfiguration));

        public ConferenceConfiguration()
            : this(new List<ConferenceBridge>())
        {
        }

        public ConferenceConfiguration(List<ConferenceBridge> conferenceBridges)
        {
            ConferenceBridges = conferenceBridges ?? new List<ConferenceBridge>();
        }

        /// <summary>
        /// The stored configuration, or null when none is stored; setting null removes it.
        /// </summary>
        public static ConferenceConfiguration Configuration
        {
            get
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserRegistryKey))
                {
                    string xml = key == null ? null : key.GetValue(ValueName) as string;
                    return string.IsNullOrEmpty(xml) ? null : (ConferenceConfiguration)serializer.Deserialize(new StringReader(xml));
                }
            }

            set
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UserRegistryKey))
                {
                    if (value == null)
                    {
                        key.DeleteValue(ValueName, false);
                        return;
                    }

                    var xml = new StringWriter();
                    serializer.Serialize(xml, value);
                    key.SetValue(ValueName, xml.ToString(), RegistryValueKind.String);
                }
            }
        }

        public List<ConferenceBridge> ConferenceBridges { get; set; }

        /// <summary>
        /// The first bridge with an access number equal to number (as digits, written nationally
        /// or internationally, with or without "tel:") whose participant or host passcode is
        /// passcode; null if none.
        /// </summary>
        public ConferenceBridge GetConferenceBridge(string number, string passcode)
        {
            string code = Digits(passcode);
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }

            return ConferenceBridges.FirstOrDefault(bridge =>
                (Digits(bridge.PassCode) == code || Digits(bridge.HostCode) == code)
                && bridge.AccessNumbers.Any(accessNumber => SameNumber(accessNumber.Number, number)));
        }

        public bool IsConferenceBridgeExist(List<AccessNumber> accessNumbers, string passcode)
        {
            return accessNumbers != null && accessNumbers.Any(accessNumber => GetConferenceBridge(accessNumber.Number, passcode) != null);
        }

        public void AddConferenceBridge(ConferenceBridge bridge)
        {
            ConferenceBridges.Add(bridge);
        }

        private static string Digits(string text)
        {
            return text == null ? string.Empty : Regex.Replace(text, @"\D", string.Empty);
        }

        /// <summary>
        /// Numbers are the same when, without leading zeros, one ends with the other and the
        /// shorter keeps at least seven digits: "02079460000" and "+442079460000" agree.
        /// </summary>
        private static bool SameNumber(string first, string second)
        {
            string a = Digits(first).TrimStart('0'), b = Digits(second).TrimStart('0');
            return Math.Min(a.Length, b.Length) >= 7 && (a.EndsWith(b, StringComparison.Ordinal) || b.EndsWith(a, StringComparison.Ordinal));
        }
    }
}
