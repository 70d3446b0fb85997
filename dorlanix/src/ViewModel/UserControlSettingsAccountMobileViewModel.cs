/*
 * Backs the mobile phone account settings page: it holds the phone number, country, manufacturer,
 * model and SMS address, and keeps them in step with the OneXpsManager service. The constructor
 * subscribes to six manager events. The handlers fill the country, calling-code, application and
 * SMS-domain lists and load the stored phone settings, moving collection changes onto the
 * dispatcher captured at construction. SaveSettings sends the current values to the manager and
 * records them as the saved and previous baseline. ResetSettings and UpdateCountryCode compare
 * against that baseline to restore values or to rewrite the number's calling-code prefix when the
 * country changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Galdevia.UCA.SparkManager;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using dorlanix.Info;
using dorlanix.Config;

namespace dorlanix.ViewModel
{
    internal class UserControlSettingsAccountMobileViewModel : ViewModelBase
    {
        /// <summary>
        /// Single shared instance: it is set by Create, read by GetInstance and cleared by Destroy.
        /// </summary>
        private static UserControlSettingsAccountMobileViewModel instance;
        public ObservableCollection<string> Manufacturers
        {
            get
            {
                return manufacturers;
            }
            set
            {
                manufacturers = value;
                OnPropertyChanged("Manufacturers");
            }
        }

        private ObservableCollection<string> manufacturers = new ObservableCollection<string>();

        public string SelectedManufacturer
        {
            get { return selectedManufacturer; }
            set
            {
                selectedManufacturer = value;
                OnPropertyChanged("SelectedManufacturer");
            }
        }

        private string selectedManufacturer = string.Empty;

        public ObservableCollection<string> PhoneModels
        {
            get
            {
                return this.phoneModels;
            }
            set
            {
                this.phoneModels = value;
                OnPropertyChanged("PhoneModels");
            }
        }

        private ObservableCollection<string> phoneModels = new ObservableCollection<string>();

        public ObservableCollection<string> SmsDomainList
        {
            get
            {
                return this.smsDomainList;
            }
            set
            {
                this.smsDomainList = value;
                OnPropertyChanged("SmsDomainList");
            }
        }

        private ObservableCollection<string> smsDomainList = new ObservableCollection<string>();

        public string SelectedSmsDomain
        {
            get { return selectedSmsDomain; }
            set
            {
                selectedSmsDomain = value;
                OnPropertyChanged("SelectedSmsDomain");
            }
        }
        private string selectedSmsDomain = string.Empty;

        public string SelectedPhoneModel
        {
            get
            {
                return this.selectedPhoneModel;
            }
            set
            {
                selectedPhoneModel = value;
                OnPropertyChanged("SelectedPhoneModel");
            }
        }
        private string selectedPhoneModel = string.Empty;

        public ObservableCollection<string> CountryList
        {
            get
            {
                return countryList;
            }
            set
            {
                countryList = value;
                OnPropertyChanged("CountryList");
            }
        }

        private ObservableCollection<string> countryList = new ObservableCollection<string>();

        public string SelectedCountry
        {
            get
            {
                return selectedCountry;
            }
            set
            {
                // The old value is kept so that UpdateCountryCode can strip the previous country's
                // prefix from the number.
                previousSelectedCountry = selectedCountry;
                selectedCountry = value;
                OnPropertyChanged("SelectedCountry");
            }
        }

        private string selectedCountry = string.Empty;

        public string PhoneNumber
        {
            get
            {
                return phoneNumber;
            }
            set
            {
                // The old value is kept in previousPhoneNumber before the new value is stored.
                previousPhoneNumber = phoneNumber;
                phoneNumber = value;
                OnPropertyChanged("PhoneNumber");
            }
        }
        private string phoneNumber = string.Empty;

        public string PreviousPhoneNumber
        {
            get
            {
                return previousPhoneNumber;
            }
            set
            {
                previousPhoneNumber = value;
                OnPropertyChanged("PreviousPhoneNumber");
            }
        }

        public string SMSAddress
        {
            get
            {
                return smsAddress;
            }
            set
            {
                smsAddress = value;
                OnPropertyChanged("SMSAddress");
            }
        }
        private string smsAddress = string.Empty;

        public string OtherSMSDomain
        {
            get { return otherSMSDomain; }
            set
            {
                otherSMSDomain = value;
                OnPropertyChanged("OtherSMSDomain");
            }
        }

        public bool ShowOtherSMSDomain
        {
            get { return showOtherSMSDomain; }
            set
            {
                showOtherSMSDomain = value;
                OnPropertyChanged("ShowOtherSMSDomain");
            }
        }
        
        /// <summary>
        /// Manufacturer/model pairs from the last application-list event; both the manufacturer and
        /// model lists are built from it.
        /// </summary>
        private List<MobileApplication> mobileApplicationList = new List<MobileApplication>();
        /// <summary>
        /// Country entries used to convert a name to a code and back, starting with a blank entry
        /// whose name and code are both empty.
        /// </summary>
        private ObservableCollection<CountryCode> Countries = new ObservableCollection<CountryCode>();
        /// <summary>
        /// Calling-code entries, added to on every calling-code event and never cleared;
        /// GetCountryWithCallingCode returns the first match.
        /// </summary>
        private ObservableCollection<CountryCode> CountryCodes = new ObservableCollection<CountryCode>();
        /// <summary>
        /// Country value from the last country-name event; the country list handler uses it to
        /// reselect a country after a rebuild.
        /// </summary>
        private string CountryName = string.Empty;
        /// <summary>
        /// SMS domain loaded from the service, used to choose the selected domain or fill the
        /// custom box when the domain list arrives.
        /// </summary>
        private string SMSDomain = string.Empty;
        /// <summary>
        /// Phone model loaded from the service, restored as the selection after each rebuild of the
        /// model list.
        /// </summary>
        private string PhoneModel = string.Empty;
        private CallModeSettings callmodeSettings;
        private string otherSMSDomain = string.Empty;
        private Dispatcher dispatcher;
        /// <summary>
        /// Values from the last load or save; ResetSettings restores these, while the previous*
        /// fields feed UpdateCountryCode.
        /// </summary>
        private string savedPhoneNumber = string.Empty;
        private string previousPhoneNumber = string.Empty;
        private string savedSelectedCountry = string.Empty;
        private string previousSelectedCountry = string.Empty;
        private bool showOtherSMSDomain;

        private UserControlSettingsAccountMobileViewModel()
        {
            // Handlers are attached only when a manager exists, and callmodeSettings stays null
            // otherwise.
            OneXpsManager onexpsMgr = OneXpsManager.GetInstance();
            if (onexpsMgr != null)
            {
                onexpsMgr.MobileTelephonyResourceChangeEventReceived += new OneXpsManager.MobileTelephonyResourceChangeEventHandler(oneXpsManager_MobileTelephonyResourceChangeEventReceived);
                onexpsMgr.MobileTelephonySmsDomainListEventReceived += new OneXpsManager.MobileTelephonySmsDomainListEventHandler(oneXpsManager_MobileTelephonySmsDomainListEventReceived);
                onexpsMgr.MobileTelephonyApplicationListEventReceived += new OneXpsManager.MobileTelephonyApplicationListEventHandler(oneXpsManager_MobileTelephonyApplicationListEventReceived);
                onexpsMgr.CountryCodeListEventReceived += new OneXpsManager.CountryCodeListEventHandler(oneXpsManager_CountryCodeListEventReceived);
                onexpsMgr.MobileTelephonyCountryNameChangeEventReceived += new OneXpsManager.MobileTelephonyCountryNameChangeEventHandler(oneXpsManager_MobileTelephonyCountryNameChangeEventReceived);
                onexpsMgr.CountryCallingCodeListEventReceived += new OneXpsManager.CountryCallingCodeListEventHandler(oneXpsManager_CountryCallingCodeListEventReceived);
                this.callmodeSettings = CallModeSettings.GetInstance();
            }
            // Captures the dispatcher of the constructing thread, so Create must run on the UI
            // thread for the later Invoke calls to reach the UI.
            this.dispatcher = Dispatcher.CurrentDispatcher;
        }

        public static UserControlSettingsAccountMobileViewModel Create()
        {
            // Create throws once an instance exists, so only one instance can be created until
            // Destroy clears the field.
            if (instance != null)
            {
                throw new Exception("Singleton class UserControlSettingsAccountMobileViewModel does not have an instance. You must first call Create().");
            }

            instance = new UserControlSettingsAccountMobileViewModel();
            return instance;
        }

        public static UserControlSettingsAccountMobileViewModel GetInstance()
        {
            if (instance == null)
            {
                throw new Exception("Singleton class UserControlSettingsAccountMobileViewModel does not have an instance. You must first call Create().");
            }
            return instance;
        }

        private static void Destroy()
        {
            instance = null;
        }

        public string GetSmsAddress(string smsAddressandDomain)
        {
            int atSignindex = -1;

            // Uses the first '@': "name@host" gives "name", and input with no '@' gives an empty
            // string. A null argument throws.
            atSignindex = smsAddressandDomain.IndexOf("@");
            if (atSignindex == -1)
            {
                return string.Empty;
            }

            string smssAddress = smsAddressandDomain.Substring(0, atSignindex);

            return smssAddress;
        }

        public string GetDomainAddress(string smsAddressandDomain)
        {
            int atSignindex = -1;
            // Keeps everything after the first '@': "name@host" gives "host", and input with no
            // '@' gives an empty string.
            atSignindex = smsAddressandDomain.IndexOf("@");
            if (atSignindex == -1)
            {
                return string.Empty;
            }

            string smssAddress = smsAddressandDomain.Substring(atSignindex + 1);

            return smssAddress;
        }

        public void UpdateManufacturerandModelList(string manufacturer)
        {
            bool ManufacturerAlreadyAdded = false;
            // Each change to a bound collection is sent through the dispatcher, because this
            // method can run on the manager's event thread.
            dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
            {
                PhoneModels.Clear();
            });
            if (mobileApplicationList != null)
            {
                // Adds each manufacturer that is not yet listed and each model of the requested
                // manufacturer. Manufacturers is never cleared here, so entries build up over
                // repeated calls.
                foreach (MobileApplication mobileApplication in mobileApplicationList)
                {
                    ManufacturerAlreadyAdded = false;
                    foreach (string Man in this.Manufacturers)
                    {
                        if (mobileApplication.manufacturer.Equals(Man))
                        {
                            ManufacturerAlreadyAdded = true;
                        }
                    }
                    if (!ManufacturerAlreadyAdded)
                    {
                        dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
                        {
                            Manufacturers.Add(mobileApplication.manufacturer);
                        });
                    }

                    if (mobileApplication.manufacturer.Equals(manufacturer))
                    {
                        dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
                        {
                            PhoneModels.Add(mobileApplication.model);
                        });
                    }

                }
            }

            // Selects the model last loaded from the service again, now that the list has been
            // rebuilt.
            this.SelectedPhoneModel = PhoneModel;
        }

        /// <summary>
        /// Rebuilds only the model list, for SelectedManufacturer, and leaves Manufacturers as it
        /// is.
        /// </summary>
        public void UpdateModelList()
        {
            dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
            {
                PhoneModels.Clear();
            });

            if (mobileApplicationList != null)
            {
                foreach (MobileApplication mobileApplication in mobileApplicationList)
                {
                    if (mobileApplication.manufacturer.Equals(this.SelectedManufacturer))
                    {
                        dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
                        {
                            PhoneModels.Add(mobileApplication.model);
                        });
                    }
                }
            }
            this.SelectedPhoneModel = PhoneModel;
        }

        public void UpdateSMSDomainList()
        {
            OneXpsManager onexpsMgr = OneXpsManager.GetInstance();
            if (onexpsMgr != null)
            {
                // Requests the domains for the code of the selected country; a null code is passed
                // when the name is not in Countries. The list is refilled when the domain-list
                // event comes in.
                onexpsMgr.RequestSMSDomainList(GetCountryCode(SelectedCountry));
            }
        }

        /// <summary>
        /// Linear search by name that returns null when nothing matches; an empty name matches the
        /// blank first entry and returns "".
        /// </summary>
        public string GetCountryCode(string countryname)
        {
            foreach (CountryCode CountryCode in this.Countries)
            {
                if (CountryCode.name.Equals(countryname))
                {
                    return CountryCode.code;
                }
            }
            return null;
        }

        /// <summary>
        /// Reverse of GetCountryCode: it searches by code and returns the name, or null when
        /// nothing matches.
        /// </summary>
        public string GetCountryName(string countryCode)
        {
            foreach (CountryCode CountryCode in this.Countries)
            {
                if (CountryCode.code.Equals(countryCode))
                {
                    return CountryCode.name;
                }
            }
            return null;
        }

        public void DeletePhoneRequest()
        {
            OneXpsManager onexpsMgr = OneXpsManager.GetInstance();
            if (onexpsMgr != null)
            {
                onexpsMgr.RequestDeletePhone();
            }
        }

        public void ResendSMSLinkRequest(string SMSAddress, string OtherSMSDomain)
        {
            OneXpsManager onexpsMgr = OneXpsManager.GetInstance();
            if (onexpsMgr != null)
            {
                // Nothing is sent when the address part is empty.
                if (!String.IsNullOrEmpty(SMSAddress))
                {
                    string SMSAddressDomain = string.Empty;
                    if (String.IsNullOrEmpty(OtherSMSDomain))
                    {
                        // With no custom domain and the "Other" label selected there is no domain
                        // to use, so no request is made.
                        if (SelectedSmsDomain.Equals(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString()))
                        {
                            return;
                        }
                        SMSAddressDomain = SMSAddress + "@" + SelectedSmsDomain;
                    }
                    else
                    {
                        SMSAddressDomain = SMSAddress + "@" + OtherSMSDomain;
                    }
                    onexpsMgr.RequestResendSMSLink(SelectedManufacturer, SelectedPhoneModel, UserConfigManager.AppData.CultureName, SMSAddressDomain);
                }
            }
        }

        public void SaveSettings()
        {
            OneXpsManager onexpsMgr = OneXpsManager.GetInstance();
            if (onexpsMgr != null)
            {
                // When "Other" is selected with no custom domain, an empty SMS address is saved
                // rather than one without a domain.
                string SMSAddressDomain = string.Empty;
                if (String.IsNullOrEmpty(OtherSMSDomain))
                {
                    if(SelectedSmsDomain.Equals(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString()))
                    {
                        SMSAddressDomain = string.Empty;
                    }
                    else
                    {
                        SMSAddressDomain = SMSAddress + "@" + SelectedSmsDomain;
                    }
                }
                else
                {
                    SMSAddressDomain = SMSAddress + "@" + OtherSMSDomain;
                }

                onexpsMgr.SaveMobileSettings(PhoneNumber, SelectedManufacturer, SelectedPhoneModel, SMSAddressDomain, GetCountryCode(SelectedCountry));
                // The saved values become the new baseline for ResetSettings, and also for the
                // next prefix rewrite in UpdateCountryCode.
                savedSelectedCountry = SelectedCountry;
                previousSelectedCountry = SelectedCountry;
                savedPhoneNumber = PhoneNumber;
                previousPhoneNumber = PhoneNumber;
            }
        }

        /// <summary>
        /// The argument is matched against each CountryCodes entry's code, and that entry's name is
        /// returned. UpdateCountryCode uses this name as the calling-code prefix. The result is
        /// null when nothing matches.
        /// </summary>
        public string GetCountryWithCallingCode(string countryName)
        {
            foreach (CountryCode CountryCode in this.CountryCodes)
            {
                if (CountryCode.code.Equals(countryName))
                {
                    return CountryCode.name;
                }
            }
            return null;
        }

        #region OneXpsManager Eventhandlers
        void oneXpsManager_MobileTelephonyResourceChangeEventReceived(MobileTelephonyResourceChangeEvent e)
        {
            // When called off the UI thread, the handler invokes itself on the dispatcher with the
            // same event and does nothing more on this thread.
            if (!dispatcher.CheckAccess())
            {
                dispatcher.Invoke(new OneXpsManager.MobileTelephonyResourceChangeEventHandler(oneXpsManager_MobileTelephonyResourceChangeEventReceived), new object[] { e });
            }
            else
            {
                // Every field arrives URL-encoded. The SMS address is split at '@' into the
                // address box and the selected domain.
                PhoneNumber = System.Web.HttpUtility.UrlDecode(e.phoneNumber);
                savedPhoneNumber = PhoneNumber;
                this.SelectedManufacturer = System.Web.HttpUtility.UrlDecode(e.manufacturer);
                this.SelectedPhoneModel = System.Web.HttpUtility.UrlDecode(e.model);
                this.SMSAddress = GetSmsAddress(System.Web.HttpUtility.UrlDecode(e.SMSAddress));
                this.SelectedSmsDomain = GetDomainAddress(System.Web.HttpUtility.UrlDecode(e.SMSAddress));
                // Keeps the loaded domain and model, so later list rebuilds can select them again.
                this.SMSDomain = this.SelectedSmsDomain;
                this.PhoneModel = this.SelectedPhoneModel;
                // Other settings pages reload their phone-number lists, since the mobile number
                // has changed.
                UserControlSettingsCallHandlingViewModel UCCallHandlingVM = UserControlSettingsCallHandlingViewModel.GetInstance();
                if (UCCallHandlingVM != null)
                {
                    UCCallHandlingVM.LoadRingPhoneNumbers();
                }
                UserControlSettingsPanelPhoneViewModel UCPanelPhoneVM = UserControlSettingsPanelPhoneViewModel.GetInstance();
                if (UCPanelPhoneVM != null)
                {
                    UCPanelPhoneVM.LoadPhoneNumbers();

                }
            }
        }

        void oneXpsManager_MobileTelephonySmsDomainListEventReceived(MobileTelephonySmsDomainListEvent e)
        {
            dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
            {
                SmsDomainList.Clear();
            });
            if (e.domainList != null)
            {
                foreach (SmsDomain smsDomain in e.domainList)
                {
                    if (smsDomain.smsDomain != "")
                    {
                        dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
                        {
                            SmsDomainList.Add(smsDomain.smsDomain);
                        });
                    }
                }
            }
            // The localized "Other" label is always the final choice offered, and it is added only
            // if it is not already in the list.
            if (!SmsDomainList.Contains(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString()))
            {
                dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    SmsDomainList.Add(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString());
                });
            }
            // If the stored domain is offered and is not the "Other" label, it is selected.
            // Otherwise the last entry is selected (the "Other" label whenever it was just added),
            // and the stored domain goes into the custom box.
            if (SmsDomainList.Contains(SMSDomain) && !SMSDomain.Equals(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString()))
            {
                SelectedSmsDomain = SMSDomain;
                ShowOtherSMSDomain = false;
            }
            else
            {
                SelectedSmsDomain = SmsDomainList.Last();
                ShowOtherSMSDomain = true;
                OtherSMSDomain = SMSDomain;
                // A stored domain that is itself the "Other" label is not shown as custom text.
                if (SMSDomain.Equals(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString()))
                {
                    OtherSMSDomain = string.Empty;
                }
            }
        }

        void oneXpsManager_MobileTelephonyApplicationListEventReceived(MobileTelephonyApplicationListEvent e)
        {
            dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
            {
                mobileApplicationList.Clear();
            });
            if (e.ApplicationList != null)
            {
                foreach (MobileApplication mobileApplication in e.ApplicationList)
                {
                    dispatcher.Invoke((System.Windows.Forms.MethodInvoker)delegate
                    {
                        mobileApplicationList.Add(mobileApplication);
                    });
                }
            }
            // Rebuilds manufacturers and models for the current manufacturer, since the list it
            // draws on has been replaced.
            UpdateManufacturerandModelList(SelectedManufacturer);
        }

        void oneXpsManager_CountryCodeListEventReceived(CountryCodeListEvent e)
        {
            if (!dispatcher.CheckAccess())
            {
                dispatcher.Invoke(new OneXpsManager.CountryCodeListEventHandler(oneXpsManager_CountryCodeListEventReceived), new object[] { e });
            }
            else
            {
                CountryList.Clear();
                Countries.Clear();
                // The blank first entry lets an empty country code map to an empty name, so the
                // selection can be cleared.
                CountryCode emptyCountry = new CountryCode();
                emptyCountry.name = "";
                emptyCountry.code = "";
                CountryList.Add(emptyCountry.name);
                Countries.Add(emptyCountry);
                if (e.countryCodeList != null)
                {
                    foreach (CountryCode CountryCode in e.countryCodeList)
                    {
                        if (CountryCode.name != "")
                        {
                            CountryList.Add(CountryCode.name);
                            Countries.Add(CountryCode);
                        }
                    }
                }
                // Reselects from the last value reported by the service. GetCountryName returns
                // null when no entry has that code, so SelectedCountry can become null.
                this.SelectedCountry = GetCountryName(CountryName);
                savedSelectedCountry = SelectedCountry;
            }
        }

        void oneXpsManager_MobileTelephonyCountryNameChangeEventReceived(string countryName)
        {
            // The argument is looked up as a code. Setting SelectedCountry records the old
            // country, which UpdateCountryCode then uses to swap the prefix.
            this.SelectedCountry = GetCountryName(countryName);
            savedSelectedCountry = SelectedCountry;
            CountryName = countryName;
            UpdateCountryCode();
            // Domain lists depend on the country, so they are requested again for the new
            // selection.
            UpdateSMSDomainList();
        }

        void oneXpsManager_CountryCallingCodeListEventReceived(CountryCallingCodeListEvent e)
        {
            foreach (CountryCode CountryCode in e.countryCallingCodeList)
            {
                // An entry is kept when either its name or its code is non-empty.
                if ((CountryCode.name != "") || (CountryCode.code != ""))
                {
                    CountryCodes.Add(CountryCode);
                }
            }
        }
        #endregion OneXpsManager Eventhandlers

        public void ResetSettings()
        {
            this.PhoneNumber = savedPhoneNumber;
            // The SelectedCountry setter records the current country as previous before the saved
            // one is restored.
            this.SelectedCountry = savedSelectedCountry;
            UpdateSMSDomainList();
        }

        /// <summary>
        /// Rewrites the phone number's leading calling code after a country change. The prefixes
        /// come from GetCountryWithCallingCode, applied to the code of the previous and of the
        /// current country. For example, with previous "+1", current "+44" and number "+1555", the
        /// old prefix is replaced by a space and trimmed off, leaving "555". No '+' is left to
        /// strip, so the result is "+44555".
        /// </summary>
        public void UpdateCountryCode()
        {
            string previousCallingCode = GetCountryWithCallingCode(GetCountryCode(previousSelectedCountry));
            string currentCallingCode = GetCountryWithCallingCode(GetCountryCode(this.SelectedCountry));
            string phoneNumber = this.phoneNumber;
            if (!string.IsNullOrEmpty(phoneNumber))
            {
                if (currentCallingCode != null)
                {
                    // A number that already starts with the current prefix is left unchanged.
                    if (!phoneNumber.StartsWith(currentCallingCode))
                    {
                        if (previousCallingCode != null)
                        {
                            // Replace changes every occurrence of the previous prefix, not only a
                            // leading one, and the surrounding spaces are then trimmed.
                            phoneNumber = phoneNumber.Replace(previousCallingCode, " ");
                            phoneNumber = phoneNumber.Trim();
                        }
                        if (currentCallingCode != null)
                        {
                            // A leading '+' is removed so the new prefix is not doubled; "+555"
                            // becomes "555" before the prefix is added.
                            if (phoneNumber.StartsWith("+"))
                            {
                                phoneNumber = phoneNumber.Replace("+", " ");
                                phoneNumber = phoneNumber.Trim();
                            }
                            phoneNumber = currentCallingCode + phoneNumber;
                        }
                        PhoneNumber = phoneNumber;
                    }
                }
                else
                {
                    // The new country has no calling code, so only the old prefix is removed. The
                    // number is written back only when the previous country had a prefix.
                    if (previousCallingCode != null)
                    {
                        if (phoneNumber.StartsWith(previousCallingCode))
                        {
                            phoneNumber = phoneNumber.Replace(previousCallingCode, " ");
                            phoneNumber = phoneNumber.Trim();
                        }
                        PhoneNumber = phoneNumber;
                    }
                }

            }
            else
            {
                // An empty number becomes just the new prefix, and stays empty when the new
                // country has none.
                if (currentCallingCode != null)
                {
                    phoneNumber = currentCallingCode;
                }
                PhoneNumber = phoneNumber;
            }
        }

    }
}
