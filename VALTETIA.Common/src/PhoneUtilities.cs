namespace VALTETIA.Common
{
    /// <summary>
    /// A telephone number the URI handler sent, split into the number and its extension.
    /// </summary>
    public interface IPhoneInfo
    {
        string PhoneNumber { get; }

        string Extension { get; }
    }

    /// <summary>
    /// Telephone number conventions shared by the providers and add-ins. The URI handler marks a
    /// number with an extension as "#number#extension".
    /// </summary>
    public static class PhoneUtilities
    {
        public const char Hash = '#';

        /// <summary>
        /// Joins a number and its extension as they are dialled, the extension after a pause, as
        /// numbers found with an extension are: "+15550100100,42".
        /// </summary>
        public const string PhoneNoWithExtensionFormat = "{0},{1}";

        /// <summary>
        /// Dial-string pauses that put DTMF digits, such as a conference passcode, after a number.
        /// </summary>
        public static readonly char[] ConfCallTokens = { ',', ';' };

        /// <summary>
        /// Splits "#number#extension"; any other form has no extension and gives null.
        /// </summary>
        public static IPhoneInfo GetUriHandlerPhoneInfo(string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber) || phoneNumber[0] != Hash)
            {
                return null;
            }

            var separator = phoneNumber.IndexOf(Hash, 1);
            if (separator < 0)
            {
                return null;
            }

            return new PhoneInfo(phoneNumber.Substring(1, separator - 1), phoneNumber.Substring(separator + 1));
        }

        private class PhoneInfo : IPhoneInfo
        {
            public PhoneInfo(string phoneNumber, string extension)
            {
                PhoneNumber = phoneNumber;
                Extension = extension;
            }

            public string PhoneNumber { get; private set; }

            public string Extension { get; private set; }
        }
    }
}
