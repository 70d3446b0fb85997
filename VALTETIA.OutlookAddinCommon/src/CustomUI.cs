/*
 * Implements Outlook's ribbon extensibility: GetCustomUI returns ribbon XML read from embedded
 * resources, and the other public methods answer the callbacks that XML names for visibility,
 * enablement, labels, tips, images, dynamic menus and clicks. State is shared through the ribbon
 * handle stored by OnRibbonLoad, a task manager that resolves callable parties for an inspector,
 * selection or contact card, and a Hashtable caching conference details per Inspector or active
 * Explorer. Visibility callbacks fill that cache, later label, content and action callbacks read
 * it, and the Clean overloads drop entries. Menu buttons carry a phone URI, web URL or combined
 * "both" tag that OnButtonAction dispatches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Office.Core;
using log4net;
using System.Reflection;
using System.IO;
using System.Security;
using stdole;
using System.Windows.Forms;
using VALTETIA.Languages;
using VALTETIA.UserControls;
using VALTETIA.Common;
using VALTETIA.OfficeAddinCommon;
using Galdevia.Collaboration.SystemWrappers;
using Galdevia.Collaboration.ApplicationInterface;
using Galdevia.Collaboration.CustomMatching;
using Galdevia.Collaboration.ApplicationConfiguration;
using Microsoft.Office.Interop.Outlook;
using Galdevia.Collaboration.ConferenceBridgeConfiguration;
using VALTETIA.OutlookAddinCommon.Extensions;

namespace VALTETIA.OutlookAddinCommon
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class CustomUI : IRibbonExtensibility
    {
        /// <summary>
        /// The owning add-in, set once in the constructor; callbacks reach the Outlook Application,
        /// the OutlookHelper and MajorVersion through it.
        /// </summary>
        protected OutlookAddinCommon AddIn { get; private set; }
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// XML character reference for a carriage return; supertip text is placed inside an XML
        /// attribute, so BuildSuperTip uses this instead of a raw line break.
        /// </summary>
        private const string NewLine = "&#13;";
        /// <summary>
        /// Button ids are this prefix plus a counter, e.g. CallButtonId1, CallButtonId2; the
        /// counter restarts in each generated menu.
        /// </summary>
        private const string CallButtonIdFormat = "CallButtonId{0}";
        /// <summary>
        /// Placeholders: {0} id, {1} label, {2} supertip, {3} screentip, {4} tag. Office calls back
        /// OnButtonAction and GetMakeCallMenuImage by name, so both must stay public with these
        /// names, and the tag must hold what OnButtonAction parses.
        /// </summary>
        private const string CallButtonFormat = @"<button id=""{0}"" label=""{1}"" onAction=""OnButtonAction"" getImage=""GetMakeCallMenuImage"" supertip=""{2}"" screentip=""{3}"" tag=""{4}""/>";
        /// <summary>
        /// Same layout as the call button but with no image callback; used for web-collaboration
        /// and combined phone-plus-web entries.
        /// </summary>
        private const string WebCollabButtonFormat = @"<button id=""{0}"" label=""{1}"" onAction=""OnButtonAction"" supertip=""{2}"" screentip=""{3}"" tag=""{4}""/>";
        /// <summary>
        /// The tag {4} holds a bridge index that OnAddConferenceDetailsButtonAction parses back
        /// with int.Parse.
        /// </summary>
        private const string AddConferenceDetailsButtonFormat = @"<button id=""{0}"" label=""{1}"" onAction=""OnAddConferenceDetailsButtonAction"" supertip=""{2}"" screentip=""{3}"" tag=""{4}""/>";
        /// <summary>
        /// A single disabled entry shown in the call menu when no contact numbers are known;
        /// formatted once in the constructor.
        /// </summary>
        private const string DisabledButtonForamt = @"<button id=""DisabledButtton"" label=""{0}"" enabled=""false"" getImage=""GetMakeCallMenuImage"" />";
        /// <summary>
        /// {0} must be unique within one menu; GetMultipleAddConferenceDetailsContent passes 1
        /// because it emits one separator.
        /// </summary>
        private const string MenuSeparatorFormat = @"<menuSeparator id=""menusep{0}"" title=""{1}"" />";
        /// <summary>
        /// Dynamic menu content must be a menu element in the customui namespace; every generated
        /// button list is wrapped in this.
        /// </summary>
        private const string DynamicMenuFormat = "<menu xmlns=\"http://schemas.microsoft.com/office/2006/01/customui\" >{0}</menu>";

        /// <summary>
        /// Null until OnRibbonLoad runs; Clean, AppointmentItemPropertyChange and the add/remove
        /// button actions call Invalidate on it, so they depend on that load having happened.
        /// </summary>
        private Microsoft.Office.Core.IRibbonUI ribbon;
        /// <summary>
        /// Tasks are started in IsCommunicateGroupVisible and their results read by
        /// GetCallContactContent, the screentip and the supertip callbacks, and removed by Clean.
        /// </summary>
        private CalledPartyLookupTaskManager taskManager;
        /// <summary>
        /// Keys are Inspector objects or the active Explorer, values CollaborationItem or null; a
        /// null value is stored when a lookup finds nothing, and the Hashtable indexer returns null
        /// for a missing key, so reads never throw for absent windows.
        /// </summary>
        private Hashtable collaborationItems;
        private List<AppointmentItem> appointmentItems;
        /// <summary>
        /// Pre-formatted disabled button XML reused whenever a called party has no usable contacts.
        /// </summary>
        private readonly string NoDevicesButton;
        /// <summary>
        /// SetupLanguagePack runs first so the localized resource string read for NoDevicesButton
        /// below comes after the language pack is set up.
        /// </summary>
        public CustomUI(OutlookAddinCommon addin)
        {
            LangUtils.SetupLanguagePack();
            AddIn = addin;
            this.taskManager = new CalledPartyLookupTaskManager(this.AddIn);
            this.collaborationItems = new Hashtable();
            this.appointmentItems = new List<AppointmentItem>();
            NoDevicesButton = string.Format(DisabledButtonForamt, VALTETIA.Languages.Properties.Resources.menuNoDevices);
        }

        /// <summary>
        /// Drops everything held for a closing inspector: passes its appointment to the
        /// AppointmentItem overload, forces the ribbon to re-query its callbacks, removes the
        /// lookup task and the cached conference details.
        /// </summary>
        public void Clean(Inspector i)
        {
            AppointmentItem ai = AppointmentItemExtractor.GetAppointmentItem(i);
            this.Clean(ai);
            this.ribbon.Invalidate();
            this.taskManager.Remove(i);
            if (this.collaborationItems.Contains(i)) this.collaborationItems.Remove(i);
        }

        /// <summary>
        /// Explorer counterpart of the inspector cleanup; there is no appointment to clean, only
        /// the ribbon refresh, task and cache entry.
        /// </summary>
        public void Clean(Explorer e)
        {
            this.ribbon.Invalidate();
            this.taskManager.Remove(e);
            if (this.collaborationItems.Contains(e))
                this.collaborationItems.Remove(e);
        }


        /// <summary>
        /// Resolves the inspector's appointment and hands it to CreateNewAppointment; the extractor
        /// decides what is returned for non-appointment items.
        /// </summary>
        public void CreateNewItem(Inspector inspector)
        {
            AppointmentItem ai = AppointmentItemExtractor.GetAppointmentItem(inspector);
            this.CreateNewAppointment(ai);
        }

        

        #region IRibbonExtensibility Members

        /// <summary>
        /// Maps an Office ribbon ID to an embedded XML resource; mail read, appointment, contact,
        /// explorer and contact-card layers each have their own file. Any other ID is logged at
        /// debug level and gets an empty string.
        /// </summary>
        public virtual string GetCustomUI(string ribbonID)
        {
            string ribbonXML = string.Empty;

            switch (ribbonID)
            {
                case "Microsoft.Outlook.Mail.Read":
                    ribbonXML = GetResourceText("VALTETIA.OutlookAddinCommon.CustomUIs.TabReadMessage.xml");
                    break;

                case "Microsoft.Outlook.Appointment":
                   ribbonXML = GetResourceText("VALTETIA.OutlookAddinCommon.CustomUIs.TabAppointment.xml");
                    break;

                case "Microsoft.Outlook.Contact":
                    ribbonXML = GetResourceText("VALTETIA.OutlookAddinCommon.CustomUIs.TabContact.xml");
                    break;
                case "Microsoft.Outlook.Explorer":
                    ribbonXML = GetResourceText("VALTETIA.OutlookAddinCommon.CustomUIs.TabExplorer.xml");
                     break;

                case "Microsoft.Mso.IMLayerUI":
                    ribbonXML = GetResourceText("VALTETIA.OutlookAddinCommon.CustomUIs.IMLayerUI.xml");
                    break;

                default:
                    logger.Debug("Ribbon UI ID not handled:" + ribbonID);
                    break;
            }

            return ribbonXML;
        }

        #endregion

        #region IRibbonExtensibility Implementation
        /// <summary>
        /// Office passes the ribbon object here on load; storing it is what allows later Invalidate
        /// calls to refresh the callbacks.
        /// </summary>
        public void OnRibbonLoad(IRibbonUI ribbonUI)
        {
            ribbon = ribbonUI;
        }

        /// <summary>
        /// Inspector-only fallback that scans the open appointment for conference details and
        /// caches the result under that inspector even when it is null; returns true only when
        /// details were found. Selections and other contexts return false without touching the
        /// cache.
        /// </summary>
        private bool AddCollaborationDetails(IRibbonControl control)
        {
            if (control != null && control.Context != null && control.Context is Inspector)
            {
                Inspector inspector = control.Context as Inspector;
                if (inspector.CurrentItem is AppointmentItem)
                {
                    AppointmentItem aitem = inspector.CurrentItem as AppointmentItem;
                    CollaborationItem item = CollaborationItem.FindCollaborationDetails(aitem, true);
                    collaborationItems[inspector] = item;
                    return item != null;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the cache only, never scans an item. An inspector context is looked up by the
        /// inspector itself; a selection is looked up by the active Explorer, and only when its
        /// first item (Outlook collections are 1-based) is an appointment. Any exception is logged
        /// and null returned.
        /// </summary>
        private CollaborationItem GetCollaborationItemFromControl(IRibbonControl control)
        {
            CollaborationItem item = null;
            try
            {
                if (control != null && control.Context != null)
                {
                    if (control.Context is Inspector)
                    { 
                        item = this.collaborationItems[(Inspector)control.Context] as CollaborationItem;
                    }
                    else if (control.Context is Selection)
                    {
                        Selection selection = control.Context as Selection;
                        if (selection[1] != null && selection[1] is AppointmentItem)
                        {
                            item = this.collaborationItems[this.AddIn.Application.ActiveExplorer()] as CollaborationItem;
                        }
                    }
                    
                }
            }
            catch (System.Exception e)
            {
                logger.Error("Exception Messge= " + e.Message + "\nStack trace = " + e.StackTrace + "\n Inner exception=" + e.InnerException + "\nSource =" 
                    + e.Source + "\nTargetSite = " + e.TargetSite);
            }
            return item;
        }

        /// <summary>
        /// Always returns true, so the group stays visible; the call is used to start a
        /// called-party lookup for the current context. IsSenderCurrentUser is false for anything
        /// but an inspector, so selections and contact cards always get a task, while an inspector
        /// showing the user's own sent item does not.
        /// </summary>
        public bool IsCommunicateGroupVisible(IRibbonControl control)
        {
            bool returnValue = true;
            try
            {
                if (IsSenderCurrentUser(control) == false && control != null && control.Context != null)
                {
                    if (control.Context is Inspector)
                    {
                        this.taskManager.CreateTask(control.Context as Inspector);
                    }
                    else if (control.Context is Selection)
                    {
                        this.taskManager.CreateTask(control.Context as Selection);
                    }
                    else if (this.AddIn.OutlookHelper.IsIMsoContactCard(control))
                    {
                        AddressEntry addressEntry = this.AddIn.OutlookHelper.GetAddressEntry(control, this.AddIn);
                        if (addressEntry != null) this.taskManager.CreateTask(addressEntry);
                    }
                }
            }
            catch (System.Exception e)
            {
                logger.Error("Exception Messge= " + e.Message + "\nStack trace = " + e.StackTrace + "\n Inner exception=" + e.InnerException + "\nSource =" 
                    + e.Source + "\nTargetSite = " + e.TargetSite);
            }
            return returnValue;
        }

        /// <summary>
        /// Always returns true; for an appointment inspector it re-scans the appointment and
        /// overwrites the cached entry, logging a warning first if one was already cached for that
        /// inspector.
        /// </summary>
        public bool IsCommunicateGroupForAppointmentVisible(IRibbonControl control)
        {
            try
            {
                if (control != null && control.Context != null && control.Context is Inspector)
                {
                    Inspector inspector = control.Context as Inspector;
                    if (inspector.CurrentItem != null && inspector.CurrentItem is AppointmentItem)
                    {
                        AppointmentItem aitem = inspector.CurrentItem as AppointmentItem;
                        CollaborationItem item = GetCollaborationItemFromControl(control);
                        if (item != null)
                        {
                            logger.Warn(
                                "There should not be a collaboration item associated with this inspector, but there is. It will be overwritten.");
                        }
                        item = CollaborationItem.FindCollaborationDetails(aitem, true);
                        collaborationItems[inspector] = item;
                    }
                }
            }
            catch (System.Exception e)
            {
                logger.Error("Exception Messge= " + e.Message + "\nStack trace = " + e.StackTrace + "\n Inner exception=" + e.InnerException + "\nSource ="
                    + e.Source + "\nTargetSite = " + e.TargetSite);
            }
            return true;
        }

        public string GetCommunicateGroupLabel(IRibbonControl control)
        {
            return VALTETIA.Languages.Properties.Resources.collaborationRibbonGroup;
        }

        /// <summary>
        /// Resolves the called party for the current context (inspector and selection from the task
        /// manager, contact card through the private GetCalledParty) and renders it as menu XML. A
        /// null control or unknown context yields the disabled no-devices menu; an exception yields
        /// an empty string.
        /// </summary>
        public string GetCallContactContent(IRibbonControl control)
        {
            string returnValue = string.Empty;
            try
            {
                CalledParty calledParty = null;
                if (control != null && control.Context != null)
                {
                    if (control.Context is Inspector)
                    {
                        calledParty = taskManager.GetCalledParty(control.Context as Inspector);
                    }
                    else if (control.Context is Selection)
                    {
                        calledParty = taskManager.GetCalledParty(control.Context as Selection);
                    }
                    else if (AddIn.OutlookHelper.IsIMsoContactCard(control))
                    {
                        calledParty = this.GetCalledParty(control);
                    }
                }
                returnValue = GetCallContactContent(calledParty);
            }
            catch(System.Exception e) 
            {
                logger.Error("GetCallContactContent failed", e);
            }

            return returnValue;
        }

        /// <summary>
        /// Looks up the address entry id in the task manager cache first; on a miss the called
        /// party is built directly from the Outlook address entry, otherwise from the cached entry.
        /// </summary>
        private CalledParty GetCalledParty(IRibbonControl control)
        {
            CalledParty calledParty = null;
            string addressEntryId = this.AddIn.OutlookHelper.GetAddressEntryID(control, this.AddIn);
            logger.Debug("Attempting to fetch the addressentry from cache");
            AddressEntry addressEntry = this.taskManager.GetAddressEntryFromCache(addressEntryId);
            if (addressEntry == null)
            {
                logger.Debug("Failed to fetch the address entry from cache, constructing called party using Outlook api's ");
                AddressEntry outlookAddressEntry = this.AddIn.OutlookHelper.GetAddressEntry(control, this.AddIn);
                calledParty = this.AddIn.GetCalledPartyFromOutlookObject(outlookAddressEntry);
            }
            else
            {
                logger.DebugFormat("Sucessfully fetched the address entry from cache");
                calledParty = this.taskManager.GetCalledPartyFromCache(addressEntry);
            }
            return calledParty;
        }

        /// <summary>
        /// Emits one call button per contact: label and supertip are the contact's string form,
        /// screentip the escaped display name, tag the escaped URI. Two contacts give CallButtonId1
        /// and CallButtonId2. A null party, empty display name or zero contacts gives only the
        /// disabled no-devices button; the result is always wrapped in a menu element.
        /// </summary>
        protected string GetCallContactContent(CalledParty calledParty)
        {
            StringBuilder paramSB = new StringBuilder();
            if (calledParty != null &&
                !string.IsNullOrEmpty(calledParty.DisplayName) &&
                calledParty.Contacts.Count > 0)
            {
                int i = 0;
                string id;
                string paramName;
                foreach (var param in calledParty.Contacts)
                {
                    //Creating button id based on record count.By default it is unique.
                    id = string.Format(CustomUI.CallButtonIdFormat, (++i).ToString());
                    //Replacing tags in button label and screen tip.
                    paramName = SecurityElement.Escape(calledParty.DisplayName);
                    paramSB.Append(string.Format(CustomUI.CallButtonFormat, id, EscapeXml(param), EscapeXml(param), paramName, EscapeXml(param.Uri)));
                }
            }
            else
            {
                paramSB.Append(NoDevicesButton);
            }

            return string.Format(CustomUI.DynamicMenuFormat, paramSB.ToString());
        }

        /// <summary>
        /// The tag arrives as plain text because Office's XML parsing undoes the escaping applied
        /// when the menu was built. A "both" tag must split into exactly three parts, e.g.
        /// "both|A|B" dials A and opens B; any other split count falls through to the single-value
        /// handling below.
        /// </summary>
        public void OnButtonAction(IRibbonControl control)
        {
            try
            {
                if (control != null
                    && !string.IsNullOrEmpty(control.Tag))
                {
                    if (control.Tag.StartsWith("both"))
                    {
                        string[] uri = control.Tag.Split('|');
                        if (uri.Length == 3)
                        {
                            string telephoneUri = uri[1];
                            string webConferenceUri = uri[2];
                            Utility.MakeCall(telephoneUri);
                            WebCollaboration.StartWebCollaborationAsync(webConferenceUri);
                            return;
                        }
                    }
                    // A tag recognised as a URL opens web collaboration; anything else is treated
                    // as a phone URI and dialed.
                    if (WebConference.IsUrl(control.Tag))
                    {
                        WebCollaboration.StartWebCollaborationAsync(control.Tag);
                    }
                    else
                    { 
                        Utility.MakeCall(control.Tag);
                    }
                }
            }
            catch (System.Exception e)
            {
                logger.Error("OnButtonAction failure:", e);
            }
        }

        public string GetCallContactLabel(IRibbonControl control)
        {
            return VALTETIA.Languages.Properties.Resources.ribbonCallContact;
        }

        /// <summary>
        /// Starts with the contact-not-found text and replaces it with the display name only for
        /// inspector contexts whose lookup produced a non-empty name.
        /// </summary>
        public string GetCallContactScreentip(IRibbonControl control)
        {
            CalledParty calledParty = null;
            string screenTip = VALTETIA.Languages.Properties.Resources.errorContactNotFound;
            if (control != null && control.Context != null && control.Context is Inspector)
            {
                    calledParty = this.taskManager.GetCalledParty(control.Context as Inspector);
                if (calledParty != null && !string.IsNullOrEmpty(calledParty.DisplayName))
                {
                    screenTip = calledParty.DisplayName;
                }
            }

            return screenTip; 
        }

        /// <summary>
        /// Empty unless an inspector context has a resolved name, which is inserted into the
        /// localized supertip format.
        /// </summary>
        public string GetCallContactSupertip(IRibbonControl control)
        {
            string supertip = string.Empty;
            if (control != null && control.Context != null && control.Context is Inspector)
            {
                CalledParty calledParty = this.taskManager.GetCalledParty(control.Context as Inspector);
                if (calledParty != null && !string.IsNullOrEmpty(calledParty.DisplayName))
                {
                    supertip = string.Format(VALTETIA.Languages.Properties.Resources.ribbonCallContactSupertip,
                        calledParty.DisplayName);
                }
            }

            return supertip;
        }

        /// <summary>
        /// Cache first; only on a miss is the appointment scanned, and that scan is limited to
        /// inspector contexts.
        /// </summary>
        public bool IsJoinConferenceEnabled(IRibbonControl control)
        {
            return this.GetCollaborationItemFromControl(control) != null || AddCollaborationDetails(control);
        }

        /// <summary>
        /// For a selection whose first item is an appointment, always re-scans it and caches the
        /// result under the active Explorer. Visible with no phone contacts, or with exactly one
        /// contact and no web URL; one contact plus a URL, or two or more contacts, returns false.
        /// A null item, party or contact list also returns false.
        /// </summary>
        public bool IsExplorerJoinConferenceVisible(IRibbonControl control)
        {
            bool returnValue = false;
            try
            {
                if (control != null && control.Context != null && control.Context is Selection)
                {
                    Selection selection = control.Context as Selection;
                    if (selection[1] != null && selection[1] is AppointmentItem)
                    {
                        CollaborationItem item = CollaborationItem.FindCollaborationDetails(selection[1] as AppointmentItem, true);
                        this.collaborationItems[this.AddIn.Application.ActiveExplorer()] = item;
                        if (item != null && item.ConferenceParty != null && item.ConferenceParty.Contacts != null)
                        {
                            returnValue = item.ConferenceParty.Contacts.Count <= 1 && (item.ConferenceParty.Contacts.Count != 1 || string.IsNullOrEmpty(item.WebCollaborationUrl));
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                logger.Error("Exception Messge= " + e.Message + "\nStack trace = " + e.StackTrace + "\n Inner exception=" + e.InnerException + "\nSource ="
                    + e.Source + "\nTargetSite = " + e.TargetSite);
            }
            return returnValue;
        }

        // Join Conference Button action
        public void OnJoinConferenceButtonAction(IRibbonControl control)
        {
            try
            {
                CollaborationItem item = GetCollaborationItemFromControl(control);
                if (item != null)
                {
                    if (item.ConferenceParty != null && item.ConferenceParty.Contacts.Count > 0)
                    {
                        Utility.MakeCall(item.ConferenceParty.Contacts[0].Uri);
                    }
                    else if (!string.IsNullOrEmpty(item.WebCollaborationUrl))
                    {
                        WebCollaboration.StartWebCollaborationAsync(item.WebCollaborationUrl);
                    }
                }
                else
                {
                    logger.Error("Failed to find associated conference item for this action.");
                }
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Messge= " + ex.Message + "\nStack trace = " + ex.StackTrace + "\n Inner exception=" + ex.InnerException + "\nSource ="
                    + ex.Source + "\nTargetSite = " + ex.TargetSite);
            }
        }

        /// <summary>
        /// Defaults to the join label; a web URL with no phone contacts switches to the
        /// web-collaboration label, otherwise a host item switches to the host label.
        /// </summary>
        public string GetJoinConferenceLabel(IRibbonControl control)
        {
            string returnValue = VALTETIA.Languages.Properties.Resources.ribbonJoinConference;
            try
            {
                CollaborationItem item = GetCollaborationItemFromControl(control);
                if (item != null)
                {
                    if (!string.IsNullOrEmpty(item.WebCollaborationUrl) &&
                        (item.ConferenceParty == null ||
                            item.ConferenceParty.Contacts == null || item.ConferenceParty.Contacts.Count == 0))
                    {
                        returnValue = VALTETIA.Languages.Properties.Resources.ribbonWebCollaboration;
                    }
                    else if (item.IsHost)
                    {
                        returnValue = VALTETIA.Languages.Properties.Resources.ribbonHostConference;
                    }
                }
            }
            catch (System.Exception e)
            {
                logger.Error("Exception Messge= " + e.Message + "\nStack trace = " + e.StackTrace + "\n Inner exception=" + e.InnerException + "\nSource ="
                    + e.Source + "\nTargetSite = " + e.TargetSite);
            }
            return returnValue;
        }

        /// <summary>
        /// Builds the multi-entry menu from the cached item: one call button per contact (only when
        /// the party has a display name), then, if a web URL exists, a web button and, when there
        /// are contacts, a combined button whose tag is "both|first URI|URL". The id counter runs
        /// across sections: two contacts plus a URL give ids 1 and 2 for calls, 3 for web, 4 for
        /// both. Returns an empty string, not an empty menu, when nothing is cached; exceptions are
        /// not caught here.
        /// </summary>
        public string GetMultipleBridgeContent(IRibbonControl control)
        {
            string returnValue = string.Empty;
                CollaborationItem item = GetCollaborationItemFromControl(control);
                if (item != null)
                {
                    StringBuilder paramSB = new StringBuilder();
                    int i = 0;
                    string id;
                    if (item.ConferenceParty != null && item.ConferenceParty.Contacts != null && !string.IsNullOrEmpty(item.ConferenceParty.DisplayName) &&
                        item.ConferenceParty.Contacts.Count > 0)
                    {
                        string paramName;
                        foreach (var param in item.ConferenceParty.Contacts)
                        {
                            //Creating button id based on record count.By default it is unique.
                            id = string.Format(CustomUI.CallButtonIdFormat, (++i).ToString());
                            //Replacing tags in button label and screen tip.
                            paramName = SecurityElement.Escape(item.ConferenceParty.DisplayName);
                            paramSB.Append(string.Format(CustomUI.CallButtonFormat, id, EscapeXml(param), EscapeXml(param), paramName, EscapeXml(param.Uri)));
                        }
                    }
                    if (!string.IsNullOrEmpty(item.WebCollaborationUrl))
                    {
                        id = string.Format(CustomUI.CallButtonIdFormat, (++i).ToString());
                        paramSB.Append(string.Format(CustomUI.WebCollabButtonFormat, id,
                            VALTETIA.Languages.Properties.Resources.conferenceWebCollaboration,
                            VALTETIA.Languages.Properties.Resources.conferenceWebCollaboration, VALTETIA.Languages.Properties.Resources.calledPartyConferenceName,
                            EscapeXml(item.WebCollaborationUrl)));
                        if (item.ConferenceParty.Contacts.Count > 0)
                        {
                            id = string.Format(CustomUI.CallButtonIdFormat, (++i).ToString());
                            paramSB.Append(string.Format(CustomUI.WebCollabButtonFormat, id,
                                string.Format(VALTETIA.Languages.Properties.Resources.bothOptions, EscapeXml(item.ConferenceParty.Contacts[0])),
                                string.Format("{0}, {1}", EscapeXml(item.ConferenceParty.Contacts[0].Uri), EscapeXml(item.WebCollaborationUrl)),
                                VALTETIA.Languages.Properties.Resources.calledPartyConferenceName, 
                                EscapeXml("both" + '|' + item.ConferenceParty.Contacts[0].Uri + '|' + item.WebCollaborationUrl)));
                        }
                    }

                    returnValue = string.Format(CustomUI.DynamicMenuFormat,
                        paramSB.ToString());
                }

            return returnValue;
        }

        /// <summary>
        /// Requires a non-empty location (non-inspector contexts count as non-empty). Uses the
        /// cache, or scans and re-reads the cache. Shown for one contact with no URL, zero contacts
        /// with a URL, or no party or contact list but a URL; these are exactly the cases
        /// IsMultipleBridgeJoinConferenceVisible rejects, so at most one of the two buttons shows.
        /// </summary>
        public bool IsJoinConferenceVisible(IRibbonControl control)
        {
            bool enabled = false;
            if (CheckIfLocFieldEmpty(control) == false)
            {
                // After AddCollaborationDetails stores the scan result under the inspector, the
                // cache is read again rather than using its boolean result.
                CollaborationItem item = GetCollaborationItemFromControl(control) ??
                    (AddCollaborationDetails(control) ?
                        GetCollaborationItemFromControl(control) : null);
                if (item != null)
                {
                    if (item.ConferenceParty != null && item.ConferenceParty.Contacts != null)
                    {
                        if (item.ConferenceParty.Contacts.Count == 1 && string.IsNullOrEmpty(item.WebCollaborationUrl))
                        {
                            enabled = true;
                        }
                        else if (item.ConferenceParty.Contacts.Count == 0 && false == string.IsNullOrEmpty(item.WebCollaborationUrl))
                        {
                            enabled = true;
                        }
                    }
                    else if (!string.IsNullOrEmpty(item.WebCollaborationUrl))
                    {
                        enabled = true;
                    }
                }
                else
                {
                    enabled = !IsAddConferenceDetailsEnabled(control) && !IsMultipleAddConferenceDetailsVisible(control);
                }
            }

            return enabled;
        }

        /// <summary>
        /// Complement of IsJoinConferenceVisible for items with contacts: more than one contact, or
        /// exactly one contact plus a web URL, e.g. 1 contact and a URL gives true here and false
        /// there.
        /// </summary>
        public bool IsMultipleBridgeJoinConferenceVisible(IRibbonControl control)
        {
            bool enabled = false;
            if (CheckIfLocFieldEmpty(control) == false)
            {
                CollaborationItem item = GetCollaborationItemFromControl(control) ??
                    (AddCollaborationDetails(control) ?
                        GetCollaborationItemFromControl(control) : null);
                if (item != null && item.ConferenceParty != null && item.ConferenceParty.Contacts != null)
                {
                    enabled = item.ConferenceParty.Contacts.Count > 1 ||
                        (item.ConferenceParty.Contacts.Count == 1 && false == string.IsNullOrEmpty(item.WebCollaborationUrl));
                }
            }

            return enabled;
        }

        /// <summary>
        /// True only for an inspector showing a non-cancelled appointment whose Location is null or
        /// empty. Explorer contexts, other items and cancelled meetings give false, so callers
        /// requiring a filled location treat them as filled.
        /// </summary>
        public bool CheckIfLocFieldEmpty(IRibbonControl control)
        {
            bool IsLocEmpty = false;
            if (control != null && control.Context != null && control.Context is Inspector)
            {
                Inspector inspector = control.Context as Inspector;
                if (inspector.CurrentItem != null && inspector.CurrentItem is AppointmentItem)
                {
                    AppointmentItem aitem = inspector.CurrentItem as AppointmentItem;
                    if (aitem != null &&
                        (aitem.MeetingStatus != OlMeetingStatus.olMeetingReceivedAndCanceled && aitem.MeetingStatus != OlMeetingStatus.olMeetingCanceled))
                    {
                        IsLocEmpty = string.IsNullOrEmpty(aitem.Location);
                    }
                }
            }
            return IsLocEmpty;
        }

        /// <summary>
        /// Host supertip only when a cached item marks the user as host; a missing item gets the
        /// join supertip.
        /// </summary>
        public string GetJoinConferenceSupertip(IRibbonControl control)
        {
            CollaborationItem item = GetCollaborationItemFromControl(control);
            if (item != null && item.IsHost)
            {
                return VALTETIA.Languages.Properties.Resources.ribbonHostConferenceSuperTip;
            }
            else
            {
                return VALTETIA.Languages.Properties.Resources.ribbonJoinConferenceSuperTip;
            }
        }

        /// <summary>
        /// Applies to non-cancelled appointments. Both branches use the same test, so the result
        /// is: (the appointment is unsent or the current user sent it) and (there are no conference
        /// details, or they are a tagged invitation the user hosts).
        /// </summary>
        private bool IsAddConferenceDetailsEnabledInternal(IRibbonControl control)
        {
            bool returnValue = false;
            AppointmentItem appItem = AppointmentItemExtractor.GetAppointmentItem(control);
            if (appItem != null &&
                (appItem.MeetingStatus != OlMeetingStatus.olMeetingReceivedAndCanceled && appItem.MeetingStatus != OlMeetingStatus.olMeetingCanceled))
            {
               
                CollaborationItem item = GetCollaborationItem(control);
                if (IsUnsentAppointment(appItem))
                {
                    returnValue = item == null || (item.IsTaggedInvitation && item.IsHost);
                }
                else if (OutlookAddinCommon.IsSenderCurrentUser(appItem, AddIn.Application))
                {
                    if (item == null || (item.IsTaggedInvitation && item.IsHost))
                    {
                        returnValue = true;
                    }
                } 
            }
            return returnValue;
        }

        /// <summary>
        /// Unlike AddCollaborationDetails, a scan done on a cache miss is returned without being
        /// stored, so repeated calls re-scan the appointment.
        /// </summary>
        private CollaborationItem GetCollaborationItem(IRibbonControl control)
        {
            CollaborationItem item = GetCollaborationItemFromControl(control);
            if (item == null)
            {
                AppointmentItem appItem = AppointmentItemExtractor.GetAppointmentItem(control);
                item = CollaborationItem.FindCollaborationDetails(appItem, true);
            }
            return item;
        }

        /// <summary>
        /// Only when the named boolean property is present and false does the check continue; a
        /// true value, or one that is not a boolean, leaves the result false. The binary property
        /// is converted to an entry id string and resolved; an unresolvable entry, an empty
        /// address, or an address equal to the current user's (compared after ToUpper) counts as
        /// unsent. Failures in the second part also count as unsent, while a failure on the first
        /// read is not caught here and reaches the caller's handler.
        /// </summary>
        private bool IsUnsentAppointment(AppointmentItem ai)
        {
            bool unsent = false;
            bool? entryState = ai.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8229000B") as bool?;
            if (entryState.HasValue && false == entryState.Value)
            {
                try
                {
                    object value1 = ai.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x00410102");
                    if (value1 != null)
                    {
                        // can obtain sender address from AddressEntry.
                        string entryIdInBinaryFormat = ai.PropertyAccessor.BinaryToString(value1);
                        AddressEntry entry = AddIn.Application.Session.GetAddressEntryFromID(entryIdInBinaryFormat);
                        if (null == entry || string.IsNullOrEmpty(entry.Address) || 
                            entry.Address.ToUpper().Equals(AddIn.Application.Session.CurrentUser.Address.ToUpper()))
                        {
                            unsent = true;
                        }
                    }
                }
                catch (System.Exception e)
                {
                    logger.Debug(e);
                    unsent = true;
                }
            }

            return unsent;
        }

        /// <summary>
        /// Emits one separator and then one button per configured bridge with ids and tags counting
        /// from 0, e.g. three bridges give CallButtonId0 to CallButtonId2 and tags "0" to "2",
        /// matching the index OnAddConferenceDetailsButtonAction reads. No configuration or no
        /// bridges yields an empty string.
        /// </summary>
        public string GetMultipleAddConferenceDetailsContent(IRibbonControl control)
        {
            string returnValue = string.Empty;
            ConferenceConfiguration conference = ConferenceConfiguration.Configuration;
            if (conference != null && conference.ConferenceBridges.Count > 0)
            {
                StringBuilder paramSB = new StringBuilder();
                paramSB.Append(string.Format(CustomUI.MenuSeparatorFormat, 1, VALTETIA.Languages.Properties.Resources.labelSelectBridge));
                int i = 0;
                string id;
                foreach (var bridge in conference.ConferenceBridges)
                {
                    id = string.Format(CustomUI.CallButtonIdFormat, i.ToString());
                    paramSB.Append(string.Format(CustomUI.AddConferenceDetailsButtonFormat,
                        id, EscapeXml(bridge.Description), BuildSuperTip(bridge), EscapeXml(bridge.Description), i.ToString()));
                    i++;
                }
                returnValue = string.Format(CustomUI.DynamicMenuFormat,
                    paramSB.ToString());
            }

            return returnValue;
        }

        /// <summary>
        /// Joins lines with the XML carriage-return reference: a header, each access number as the
        /// bare number or as description and number when a description exists, a blank line, the
        /// passcode header and passcode, then an optional web-collaboration section. Ampersands in
        /// descriptions and the URL are replaced with &amp;amp; before insertion.
        /// </summary>
        private string BuildSuperTip(ConferenceBridge bridge)
        {
            StringBuilder returnTip = new StringBuilder();
            
            returnTip.Append(VALTETIA.Languages.Properties.Resources.labelConferenceNumbers + CustomUI.NewLine);
            foreach (AccessNumber number in bridge.AccessNumbers)
            {
                returnTip.Append(string.IsNullOrEmpty(number.Description) ? number.Number :
                        string.Format(VALTETIA.Languages.Properties.Resources.outlookConfBridgeFormat, number.Description.Replace("&", "&amp;"), number.Number));
                returnTip.Append(CustomUI.NewLine);
            }
            returnTip.Append(CustomUI.NewLine + VALTETIA.Languages.Properties.Resources.labelParticipantPasscode + CustomUI.NewLine);
            returnTip.Append(bridge.PassCode + CustomUI.NewLine);
            if (!string.IsNullOrEmpty(bridge.WebCollaborationUrl))
            {
                returnTip.Append(CustomUI.NewLine + VALTETIA.Languages.Properties.Resources.labelWebCollaboration + CustomUI.NewLine);
                returnTip.Append(bridge.WebCollaborationUrl.Replace("&", "&amp;"));
            }

            return returnTip.ToString();
        }


        /// <summary>
        /// The multi-bridge menu applies only to an empty location and more than one configured
        /// bridge, and then defers to the shared enablement rules; exceptions are logged and hide
        /// it.
        /// </summary>
        public bool IsMultipleAddConferenceDetailsVisible(IRibbonControl control)
        {
            bool visible = false;
            try
            {
                if (CheckIfLocFieldEmpty(control))
                {
                    ConferenceConfiguration conference = ConferenceConfiguration.Configuration;
                    if (conference != null && conference.ConferenceBridges.Count > 1)
                    {
                        visible = IsAddConferenceDetailsEnabledInternal(control);
                    }
                }
            }
            catch (System.Exception e)
            {
                logger.Error("IsMultipleAddConferenceDetailsVisible failure.", e);
            }
            return visible;
        }

        /// <summary>
        /// Single-bridge counterpart: exactly one configured bridge and an empty location, then the
        /// shared enablement rules; exceptions are logged and disable it.
        /// </summary>
        public bool IsAddConferenceDetailsEnabled(IRibbonControl control)
        {
            bool enabled = false;
            try
            {
                if (CheckIfLocFieldEmpty(control))
                {
                    ConferenceConfiguration conference = ConferenceConfiguration.Configuration;
                    if (conference != null && conference.ConferenceBridges.Count == 1)
                    {
                        enabled = IsAddConferenceDetailsEnabledInternal(control);
                    }
                }
            }
            catch (System.Exception e)
            {
                logger.Error("IsAddConferenceDetailsEnabled failure.", e);
            }
            return enabled;
        }

        /// <summary>
        /// When Location on the active appointment becomes empty, the ribbon is invalidated so the
        /// location-dependent join, add and remove callbacks run again; other properties and
        /// non-empty locations cause no refresh.
        /// </summary>
        private void AppointmentItemPropertyChange(string propertyName)
        {
            AppointmentItem appointmentItem = AppointmentItemExtractor.GetCurrentlyActiveAppointmentItem(this.AddIn);

            if (null != appointmentItem && propertyName == "Location" && string.IsNullOrEmpty(appointmentItem.Location))
            {
                ribbon.Invalidate();
            }
        }

        /// <summary>
        /// With an empty location: one bridge defers to the shared rules, zero bridges or no
        /// configuration show the button, and more than one bridge hides it in favour of the
        /// multi-bridge menu.
        /// </summary>
        public bool IsAddConferenceDetailsVisible(IRibbonControl control)
        {
            bool visible = false;
            try
            {
                if (CheckIfLocFieldEmpty(control))
                {
                    ConferenceConfiguration conference = ConferenceConfiguration.Configuration;
                    if (conference != null)
                    {
                        if (conference.ConferenceBridges.Count == 1)
                        {
                            visible = IsAddConferenceDetailsEnabledInternal(control);
                        }
                        else if (false == (conference.ConferenceBridges.Count > 1)) // The count is maintained at Ribbon Location Level ; so if this location is invisible ; then continuesly ribbon created log is getting generated.
                        {
                            visible = true;
                        }
                    }
                    else
                    {
                        visible = true;
                    }
                }
            }
            catch (System.Exception e)
            {
                logger.Error("IsAddConferenceDetailsVisible failure.", e);
            }
            return visible;
        }

        public string GetAddConferenceDetailsLabel(IRibbonControl control)
        {
            return VALTETIA.Languages.Properties.Resources.addConferenceDetailsBtn;
        }

        public string GetAddConferenceDetailsSupertip(IRibbonControl control)
        {
            return VALTETIA.Languages.Properties.Resources.addConferenceDetailsSuperTip;
        }

        /// <summary>
        /// The tag selects the bridge; an empty tag means index 0. A non-numeric tag makes
        /// int.Parse throw, which is logged; an index at or beyond the bridge count does nothing.
        /// After details are added the ribbon is invalidated so the add and remove controls swap.
        /// </summary>
        public void OnAddConferenceDetailsButtonAction(IRibbonControl control)
        {
            try
            {
                if (control != null)
                {
                    AppointmentItem appItem = AppointmentItemExtractor.GetAppointmentItem(control);
                    ConferenceConfiguration conference = ConferenceConfiguration.Configuration;
                    int index = string.IsNullOrEmpty(control.Tag) ? 0 : int.Parse(control.Tag);
                    if (appItem != null && conference != null && conference.ConferenceBridges.Count > index)
                    {
                        CollaborationItem.AddCollaborationDetails(appItem, conference.ConferenceBridges[index],
                            this.AddIn.MajorVersion);
                        ribbon.Invalidate();
                    }
                }
            }
            catch (System.Exception ex)
            {
                logger.Error("Failed to add location to appointment.", ex);
            }
        }

        /// <summary>
        /// Removal is offered only for a tagged invitation hosted by the user; the item comes from
        /// the cache or a fresh scan.
        /// </summary>
        public bool IsRemoveConferenceDetailsEnabled(IRibbonControl control)
        {
            bool enabled = false;
            try
            {
                CollaborationItem item = GetCollaborationItem(control);
                if (item != null)
                {
                    enabled = item.IsHost && item.IsTaggedInvitation;
                }
            }
            catch (System.Exception e)
            {
                logger.Error("IsRemoveConferenceDetailsEnabled failure.", e);
            }
            return enabled;
        }

        /// <summary>
        /// Shown whenever the location is not empty in the CheckIfLocFieldEmpty sense, including
        /// non-inspector contexts; enablement is decided separately.
        /// </summary>
        public bool IsRemoveConferenceDetailsVisible(IRibbonControl control)
        {
            return (CheckIfLocFieldEmpty(control) == false);
        }

        public string GetRemoveConferenceDetailsLabel(IRibbonControl control)
        {
            return VALTETIA.Languages.Properties.Resources.removeConferenceDetailsBtn;
        }

        public string GetRemoveConferenceDetailsSupertip(IRibbonControl control)
        {
            return VALTETIA.Languages.Properties.Resources.removeConferenceDetailsSuperTip;
        }

        /// <summary>
        /// Shows the wait cursor while the invitation details are removed, then invalidates the
        /// ribbon so the add controls can reappear before restoring the cursor.
        /// </summary>
        public void OnRemoveConferenceDetailsButtonAction(IRibbonControl control)
        {
            try
            {
                if (control != null)
                {
                    AppointmentItem appItem = AppointmentItemExtractor.GetAppointmentItem(control);
                    if (appItem != null)
                    {
                        Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        CollaborationItem.RemoveCollaborationInvitation(appItem, this.AddIn.MajorVersion);
                        ribbon.Invalidate();
                        Cursor.Current = System.Windows.Forms.Cursors.Default;
                    }
                }
            }
            catch (System.Exception ex)
            {
                logger.Error("Failed to remove conference details from appointment.", ex);
            }
        }

        /// <summary>
        /// Major version 15 and above get the 2013-style image; earlier versions get the original
        /// one. The three image callbacks below follow the same rule.
        /// </summary>
        public IPictureDisp GetConferenceImage(IRibbonControl control)
        {
            if(this.AddIn.MajorVersion >= 15)
            {
                return PictureDispConverter.ToIPictureDisp(Properties.Resources.conference2013);
            }
            return PictureDispConverter.ToIPictureDisp(Properties.Resources.conference);
        }

        public IPictureDisp GetConferenceMenuImage(IRibbonControl control)
        {
            if (this.AddIn.MajorVersion >= 15)
            {
                return PictureDispConverter.ToIPictureDisp(Properties.Resources.conferencebutton2013);
            }
            return PictureDispConverter.ToIPictureDisp(Properties.Resources.conferencebutton);
        }

        public IPictureDisp GetMakeCallImage(IRibbonControl control)
        {
            if (this.AddIn.MajorVersion >= 15)
            {
                return PictureDispConverter.ToIPictureDisp(Properties.Resources.makecall2013);
            }
            return PictureDispConverter.ToIPictureDisp(Properties.Resources.makecall);
        }

        public IPictureDisp GetMakeCallMenuImage(IRibbonControl control)
        {
            if (this.AddIn.MajorVersion >= 15)
            {
                return PictureDispConverter.ToIPictureDisp(Properties.Resources.makecallmenu2013);
            }
            return PictureDispConverter.ToIPictureDisp(Properties.Resources.makecallmenu);
        }

        /// <summary>
        /// Compares the requested name with each manifest resource name ignoring case and reads the
        /// first match to the end. Resource names use the namespace-qualified folder path, e.g.
        /// VALTETIA.OutlookAddinCommon.CustomUIs.TabExplorer.xml; no match or an empty file returns
        /// an empty string and logs an error.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            string resourceText = string.Empty;
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            resourceText = resourceReader.ReadToEnd();
                            break;
                        }
                    }
                }
            }
            if (string.IsNullOrEmpty(resourceText))
            {
                logger.Error("Failed to open custom UI definition:" + resourceName);
            }
            return resourceText;
        }

        /// <summary>
        /// Converts any value through Convert.ToString, so contacts render via their ToString and
        /// null becomes an empty string, then escapes the XML special characters so the text fits
        /// inside an attribute.
        /// </summary>
        private static string EscapeXml(object value)
        {
            return SecurityElement.Escape(Convert.ToString(value));
        }

        /// <summary>
        /// Only inspector contexts are checked against the current user; every other context
        /// returns false.
        /// </summary>
        private bool IsSenderCurrentUser(IRibbonControl control)
        {
            bool returnValue = false;
            if (control != null && control.Context != null && control.Context is Inspector)
            {
                returnValue = OutlookAddinCommon.IsSenderCurrentUser((control.Context as Inspector).CurrentItem, AddIn.Application);
            }
            return returnValue;
        }

        #endregion
    }
}
