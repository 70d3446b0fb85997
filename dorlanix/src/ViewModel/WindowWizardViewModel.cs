/*
 * Drives a multi-page setup wizard as a single view-model that the view binds to. A page is chosen
 * by raising one of many ShowX flags, some here and some on child telephony and mobile
 * view-models. NextClicked, BackClicked and SkipClicked each test the current flags in a fixed
 * order and move to a neighbouring page. The optional feature pages are reached by walking the
 * SelectedControls list with the SelectedFeatureCount index, which StoreSelectedControls fills
 * when the feature list is left. Settings entered on the IM/presence page are read from and
 * written back to the shared configuration objects, and the telephony password is passed to the
 * telephony view-model for saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using dorlanix.Info;
using dorlanix.Log;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Process-wide singleton: Create builds the one instance and GetInstance returns it. Its
    /// constructor wires up the child page view-models and loads the starting title and IM/presence
    /// values. Every ShowX property is a page or button flag that the Next, Back and Skip handlers
    /// read and rewrite, so the order of the if/else chains in those handlers decides which page is
    /// current.
    /// </summary>
    class WindowWizardViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only by Create and cleared only by Destroy; GetInstance depends on it being
        /// non-null.
        /// </summary>
        static WindowWizardViewModel instance = null;

        private string title = string.Empty;
        /// <summary>
        /// Initial string values for the six Set* properties the view binds to; ResetValues sets
        /// all six to empty strings.
        /// </summary>
        private string setTelephonyFill = "#FF004EFF";
        private string setTelephonyForeground = string.Empty;
        private string setConferencingFill = "Gray";
        private string setConferencingForeground = "Gray";
        private string setMobileFill = "Gray";
        private string setMobileForeground = "Gray";
        private string currentFeature = string.Empty;

        /// <summary>
        /// IM/presence page values. Initialize first fills them from Configuration.Instance, and
        /// ShowNextControl reloads them from WindowLaunchPad.SparkConfig each time that page opens.
        /// SaveIMPresenceSettings writes them back.
        /// </summary>
        private string instantMsgDomain = string.Empty;
        private string presenceServer = string.Empty;
        private string instantMsgUserName = string.Empty;
        private string instantMsgPassword = string.Empty;

        /// <summary>
        /// Ordered list of the feature pages the user ticked. TELEPHONY is always first, and
        /// SelectedFeatureCount indexes into this list.
        /// </summary>
        List<Controls> SelectedControls = new List<Controls>();

        /// <summary>
        /// Child view-models for the telephony, mobile, messaging and desktop-integration pages;
        /// NextClicked and BackClicked toggle their sub-page flags directly.
        /// </summary>
        UserControlWizardTelephonyViewModel viewModelTelephony;
        UserControlWizardMobileViewModel viewModelMobile;
        UserControlWizardMessagingViewModel viewModelMessaging;
        UserControlSettingsDesktopIntegrationViewModel viewModelDesktopIntegration;

        private WindowWizardViewModel()
        {
            InitializeViewModels();
            Initialize();
        }

        private void InitializeViewModels()
        {
            viewModelTelephony = UserControlWizardTelephonyViewModel.Create();
            viewModelMessaging = UserControlWizardMessagingViewModel.GetInstance();
            viewModelMobile = UserControlWizardMobileViewModel.GetInstance();
            viewModelDesktopIntegration = UserControlSettingsDesktopIntegrationViewModel.GetInstance();
            // Lets the wizard enable or disable its Send SMS button whenever the mobile page's
            // SMSAddress changes (see viewModelMobile_PropertyChanged).
            viewModelMobile.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(viewModelMobile_PropertyChanged);
        }

        private void Initialize()
        {
            // GetString throws if the resource key is missing, so construction fails rather than
            // showing an empty title.
            Title = GetString("String_SetupTitle");

            // The wizard opens on the feature-selection list with only Next visible; ShowBack
            // stays false at the start.
            ShowFeatureList = true;
            ShowNext = true;

            //Try to initialize and store the instant messaging/presence server
            Galdevia.UCA.SparkManager.Configuration avConfig = Galdevia.UCA.SparkManager.Configuration.Instance;
            // Each value is read once here. Later visits to the IM page reload them from
            // WindowLaunchPad.SparkConfig instead, in ShowNextControl.
            string server = avConfig.PresenceServerList;
            string domain = avConfig.InstantMsgDomain;
            string userName = avConfig.InstantMsgUserName;
            string password = avConfig.InstantMsgPassword;
            bool autoDiscoverLoginInfo = avConfig.InstantMsgAutoDiscover;

            PresenceServer = server;
            InstantMsgDomain = domain;
            InstantMsgUserName = userName;
            InstantMsgPassword = password;
            AutoDiscoverLoginInfo = autoDiscoverLoginInfo;
        }

        public static WindowWizardViewModel Create()
        {
            // Refuses a second construction: once an instance exists, Create throws until Destroy
            // clears the field.
            if (null != instance)
            {
                throw new Exception("Singleton class WindowWizardViewModel does not have an instance. You must first call Create().");
            }
            instance = new WindowWizardViewModel();
            return instance;
        }

        public static WindowWizardViewModel GetInstance()
        {
            // Throws rather than returning null, so callers that run before Create fail at once
            // instead of later with a null reference.
            if (null == instance)
            {
                throw new Exception("Singleton class WindowWizardViewModel does not have an instance. You must first call Create().");
            }
            return instance;
        }

        private string GetString(string identifier)
        {
            // FindResource searches the current application's resources and throws when the key is
            // absent; ToString turns the found resource into the text used for titles.
            System.Windows.Application app = System.Windows.Application.Current;
            return app.FindResource(identifier).ToString();
        }

        /// <summary>
        /// Rebuilds SelectedControls from the check boxes in a fixed order, whatever order the enum
        /// declares. For example, with IM/presence, conferencing and miscellaneous ticked, the list
        /// becomes [TELEPHONY, IMANDPRESENCE, CONFERENCE, MISCELLANEOUS].
        /// </summary>
        private void StoreSelectedControls()
        {
            // Clearing first means that returning to the feature list and pressing Next again
            // builds a fresh list rather than appending duplicate entries.
            SelectedControls.Clear();
            // Added unconditionally so index 0 is always TELEPHONY. ShowBackControl depends on
            // this when it steps back from the first optional page.
            SelectedControls.Add(Controls.TELEPHONY);

            if (IsIMPresenceChecked)
            {
                SelectedControls.Add(Controls.IMANDPRESENCE);
            }

            if (IsDirectoryChecked)
            {
                SelectedControls.Add(Controls.DIRECTORY);
            }

            if (IsConferencingChecked)
            {
                SelectedControls.Add(Controls.CONFERENCE);
            }

            if (IsMessagingChecked)
            {
                SelectedControls.Add(Controls.MESSAGING);

            }

            if (IsMobileChecked)
            {
                SelectedControls.Add(Controls.MOBILE);
            }

            if (IsMiscellaneousChecked)
            {
                SelectedControls.Add(Controls.MISCELLANEOUS);
            }

            if (IsDesktopIntegrationChecked)
            {
                SelectedControls.Add(Controls.DESKTOPINTEGRATION);
            }

            // ONEXCES is always added last, so its page can only come after every other ticked
            // page.
            if (IsACESChecked)
            {
                SelectedControls.Add(Controls.ONEXCES);
            }
        }

        /// <summary>
        /// Leaves the mobile-not-supported message shown by NextClicked and returns to the mobile
        /// user-data page. It clears Resume and LaunchApp and puts Next and Back back, with Skip
        /// hidden.
        /// </summary>
        private void ResumeClicked()
        {
            ShowMobileSettings = true;
            CurrentFeature = Utility.GetResourceString("String_MobileSetup");
            Title = this.GetString("String_SetupTitle");
            viewModelMobile.ShowMobileNotSupportedMessage = false;
            viewModelMobile.ShowUserData = true;
            ShowNext = true;
            ShowBack = true;
            ShowSkip = false;
            ShowResume = false;
            ShowLaunchApp = false;
        }

        /// <summary>
        /// Advances one page. The outer chain tests the main page flags in order: feature list,
        /// telephony, IM, directory, preferences, desktop integration, portal, conferencing,
        /// messaging, mobile. The first flag that is true decides the step, so only one main page
        /// flag should be set at a time.
        /// </summary>
        private void NextClicked()
        {

            // Leaving the feature list: the ticks are captured and the telephony section opens
            // with its settings panels.
            if (ShowFeatureList)
            {
                StoreSelectedControls();
                ShowBack = true;
                ShowFeatureList = false;
                ShowTelephonySettings = true;
                ShowSettingControls = true;
                ShowSettingsSelectionPanel = true;
                // Exactly one telephony page opens for every pair of list values. Example: with
                // SipControllerList set, SipProxyServerList empty and SignalProtocol H323, none of
                // the four clauses holds. The SIP-only branch is then taken, so IsSIP is set and
                // the phone page opens without the protocol chooser. With SignalProtocol SIP, the
                // third clause holds and the chooser opens instead.
                CurrentFeature = Utility.GetResourceString("String_TelephonySetup");

                //SIP and h.323                
                if ((!string.IsNullOrEmpty(WindowLaunchPad.SparkConfig.SipControllerList) && !string.IsNullOrEmpty(WindowLaunchPad.SparkConfig.SipProxyServerList)) ||
                   (string.IsNullOrEmpty(WindowLaunchPad.SparkConfig.SipControllerList) && string.IsNullOrEmpty(WindowLaunchPad.SparkConfig.SipProxyServerList)) ||
                   (!string.IsNullOrEmpty(WindowLaunchPad.SparkConfig.SipControllerList) && viewModelTelephony.SignalProtocol == etSignalProtocol.SIP)  ||
                   (!string.IsNullOrEmpty(WindowLaunchPad.SparkConfig.SipProxyServerList) && viewModelTelephony.SignalProtocol == etSignalProtocol.H323))
                {
                    viewModelTelephony.ShowProtocolSettings = true;

                }//SIP only
                else if (!string.IsNullOrEmpty(WindowLaunchPad.SparkConfig.SipControllerList))
                {
                    // Marks the protocol on the telephony view-model so later steps, such as the
                    // IsH323 test before the emergency page, know which path applies.
                    viewModelTelephony.IsSIP = true;
                    viewModelTelephony.ShowPhoneSettings = true;

                }//H.323 only
                else if (!string.IsNullOrEmpty(WindowLaunchPad.SparkConfig.SipProxyServerList))
                {
                    viewModelTelephony.IsH323 = true;
                    viewModelTelephony.ShowPhoneSettings = true;
                }


            }
            else if (ShowTelephonySettings)
            {
                // Telephony sub-pages advance in this order: protocol, phone, then add-phones or
                // call settings, then emergency (only when IsH323). Each branch clears the current
                // sub-page flag and sets the next one.
                if (viewModelTelephony.ShowProtocolSettings)
                {
                    viewModelTelephony.ShowProtocolSettings = false;
                    viewModelTelephony.ShowPhoneSettings = true;

                }//show add phone screen or skip directly to next screen
                else if (viewModelTelephony.ShowPhoneSettings)
                {
                    viewModelTelephony.ShowPhoneSettings = false;

                    // When IsACESChecked is set, the add-phones page is skipped, going straight to
                    // call settings with AllowOtherNumber forced to false.
                    if (IsACESChecked)
                    {
                        viewModelTelephony.ShowCallSettings = true;
                        this.ShowBack = true;
                        viewModelTelephony.AllowOtherNumber = false;
                    }
                    else
                    {
                        viewModelTelephony.ShowAddPhonesSettings = true;

                    }
                }
                else if (viewModelTelephony.ShowAddPhonesSettings)
                {
                    // When oneXCESConfiguration is set, the telephony section is left after
                    // add-phones and the conferencing page opens directly, bypassing call settings
                    // and the selected-feature list.
                    if (oneXCESConfiguration)
                    {
                        CurrentFeature = Utility.GetResourceString("String_ConferencingSetup");
                        ShowConferencingSettings = true;
                        ShowTelephonySettings = false;
                        viewModelTelephony.ShowAddPhonesSettings = false;
                        this.ShowBack = true;
                    }
                    else
                    {
                        viewModelTelephony.ShowCallSettings = true;
                        this.ShowBack = true;
                        viewModelTelephony.ShowAddPhonesSettings = false;

                        // AllowOtherNumber is only raised here, and only when an other number was
                        // entered and AdminConfig.Login.AllowOtherPhoneLogin permits it; otherwise
                        // it keeps its earlier value.
                        if (!string.IsNullOrEmpty(viewModelTelephony.OtherNumber) && AdminConfig.Login.AllowOtherPhoneLogin)
                        {
                            viewModelTelephony.AllowOtherNumber = true;

                        }
                    }
                }//show emergency settings or skip directly to next screen
                else if (viewModelTelephony.ShowCallSettings)
                {
                    // Only the H.323 path has an emergency page. Every other path leaves telephony
                    // here and moves to the next ticked feature.
                    if (viewModelTelephony.IsH323)
                    {
                        viewModelTelephony.ShowEmergencySettings = true;
                        this.ShowBack = true;
                        viewModelTelephony.ShowCallSettings = false;
                    }
                    else
                    {
                        viewModelTelephony.ShowEmergencySettings = false;
                        viewModelTelephony.ShowCallSettings = false;
                        ShowTelephonySettings = false;

                        // A false return means no ticked page remains after the current index, so
                        // the completion panel replaces the wizard pages.
                        if (ShowNextControl() == false)
                        {
                            this.ShowSuccessfulConfiguration();
                        }
                    }
                }
                else if (viewModelTelephony.ShowEmergencySettings)
                {
                    viewModelTelephony.ShowEmergencySettings = false;
                    ShowTelephonySettings = false;

                    if (ShowNextControl() == false)
                    {
                        this.ShowSuccessfulConfiguration();
                    }
                }
            }
            else if (ShowIMPresenceSettings)
            {

                // The IM page is simply hidden; its values are stored by SaveIMPresenceSettings,
                // which this handler does not call.
                ShowIMPresenceSettings = false;

                if (ShowNextControl() == false)
                {
                    this.ShowSuccessfulConfiguration();
                }
            }
            else if (ShowDirectorySettings)
            {
                ShowDirectorySettings = false;
                // PublicDirectory follows whether the directory control's server address box holds
                // text. An empty box gives false and any text gives true.
                UserControlSettingsDirectory settingsDirectory = UserControlSettingsDirectory.GetInstance();
                if (settingsDirectory != null)
                {
                    if (string.IsNullOrEmpty(settingsDirectory.TextBoxServerAddress.Text))
                    {
                        this.viewModelDesktopIntegration.PublicDirectory = false;
                    }
                    else
                    {
                        this.viewModelDesktopIntegration.PublicDirectory = true;
                    }
                }
                else
                {
                    // Returns without calling ShowNextControl, so after the error is logged no
                    // page flag is set by this step.
                    DorlaNixLogger.LoggerInstance.LogError("WindowWizardViewModel: NextClicked(): settingsDirectory is null.");
                    return;
                }

                if (ShowNextControl() == false)
                {
                    this.ShowSuccessfulConfiguration();
                }
            }
            else if (ShowPreferencesSettings)
            {
                ShowPreferencesSettings = false;

                if (ShowNextControl() == false)
                {
                    this.ShowSuccessfulConfiguration();
                }
            }
            else if (ShowDesktopIntegrationSettings)
            {
                ShowDesktopIntegrationSettings = false;

                if (ShowNextControl() == false)
                {
                    this.ShowSuccessfulConfiguration();
                }
            }
            else if (ShowPortalSettings)
            {
                ShowPortalSettings = false;

                if (ShowNextControl() == false)
                {
                    this.ShowSuccessfulConfiguration();
                }
            }
            else if (ShowConferencingSettings)
            {
                // Conferencing is followed by messaging. Next is hidden when the mobile resource
                // is disabled, which makes messaging the last page reachable by Next.
                ShowConferencingSettings = false;
                ShowMessagingSettings = true;
                ShowBack = true;

                if (OneXpsManager.GetInstance().IsMobileResourceEnable == false)
                {
                    ShowNext = false;
                }

                CurrentFeature = Utility.GetResourceString("String_VMSetup");
            }
            else if (ShowMessagingSettings)
            {
                // Moving into the mobile section always starts on its download-instructions
                // sub-page.
                ShowMessagingSettings = false;
                ShowMobileSettings = true;
                viewModelMobile.ShowDownloadInstructions = true;
                CurrentFeature = Utility.GetResourceString("String_MobileSetup");

            }
            else if (ShowMobileSettings)
            {
                // Mobile sub-pages run in this order: download instructions, user data, SMS
                // settings, download confirmation. The SMS step is left by the Send SMS button
                // (SendSMSClicked) rather than Next, which is hidden there.
                if (viewModelMobile.ShowDownloadInstructions)
                {
                    viewModelMobile.ShowDownloadInstructions = false;
                    viewModelMobile.ShowUserData = true;
                    ShowSkip = false;
                }
                else if (viewModelMobile.ShowUserData)
                {
                    viewModelMobile.ShowUserData = false;


                    // Choosing the literal manufacturer or model "Other" ends the flow on a
                    // not-supported message. Only Resume (see ResumeClicked) and LaunchApp are
                    // offered, and the title changes to the completion text.
                    if ((viewModelMobile.SelectedManufacturer != null && viewModelMobile.SelectedManufacturer.Equals("Other")) ||
                        viewModelMobile.SelectedPhoneModel != null && viewModelMobile.SelectedPhoneModel.Equals("Other"))
                    {
                        viewModelMobile.ShowMobileNotSupportedMessage = true;
                        ShowNext = false;
                        ShowBack = false;
                        ShowSkip = false;
                        ShowResume = true;
                        ShowLaunchApp = true;
                        Title = GetString("String_SetupCompleteTitle");
                    }
                    else
                    {
                        // Next is hidden so the user must press Send SMS, which is enabled only
                        // while SMSAddress is non-empty.
                        viewModelMobile.ShowSMSSettings = true;
                        this.ShowNext = false;
                        ShowSendSMS = true;

                    }
                }
                else if (viewModelMobile.ShowDownloadConfirmationMessage)
                {
                    // This is the last mobile step, so the wizard-complete panel is shown instead
                    // of a further page.
                    viewModelMobile.ShowDownloadConfirmationMessage = false;
                    ShowMobileSettings = false;

                    this.ShowSuccessfulWizardConfiguration();
                }
            }
        }

        /// <summary>
        /// Steps back one page. The chain mirrors NextClicked's order, and each branch restores the
        /// flags of the page before the current one.
        /// </summary>
        private void BackClicked()
        {

            if (ShowTelephonySettings)
            {
                // Going back from the protocol chooser returns to the feature list and hides Back
                // and the settings panels, undoing the first Next.
                if (viewModelTelephony.ShowProtocolSettings)
                {
                    viewModelTelephony.ShowProtocolSettings = false;
                    ShowFeatureList = true;
                    ShowBack = false;
                    ShowTelephonySettings = false;
                    ShowSettingControls = false;
                    ShowSettingsSelectionPanel = false;
                }
                else if (viewModelTelephony.ShowPhoneSettings)
                {
                    viewModelTelephony.ShowPhoneSettings = false;

                    // Only the two list-emptiness tests are used here. With exactly one list set,
                    // Back goes straight to the feature list instead of the protocol page.
                    if ((!string.IsNullOrEmpty(WindowLaunchPad.SparkConfig.SipControllerList) && !string.IsNullOrEmpty(WindowLaunchPad.SparkConfig.SipProxyServerList)) ||
                        (string.IsNullOrEmpty(WindowLaunchPad.SparkConfig.SipControllerList) && string.IsNullOrEmpty(WindowLaunchPad.SparkConfig.SipProxyServerList)))
                    {
                        viewModelTelephony.ShowProtocolSettings = true;
                    }//SIP or H.323 only
                    else
                    {
                        ShowFeatureList = true;
                        ShowBack = false;
                        ShowTelephonySettings = false;
                        ShowSettingControls = false;
                        ShowSettingsSelectionPanel = false;
                    }
                }
                else if (viewModelTelephony.ShowAddPhonesSettings)
                {
                    viewModelTelephony.ShowAddPhonesSettings = false;
                    viewModelTelephony.ShowPhoneSettings = true;
                }
                else if (viewModelTelephony.ShowCallSettings)
                {
                    viewModelTelephony.ShowCallSettings = false;

                    // Mirrors the Next path: with IsACESChecked the add-phones page was skipped,
                    // so Back goes to the phone page instead.
                    if (IsACESChecked)
                    {
                        viewModelTelephony.ShowPhoneSettings = true;

                    }
                    else
                    {
                        viewModelTelephony.ShowAddPhonesSettings = true;

                    }
                }
                else if (viewModelTelephony.ShowEmergencySettings)
                {
                    // The emergency page only exists on the H.323 path, so Back from it always
                    // returns to call settings.
                    viewModelTelephony.ShowCallSettings = true;
                    viewModelTelephony.ShowEmergencySettings = false;
                }
            }
            else if (ShowIMPresenceSettings)
            {
                // ShowBackControl decrements SelectedFeatureCount and reopens the previous ticked
                // page, which for index 0 is the last telephony sub-page.
                ShowIMPresenceSettings = false;
                ShowBackControl();
            }
            else if (ShowDirectorySettings)
            {
                ShowDirectorySettings = false;
                ShowBackControl();
            }
            else if (ShowPreferencesSettings)
            {
                ShowPreferencesSettings = false;
                ShowBackControl();
            }
            else if (ShowDesktopIntegrationSettings)
            {
                ShowDesktopIntegrationSettings = false;
                ShowBackControl();
            }
            else if (ShowPortalSettings)
            {
                ShowPortalSettings = false;
                ShowBackControl();
            }
            else if (this.ShowConferencingSettings)
            {
                // Conferencing is only reached from add-phones (through oneXCESConfiguration or
                // Skip), so Back reopens that telephony sub-page.
                ShowConferencingSettings = false;
                ShowBack = false;
                CurrentFeature = Utility.GetResourceString("String_TelephonySetup");
                ShowTelephonySettings = true;
                viewModelTelephony.ShowAddPhonesSettings = true;

            }
            else if (ShowMessagingSettings)
            {
                ShowMessagingSettings = false;
                CurrentFeature = Utility.GetResourceString("String_ConferencingSetup");
                ShowConferencingSettings = true;
                ShowNext = true;
            }
            else if (ShowMobileSettings)
            {

                // Mobile sub-pages step back one at a time; from download instructions the
                // messaging page is reopened.
                if (viewModelMobile.ShowDownloadInstructions)
                {
                    viewModelMobile.ShowDownloadInstructions = false;
                    ShowMobileSettings = false;
                    ShowMessagingSettings = true;
                    CurrentFeature = Utility.GetResourceString("String_VMSetup");
                }
                else if (viewModelMobile.ShowUserData)
                {
                    viewModelMobile.ShowUserData = false;
                    this.ShowSkip = true;
                    viewModelMobile.ShowDownloadInstructions = true;

                }
                else if (viewModelMobile.ShowSMSSettings)
                {
                    viewModelMobile.ShowSMSSettings = false;
                    viewModelMobile.ShowUserData = true;
                    ShowSendSMS = false;
                    this.ShowNext = true;
                }
                else if (viewModelMobile.ShowDownloadConfirmationMessage)
                {

                    viewModelMobile.ShowDownloadConfirmationMessage = false;
                    viewModelMobile.ShowSMSSettings = true;
                    this.ShowSendSMS = true;
                    this.ShowNext = false;
                }
            }
        }

        /// <summary>
        /// Hides the current page and records its skip flag. The add-phones test comes first and
        /// does not check ShowTelephonySettings, so that sub-page flag alone selects the branch.
        /// </summary>
        private void SkipClicked()
        {
            // Skipping add-phones jumps past call and emergency settings straight to conferencing,
            // the same move as Next with oneXCESConfiguration set.
            if (viewModelTelephony.ShowAddPhonesSettings)
            {
                CurrentFeature = Utility.GetResourceString("String_ConferencingSetup");
                ShowConferencingSettings = true;
                ShowTelephonySettings = false;
                viewModelTelephony.ShowAddPhonesSettings = false;
                this.ShowBack = true;
                skipAddPhones = true;

            }
            else if (ShowIMPresenceSettings)
            {
                ShowIMPresenceSettings = false;
                skipIMPresence = true;
            }
            else if (ShowDirectorySettings)
            {
                ShowDirectorySettings = false;
                skipDirectory = true;
            }
            else if (ShowPreferencesSettings)
            {
                ShowPreferencesSettings = false;
                skipMiscellaneous = true;
            }
            else if (ShowDesktopIntegrationSettings)
            {
                ShowDesktopIntegrationSettings = false;
                skipDesktopIntegration = true;
            }
            else if (ShowPortalSettings)
            {
                ShowPortalSettings = false;
                skipOneXCES = true;
            }
            else if (ShowConferencingSettings)
            {
                // Skip from conferencing behaves like Next from it, but also records
                // skipConferencing.
                this.skipConferencing = true;
                ShowConferencingSettings = false;
                ShowMessagingSettings = true;
                ShowBack = true;
                CurrentFeature = Utility.GetResourceString("String_VMSetup");

                if (OneXpsManager.GetInstance().IsMobileResourceEnable == false)
                {
                    ShowNext = false;
                }
            }
            else if (this.ShowMessagingSettings)
            {
                this.skipMessaging = true;
                ShowMessagingSettings = false;

                // With the mobile resource disabled there is no mobile page to go to, so mobile is
                // marked skipped too and the wizard-complete panel appears.
                if (OneXpsManager.GetInstance().IsMobileResourceEnable == false)
                {
                    this.skipMobile = true;
                    this.ShowSuccessfulWizardConfiguration();
                }
                else
                {
                    ShowMobileSettings = true;
                    CurrentFeature = Utility.GetResourceString("String_MobileSetup");
                }
            }
            else if (ShowMobileSettings)
            {
                this.skipMobile = true;
                ShowMobileSettings = false;
                this.ShowSuccessfulWizardConfiguration();
            }

            // Runs after every branch above. When oneXCESConfiguration is false, it advances
            // SelectedFeatureCount to the next ticked page, or shows the completion panel when
            // ShowNextControl reports that none remain.
            if (!oneXCESConfiguration && ShowNextControl() == false)
            {
                this.ShowSuccessfulConfiguration();
            }
        }

        /// <summary>
        /// Calls the mobile view-model's SendSMSLinkRequest, then moves to the
        /// download-confirmation sub-page with Next visible again, so the next Next reaches the
        /// wizard-complete panel.
        /// </summary>
        private void SendSMSClicked()
        {
            this.viewModelMobile.SendSMSLinkRequest();
            viewModelMobile.ShowSMSSettings = false;
            ShowSendSMS = false;
            this.ShowNext = true;
            viewModelMobile.ShowDownloadConfirmationMessage = true;

        }

        /// <summary>
        /// Completion state for the selected-feature path: the settings panel is hidden and only
        /// Finish remains among the navigation buttons.
        /// </summary>
        private void ShowSuccessfulConfiguration()
        {
            ShowSuccessfulConfigurationPanel = true;
            ShowSettingsSelectionPanel = false;
            ShowNext = false;
            ShowBack = false;
            ShowSkip = false;
            ShowFinish = true;
            Title = GetString("String_SetupCompleteTitle");
        }

        /// <summary>
        /// Completion state for the conferencing, messaging and mobile path; it offers LaunchApp
        /// instead of Finish.
        /// </summary>
        private void ShowSuccessfulWizardConfiguration()
        {
            ShowSuccessfulWizardConfigurationPanel = true;
            ShowSettingsSelectionPanel = false;
            ShowNext = false;
            ShowBack = false;
            ShowSkip = false;
            ShowLaunchApp = true;
            Title = GetString("String_SetupCompleteTitle");

        }

        /// <summary>
        /// Moves SelectedFeatureCount back one and opens that entry's page. CONFERENCE, MESSAGING
        /// and MOBILE have no page on this path, so the method calls itself to step back again.
        /// </summary>
        private void ShowBackControl()
        {
            // Example: with [TELEPHONY, IMANDPRESENCE, CONFERENCE, MISCELLANEOUS] and the index at
            // 3, Back gives 2 (CONFERENCE), the recursion gives 1, and the IM page opens.
            SelectedFeatureCount--;
            Controls feature = SelectedControls.ElementAt(SelectedFeatureCount);
            // TELEPHONY reopens its last sub-page: emergency when IsH323, otherwise call settings.
            // Skip is hidden because the telephony pages have no Skip step here.
            if (feature == Controls.TELEPHONY)
            {
                CurrentFeature = Utility.GetResourceString("String_TelephonySetup");
                ShowTelephonySettings = true;
                ShowSkip = false;
                if (viewModelTelephony.IsH323)
                {
                    viewModelTelephony.ShowEmergencySettings = true;
                }
                else
                {
                    viewModelTelephony.ShowCallSettings = true;
                }
            }
            if (feature == Controls.IMANDPRESENCE)
            {
                CurrentFeature = Utility.GetResourceString("String_IMPresenceSetup");
                ShowIMPresenceSettings = true;
            }
            else if (feature == Controls.DIRECTORY)
            {
                CurrentFeature = Utility.GetResourceString("String_CorporateDirectorySetup");
                ShowDirectorySettings = true;
            }
            else if (feature == Controls.MISCELLANEOUS)
            {
                CurrentFeature = Utility.GetResourceString("String_MiscellaneousSetup");
                ShowPreferencesSettings = true;
            }
            else if (feature == Controls.DESKTOPINTEGRATION)
            {
                CurrentFeature = Utility.GetResourceString("String_LabelDesktopIntegration");
                ShowDesktopIntegrationSettings = true;
            }
            else if (feature == Controls.CONFERENCE || feature == Controls.MESSAGING || feature == Controls.MOBILE)
            {
                // Recursion stops at the first earlier entry that has a page. TELEPHONY at index 0
                // always does.
                ShowBackControl();
            }
        }

        /// <summary>
        /// Moves SelectedFeatureCount forward and opens the page for that entry, returning true
        /// when a page was opened. Entries with no page here are passed over by calling itself
        /// again, and false means the end of the list was reached.
        /// </summary>
        private bool ShowNextControl()
        {
            SelectedFeatureCount++;
            try
            {
                // The test allows an index equal to Count. ElementAt then throws
                // ArgumentOutOfRangeException, which the catch turns into false. Example: with
                // four entries and the index going from 3 to 4, the result is false and the caller
                // shows the completion panel.
                if (SelectedFeatureCount <= SelectedControls.Count)
                {

                    Controls feature = SelectedControls.ElementAt(SelectedFeatureCount);

                    // Only IMANDPRESENCE, DIRECTORY, MISCELLANEOUS, DESKTOPINTEGRATION and ONEXCES
                    // open a page here. CONFERENCE, MESSAGING and MOBILE fall through to the final
                    // return, which moves on to the entry after them.
                    if (feature == Controls.IMANDPRESENCE)
                    {
                        CurrentFeature = Utility.GetResourceString("String_IMPresenceSetup");
                        ShowSkip = true;
                        ShowIMPresenceSettings = true;

                        // Each time the IM page opens, the fields are refreshed from
                        // WindowLaunchPad.SparkConfig, replacing whatever was loaded at
                        // construction or typed earlier.
                        PresenceServer = WindowLaunchPad.SparkConfig.PresenceServerList;
                        InstantMsgDomain = WindowLaunchPad.SparkConfig.InstantMsgDomain;
                        InstantMsgUserName = WindowLaunchPad.SparkConfig.InstantMsgUserName;
                        InstantMsgPassword = WindowLaunchPad.SparkConfig.InstantMsgPassword;
                        AutoDiscoverLoginInfo = WindowLaunchPad.SparkConfig.InstantMsgAutoDiscover;

                        return true;

                    }
                    else if (feature == Controls.DIRECTORY)
                    {
                        CurrentFeature = Utility.GetResourceString("String_CorporateDirectorySetup");
                        ShowDirectorySettings = true;
                        ShowSkip = true;

                        return true;
                    }
                    else if (feature == Controls.MISCELLANEOUS)
                    {
                        CurrentFeature = Utility.GetResourceString("String_MiscellaneousSetup");
                        ShowPreferencesSettings = true;
                        ShowSkip = true;

                        return true;
                    }
                    else if (feature == Controls.DESKTOPINTEGRATION)
                    {
                        CurrentFeature = Utility.GetResourceString("String_LabelDesktopIntegration");
                        ShowDesktopIntegrationSettings = true;
                        ShowSkip = true;

                        return true;
                    }
                    else if (feature == Controls.ONEXCES)
                    {
                        CurrentFeature = Utility.GetResourceString("String_ACESSetup");
                        ShowPortalSettings = true;
                        ShowSkip = true;


                        return true;
                    }
                }
                else
                {

                    return false;
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // The exception message is only written at debug level, and the method reports
                // false as if the list had simply ended.
                DorlaNixLogger.LoggerInstance.LogDebug(ex.Message);

                return false;
            }
            // Reached for CONFERENCE, MESSAGING and MOBILE, which match no branch above; the
            // increment on re-entry moves past them.
            return ShowNextControl();
        }
        /// <summary>
        /// The wizard title; it is switched between the setup, completion and incomplete-setup
        /// resource strings as the flow moves.
        /// </summary>
        public string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        bool showSettingsSelectionPanel = false;
        /// <summary>
        /// Every setter in this class stores the value and then calls OnPropertyChanged with its
        /// own name, with no equality check, so assigning an unchanged value still notifies the
        /// view.
        /// </summary>
        public bool ShowSettingsSelectionPanel
        {
            get
            {
                return showSettingsSelectionPanel;
            }

            set
            {
                showSettingsSelectionPanel = value;
                OnPropertyChanged("ShowSettingsSelectionPanel");
            }
        }

        bool showErrorMessage = false;
        public bool ShowErrorMessage
        {
            get
            {
                return showErrorMessage;
            }

            set
            {
                showErrorMessage = value;
                OnPropertyChanged("ShowErrorMessage");
            }
        }

        bool showSettingControls = false;
        public bool ShowSettingControls
        {
            get
            {
                return showSettingControls;
            }

            set
            {
                showSettingControls = value;
                OnPropertyChanged("ShowSettingControls");
            }
        }

        bool showTelephonySettings = false;
        /// <summary>
        /// The main telephony flag. While it is true, NextClicked and BackClicked route through the
        /// telephony sub-page flags on viewModelTelephony.
        /// </summary>
        public bool ShowTelephonySettings
        {
            get
            {
                return showTelephonySettings;
            }

            set
            {
                showTelephonySettings = value;
                OnPropertyChanged("ShowTelephonySettings");
            }
        }

        bool showConferencingSettings = false;
        public bool ShowConferencingSettings
        {
            get
            {
                return showConferencingSettings;
            }

            set
            {
                showConferencingSettings = value;
                OnPropertyChanged("ShowConferencingSettings");
            }
        }

        bool showMobileSettings = false;
        public bool ShowMobileSettings
        {
            get
            {
                return showMobileSettings;
            }

            set
            {
                showMobileSettings = value;
                OnPropertyChanged("ShowMobileSettings");
            }
        }
        bool showFinish = false;
        /// <summary>
        /// Shown by ShowSuccessfulConfiguration and ShowError; ResetValues clears it.
        /// </summary>
        public bool ShowFinish
        {
            get
            {
                return showFinish;
            }

            set
            {
                showFinish = value;
                OnPropertyChanged("ShowFinish");
            }
        }

        bool showResume = false;
        /// <summary>
        /// Raised only on the mobile-not-supported message and cleared by ResumeClicked.
        /// </summary>
        public bool ShowResume
        {
            get
            {
                return showResume;
            }

            set
            {
                showResume = value;
                OnPropertyChanged("ShowResume");
            }
        }

        bool showLaunchApp = false;
        public bool ShowLaunchApp
        {
            get
            {
                return showLaunchApp;
            }

            set
            {
                showLaunchApp = value;
                OnPropertyChanged("ShowLaunchApp");
            }
        }

        bool showBack = false;
        /// <summary>
        /// Hidden on the feature list and on every completion state; raised by most forward steps.
        /// </summary>
        public bool ShowBack
        {
            get
            {
                return showBack;
            }

            set
            {
                showBack = value;
                OnPropertyChanged("ShowBack");
            }
        }

        bool showSkip = false;
        public bool ShowSkip
        {
            get
            {
                return showSkip;
            }

            set
            {
                showSkip = value;
                OnPropertyChanged("ShowSkip");
            }
        }
        bool showNext = false;
        /// <summary>
        /// Turned off on pages that must be left another way: the SMS step, messaging without a
        /// mobile resource, and completion.
        /// </summary>
        public bool ShowNext
        {
            get
            {
                return showNext;
            }

            set
            {
                showNext = value;
                OnPropertyChanged("ShowNext");
            }
        }

        bool showSendSMS = false;
        public bool ShowSendSMS
        {
            get
            {
                return showSendSMS;
            }

            set
            {
                showSendSMS = value;
                OnPropertyChanged("ShowSendSMS");
            }
        }

        bool showSuccessfulConfigurationPanel = false;
        /// <summary>
        /// Panel for the completion that follows the telephony and selected-feature pages; the
        /// conferencing and mobile path uses ShowSuccessfulWizardConfigurationPanel instead.
        /// </summary>
        public bool ShowSuccessfulConfigurationPanel
        {
            get
            {
                return showSuccessfulConfigurationPanel;
            }

            set
            {
                showSuccessfulConfigurationPanel = value;
                OnPropertyChanged("ShowSuccessfulConfigurationPanel");
            }
        }
        /// <summary>
        /// The six Set* properties expose strings for binding; no step in this class changes them
        /// except ResetValues, which empties them.
        /// </summary>
        public string SetTelephonyFill
        {
            get
            {
                return setTelephonyFill;
            }

            set
            {
                setTelephonyFill = value;
                OnPropertyChanged("SetTelephonyFill");
            }
        }
        public string SetTelephonyForeground
        {
            get
            {
                return setTelephonyForeground;
            }

            set
            {
                setTelephonyForeground = value;
                OnPropertyChanged("SetTelephonyForeground");
            }
        }

        public string SetConferencingFill
        {
            get
            {
                return setConferencingFill;
            }

            set
            {
                setConferencingFill = value;
                OnPropertyChanged("SetConferencingFill");
            }
        }
        public string SetConferencingForeground
        {
            get
            {
                return setConferencingForeground;
            }

            set
            {
                setConferencingForeground = value;
                OnPropertyChanged("SetConferencingForeground");
            }
        }
        public string SetMobileFill
        {
            get
            {
                return setMobileFill;
            }

            set
            {
                setMobileFill = value;
                OnPropertyChanged("SetMobileFill");
            }
        }
        public string SetMobileForeground
        {
            get
            {
                return setMobileForeground;
            }

            set
            {
                setMobileForeground = value;
                OnPropertyChanged("SetMobileForeground");
            }
        }

        bool showFeatureList = false;
        /// <summary>
        /// True only on the opening page. NextClicked tests it first, so while it is set every Next
        /// rebuilds SelectedControls.
        /// </summary>
        public bool ShowFeatureList
        {
            get
            {
                return showFeatureList;
            }

            set
            {
                showFeatureList = value;
                OnPropertyChanged("ShowFeatureList");
            }
        }

        bool showPortalSettings = false;
        /// <summary>
        /// Page flag for the ONEXCES entry; opened by ShowNextControl and cleared by Next, Back or
        /// Skip.
        /// </summary>
        public bool ShowPortalSettings
        {
            get
            {
                return showPortalSettings;
            }

            set
            {
                showPortalSettings = value;
                OnPropertyChanged("ShowPortalSettings");
            }
        }

        bool showIMPresenceSettings = false;
        public bool ShowIMPresenceSettings
        {
            get
            {
                return showIMPresenceSettings;
            }

            set
            {
                showIMPresenceSettings = value;
                OnPropertyChanged("ShowIMPresenceSettings");
            }
        }

        bool showDirectorySettings = false;
        public bool ShowDirectorySettings
        {
            get
            {
                return showDirectorySettings;
            }

            set
            {
                showDirectorySettings = value;
                OnPropertyChanged("ShowDirectorySettings");
            }
        }

        bool showMessagingSettings = false;
        public bool ShowMessagingSettings
        {
            get
            {
                return showMessagingSettings;
            }

            set
            {
                showMessagingSettings = value;
                OnPropertyChanged("ShowMessagingSettings");
            }
        }



        bool showPreferencesSettings = false;
        public bool ShowPreferencesSettings
        {
            get
            {
                return showPreferencesSettings;
            }

            set
            {
                showPreferencesSettings = value;
                OnPropertyChanged("ShowPreferencesSettings");
            }
        }

        bool showDesktopIntegrationSettings = false;
        public bool ShowDesktopIntegrationSettings
        {
            get
            {
                return showDesktopIntegrationSettings;
            }

            set
            {
                showDesktopIntegrationSettings = value;
                OnPropertyChanged("ShowDesktopIntegrationSettings");
            }
        }

        bool isACESChecked = false;
        /// <summary>
        /// Read at two points in the telephony flow to bypass the add-phones page, and added to
        /// SelectedControls as ONEXCES.
        /// </summary>
        public bool IsACESChecked
        {
            get
            {
                return isACESChecked;
            }

            set
            {
                isACESChecked = value;
                OnPropertyChanged("IsACESChecked");
            }
        }

        bool isIMPresenceChecked = false;
        /// <summary>
        /// The Is*Checked values only take effect when StoreSelectedControls reads them on leaving
        /// the feature list; changing one later does not alter SelectedControls.
        /// </summary>
        public bool IsIMPresenceChecked
        {
            get
            {
                return isIMPresenceChecked;
            }

            set
            {
                isIMPresenceChecked = value;
                OnPropertyChanged("IsIMPresenceChecked");
            }
        }

        bool isDirectoryChecked = false;
        public bool IsDirectoryChecked
        {
            get
            {
                return isDirectoryChecked;
            }

            set
            {
                isDirectoryChecked = value;
                OnPropertyChanged("IsDirectoryChecked");
            }
        }

        bool isConferencingChecked = false;
        public bool IsConferencingChecked
        {
            get
            {
                return isConferencingChecked;
            }

            set
            {
                isConferencingChecked = value;
                OnPropertyChanged("IsConferencingChecked");
            }
        }

        bool isMessagingChecked = false;
        public bool IsMessagingChecked
        {
            get
            {
                return isMessagingChecked;
            }

            set
            {
                isMessagingChecked = value;
                OnPropertyChanged("IsMessagingChecked");
            }
        }

        bool isMobileChecked = false;
        public bool IsMobileChecked
        {
            get
            {
                return isMobileChecked;
            }

            set
            {
                isMobileChecked = value;
                OnPropertyChanged("IsMobileChecked");
            }
        }

        bool isMiscellaneousChecked = false;
        public bool IsMiscellaneousChecked
        {
            get
            {
                return isMiscellaneousChecked;
            }

            set
            {
                isMiscellaneousChecked = value;
                OnPropertyChanged("IsMiscellaneousChecked");
            }
        }

        bool isDesktopIntegrationChecked = false;
        public bool IsDesktopIntegrationChecked
        {
            get
            {
                return isDesktopIntegrationChecked;
            }

            set
            {
                isDesktopIntegrationChecked = value;
                OnPropertyChanged("IsDesktopIntegrationChecked");
            }
        }


        /// <summary>
        /// Heading text for the current section, loaded from resources through
        /// Utility.GetResourceString at each step.
        /// </summary>
        public string CurrentFeature
        {
            get
            {
                return currentFeature;
            }

            set
            {
                currentFeature = value;
                OnPropertyChanged("CurrentFeature");
            }
        }

        public string PresenceServer
        {
            get
            {
                return presenceServer;
            }

            set
            {
                presenceServer = value;
                OnPropertyChanged("PresenceServer");
            }
        }

        public string InstantMsgDomain
        {
            get
            {
                return instantMsgDomain;
            }

            set
            {
                instantMsgDomain = value;
                OnPropertyChanged("InstantMsgDomain");
            }
        }

        public string InstantMsgUserName
        {
            get
            {
                return instantMsgUserName;
            }

            set
            {
                instantMsgUserName = value;
                OnPropertyChanged("InstantMsgUserName");
            }
        }

        /// <summary>
        /// Held as a plain string and copied into Configuration.Instance by SaveIMPresenceSettings.
        /// </summary>
        public string InstantMsgPassword
        {
            get
            {
                return instantMsgPassword;
            }

            set
            {
                instantMsgPassword = value;
                OnPropertyChanged("InstantMsgPassword");

            }
        }

        bool autoDiscoverLoginInfo = false;
        /// <summary>
        /// Shares one field with ManualLoginInfo, so its setter also raises ManualLoginInfo to keep
        /// both bindings current.
        /// </summary>
        public bool AutoDiscoverLoginInfo
        {
            get
            {
                return autoDiscoverLoginInfo;
            }

            set
            {
                autoDiscoverLoginInfo = value;
                OnPropertyChanged("AutoDiscoverLoginInfo");
                OnPropertyChanged("ManualLoginInfo");
            }
        }

        /// <summary>
        /// The inverse of AutoDiscoverLoginInfo: setting it to true stores false in the shared
        /// field, and both notifications are raised.
        /// </summary>
        public bool ManualLoginInfo
        {
            get
            {
                return !autoDiscoverLoginInfo;
            }

            set
            {
                autoDiscoverLoginInfo = !value;
                OnPropertyChanged("AutoDiscoverLoginInfo");
                OnPropertyChanged("ManualLoginInfo");
            }
        }

        bool enableSendSMS = false;
        /// <summary>
        /// Driven only by viewModelMobile_PropertyChanged, which keeps it true exactly when
        /// SMSAddress is non-empty.
        /// </summary>
        public bool EnableSendSMS
        {
            get
            {
                return enableSendSMS;
            }

            set
            {
                enableSendSMS = value;
                OnPropertyChanged("EnableSendSMS");
            }
        }

        bool showSuccessfulWizardConfigurationPanel = false;
        /// <summary>
        /// Shown by ShowSuccessfulWizardConfiguration at the end of the conferencing, messaging and
        /// mobile path.
        /// </summary>
        public bool ShowSuccessfulWizardConfigurationPanel
        {
            get
            {
                return showSuccessfulWizardConfigurationPanel;
            }

            set
            {
                showSuccessfulWizardConfigurationPanel = value;
                OnPropertyChanged("ShowSuccessfulWizardConfigurationPanel");
            }
        }

        /// <summary>
        /// Index into SelectedControls of the current selected-feature page. Index 0 is TELEPHONY,
        /// ShowNextControl increments it and ShowBackControl decrements it.
        /// </summary>
        int SelectedFeatureCount;

        #region Commands

        RelayCommand resumeCommand;
        /// <summary>
        /// Each command is created on first read and cached, so every binding receives the same
        /// instance; the lambdas ignore their parameter.
        /// </summary>
        public ICommand ResumeCommand
        {
            get
            {
                if (this.resumeCommand == null)
                {
                    resumeCommand = new RelayCommand(param => true, param => ResumeClicked());
                }

                return resumeCommand;
            }
        }

        RelayCommand nextCommand;
        public ICommand NextCommand
        {
            get
            {
                if (this.nextCommand == null)
                {
                    nextCommand = new RelayCommand(param => true, param => NextClicked());
                }

                return nextCommand;
            }
        }

        RelayCommand backCommand;
        public ICommand BackCommand
        {
            get
            {
                if (this.backCommand == null)
                {
                    backCommand = new RelayCommand(param => true, param => BackClicked());
                }

                return backCommand;
            }
        }

        RelayCommand skipCommand;
        public ICommand SkipCommand
        {
            get
            {
                if (this.skipCommand == null)
                {
                    skipCommand = new RelayCommand(param => true, param => SkipClicked());
                }

                return skipCommand;
            }
        }

        RelayCommand sendSMSCommand;
        public ICommand SendSMSCommand
        {
            get
            {
                if (this.sendSMSCommand == null)
                {
                    sendSMSCommand = new RelayCommand(param => true, param => SendSMSClicked());
                }

                return sendSMSCommand;
            }
        }

        /// <summary>
        /// Enum order does not set page order; StoreSelectedControls adds entries in its own fixed
        /// sequence.
        /// </summary>
        private enum Controls
        {
            TELEPHONY,
            ONEXCES,
            IMANDPRESENCE,
            DIRECTORY,
            CONFERENCE,
            MESSAGING,
            MOBILE,
            MISCELLANEOUS,
            DESKTOPINTEGRATION
        };

        #endregion

        /// <summary>
        /// Record which pages the user skipped. Each is set only in SkipClicked and cleared only in
        /// ResetValues.
        /// </summary>
        public bool skipIMPresence = false;
        public bool skipDirectory = false;
        public bool skipMiscellaneous = false;
        public bool skipDesktopIntegration = false;
        public bool skipOneXCES = false;
        public bool skipConferencing = false;
        public bool skipMessaging = false;
        public bool skipMobile = false;
        public bool skipAddPhones = false;
        /// <summary>
        /// No code in this class sets it to true. When it is true, NextClicked goes from add-phones
        /// to conferencing, and SkipClicked omits its final ShowNextControl call.
        /// </summary>
        public bool oneXCESConfiguration = false;

        /// <summary>
        /// Clearing the field lets Create construct a new instance; until then GetInstance throws.
        /// </summary>
        private static void Destroy()
        {
            instance = null;
        }

        /// <summary>
        /// The password is set on the telephony view-model before SaveSettings, so the save uses
        /// the value passed here.
        /// </summary>
        public void SaveTelephonySettings(string password)
        {
          
            viewModelTelephony.Password = password;

            viewModelTelephony.SaveSettings();

        }

        /// <summary>
        /// IM settings go to two objects: the enable flags, server list and domain to
        /// WindowLaunchPad.SparkConfig, and the user name, password and auto-discover flag to
        /// Configuration.Instance.
        /// </summary>
        public void SaveIMPresenceSettings()
        {
            Configuration avConfig = Configuration.Instance;
            {
                // Saving always turns presence and instant messaging on, whatever the IM/presence
                // check box held.
                WindowLaunchPad.SparkConfig.EnablePresence = true;
                WindowLaunchPad.SparkConfig.InstantMsgEnabled = true;
                WindowLaunchPad.SparkConfig.PresenceServerList = PresenceServer;
                WindowLaunchPad.SparkConfig.InstantMsgDomain = InstantMsgDomain;
                avConfig.InstantMsgUserName = InstantMsgUserName;
                avConfig.InstantMsgPassword = InstantMsgPassword;
                avConfig.InstantMsgAutoDiscover = AutoDiscoverLoginInfo;
                if (avConfig.InstantMsgAutoDiscover != AutoDiscoverLoginInfo)
                {
                    avConfig.InstantMsgAutoDiscover = AutoDiscoverLoginInfo;
                }
            }

        }

        /// <summary>
        /// Only SMSAddress changes are handled; other mobile properties are ignored.
        /// </summary>
        private void viewModelMobile_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("SMSAddress"))
            {
                if (viewModelMobile.SMSAddress.Length > 0)
                {
                    this.EnableSendSMS = true;
                }
                else
                {
                    this.EnableSendSMS = false;
                }
            }

        }

   

        /// <summary>
        /// ResetValues first hides every page and button, then the error message and Finish are
        /// shown under the incomplete-setup title.
        /// </summary>
        public void ShowError()
        {
            this.ResetValues();
            ShowErrorMessage = true;
            ShowFinish = true;
            Title = this.GetString("String_LabelIncompleteSetupTitle");
          
        }

        /// <summary>
        /// Public entry that opens the add-phones telephony sub-page from outside; it changes no
        /// main page flag.
        /// </summary>
        public void ShowAddPhonesScreen()
        {
            this.viewModelTelephony.ShowAddPhonesSettings = true;
        }

        /// <summary>
        /// Returns page and button flags, the Set* strings, the title, the IM server field and all
        /// skip flags to empty or false.
        /// </summary>
        public void ResetValues()
        {
            ShowSettingsSelectionPanel = false;
            ShowErrorMessage = false;
            ShowSettingControls = false;
            ShowTelephonySettings = false;
            ShowConferencingSettings = false;
            ShowMobileSettings = false;
            ShowFinish = false;
            ShowResume = false;
            ShowLaunchApp = false;
            ShowBack = false;
            ShowSkip = false;
            ShowNext = false;
            ShowSendSMS = false;
            ShowSuccessfulConfigurationPanel = false;
            SetTelephonyFill = string.Empty;
            SetTelephonyForeground = string.Empty;

            SetConferencingFill = string.Empty;
            SetConferencingForeground = string.Empty;
            SetMobileFill = string.Empty;
            SetMobileForeground = string.Empty;
            Title = string.Empty;
            ShowFeatureList = false;
            ShowPortalSettings = false;
            ShowIMPresenceSettings = false;
            ShowDirectorySettings = false;
            ShowPreferencesSettings = false;
            ShowDesktopIntegrationSettings = false;
            // Only the IM/presence, conferencing and mobile check boxes are cleared here; the
            // other Is*Checked values keep their current state.
            IsIMPresenceChecked = false;
            IsConferencingChecked = false;
            IsMobileChecked = false;
            EnableSendSMS = false;
            ShowSuccessfulWizardConfigurationPanel = false;
            CurrentFeature = string.Empty;
            PresenceServer = string.Empty;
            skipIMPresence = false;
            skipDirectory = false;
            skipMiscellaneous = false;
            skipDesktopIntegration = false;
            skipOneXCES = false;
            skipConferencing = false;
            skipMessaging = false;
            skipMobile = false;
            skipAddPhones = false;
            // oneXCESConfiguration is reset along with the skip flags, restoring the default
            // telephony exit through call settings.
            oneXCESConfiguration = false;
        }
    }
  
  
}
