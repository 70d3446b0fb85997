/*
 * Plain holder for bridge conference details (server, display name, two phone numbers, and the
 * moderator, participant and PIN codes), with a field-by-field copy from another instance.
 */
using System;
using System.Xml.Serialization;

namespace dorlanix.Info
{
    internal class BridgeConferenceSettings
    {
        #region Properties

        public string ServerName { get; set; }
        public string DisplayName { get; set; }
        public string PrimaryPhoneNumber { get; set; }
        public string AlternatePhoneNumber { get; set; }
        public string ModeratorCode { get; set; }
        public string ParticipantCode { get; set; }
        public string PinCode { get; set; }

        #endregion

        /// <summary>
        /// All seven properties start as empty strings, so a fresh instance never returns null.
        /// </summary>
        public BridgeConferenceSettings()
        {
            this.ServerName = String.Empty;
            this.DisplayName = String.Empty;
            this.PrimaryPhoneNumber = String.Empty;
            this.AlternatePhoneNumber = String.Empty;
            this.ModeratorCode = String.Empty;
            this.ParticipantCode = String.Empty;
            this.PinCode = String.Empty;
        }

        /// <summary>
        /// Overwrites all seven properties from the argument, which must not be null. Null values
        /// in the source are copied as they are.
        /// </summary>
        public void Copy(BridgeConferenceSettings settings)
        {
            this.ServerName = settings.ServerName;
            this.DisplayName = settings.DisplayName;
            this.PrimaryPhoneNumber = settings.PrimaryPhoneNumber;
            this.AlternatePhoneNumber = settings.AlternatePhoneNumber;
            this.ModeratorCode = settings.ModeratorCode;
            this.ParticipantCode = settings.ParticipantCode;
            this.PinCode = settings.PinCode;
        }
    }
}
