namespace VALTETIA.OutlookAddinCommon
{
    using System;
    using System.Reflection;
    using Galdevia.Collaboration.ConferenceBridgeConfiguration;
    using Microsoft.Office.Interop.Outlook;
    using Microsoft.Office.Interop.Word;
    using VALTETIA.Extensions;
    using VALTETIA.Languages.Properties;

    /// <summary>
    /// The invitation text in the appointment's body, written through its Word editor: the
    /// primary number and passcode, the smartphone link, the web link and the other numbers. The
    /// text written is bookmarked, so it can be taken out again whole.
    /// </summary>
    public partial class CollaborationItem
    {
        /// <summary>
        /// Writes nothing when there is no Word editor or no access number.
        /// </summary>
        private static void ComposeInvitationText(AppointmentItem appointmentItem, ConferenceBridge bridgeDetails)
        {
            Document body = appointmentItem.GetInspector.WordEditor as Document;
            if (body == null || bridgeDetails.AccessNumbers.Count == 0)
            {
                logger.Warn("No invitation text written: no body editor or no access number.");
                return;
            }

            AccessNumber primary = PrimaryAccessNumber(bridgeDetails);
            // The invitation is written at the end-of-document bookmark. Its start is read before
            // the paragraph break is inserted, so the invitation's own bookmark also covers that
            // break.
            object endOfDocument = BookmarkEndofdoc;
            Range invitationText = body.Bookmarks.Item(ref endOfDocument).Range;
            object start = invitationText.Start;
            invitationText.InsertParagraphAfter();
            // Collapsing to the end makes the sections that follow write after the new paragraph
            // rather than replace it.
            invitationText.Collapse(WdCollapseDirection.wdCollapseEnd);

            AddPrimaryAccessNumber(body, invitationText, primary, bridgeDetails.PassCode);
            AddSmartPhoneShortcut(body, invitationText, primary, bridgeDetails.PassCode);
            AddWebCollaborationLink(body, invitationText, bridgeDetails.WebCollaborationUrl);
            // The primary number is left out of the others by reference, so it is listed only
            // once.
            AddAlternateAccessNumbers(body, invitationText, bridgeDetails.AccessNumbers.FindAll(n => n != primary));

            // The end is read only after every section is written, so the bookmark spans the whole
            // invitation.
            object end = invitationText.End;
            object invitation = body.Range(ref start, ref end);
            body.Bookmarks.Add(Bookmark, ref invitation);
        }

        /// <summary>
        /// Takes out the bookmarked invitation; without the bookmark, as in a received invitation,
        /// the text written for the appointment's bridge is searched for and taken out.
        /// </summary>
        private static void RemoveInvitationText(AppointmentItem appointmentItem, int OutlookMajorVersion)
        {
            Document body = appointmentItem.GetInspector.WordEditor as Document;
            if (body == null)
            {
                return;
            }

            // The alternate-numbers table is found by its ID and deleted on its own, before the
            // bookmarked text.
            foreach (Table table in body.Tables)
            {
                if (table.ID == AlternateNumbersTableId)
                {
                    table.Delete();
                }
            }

            if (body.Bookmarks.Exists(Bookmark))
            {
                object name = Bookmark;
                Bookmark invitation = body.Bookmarks.Item(ref name);
                // Missing unit and count make Delete take out the whole range.
                object unit = Missing.Value;
                object count = Missing.Value;
                invitation.Range.Delete(ref unit, ref count);
                invitation.Delete();
            }
            else
            {
                // Without the bookmark, the whole content is searched for the text formatted from
                // the item's bridge.
                FindAndRemoveInvitationText(body, body.Content, FindConferenceBridge(appointmentItem, true));
            }
        }

        /// <summary>
        /// The lines of the invitation as they read once written, links showing their display text.
        /// </summary>
        private static void FormatInvitationText(ConferenceBridge confBridge, ref string findAudioVideoText, ref string findNumberAndCode, ref string findSmartPhoneText, ref string findWebCollaborationText)
        {
            // When there is no access number, the ref strings are left as passed in.
            AccessNumber primary = PrimaryAccessNumber(confBridge);
            if (primary == null)
            {
                return;
            }

            findAudioVideoText = Resources.invitationAudioVideo;
            findNumberAndCode = (string.IsNullOrEmpty(primary.Description) ? primary.Number : string.Format(Resources.contactNumberDisplayFormat, primary.Description, primary.Number))
                + Resources.Comma + Space + Resources.invitationParticipantCode + Colon + Space + confBridge.PassCode + Resources.quot;
            // Only the formatted smartphone link from its fifth character on is searched for.
            findSmartPhoneText = Tab + Resources.invitationSmartPhone + Space + string.Format(SmartPhoneFormat, primary.Number.CleanNumber(), confBridge.PassCode).Substring(4);

            string url = confBridge.WebCollaborationUrl;
            if (!string.IsNullOrEmpty(url))
            {
                string host = new Uri(url).Host;
                findWebCollaborationText = Resources.invitationWebCollaboration + Space + url.Substring(0, url.IndexOf(host) + host.Length);
            }
        }

        private static void RemoveFoundInvitationText(Document body, string findAudioVideoText, string findNumberAndCode, string findSmartPhoneText, string findWebCollaborationText)
        {
            // Empty lines are skipped. Each search runs over the whole content again.
            foreach (string text in new[] { findAudioVideoText, findNumberAndCode, findSmartPhoneText, findWebCollaborationText })
            {
                if (!string.IsNullOrEmpty(text))
                {
                    Range range = body.Content;
                    RemoveFoundText(text, range, range.Find);
                }
            }
        }

        /// <summary>
        /// The default access number, else the first.
        /// </summary>
        private static AccessNumber PrimaryAccessNumber(ConferenceBridge bridge)
        {
            // Null only when the bridge has no access numbers.
            return bridge.AccessNumbers.Find(n => n.IsDefault) ?? (bridge.AccessNumbers.Count > 0 ? bridge.AccessNumbers[0] : null);
        }
    }
}
