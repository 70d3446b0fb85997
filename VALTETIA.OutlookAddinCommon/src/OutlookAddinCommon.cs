namespace VALTETIA.OutlookAddinCommon
{
    using System;
    using VALTETIA.OfficeAddinCommon;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Outlook;
    using System.Threading;
    using System.Windows.Forms;
    using Galdevia.Collaboration.CustomMatching;
    using VALTETIA.Common;
    using VALTETIA.Logging;
    using Galdevia.Collaboration.SystemWrappers;
    using System.Reflection;
    using Galdevia.Collaboration.ApplicationInterface;
    using Exception = System.Exception;

    /// <summary>
    /// Outlook Base Class
    /// </summary>
    public partial class OutlookAddinCommon
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Initializes a new instance of the OutlookAddinCommon class using the given parameters.
        /// </summary>
        /// <param name="application">Outlook application object.</param>
        /// <param name="outlookHelper">Outlook helper object.</param>
        public OutlookAddinCommon(Microsoft.Office.Interop.Outlook.Application application, IOutlookHelper outlookHelper)
        {
            this.Application = application;
            this.OutlookHelper = outlookHelper;

            try
            {
                // The major version is the text before the first dot of the Outlook version
                // string. For example, "15.0.4420.1017" gives 15.
                string versionSplit = this.Application.Version.Split('.')[0];
                this.MajorVersion = Convert.ToInt32(versionSplit);
            }
            catch (Exception ex)
            {
                // If the version cannot be parsed, construction still completes and MajorVersion
                // keeps its default of 0, so callers comparing versions must allow for 0.
                logger.Error("Startup failure.", ex);
            }
        }
        /// <summary>
        /// To get outlook helper object.
        /// </summary>
        public IOutlookHelper OutlookHelper;

        /// <summary>
        /// Collection of Outlook inspectors.
        /// </summary>
        private Inspectors inspectors;

        /// <summary>
        /// Collection of Outlook explorers.
        /// </summary>
        private Explorers explorers;

        /// <summary>
        /// To manage the reminder managers.
        /// </summary>
        private ReminderManager reminderManager;

        /// <summary>
        /// Holds the conference detail wizard.
        /// </summary>
        private ConferenceDetailsConfigWizard conferenceWizard;

        /// <summary>
        /// a registry object.
        /// </summary>
        private static IRegistry registry;

        /// <summary>
        /// instance of Custom UI.
        /// </summary>
        private CustomUI customUI;

        /// <summary>
        /// AddinUtiliy interface object.
        /// </summary>
        private AddInUtilitiesWrapper addinUtilitiesWrapper;

        /// <summary>
        /// Gets or sets the property Application.
        /// </summary>
        public Microsoft.Office.Interop.Outlook.Application Application { get; private set; }

        /// <summary>
        /// Gets or sets the Property MajorVersion.
        /// </summary>
        public int MajorVersion { get; private set; }

        /// <summary>
        /// Gets or sets the property Registry
        /// </summary>
        internal static IRegistry Registry
        {
            get
            {
                // The registry wrapper is created lazily on first use. The setter lets another
                // IRegistry be supplied instead, and that replaces it for all instances because
                // the field is static.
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
        /// The start point for Outlook
        /// </summary>
        /// <param name="sender">sender parameter</param>
        /// <param name="e">event parameter</param>
        public void Startup(object sender, EventArgs e)
        {
            try
            {
                using (TimingLogger.Log("Outlook StartUp"))
                {
                    using (TimingLogger.Log("InitializeComponents"))
                    {
                        // Initialization runs on its own thread, so Startup returns before the
                        // components are ready. The reminder manager is created straight after the
                        // thread is started, not after it finishes.
                        this.InitializeComponents();
                        this.reminderManager = new ReminderManager(this);
                    }

                    // The handler is attached only after initialization has been started. If
                    // anything before this line throws, the handler is never attached, and
                    // Shutdown's removal then does nothing.
                    AppDomain.CurrentDomain.UnhandledException += this.OnUnhandledException;
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        /// <summary>
        /// Set description and Friendly name properties in registry as per requirement after any language change.
        /// </summary>
        public static void SetLanguageDependentAddInPropertiesInRegistry()
        {
            string registryAddinFullPath = string.Format("Software\\Microsoft\\Office\\Outlook\\Addins\\{0}", "VALTETIA.OutlookAddin");
            // The key is opened writable under the current user's Outlook add-in entry. If the key
            // does not exist, nothing is written and no error is raised.
            using (IRegistryKey key = Registry.CurrentUser.OpenSubKey(registryAddinFullPath, true))
            {
                if (key != null)
                {
                    key.SetValue("Description", VALTETIA.Languages.Properties.Resources.descriptionOfficeAddin);
                    key.SetValue("FriendlyName", "Galdevia Collaboration Services");
                }
            }
        }


        /// <summary>
        /// Check whether wizard has run or not, and if not run it.
        /// </summary>
        private void CheckAndLaunchConferenceWizardIfNotRun()
        {
            // Once the wizard has run, it is never shown again at startup.
            if (ConferenceDetailsConfigWizard.HasWizardRun)
            {
                // wizard has already been run, don't run again
                return;
            }
            
            this.conferenceWizard = new ConferenceDetailsConfigWizard(Application,false);
            // The reference is cleared when the form closes, so a closed wizard is not kept alive
            // through this field.
            this.conferenceWizard.FormClosed += (s, ev) =>
                {
                    this.conferenceWizard = null;
                };
            this.conferenceWizard.DisplayWizard(false);
            
        }

        /// <summary>
        /// Initialize the components.
        /// </summary>
        private void InitializeComponents()
        {
            // Office UI and COM objects need a single-threaded apartment, so the worker thread is
            // set to STA before it is started; the apartment state cannot be changed once the
            // thread is running.
            Thread thread = new Thread(this.InitializeComponentsThreadProc);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// OnUnhandledException is a callback for unhandled exception
        /// </summary>
        /// <param name="sender">sender parameter</param>
        /// <param name="e">event parameter</param>
        private void OnUnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            if (e != null)
            {
                if (e.ExceptionObject != null)
                {
                    // Exception objects that do not derive from Exception are ignored and are not
                    // logged.
                    if (e.ExceptionObject is Exception)
                    {
                        Exception ex = e.ExceptionObject as Exception;
                        LogException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Log Exception Details from process to log file.
        /// </summary>
        /// <param name="ex">Exception Details</param>
        private static void LogException(Exception ex)
        {
            logger.Error("Unhandled exception", ex);
        }

        /// <summary>
        /// Close all the dialogues.
        /// </summary>
        /// <param name="sender">sender parameter</param>
        /// <param name="e">event parameter</param>
        public void Shutdown(object sender, EventArgs e)
        {
            AppDomain.CurrentDomain.UnhandledException -= this.OnUnhandledException;
        }

        /// <summary>
        /// Remove dial using non-softphone from reading pane context menu.
        /// Add contact from context menu display if it is copied in contact menu.
        /// </summary>
        /// <param name="commandBar">commandbar parameter</param>
        /// <param name="selections">selection parameter</param>
        private void OnContextMenuDisplay(CommandBar commandBar, Selection selections)
        {
            try
            {
                // "Call using non-softphone" should not be present in context menu of reading pane.
                foreach (CommandBarControl commandBarControl in commandBar.Controls)
                {
                    // Every control with this Id is hidden and disabled. A failure while going
                    // through the controls is logged and does not stop the call items below from
                    // being built.
                    if (commandBarControl.Id == 568)
                    {
                        // 568 = "Call using non-softphone"
                        commandBarControl.Visible = false;
                        commandBarControl.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // If any problem comes while removing "Call using non-softphone" button, log it and continue.
                logger.Warn("Failed to remove the call menu item:", ex);
            }

            if (selections != null)
            {
                // Call items are added only when exactly one item is selected; with several items,
                // or none, no call entry is built.
                if (selections.Count == 1)
                {
                    // we are only interested in items we can find a number or url in
                    foreach (var si in selections)
                    {
                        this.BuildCallContactMenuItem(si, commandBar);
                    }
                }
            }
        }

        /// <summary>
        /// Build call contact menu item.
        /// </summary>
        /// <param name="selection">Selection object.</param>
        /// <param name="commandBar">CommandBar object.</param>
        private void BuildCallContactMenuItem(object selection, CommandBar commandBar)
        {
            if (selection == null)
            {
                return;
            }

            // An appointment gets a conference menu entry only when collaboration details are
            // found in it. Items that are neither appointments nor contacts get nothing.
            if (selection is AppointmentItem)
            {
                AppointmentItem ai = selection as AppointmentItem;
                if (ai != null)
                {
                    CollaborationItem collaborationItem = CollaborationItem.FindCollaborationDetails(ai, true);
                    if (collaborationItem != null)
                    {
                        this.BuildCallContactMeneForConferenceItem(commandBar, collaborationItem);
                        return;
                    }
                }
            }
            else if (selection is ContactItem)
            {
                this.BuildCallContactMenuForContactItem(selection, commandBar);
            }
        }

        /// <summary>
        /// Used to start a call for the given number/url.
        /// </summary>
        /// <param name="ctrl">controller parameter</param>
        /// <param name="cancelDefault">cancelDefault parameter</param>
        private void OnActionClick(CommandBarButton ctrl, ref bool cancelDefault)
        {
            if (ctrl != null)
            {
                if (!string.IsNullOrEmpty(ctrl.Tag))
                {
                    // A tag of the form "both|phone|url" starts a call and a web collaboration
                    // together. If it does not split into exactly three parts, it falls through to
                    // the single-address handling below.
                    if (ctrl.Tag.StartsWith("both"))
                    {
                        string[] split = ctrl.Tag.Split('|');
                        if (split.Length == 3)
                        {
                            string phone = split[1];
                            string url = split[2];

                            Utility.MakeCall(phone);
                            WebCollaboration.StartWebCollaborationAsync(url);
                            return;
                        }
                    }

                    // The address is everything after the first '|'. If the tag has no '|',
                    // IndexOf returns -1, so the whole tag is used. For example, "call|5551234"
                    // gives "5551234".
                    string actionAddress = ctrl.Tag.Substring(ctrl.Tag.IndexOf('|') + 1);

                    if (WebConference.IsUrl(actionAddress))
                    {
                        // use web conference service to invite total client
                        WebCollaboration.StartWebCollaborationAsync(actionAddress);
                        return;
                    }

                    Utility.MakeCall(actionAddress);
                }
            }
        }

        /// <summary>
        /// This method is used to get the called party details from the given object.
        /// </summary> 
        /// <param name="o">object parameter</param>
        /// <returns> called party details retrieved from outlook contacts</returns>        
        public VALTETIA.OfficeAddinCommon.CalledParty GetCalledPartyFromOutlookObject(object o)
        {
            VALTETIA.OfficeAddinCommon.CalledParty calledParty = null;
            if (o != null)
            {
                if (o is MailItem)
                {
                    MailItem mi = o as MailItem;
                    // Only mail that has been sent yields a called party; for unsent drafts the
                    // result stays null.
                    if (mi.Sent)
                    {
                        calledParty = this.GetCalledParty(mi.PropertyAccessor);
                    }
                }
                else if (o is Microsoft.Office.Interop.Outlook.MeetingItem)
                {
                    Microsoft.Office.Interop.Outlook.MeetingItem meetingItem = o as Microsoft.Office.Interop.Outlook.MeetingItem;
                    calledParty = this.GetCalledParty(meetingItem.PropertyAccessor);
                }
                else if (o is Microsoft.Office.Interop.Outlook.AppointmentItem)
                {
                    Microsoft.Office.Interop.Outlook.AppointmentItem appointmentItem = o as Microsoft.Office.Interop.Outlook.AppointmentItem;
                    calledParty = this.GetCalledParty(appointmentItem.PropertyAccessor);
                }
                else if (o is ContactItem)
                {
                    ContactItem ci = o as ContactItem;
                    calledParty = this.GetCalledParty(ci);
                }
                else if (o is Microsoft.Office.Interop.Outlook.JournalItem)
                {
                    Microsoft.Office.Interop.Outlook.JournalItem journalItem = o as Microsoft.Office.Interop.Outlook.JournalItem;
                    calledParty = this.GetCalledParty(journalItem.PropertyAccessor);
                }
                else if (o is AddressEntry)
                {
                    AddressEntry ae = o as AddressEntry;
                    calledParty = this.GetCalledParty(ae);
                }
                else
                {
                    // Unsupported item types, such as tasks, give a null result here even though
                    // GetAddressEntryFromItem accepts tasks.
                    logger.Warn("Unknown outlook item:" + o.GetType().ToString());
                }
            }
            else
            {
                logger.Error("Null outlook object passed to GetCalledPartyFromOutlookObject");
            }

            return calledParty;
        }

        /// <summary>
        /// This method is used to get the called party details from the given Contact Item.
        /// </summary>
        /// <param name="ci">Contact Item parameter</param>
        /// <returns>returns called party details retrieved from outlook contacts</returns>
        private VALTETIA.OfficeAddinCommon.CalledParty GetCalledParty(ContactItem ci)
        {
            VALTETIA.OfficeAddinCommon.CalledParty calledParty = null;
            if (ci != null)
            {
                calledParty = ContactNormaliser.CalledParty(ci);
            }

            return calledParty;
        }

        /// <summary>
        /// To check whether the mail has been received from the current user or otherwise.
        /// </summary>
        /// <param name="item">item object.</param>
        /// <param name="app">Outlook application object.</param>
        /// <returns>returns true of the user is the current user else returns false.</returns>
        public static bool IsSenderCurrentUser(object item, Microsoft.Office.Interop.Outlook.Application app)
        {
            AddressEntry ae = GetAddressEntryFromItem(item, app);

            return IsAddressCurrentUser(ae, app);
        }

        /// <summary>
        /// To check whether the address is of the current user.
        /// </summary>
        /// <param name="ae">Address entry object.</param>
        /// <param name="app">Outlook application object.</param>
        /// <returns>returns true of the user is the current user else returns false.</returns>
        private static bool IsAddressCurrentUser(AddressEntry ae, Microsoft.Office.Interop.Outlook.Application app)
        {
            bool isCurrentUser = false;
            if (ae != null)
            {
                // The addresses are compared after upper-casing, so a difference in letter case
                // alone still counts as the current user.
                isCurrentUser = ae.Address.ToUpper().Equals(app.Session.CurrentUser.Address.ToUpper());
            }

            return isCurrentUser;
        }

        /// <summary>
        /// This method is used to get the called party details from the property accessor.
        /// </summary>
        /// <param name="propertyAccessor">Property Accessor parameter</param>
        /// <returns>returns called party details retrieved from outlook contacts</returns>
        private VALTETIA.OfficeAddinCommon.CalledParty GetCalledParty(PropertyAccessor propertyAccessor)
        {
            VALTETIA.OfficeAddinCommon.CalledParty calledParty = null;
            try
            {
                // The MAPI property read here is converted from binary to an entry ID string and
                // resolved through the session. Any failure, such as the property being absent, is
                // logged and returns null.
                string entryId = propertyAccessor.BinaryToString(propertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x00410102"));
                AddressEntry ae = this.Application.Session.GetAddressEntryFromID(entryId);
                calledParty = GetCalledParty(ae);
            }
            catch (Exception ex)
            {
                logger.Error("GetCalledParty (Outlook.PropertyAccessor) failure.", ex);
            }

            return calledParty;
        }

        /// <summary>
        /// This method is used to get the called party details from the given address entity.
        /// </summary>
        /// <param name="ae">address parameter</param>
        /// <returns>called party details retrieved from outlook contacts</returns>
        private VALTETIA.OfficeAddinCommon.CalledParty GetCalledParty(AddressEntry ae)
        {
            VALTETIA.OfficeAddinCommon.CalledParty calledParty = null;
            try
            {
                if (ae != null)
                {
                    // The current user is never returned as a called party, so replying to your
                    // own item does not offer a call to yourself.
                    if (ae.Address != null && !IsAddressCurrentUser(ae, this.Application))
                    {
                        // Exchange users are resolved through their directory entry; all other
                        // address types are resolved through the linked Outlook contact.
                        if (ae.AddressEntryUserType == OlAddressEntryUserType.olExchangeUserAddressEntry)
                        {                            
                            calledParty = ContactNormaliser.CalledParty(ae.GetExchangeUser());
                        }
                        else
                        {                           
                            calledParty = ContactNormaliser.CalledParty(ae.GetContact());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("GetCalledParty (Outlook.AddressEntry) failure.", ex);
            }

            return calledParty;
        }

        /// <summary>
        /// Retrieves the address entry object from the given item and application.
        /// </summary>
        /// <param name="item">Outlook item.</param>
        /// <param name="app">Outlook application object.</param>
        /// <returns>returns address entry object for the given item.</returns>
        private static AddressEntry GetAddressEntryFromItem(object item, Microsoft.Office.Interop.Outlook.Application app)
        {
            AddressEntry addressEntry = null;
            try
            {
                Microsoft.Office.Interop.Outlook.PropertyAccessor propertyAccessor = null;
                if (item != null)
                {
                    if (item is MailItem)
                    {
                        MailItem mi = item as MailItem;
                        propertyAccessor = mi.PropertyAccessor;
                    }
                    else if (item is Microsoft.Office.Interop.Outlook.MeetingItem)
                    {
                        Microsoft.Office.Interop.Outlook.MeetingItem meetingItem = item as Microsoft.Office.Interop.Outlook.MeetingItem;
                        propertyAccessor = meetingItem.PropertyAccessor;
                    }
                    else if (item is Microsoft.Office.Interop.Outlook.AppointmentItem)
                    {
                        Microsoft.Office.Interop.Outlook.AppointmentItem appointmentItem = item as Microsoft.Office.Interop.Outlook.AppointmentItem;
                        propertyAccessor = appointmentItem.PropertyAccessor;
                    }
                    else if (item is Microsoft.Office.Interop.Outlook.JournalItem)
                    {
                        Microsoft.Office.Interop.Outlook.JournalItem journalItem = item as Microsoft.Office.Interop.Outlook.JournalItem;
                        propertyAccessor = journalItem.PropertyAccessor;
                    }
                    else if (item is TaskItem)
                    {
                        TaskItem taskItem = item as TaskItem;
                        propertyAccessor = taskItem.PropertyAccessor;
                    }
                }

                if (propertyAccessor != null)
                {
                    // This uses the same entry ID property as GetCalledParty, so both paths
                    // resolve the same address entry for a given item.
                    string entryId = propertyAccessor.BinaryToString(propertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x00410102"));
                    addressEntry = app.Session.GetAddressEntryFromID(entryId);
                }
            }
            catch (Exception ex)
            {
                logger.Error("GetAddressEntryFromItem failure.", ex);
            }

            return addressEntry;
        }

        /// <summary>
        /// Creates a custom UI and registers it.
        /// </summary>
        /// <param name="addin">Outlook Add-in</param>
        /// <returns>New instance of CustomUI</returns>
        protected virtual CustomUI CreateCustomUI(OutlookAddinCommon addin)
        {
            // The addin parameter is not used; the UI is always built for this instance.
            return new CustomUI(this);
        }

        /// <summary>
        /// To use custom ribbon service.
        /// </summary>
        /// <param name="serviceGuid">service GUID</param>
        /// <returns>Related service object</returns>
        public object RequestService(Guid serviceGuid)
        {
            object returnService = null;
            // Only the ribbon extensibility service is supplied; any other GUID gets null. The
            // CustomUI is built once and reused on later requests.
            if (serviceGuid == (typeof(Microsoft.Office.Core.IRibbonExtensibility).GUID))
            {
                if (this.customUI == null)
                {
                    this.customUI = this.CreateCustomUI(this);
                }

                returnService = this.customUI;
            }

            return returnService;
        }

        /// <summary>
        /// To request add in automation service
        /// </summary>
        /// <returns>AddinUtility Wrapper object.</returns>
        public object RequestComAddInAutomationService()
        {
            // The wrapper is created on first request, and the same object is returned to every
            // caller afterwards.
            if (this.addinUtilitiesWrapper == null)
            {
                this.addinUtilitiesWrapper = new VALTETIA.OfficeAddinCommon.AddInUtilitiesWrapper();
                this.addinUtilitiesWrapper.Implementation = new AddInUtilities(this);
            }

            return this.addinUtilitiesWrapper;
        }

        /// <summary>
        /// Utilies class to Get called party data
        /// </summary>
        public class AddInUtilities : IAddInUtilities
        {
            /// <summary>
            /// Outlook add in common object.
            /// </summary>
            private OutlookAddinCommon outlookAddin;

            /// <summary>
            /// Initializes a new instance of the AddInUtilities class.
            /// </summary>
            /// <param name="addIn">Outlook add-in object.</param>
            public AddInUtilities(OutlookAddinCommon addIn)
            {
                this.outlookAddin = addIn;
            }

            /// <summary>
            /// To get the Called party details from the calling name.
            /// </summary>
            /// <param name="name">Person name.</param>
            /// <returns>returns called party details retrieved from outlook contacts</returns>
            public VALTETIA.OfficeAddinCommon.CalledParty GetCalledPartyData(string name)
            {
                VALTETIA.OfficeAddinCommon.CalledParty calledParty = null;
                try
                {
                    if (this.outlookAddin != null)
                    {
                        Microsoft.Office.Interop.Outlook.NameSpace ns = this.outlookAddin.Application.GetNamespace("MAPI");
                        Microsoft.Office.Interop.Outlook.MAPIFolder calendar = ns.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderContacts);

                        // Any failure while resolving the name, including a recipient without an
                        // address entry, is caught, logged, and returns null.
                        Microsoft.Office.Interop.Outlook.Recipient recipient = ns.CreateRecipient(name);
                        if (recipient != null)
                        {
                            recipient.Resolve();
                            if (recipient.AddressEntry.AddressEntryUserType == OlAddressEntryUserType.olExchangeUserAddressEntry)
                            {
                                // Exchange contact always has a type of 0, hence this condition is being used  
                                calledParty = ContactNormaliser.CalledParty(recipient.AddressEntry.GetExchangeUser());
                            }
                            else
                            {
                                // This Condition will be used for Non-Exchange contacts
                                calledParty = ContactNormaliser.CalledParty(recipient.AddressEntry.GetContact());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("GetCalledPartyData Failure:", ex);
                }

                return calledParty;
            }
        }
    }
}
