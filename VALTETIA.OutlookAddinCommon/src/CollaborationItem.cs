/*
 * Stores conference bridge details on an Outlook appointment and reads them back again.
 * AddCollaborationDetails fills an empty location with the default access numbers, passcode and
 * web link, writes the invitation text through Word, and records the bridge as named user
 * properties. RemoveCollaborationInvitation clears that text, those properties and the location,
 * but only on items carrying the invitation marker. FindCollaborationDetails rebuilds a
 * CollaborationItem from the user properties first and otherwise from phone numbers matched in the
 * location text. It treats the user as host only when the item is theirs or unsent and a number
 * matches a configured bridge. The static ConferenceConfiguration, Locale and Registry are shared
 * by every call and fall back to defaults when unset.
 */
namespace VALTETIA.OutlookAddinCommon
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Globalization;
    using System.Reflection;
    using System.Runtime.InteropServices;

    using Microsoft.Office.Interop.Word;
    using Microsoft.Office.Interop.Outlook;

    using Galdevia.Collaboration.ConferenceBridgeConfiguration;
    using Galdevia.Collaboration.CustomMatching;
    using Galdevia.Collaboration.SystemWrappers;

    using log4net;

    using VALTETIA.Extensions;
    using VALTETIA.OfficeAddinCommon;
    using VALTETIA.Languages.Properties;

    using Exception = System.Exception;

    /// <summary>
    /// In an outlook appointment for a conference an additional element will be
    /// included to record the details of the invitation.
    /// This element can be per appointment, but once the invitation is sent it
    /// should be included in the appointment for the participant.
    /// It also composes locations information to be used into Outlook Appointment.
    /// </summary>
    public partial class CollaborationItem
    {
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Every user property name below starts with this prefix. The indexed formats add a
        /// zero-based position, so the first access number is stored under the AccessNumber0 name
        /// and its description under AccessNumberDesc0.
        /// </summary>
        private const string TagPrefix = "GaldeviaCollaborationServices";
        /// <summary>
        /// The property named by InviteTag holds the Bookmark string. An item counts as tagged only
        /// when that property's value equals Bookmark exactly.
        /// </summary>
        private const string InviteTag = TagPrefix + "Invitation";
        public const string Bookmark = TagPrefix + "Bookmark";
        private const string PasscodeTag = TagPrefix + "Passcode";
        private const string WebCollabTag = TagPrefix + "WebCollaboration";
        private const string AccessNumberCountTag = TagPrefix + "AccessNumberCount";
        private const string AccessNumberTagFormat = TagPrefix + "AccessNumber{0}";
        private const string AccessNumberDescTagFormat = TagPrefix + "AccessNumberDesc{0}";
        /// <summary>
        /// Word's predefined bookmark names for the end and the start of a document.
        /// </summary>
        private const string BookmarkEndofdoc = "\\endofdoc";
        public const string BookmarkStartofdoc = "\\startofdoc";
        private const string Space = " ";
        private const string Tab = "\t";
        private const string Colon = ":";
        /// <summary>
        /// Assigned as the ID of the table that AddAlternateAccessNumbers builds.
        /// </summary>
        private const string AlternateNumbersTableId = TagPrefix + "AlternateNumbers";
        public const string CarriageReturn = "\r";

        /// <summary>
        /// Each contact number is stored as number, comma and code. This is null when a location
        /// yielded only a web link.
        /// </summary>
        public CalledParty ConferenceParty { get; private set; }
        public string WebCollaborationUrl { get; private set; }
        /// <summary>
        /// True only when the bridge was found in the configuration for a sender or unsent
        /// appointment. Such items carry the host code and, if set, the host web URL.
        /// </summary>
        public bool IsHost { get; private set; }
        /// <summary>
        /// True when rebuilt from user properties, false when parsed from location text.
        /// </summary>
        public bool IsTaggedInvitation { get; private set; }
        /// <summary>
        /// When null, both matching methods read ConferenceConfiguration.Configuration instead.
        /// </summary>
        public static ConferenceConfiguration ConferenceConfiguration { get; set; }
        /// <summary>
        /// When null, FindMatches uses a new OutlookLocale.
        /// </summary>
        public static OutlookLocale Locale { get; set; }

        private static IRegistry registry;
        /// <summary>
        /// The getter creates a RegistryWrap lazily. The setter swaps the wrapper that
        /// GetOutlookLanguage reads, and assigning null makes the next get create a fresh
        /// RegistryWrap.
        /// </summary>
        internal static IRegistry Registry
        {
            get
            {
                if (registry == null)
                {
                    registry = new RegistryWrap();
                }
                return registry;
            }
            set
            {
                registry = value;
            }
        }

        /// <summary>
        /// Instances come only from the static finders, through CreateCollaborationItem or
        /// FindCollaborationItemFromLocation.
        /// </summary>
        private CollaborationItem(CalledParty calledParty, string url, bool isHost, bool isTagged)
        {
            this.ConferenceParty = calledParty;
            this.WebCollaborationUrl = url;
            this.IsHost = isHost;
            this.IsTaggedInvitation = isTagged;
        }

        /// <summary>
        /// adds collaboration details to appointment item
        /// </summary>
        /// <param name="appointmentItem">Appointment Item</param>
        /// <param name="bridgeDetails">bridge details</param>
        /// <returns>Success status</returns>
        public static bool AddCollaborationDetails(AppointmentItem appointmentItem, ConferenceBridge bridgeDetails, int OutlookMajorVersion)
        {
            if (appointmentItem == null)
            {
                throw new ArgumentNullException("appointmentItem");
            }
            if (bridgeDetails == null)
            {
                throw new ArgumentNullException("bridgeDetails");
            }
            // The location is set first, then the body text, then the user properties. Tagging
            // failures are logged inside AddCollaborationTags and do not change the true result;
            // exceptions from the first two steps propagate to the caller.
            UpdateLocation(appointmentItem, bridgeDetails);
            ComposeInvitationText(appointmentItem, bridgeDetails);
            AddCollaborationTags(appointmentItem, bridgeDetails);
            return true;
        }

        /// <summary>
        /// Checks if it has collaboration details and finds them
        /// </summary>
        /// <param name="appointmentItem">appointment item</param>
        /// <param name="checkForHost">Checks if its a host</param>
        /// <returns>true if the appointment item has collaboration details</returns>
        public static CollaborationItem FindCollaborationDetails(AppointmentItem appointmentItem, bool checkForHost = true)
        {
            CollaborationItem ret = null;
            // Canceled and received-canceled meetings yield null, so no dial-in details are
            // offered for them.
            if (appointmentItem != null && appointmentItem.MeetingStatus != OlMeetingStatus.olMeetingReceivedAndCanceled && appointmentItem.MeetingStatus != OlMeetingStatus.olMeetingCanceled)
            {
                // Tags win over the location. The location is parsed only when the tags are absent
                // or incomplete.
                ret = FindCollaborationItemFromTags(appointmentItem, checkForHost) ?? FindCollaborationItemFromLocation(appointmentItem, checkForHost);
            }
            return ret;
        }

        public static void RemoveCollaborationInvitation(AppointmentItem appointmentItem, int OutlookMajorVersion)
        {
            try
            {
                // Not forced, so untagged items are left alone. Any exception is logged as a
                // warning and not rethrown.
                CollaborationItem.RemoveCollaborationInvitation(appointmentItem, false,OutlookMajorVersion);
            }
            catch(Exception e)
            {
                CollaborationItem.logger.Warn("Failed to remove Collaboration Invitation.",e);
            }
        }

        private static bool IsCollaborationInvitation(AppointmentItem appointmentItem)
        {
            return FindCollaborationItemFromTags(appointmentItem, false) != null;
        }

        private static void RemoveCollaborationInvitation(AppointmentItem appointmentItem, bool force, int OutlookMajorVersion)
        {
            if (appointmentItem != null)
            {
                // The body text, tags and location are removed only for tagged invitations, unless
                // forced, so an ordinary appointment keeps the location the user typed.
                if (force || IsCollaborationInvitation(appointmentItem))
                {
                    RemoveInvitationText(appointmentItem,OutlookMajorVersion);
                    RemoveCollaborationTags(appointmentItem);
                    RemoveLocation(appointmentItem);
                }
            }
        }

        private static void UpdateLocation(AppointmentItem appointmentItem, ConferenceBridge bridgeDetails)
        {
            // A location the user already typed is kept. Only an empty or null location is
            // replaced.
            if (string.IsNullOrEmpty(appointmentItem.Location))
            {
                appointmentItem.Location = BuildCollaborationDataForLocation(bridgeDetails);
            }
        }

        private static void RemoveLocation(AppointmentItem appointmentItem)
        {
            appointmentItem.Location = string.Empty;
        }

        private static string BuildCollaborationDataForLocation(ConferenceBridge bridgeDetails)
        {
            StringBuilder sb = new StringBuilder();
            // With no access numbers the result is an empty string, so an empty location stays
            // empty.
            if (bridgeDetails != null && bridgeDetails.AccessNumbers.Count > 0)
            {
                string contactNumber;
                // Every default number is appended with no separator between them, so two defaults
                // run together. A number with a description is shaped by outlookConfBridgeFormat.
                foreach (AccessNumber accessNumber in bridgeDetails.AccessNumbers)
                {
                    if (accessNumber.IsDefault)
                    {
                        contactNumber = string.IsNullOrEmpty(accessNumber.Description) ? accessNumber.Number : string.Format(Resources.outlookConfBridgeFormat, accessNumber.Description, accessNumber.Number);
                        sb.Append(contactNumber);
                    }
                }
                // The passcode always follows, wrapped in outlookConfSepFormat. The web URL is
                // added the same way only when present.
                sb.Append(string.Format(Resources.outlookConfSepFormat, string.Format(Resources.outlookConfPasscodeFormat, bridgeDetails.PassCode)));

                if (!string.IsNullOrEmpty(bridgeDetails.WebCollaborationUrl))
                {
                    sb.Append(string.Format(Resources.outlookConfSepFormat, bridgeDetails.WebCollaborationUrl));
                }
            }
            return sb.ToString();
        }

        private static bool AddCollaborationTags(AppointmentItem appointmentItem, ConferenceBridge bridgeDetails)
        {
            bool ok = false;

            try
            {
                // add invitation tag  
                appointmentItem.UserProperties.Add(InviteTag, OlUserPropertyType.olText, false, Type.Missing);
                // This value is what FindCollaborationItemFromTags and
                // FindConferenceBridgeFromTags compare against Bookmark.
                appointmentItem.UserProperties[InviteTag].Value = Bookmark;
                // add passcode
                appointmentItem.UserProperties.Add(PasscodeTag, OlUserPropertyType.olText, false, Type.Missing);
                appointmentItem.UserProperties[PasscodeTag].Value = bridgeDetails.PassCode;
                // add Access number count
                appointmentItem.UserProperties.Add(AccessNumberCountTag, OlUserPropertyType.olInteger, false, Type.Missing);
                // Stored as an integer so GetUserPropertyValue<int> can unbox it later. The
                // readers loop from 0 to this count.
                appointmentItem.UserProperties[AccessNumberCountTag].Value = bridgeDetails.AccessNumbers.Count;
                // add access numbers
                bridgeDetails.AccessNumbers.Each((accessNumber, idx) =>
                {
                    string descTag = string.Format(AccessNumberDescTagFormat, idx);
                    string numTag = string.Format(AccessNumberTagFormat, idx);
                    appointmentItem.UserProperties.Add(descTag, OlUserPropertyType.olText, false, Type.Missing);
                    appointmentItem.UserProperties[descTag].Value = accessNumber.Description;
                    appointmentItem.UserProperties.Add(numTag, OlUserPropertyType.olText, false, Type.Missing);
                    appointmentItem.UserProperties[numTag].Value = accessNumber.Number;
                });
                // add web collaboration url
                if (!string.IsNullOrEmpty(bridgeDetails.WebCollaborationUrl))
                {
                    appointmentItem.UserProperties.Add(WebCollabTag, OlUserPropertyType.olText, false, Type.Missing);
                    appointmentItem.UserProperties[WebCollabTag].Value = bridgeDetails.WebCollaborationUrl;
                }
                ok = true;
            }
            catch (Exception exc)
            {
                // Properties added before the failure stay on the item and the method returns
                // false.
                logger.Error("Failed to tag invitation.", exc);
            }
            return ok;
        }

        private static void RemoveCollaborationTags(AppointmentItem appointmentItem)
        {
            // The count must be read before its property is deleted. Otherwise it reads back as 0
            // and the indexed number properties would be left on the item.
            int count = GetUserPropertyValue<int>(appointmentItem, AccessNumberCountTag);

            DeleteUserProperty(appointmentItem, InviteTag);
            DeleteUserProperty(appointmentItem, PasscodeTag);
            DeleteUserProperty(appointmentItem, AccessNumberCountTag);
            // Missing indexed properties are skipped by DeleteUserProperty, so a partly tagged
            // item is cleared as far as its tags go.
            for (int i = 0; i < count; i++)
            {
                DeleteUserProperty(appointmentItem, string.Format(AccessNumberDescTagFormat, i));
                DeleteUserProperty(appointmentItem, string.Format(AccessNumberTagFormat, i));              
            }
            DeleteUserProperty(appointmentItem, WebCollabTag);
        }

        /// <summary>
        /// Extracts collaboration tags from appointment item and returns a conference bridge
        /// </summary>
        /// <param name="appointmentItem">appointment item</param>
        /// <param name="checkForHost">Checks if its a host</param>
        /// <returns>conference bridge</returns>
        private static ConferenceBridge FindConferenceBridge(AppointmentItem appointmentItem, bool checkForHost)
        {
            // This has the same precedence as FindCollaborationDetails: tags first, then location.
            ConferenceBridge bridgeDetails = FindConferenceBridgeFromTags(appointmentItem, checkForHost);

            // parsing location if there is conference URI present.
            if (bridgeDetails == null)
            {
                bridgeDetails = FindConferenceBridgeFromLocation(appointmentItem, checkForHost);
            }
            return bridgeDetails;
        }

        /// <summary>
        /// Extracts collaboration tags from appointment item and returns a conference bridge
        /// </summary>
        /// <param name="appointmentItem">appointment item</param>
        /// <param name="checkForHost">Checks if its a host</param>
        /// <returns>conference bridge</returns>
        private static ConferenceBridge FindConferenceBridgeFromTags(AppointmentItem appointmentItem, bool checkForHost)
        {
            ConferenceBridge bridgeDetails = null;

            // A missing marker reads as null, so untagged items return null straight away.
            if (Bookmark == GetUserPropertyValue<string>(appointmentItem, InviteTag))
            {
                int accessNumberCount = GetUserPropertyValue<int>(appointmentItem, AccessNumberCountTag);
                string passcode = GetUserPropertyValue<string>(appointmentItem, PasscodeTag);
                // Both a passcode and a positive count are required. Either failure is logged and
                // the result stays null.
                if (string.IsNullOrEmpty(passcode))
                {
                    logger.Error("Passcode tag not found in appointment.");
                }
                else if (accessNumberCount <= 0)
                {
                    logger.Error("Invitation bookmark was found, but access number count was : " + accessNumberCount);
                }
                else
                {
                    List<AccessNumber> accessNumbers = new List<AccessNumber>();
                    AddAccessNumbers(appointmentItem, accessNumberCount, accessNumbers);
                    if (accessNumbers.Count > 0)
                    {
                        // Host matching is tried only for the sender or an unsent item, and
                        // succeeds only when a stored number plus passcode matches a configured
                        // bridge.
                        if (checkForHost)
                        {
                            if (CollaborationItem.IsSender(appointmentItem) || CollaborationItem.IsAppointmentUnSent(appointmentItem))
                            {
                                bridgeDetails = FindMatchingConferenceBridgeInConfiguration(accessNumbers, passcode);
                            }
                        }
                        // we didn't find a host, so we'll assume its a participant and compose a bridge out of the tags.
                        if (bridgeDetails == null)
                        {
                            string url = GetUserPropertyValue<string>(appointmentItem, WebCollabTag);
                            // The fallback bridge is named "Temp" and built purely from the tags.
                            // Its numbers are all non-default, as set by AddAccessNumbers.
                            bridgeDetails = new ConferenceBridge("Temp", passcode, accessNumbers, url);
                        }
                    }
                }
            }
            return bridgeDetails;
        }

        /// <summary>
        /// Extracts collaboration tags from appointment item and returns a conference bridge
        /// </summary>
        /// <param name="appointmentItem">appointment item</param>
        /// <param name="checkForHost">Checks if its a host</param>
        /// <returns>conference bridge</returns>
        public static ConferenceBridge FindConferenceBridgeFromLocation(AppointmentItem appointmentItem, bool checkForHost)
        {
            ConferenceBridge bridgeDetails = null;
            // An empty location returns null.
            String locationData = appointmentItem.Location;
            if (!string.IsNullOrEmpty(locationData))
            {
                // Outlook 2003 doesn't support html in location field and by default Outlook 2007 too. the 
                // address was stripped out of the html.             
                List<MatchedElement> phoneNumbers = FindMatches(locationData);

                // Unlike FindCollaborationItemFromLocation, there is no unsent check and no
                // participant fallback here. A non-sender or checkForHost false always gives null.
                if (checkForHost && IsSender(appointmentItem))
                {
                    bridgeDetails = FindMatchingConferenceBridgeInConfiguration(phoneNumbers);
                }
            }
            return bridgeDetails;
        }

        //This method finds bridge number and passcode number from appointment's location data
        internal static void FindBridgeNumberAndPasscodeNumber(string locationData,out string strBridgeNumber,out string strPasscodeNumber)
        {
            // skipping text until next Colon
            int nPos = locationData.IndexOf(":") + 1;
            // finding index of comma
            int nTempPos = locationData.IndexOf(Resources.Comma);
             // Example: for "Bridge: 123, Code: 456" with a comma separator, nPos is 7 and the
             // separator sits at 11, giving " 123", which is trimmed to "123". The remainder "
             // Code: 456" has no separator plus space, so the passcode is " 456", trimmed to
             // "456".
             strBridgeNumber =  String.Empty;
            // Copying Bridge number from after colun to end of Comma            
            if (nTempPos > nPos)
            {
                // If the separator is missing or comes before the first colon, the bridge number
                // stays empty.
                strBridgeNumber = locationData.Substring(nPos, nTempPos - nPos) ;
            }
            // Trimming Bridge number to remove any space in string front/back.
            strBridgeNumber = strBridgeNumber.Trim();

            // Copying rest of the text
            string strTemp = locationData.Substring(nTempPos + 1);
            // When no separator was found, nTempPos is -1 and the remainder is the whole string,
            // so the passcode is then taken after its first colon.
            nPos = strTemp.IndexOf(":") + 1;
            // Finding index of comma plus space
            nTempPos = strTemp.IndexOf(Resources.Comma + " ");
            strPasscodeNumber = String.Empty;
            // copying only if comma + space exists
            if (nTempPos == -1)
            {
                // With no separator plus space the passcode runs to the end of the text. If one
                // appears before the colon, the passcode stays empty.
                strPasscodeNumber = strTemp.Substring(nPos);
            }
            else if (nTempPos>nPos)
            {
                strPasscodeNumber = strTemp.Substring(nPos, nTempPos - nPos);
            }
            // Trimming Pass code to remove any space in string front/back.
            strPasscodeNumber = strPasscodeNumber.Trim(); 
        }

        /// <summary>
        /// The find text is passed as Missing, so the caller must set Find.Text before calling. The
        /// search runs forward and wraps around the document.
        /// </summary>
        static private bool ExecuteFind(Find find)
        {
            object oMissing = Type.Missing;
            object MatchCase = oMissing;
            object MatchWholeWord = oMissing;
            object MatchWildcards = oMissing;
            object MatchSoundsLike = oMissing;
            object MatchAllWordForms = oMissing;
            object Forward = true;
            object Wrap = WdFindWrap.wdFindContinue;
            object Format = oMissing;
            object ReplaceWith = oMissing;
            object Replace = oMissing;
            object MatchKashida = oMissing;
            object MatchDiacritics = oMissing;
            object MatchAlefHamza = oMissing;
            object MatchControl = oMissing;

            // Returns whether Word found a match.
            return find.Execute(ref oMissing, ref MatchCase, ref MatchWholeWord, ref MatchWildcards, ref MatchSoundsLike, ref MatchAllWordForms, ref Forward, ref Wrap, ref Format, ref ReplaceWith, ref Replace, ref MatchKashida, ref MatchDiacritics, ref MatchAlefHamza, ref MatchControl);
        }

       
        /// <summary>
        /// Reads the UILanguage value for Office 12, 14, 15 or 16 from the current user's registry
        /// key. Any other version, a missing value, or a failure in reading or casting leaves the
        /// 1033 default.
        /// </summary>
        internal static CultureInfo GetOutlookLanguage(int OutlookMajorVersion)
        {
            // default to English US if anything fails..
            int uiLocale = 1033;
            
            // for Outlook 2010
            if (OutlookMajorVersion == 14)
            {
                try
                {
                    // Get active UI language from registry.
                    IRegistryKey officeLanguageKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\14.0\Common\LanguageResources");   
                    // Both the key and the value must exist before the cast. A non-integer value
                    // throws and lands in the catch.
                    if (officeLanguageKey != null && officeLanguageKey.GetValue("UILanguage") != null)
                    {
                        uiLocale = (int)officeLanguageKey.GetValue("UILanguage");
                    }
                }
                catch (Exception e)
                {
                    // do nothing, default will be used.
                    logger.Warn("Failed to Get outlook language for outlook 2010.", e);
                }
            }
            // for outlook 2007
            else if (OutlookMajorVersion == 12)
            {
                try
                {
                    IRegistryKey officeLanguageKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\12.0\Common\LanguageResources");
                    if (officeLanguageKey != null && officeLanguageKey.GetValue("UILanguage") != null)
                    {
                        uiLocale = (int)officeLanguageKey.GetValue("UILanguage");
                    }
                }
                catch (Exception e)
                {
                    // do nothing, default will be used.
                    logger.Warn("Failed to Get outlook language for outlook 2007.", e);
                }
            }
            // for outlook 2013
            else if (OutlookMajorVersion == 15)
            {
                try
                {
                    // Get active UI language from registry. 
                    IRegistryKey officeLanguageKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\15.0\Common\LanguageResources");
                    if (officeLanguageKey != null && officeLanguageKey.GetValue("UILanguage") != null)
                    {
                        uiLocale = (int)officeLanguageKey.GetValue("UILanguage");
                    }
                }
                catch (Exception e)
                {
                    // do nothing, default will be used.
                    logger.Warn("Failed to Get outlook language for outlook 2013.", e);
                }
            }
            // for outlook 2016
            else if (OutlookMajorVersion == 16)
            {
                try
                {
                    // Get active UI language from registry.
                    IRegistryKey officeLanguageKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\16.0\Common\LanguageResources");
                    if (officeLanguageKey != null && officeLanguageKey.GetValue("UILanguage") != null)
                    {
                        uiLocale = (int)officeLanguageKey.GetValue("UILanguage");
                    }
                }
                catch (Exception e)
                {
                    // do nothing, default will be used.
                    logger.Warn("Failed to Get outlook language for outlook 2016.", e);
                }
            }
            
            // The CultureInfo is built from whichever locale number survived the branches above.
            return new CultureInfo(uiLocale);
        }

        /// <summary>
        /// Produces "tel:" followed by the number, two Resources.Comma separators and the passcode.
        /// </summary>
        static string SmartPhoneFormat = "tel:{0}" + Resources.Comma + Resources.Comma + "{1}";

        /// <summary>
        /// A null bridge does nothing. FormatInvitationText fills the four search strings, which
        /// RemoveFoundInvitationText then looks for in the body. Any exception is logged as a
        /// warning.
        /// </summary>
        private static void FindAndRemoveInvitationText(Microsoft.Office.Interop.Word.Document body, Microsoft.Office.Interop.Word.Range invitationText, ConferenceBridge confBridge)
        {
            string findAudioVideoText = string.Empty;
            string findNumberAndCode = string.Empty;
            string findSmartPhoneText = string.Empty;
            string findWebCollaborationText = string.Empty;
            try
            {
                if (confBridge != null)
                {
                    FormatInvitationText(confBridge, ref findAudioVideoText, ref findNumberAndCode, ref findSmartPhoneText, ref findWebCollaborationText);
                    RemoveFoundInvitationText(body, findAudioVideoText, findNumberAndCode, findSmartPhoneText, findWebCollaborationText);                  
                }
            }
            catch (Exception e)
            {
                logger.Warn("Failed to Find And Remove invitation text.", e);
            }

        }
     
        /// <summary>
        /// Returns true only when the text was found and the delete ran.
        /// </summary>
        private static bool RemoveFoundText(string findText, Range rng, Find fnd)
        {
            fnd.ClearFormatting();
            fnd.Text = findText;
            // if this text is found, then remove it.
            if (CollaborationItem.ExecuteFind(fnd))
            {
                object start = Missing.Value;
                object end = Missing.Value;
                // When fnd is rng.Find, a successful Execute moves rng onto the match, so this
                // Delete removes just the found text.
                rng.Delete(ref start, ref end);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the audio label, the number (described through contactNumberDisplayFormat when a
        /// description exists), a separator, the participant code label with ": ", the passcode,
        /// Resources.quot and two paragraph breaks.
        /// </summary>
        private static void AddPrimaryAccessNumber(Microsoft.Office.Interop.Word.Document body, Microsoft.Office.Interop.Word.Range invitationText, AccessNumber primary, string passcode)
        {
            invitationText.Font.Bold = 1;
            // Collapsing to the end leaves an empty range, so the next InsertAfter covers only new
            // text and the formatting that follows applies just to it.
            invitationText.Collapse(WdCollapseDirection.wdCollapseEnd);
            invitationText.InsertAfter(Resources.invitationAudioVideo);
            invitationText.Font.Bold = 0;
            invitationText.Collapse(WdCollapseDirection.wdCollapseEnd);
            invitationText.InsertAfter(string.IsNullOrEmpty(primary.Description) ? primary.Number : string.Format(Resources.contactNumberDisplayFormat, primary.Description, primary.Number));
            invitationText.Font.Bold = 0;
            invitationText.Collapse(WdCollapseDirection.wdCollapseEnd);
            // These inserts are not collapsed between them, so the range grows over all five
            // pieces and the following Bold = 0 covers them together.
            invitationText.InsertAfter(Resources.Comma);
            invitationText.InsertAfter(" ");
            invitationText.InsertAfter(Resources.invitationParticipantCode);
            invitationText.InsertAfter(":");
            invitationText.InsertAfter(" ");
            invitationText.Font.Bold = 0;
            invitationText.Collapse(WdCollapseDirection.wdCollapseEnd);
            invitationText.InsertAfter(passcode);
            invitationText.Font.Bold = 0;
            invitationText.Collapse(WdCollapseDirection.wdCollapseEnd);
            invitationText.InsertAfter(Resources.quot);
            invitationText.InsertParagraphAfter();
            invitationText.InsertParagraphAfter();
        }

        private static void AddSmartPhoneShortcut(Microsoft.Office.Interop.Word.Document body, Microsoft.Office.Interop.Word.Range invitationText, AccessNumber primary, string passcode)
        {
            invitationText.InsertAfter("\t");
            invitationText.InsertAfter(Resources.invitationSmartPhone);
            invitationText.Font.Bold = 0;
            invitationText.InsertAfter(" ");
            invitationText.Collapse(WdCollapseDirection.wdCollapseEnd);
            // For a cleaned number N and passcode P, this gives "tel:N" plus two separators and P.
            string numbersTagged = string.Format(SmartPhoneFormat, primary.Number.CleanNumber(), passcode);
            object address = numbersTagged;
            // Substring(4) drops the four-character "tel:" prefix, leaving the number and passcode
            // as the hyperlink's sub-address.
            object subAddress = numbersTagged.Substring(4);
            invitationText.InsertAfter(numbersTagged);
            invitationText.Font.Bold = 0;
            // After the collapse and insert, the range spans exactly the tel text. Its bounds are
            // taken before the paragraph break so the link covers only that text.
            object startSmartPhoneNameLable = invitationText.Start;
            object endSmartPhoneNameLable = invitationText.End;
            Microsoft.Office.Interop.Word.Range addressRange = body.Range(ref startSmartPhoneNameLable, ref endSmartPhoneNameLable);
            invitationText.InsertParagraphAfter();
            object oMissing = Type.Missing;
            object objNull = Missing.Value;
            // The link targets the full tel string and is laid over the inserted text.
            body.Hyperlinks.Add(addressRange, ref address, ref oMissing, ref oMissing, ref subAddress, ref objNull);
            invitationText.Collapse(WdCollapseDirection.wdCollapseEnd);
            invitationText.InsertParagraphAfter();
        }

        /// <summary>
        /// Does nothing for a null or empty address. A string that Uri cannot parse throws
        /// UriFormatException.
        /// </summary>
        private static void AddWebCollaborationLink(Microsoft.Office.Interop.Word.Document body, Microsoft.Office.Interop.Word.Range invitationText, string webCollabAddress)
        {
            if (!string.IsNullOrEmpty(webCollabAddress))
            {
                Uri webCollabUri = new Uri(webCollabAddress);
                // Keeps everything up to and including the host and drops the path and query. This
                // shortened form is the sub-address.
                string shortAddress = webCollabAddress.Substring(0, webCollabAddress.IndexOf(webCollabUri.Host) + webCollabUri.Host.Length);

                object address = webCollabAddress;
                object subAddress = shortAddress;

                invitationText.Font.Bold = 1;
                invitationText.InsertAfter(Resources.invitationWebCollaboration);
                invitationText.Font.Bold = 0;
                invitationText.InsertAfter(" ");
                invitationText.Collapse(WdCollapseDirection.wdCollapseEnd);
                invitationText.InsertAfter(webCollabAddress);
                invitationText.Font.Bold = 0;
                // The range now spans only the inserted URL, so the hyperlink covers the address
                // text alone.
                object startWebCollabLable = invitationText.Start;
                object endWebCollabLable = invitationText.End;
                Microsoft.Office.Interop.Word.Range addressRange = body.Range(ref startWebCollabLable, ref endWebCollabLable);
                invitationText.InsertParagraphAfter();
                object oMissing = Type.Missing;
                object objNull = Missing.Value;
                body.Hyperlinks.Add(addressRange, ref address, ref oMissing, ref oMissing, ref subAddress, ref objNull);
                invitationText.Collapse(WdCollapseDirection.wdCollapseEnd);
            }            
        }

        /// <summary>
        /// Adds nothing for a null or empty list. Otherwise it writes a bold heading and then a
        /// borderless two-column table with one row per number.
        /// </summary>
        private static void AddAlternateAccessNumbers(Microsoft.Office.Interop.Word.Document body, Range invitationText, List<AccessNumber> alternateNumbers)
        {
            if (alternateNumbers != null && alternateNumbers.Count > 0)
            {
                invitationText.Font.Bold = 1;
                invitationText.InsertAfter(Resources.invitationAlternateNumbers);
                invitationText.Font.Bold = 1;
                invitationText.InsertParagraphAfter();
                invitationText.Font.Bold = 0;
                invitationText.Collapse(WdCollapseDirection.wdCollapseEnd);
                object alternateNumberTableStart = invitationText.Start;
                object alternateNumberTableEnd = invitationText.End;
                Microsoft.Office.Interop.Word.Range alternateNumberTableRange = body.Range(ref alternateNumberTableStart, ref alternateNumberTableEnd);
                // The table starts at the collapsed end of the inserted text and has as many rows
                // as there are numbers, with two columns.
                Microsoft.Office.Interop.Word.Table alternativeTable = body.Tables.Add(alternateNumberTableRange, alternateNumbers.Count, 2);
                bool stripe = true;
                // The table's original background is captured so that alternate rows can return to
                // it.
                WdColor color = alternativeTable.Rows.Shading.BackgroundPatternColor;
                alternativeTable.ID = AlternateNumbersTableId;
                alternativeTable.Borders.InsideLineStyle = WdLineStyle.wdLineStyleNone;
                alternativeTable.Borders.OutsideLineStyle = WdLineStyle.wdLineStyleNone;
                alternativeTable.TopPadding = 2.0F;
                alternativeTable.BottomPadding = 2.0F;
                alternativeTable.AutoFitBehavior(WdAutoFitBehavior.wdAutoFitContent);
                
                alternateNumbers.Each((an, idx) =>
                {
                    // Word table rows are 1-based while idx starts at 0, so the first number goes
                    // to row 1.
                    int row = idx + 1;
                    // The stripe starts true, so rows 1, 3 and 5 get the fixed colour and rows 2
                    // and 4 keep the captured one.
                    alternativeTable.Rows[row].Shading.BackgroundPatternColor = stripe ? (WdColor)0xF3F3F3 : color;
                    stripe = !stripe;
                    alternativeTable.Cell(row, 1).Range.Text = an.Number;
                    alternativeTable.Cell(row, 2).Range.Text = an.Description;
                });

                // Collapses to the end so later inserts follow the table.
                invitationText.Collapse(WdCollapseDirection.wdCollapseEnd);
             }
        }       

        /// <summary>
        /// Matches phone numbers in the location text. A host item comes from a configured bridge;
        /// otherwise a participant item is built from the raw matches and any web URL. It returns
        /// null when nothing is found.
        /// </summary>
        public static CollaborationItem FindCollaborationItemFromLocation(AppointmentItem appointmentItem, bool checkForHost)
        {
            CollaborationItem ret = null;
            string locationData = appointmentItem.Location;
            if (!string.IsNullOrEmpty(locationData))
            {
                // Outlook 2003 doesn't support html in location field and by default Outlook 2007 too. the 
                // address was stripped out of the html.             
                List<MatchedElement> phoneNumbers = FindMatches(locationData);
                if (checkForHost)
                {
                    // Host detection accepts the sender or an unsent item. CreateCollaborationItem
                    // returns null when no bridge matches, which drops through to the participant
                    // path.
                    if (IsSender(appointmentItem) || IsAppointmentUnSent(appointmentItem))
                    {
                        ret = CreateCollaborationItem(FindMatchingConferenceBridgeInConfiguration(phoneNumbers), true, false);
                    }
                }
                if (ret == null)
                {
                    // Each matched element's CallElement is added unchanged as a conference bridge
                    // number.
                    CalledParty calledParty = new CalledParty(Resources.calledPartyConferenceName);
                    if (phoneNumbers.Count > 0)
                    {
                        foreach (MatchedElement phoneNumber in phoneNumbers)
                        {
                            calledParty.AddNumber(Resources.calledPartyConferenceBridge, phoneNumber.CallElement, true);
                        }
                    }
                    // The URL is looked for independently, so a location holding only a link still
                    // yields an item.
                    string webUrl = WebConference.FindUrl(locationData);
                    if (calledParty.Contacts.Count > 0 || !string.IsNullOrEmpty(webUrl))
                    {
                        // The party is null when no numbers were matched, leaving only the URL.
                        ret = new CollaborationItem(calledParty.Contacts.Count > 0 ? calledParty : null, webUrl, false, false);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// This mirrors FindConferenceBridgeFromTags but returns a CollaborationItem flagged as
        /// tagged.
        /// </summary>
        private static CollaborationItem FindCollaborationItemFromTags(AppointmentItem appointmentItem, bool checkForHost)
        {
            CollaborationItem ret = null;

            if (Bookmark == GetUserPropertyValue<string>(appointmentItem, InviteTag))
            {
                int accessNumberCount = GetUserPropertyValue<int>(appointmentItem, AccessNumberCountTag);
                string passcode = GetUserPropertyValue<string>(appointmentItem, PasscodeTag);
                if (string.IsNullOrEmpty(passcode))
                {
                    logger.Error("Passcode tag not found in appointment.");
                }
                else if (accessNumberCount <= 0)
                {
                    logger.Error("Invitation bookmark was found, but access number count was : " + accessNumberCount);
                }
                else
                {
                    List<AccessNumber> accessNumbers = new List<AccessNumber>();
                    AddAccessNumbers(appointmentItem, accessNumberCount, accessNumbers);
                    if (accessNumbers.Count > 0)
                    {
                        if (checkForHost)
                        {
                            if (CollaborationItem.IsSender(appointmentItem) || CollaborationItem.IsAppointmentUnSent(appointmentItem))
                            {
                                // The host item uses the configured bridge, so its contacts carry
                                // the host code rather than the stored passcode.
                                ret = CreateCollaborationItem(FindMatchingConferenceBridgeInConfiguration(accessNumbers, passcode), true, true);
                            }
                        }
                        // we didn't find a host, so we'll assume its a participant and compose a bridge out of the tags.
                        if (ret == null)
                        {
                            string url = GetUserPropertyValue<string>(appointmentItem, WebCollabTag);
                            // The participant item uses the passcode and URL that were stored on
                            // the appointment.
                            ret = CreateCollaborationItem(new ConferenceBridge("Temp", passcode, accessNumbers, url), false, true);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Appends one AccessNumber for each index from 0 to count-1 that has a number. Missing
        /// indexes are logged and skipped, so the list can be shorter than count.
        /// </summary>
        private static void AddAccessNumbers(AppointmentItem appointmentItem, int count, List<AccessNumber> accessNumbers)
        {
            for (int i = 0; i < count; i++)
            {
                string description = GetUserPropertyValue<string>(appointmentItem, string.Format(AccessNumberDescTagFormat, i));
                string number = GetUserPropertyValue<string>(appointmentItem, string.Format(AccessNumberTagFormat, i));
                if (!string.IsNullOrEmpty(number))
                {
                    // Rebuilt numbers are never marked as default, and the description may be
                    // null.
                    accessNumbers.Add(new AccessNumber(number, description, false));
                }
                else
                {
                    logger.Error("No telephone number found at index: " + i);
                }
            }
        }

        /// <summary>
        /// Returns default(T) when the property is missing or its value is null, for example 0 for
        /// a missing count and null for a missing string.
        /// </summary>
        private static T GetUserPropertyValue<T>(AppointmentItem appointmentItem, string propertyName)
        {
            T val = default(T);
            UserProperty up = appointmentItem.UserProperties[propertyName];
            if (up != null && up.Value != null)
            {
                // This is a direct cast, so a stored value of a different type, such as text read
                // as int, throws InvalidCastException.
                val = (T)up.Value;
            }
            return val;
        }

        /// <summary>
        /// Missing properties are ignored.
        /// </summary>
        private static void DeleteUserProperty(AppointmentItem appointmentItem, string propertyName)
        {
            UserProperty up = appointmentItem.UserProperties[propertyName];
            if (up != null)
            {
                up.Delete();
            }
        }

        /// <summary>
        /// checks amongst multiple conference bridge and finds a matching conference bridge based on number from Outlook.
        /// </summary>
        /// <param name="elms">List of conference bridges detected from invitation.</param>
        private static ConferenceBridge FindMatchingConferenceBridgeInConfiguration(List<MatchedElement> elms)
        {
            ConferenceBridge ret = null;
            if (elms != null && elms.Count > 0)
            {
                // The static override wins over the global configuration.
                ConferenceConfiguration config = ConferenceConfiguration ?? ConferenceConfiguration.Configuration;
                if (config != null && config.ConferenceBridges.Count > 0)
                {
                    foreach (MatchedElement elm in elms)
                    {
                        // We combine the numberes with the host code or the participant code to get a unique conference bridge.
                        // it has delimiter since we need to split the number and code (which was combined).
                        string[] numberAndPasscode = elm.CallElement.Split(new[] { "," }, 2, StringSplitOptions.None);
                        // Elements without a comma split into one part and are skipped. Split with
                        // a limit of 2 keeps later commas in the code, so "555,12,3" gives "555"
                        // and "12,3".
                        if (numberAndPasscode.Length == 2)
                        {
                            // The first element that matches a configured bridge ends the search.
                            if ((ret = config.GetConferenceBridge(numberAndPasscode[0], numberAndPasscode[1])) != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// checks amongst multiple conference bridge and finds a matching conference bridge based on number from Outlook.
        /// </summary>
        /// <param name="numbers">list of numbers</param>
        /// <param name="passcode">passcode to match</param>
        private static ConferenceBridge FindMatchingConferenceBridgeInConfiguration(List<AccessNumber> numbers, string passcode)
        {
            ConferenceBridge ret = null;
            // This needs at least one number and a non-empty passcode.
            if ((numbers != null) && (numbers.Count > 0) && !string.IsNullOrEmpty(passcode))
            {
                ConferenceConfiguration config = ConferenceConfiguration ?? ConferenceConfiguration.Configuration;
                if (config != null && config.ConferenceBridges.Count > 0)
                {
                    foreach (AccessNumber number in numbers)
                    {
                        // Each stored number is tried with the same passcode, and the first
                        // configured match is returned.
                        if ((ret = config.GetConferenceBridge(number.Number, passcode)) != null)
                        {
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        private static List<MatchedElement> FindMatches(string text)
        {
            // Matching uses the configured locale first.
            OutlookLocale locale = CollaborationItem.Locale ?? new OutlookLocale();
            List<MatchedElement> phoneNumbers = MatchedElement.FindElements(text, new MatchingProperties(locale));
            // if there were no matches, try US/Canada.
            if (phoneNumbers.Count == 0 && locale.CountryCode != "1")
            {
                // When the first pass found nothing, the text is rematched once with country code
                // "1". This retry is skipped when that was already the locale.
                locale = new OutlookLocale("1");
                phoneNumbers = MatchedElement.FindElements(text, new MatchingProperties(locale));
            }
            return phoneNumbers;
        }

        /// <summary>
        /// Creates CollaborationItem from conference bridge.
        /// </summary>
        /// <param name="bridgeDetails">conference bridge</param>
        /// <param name="isHost">Indicates if its for Host.</param>
        /// <param name="isTagged">Indicates if this was created from a tagged invitation.</param>
        /// <returns>CollaborationItem</returns>
        private static CollaborationItem CreateCollaborationItem(ConferenceBridge bridgeDetails, bool isHost, bool isTagged)
        {
            CollaborationItem collabItem = null;
            // A null bridge or one without access numbers yields null. Callers rely on that to
            // fall back to the participant path.
            if ((bridgeDetails != null) && (bridgeDetails.AccessNumbers.Count > 0))
            {
                CalledParty calledParty = new CalledParty(Resources.calledPartyConferenceName);

                foreach (AccessNumber number in bridgeDetails.AccessNumbers)
                {
                    // Example: number 555-0100 with host code 99 and passcode 12 gives
                    // "555-0100,99" for a host and "555-0100,12" otherwise. This comma form is
                    // what the matcher splits again.
                    calledParty.AddNumber(number.Description, number.Number + "," + (isHost ? bridgeDetails.HostCode : bridgeDetails.PassCode), true);
                }

                string url = bridgeDetails.WebCollaborationUrl;
                // A host gets the host web URL only when one is set, and otherwise the normal one.
                if (isHost && !string.IsNullOrEmpty(bridgeDetails.HostWebCollaborationUrl))
                {
                    url = bridgeDetails.HostWebCollaborationUrl;
                }
                collabItem = new CollaborationItem(calledParty, url, isHost, isTagged);
            }
            return collabItem;
        }

        /// <summary>
        /// Returns true only when the boolean property below is true and the entry ID it resolves
        /// matches the current user's address, compared case-insensitively. Any failure is logged
        /// and gives false.
        /// </summary>
        private static bool IsSender(AppointmentItem ai)
        {
            bool isHost = false;
            try
            {
                if (ai != null && ai.PropertyAccessor != null)
                {
                    // A missing or non-boolean property becomes null through the as cast and
                    // yields false.
                    bool? isSender = ai.PropertyAccessor.GetProperty(@"http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8229000B") as bool?;
                    if (isSender.HasValue && isSender.Value)
                    {
                        object entryId = ai.PropertyAccessor.GetProperty(@"http://schemas.microsoft.com/mapi/proptag/0x00410102");                        
                        // The binary value is turned into a string entry ID so the Session can
                        // resolve it to an address entry.
                        string organizerOutlookID = ai.PropertyAccessor.BinaryToString(entryId);
                        AddressEntry aer = ai.Session.GetAddressEntryFromID(organizerOutlookID);
                        if (aer != null && aer.Address.ToUpper().Equals(ai.Session.CurrentUser.Address.ToUpper()))
                        {
                            isHost = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("IsConferenceHost failure.", e);
            }
            return isHost;
        }
       
        /// <summary>
        /// Returns true when the same boolean property is false and the stored entry ID resolves to
        /// no address entry or one with an empty address.
        /// </summary>
        private static bool IsAppointmentUnSent(AppointmentItem ai)
        {
            bool isUnSent = false;
            try
            {
                if (ai != null && ai.PropertyAccessor != null)
                {
                    bool? isSent = ai.PropertyAccessor.GetProperty(@"http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8229000B") as bool?;
                   
                    // The local is named isSent, but it reads the same property as IsSender; only
                    // the false case continues.
                    if (isSent.HasValue && !isSent.Value)
                    {
                        object entryId = ai.PropertyAccessor.GetProperty(@"http://schemas.microsoft.com/mapi/proptag/0x00410102");
                        if (entryId != null)
                        {
                            string organizerOutlookID = ai.PropertyAccessor.BinaryToString(entryId);  
                            AddressEntry aer = ai.Session.GetAddressEntryFromID(organizerOutlookID);
                            // A null entry ID leaves the result false. Only an unresolved or
                            // address-less organizer counts as unsent.
                            if (aer == null || string.IsNullOrEmpty(aer.Address))
                            {
                                isUnSent = true;
                            }                                                      
                        }                       
                    }
                }
            }
            catch (Exception e)
            {
                logger.Debug(e);
                // Unlike IsSender, any exception here counts the item as unsent, which lets host
                // matching go ahead.
                isUnSent = true;
            }
            return isUnSent;
        }
    }
}
