/*
 * Backs the mobile setup wizard page. It holds the phone number, manufacturer, model, country and
 * SMS address the user edits, and keeps the combo box lists behind them in step with events pushed
 * by OneXpsManager. Each event handler either rebuilds a list (manufacturers and models, SMS
 * domains, countries, calling codes) or stores the current server-side settings. The private
 * CountryName, SMSDomain and PhoneModel fields carry those settings forward so a selection can be
 * reapplied when its list arrives later. Outgoing requests are built from the selected values and
 * sent back through OneXpsManager, and one instance is made by Create and then fetched by
 * GetInstance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using Galdevia.UCA.SparkManager;
using dorlanix.Info;
using System.Linq;
using dorlanix.Config;
using System.Web;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace dorlanix.ViewModel
{
    class UserControlWizardMobileViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once by Create. GetInstance throws until it is set, and Create throws once it is
        /// set, so the object lives on unless the private Destroy clears it.
        /// </summary>
        private static UserControlWizardMobileViewModel instance = null;

        /// <summary>
        /// Dispatcher of the thread that ran the constructor, which is the caller of Create. Every
        /// change to a bound collection goes through its Invoke, which blocks the calling thread
        /// until the change has been applied.
        /// </summary>
        private System.Windows.Threading.Dispatcher dispatcher;

        private ObservableCollection<string> manufacturers = new ObservableCollection<string>();
        /// <summary>
        /// Replacing the whole collection raises PropertyChanged here, while Clear and Add on it
        /// notify through the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<string> Manufacturers
        {
            get { return this.manufacturers; }
            set
            {
                this.manufacturers = value;
                OnPropertyChanged("Manufacturers");
            }
        }

        private string selectedManufacturer = string.Empty;
        public string SelectedManufacturer
        {
            get { return this.selectedManufacturer; }
            set
            {
                this.selectedManufacturer = value;
                OnPropertyChanged("SelectedManufacturer");
            }
        }

        private ObservableCollection<string> phoneModels = new ObservableCollection<string>();
        public ObservableCollection<string> PhoneModels
        {
            get { return phoneModels; }
            set
            {
                phoneModels = value;
                OnPropertyChanged("PhoneModels");
            }
        }

        private ObservableCollection<string> smsDomainList = new ObservableCollection<string>();
        public ObservableCollection<string> SmsDomainList
        {
            get { return smsDomainList; }
            set
            {
                smsDomainList = value;
                OnPropertyChanged("SmsDomainList");
            }
        }

        private string selectedSmsDomain = string.Empty;
        public string SelectedSmsDomain
        {
            get { return selectedSmsDomain; }
            set
            {
                selectedSmsDomain = value;
                OnPropertyChanged("SelectedSmsDomain");
            }
        }

        private string selectedPhoneModel = string.Empty;
        public string SelectedPhoneModel
        {
            get { return selectedPhoneModel; }
            set
            {
                selectedPhoneModel = value;
                OnPropertyChanged("SelectedPhoneModel");
            }
        }


        private ObservableCollection<string> countryList = new ObservableCollection<string>();
        public ObservableCollection<string> CountryList
        {
            get { return countryList; }
            set
            {
                countryList = value;
                OnPropertyChanged("CountryList");
            }
        }

        private string selectedCountry = string.Empty;
        public string SelectedCountry
        {
            get { return selectedCountry; }
            set
            {
                selectedCountry = value;
                OnPropertyChanged("SelectedCountry");
            }
        }
                
        private string phoneNumber = string.Empty;
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                phoneNumber = value;
                OnPropertyChanged("PhoneNumber");
            }
        }

        private string smsAddress = string.Empty;
        public string SMSAddress
        {
            get { return smsAddress; }
            set
            {
                smsAddress = value;
                OnPropertyChanged("SMSAddress");
            }
        }

        /// <summary>
        /// Starts true while the other Show flags start false. Within this class only
        /// ShowOtherSMSDomain is ever assigned, by the SMS domain list handler; the rest change
        /// only through their setters.
        /// </summary>
        private bool showDownloadInstructions = true;
        public bool ShowDownloadInstructions
        {
            get { return showDownloadInstructions; }
            set
            {
                showDownloadInstructions = value;
                OnPropertyChanged("ShowDownloadInstructions");
            }
        }

        public bool ShowUserData
        {
            get
            {
                return showUserData;
            }

            set
            {
                showUserData = value;
                OnPropertyChanged("ShowUserData");
            }
        }

        public bool ShowMobileNotSupportedMessage
        {
            get
            {
                return showMobileNotSupportedMessage;
            }

            set
            {
                showMobileNotSupportedMessage = value;
                OnPropertyChanged("ShowMobileNotSupportedMessage");
            }
        }

        public bool ShowSMSSettings
        {
            get
            {
                return showSMSSettings;
            }

            set
            {
                showSMSSettings = value;
                OnPropertyChanged("ShowSMSSettings");
            }
        }

        public bool ShowDownloadConfirmationMessage
        {
            get
            {
                return showDownloadConfirmationMessage;
            }

            set
            {
                showDownloadConfirmationMessage = value;
                OnPropertyChanged("ShowDownloadConfirmationMessage");
            }
        }

        public bool ShowOtherSMSDomain
        {
            get
            {
                return showOtherSMSDomain;
            }

            set
            {
                showOtherSMSDomain = value;
                OnPropertyChanged("ShowOtherSMSDomain");
            }
        }

        public string OtherSMSDomain
        {
            get
            {
                return otherSMSDomain;
            }

            set
            {
                otherSMSDomain = value;
                OnPropertyChanged("OtherSMSDomain");
            }
        }

        public string NotifyMeValue
        {
            get
            {
                return notifyMeValue;
            }

            set
            {
                notifyMeValue = value;
                OnPropertyChanged("NotifyMeValue");
            }
        }

        /// <summary>
        /// Filled in the constructor with three localized labels. These are the only values the
        /// voicemail handler assigns to SelectedSMSNotificationOption, so the labels and that
        /// mapping must change together.
        /// </summary>
        private ObservableCollection<string> sMSNotificationOptions = new ObservableCollection<string>();

        public ObservableCollection<string> SMSNotificationOptions
        {
            get { return sMSNotificationOptions; }
            set
            {
                sMSNotificationOptions = value;
                OnPropertyChanged("SMSNotificationOptions");
            }
        }

        private string selectedSMSNotificationOption = string.Empty;

        public string SelectedSMSNotificationOption
        {
            get { return selectedSMSNotificationOption; }
            set
            {
                selectedSMSNotificationOption = value;
                OnPropertyChanged("SelectedSMSNotificationOption");
            }
        }

        /// <summary>
        /// Manufacturer and model pairs from the last application list event; both update methods
        /// derive the manufacturer and model lists from it.
        /// </summary>
        private List<MobileApplication> mobileApplicationList = new List<MobileApplication>();
        /// <summary>
        /// Entries from the country code list event, used to map between a country's display name
        /// and its code in GetCountryCode and GetCountryName.
        /// </summary>
        private ObservableCollection<CountryCode> Countries = new ObservableCollection<CountryCode>();
        /// <summary>
        /// Entries from the calling code list event. GetCountryWithCallingCode matches on their
        /// code field and returns their name field, which PrependCountryCode places in front of
        /// local numbers.
        /// </summary>
        private ObservableCollection<CountryCode> CountryCodes = new ObservableCollection<CountryCode>();
        
        /// <summary>
        /// Values last reported by the server events, kept so a selection can be reapplied after
        /// its list has been rebuilt: the country code for the country list, the domain part of the
        /// SMS address for the domain list, and the model for the model list.
        /// </summary>
        private string CountryName = string.Empty;
        private string SMSDomain = string.Empty;
        private string PhoneModel = string.Empty;
        private string otherSMSDomain = string.Empty;
        private string notifyMeValue;

        #region Private Constructors
        //-------------------------------------------------------
        // Private constructor
        //-------------------------------------------------------
        private UserControlWizardMobileViewModel()
        {
            // Handlers are attached only when the manager instance exists; without it, no list or
            // setting ever reaches this view model.
            OneXpsManager oneXpsManager = OneXpsManager.GetInstance();
            if (oneXpsManager != null)
            { 
              oneXpsManager.MobileTelephonyResourceChangeEventReceived += new OneXpsManager.MobileTelephonyResourceChangeEventHandler(oneXpsManager_MobileTelephonyResourceChangeEventReceived);
              oneXpsManager.MobileTelephonySmsDomainListEventReceived += new OneXpsManager.MobileTelephonySmsDomainListEventHandler(oneXpsManager_MobileTelephonySmsDomainListEventReceived);
              oneXpsManager.MobileTelephonyApplicationListEventReceived += new OneXpsManager.MobileTelephonyApplicationListEventHandler(oneXpsManager_MobileTelephonyApplicationListEventReceived);
              oneXpsManager.CountryCodeListEventReceived += new OneXpsManager.CountryCodeListEventHandler(oneXpsManager_CountryCodeListEventReceived);
              oneXpsManager.MobileTelephonyCountryNameChangeEventReceived += new OneXpsManager.MobileTelephonyCountryNameChangeEventHandler(oneXpsManager_MobileTelephonyCountryNameChangeEventReceived);
              oneXpsManager.CountryCallingCodeListEventReceived += new OneXpsManager.CountryCallingCodeListEventHandler(oneXpsManager_CountryCallingCodeListEventReceived);
              oneXpsManager.VMMResourceChangedEventReceived += new OneXpsManager.VMMResourceChangedEventHandler(oneXpsManager_VMMResourceChangedEventReceived);
            }

            // Added in this order, they correspond to "none", "all" and "priority" in the
            // voicemail handler.
            SMSNotificationOptions.Add(Utility.GetResourceString("String_LabelNever"));
            SMSNotificationOptions.Add(Utility.GetResourceString("String_LabelOfNewVoicemail"));
            SMSNotificationOptions.Add(Utility.GetResourceString("String_LabelOfUrgentVoicemail"));

            // Captured at the end of construction, so it belongs to the thread calling Create.
            dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Rewrites the referenced string in place. A non-empty number that does not start with '+'
        /// gets the calling-code entry for the selected country in front of it. The selected name
        /// maps to a code through Countries, and that code maps to a prefix through CountryCodes;
        /// if either lookup finds nothing, the number is left as is. For example, "+445550100" is
        /// untouched, while "5550100" gains the prefix.
        /// </summary>
        private void PrependCountryCode(ref string phoneNumber)
        {
            if (!string.IsNullOrEmpty(phoneNumber) && !phoneNumber.StartsWith("+"))
            {
                string countryWithCallingCode = GetCountryWithCallingCode(GetCountryCode(this.SelectedCountry));
                if (countryWithCallingCode != null)
                {
                    phoneNumber = countryWithCallingCode + phoneNumber;
                }
            }
        }

        #endregion

        #region Public Methods
        //-------------------------------------------------------
        // Create
        //-------------------------------------------------------
        public static UserControlWizardMobileViewModel Create()
        {
            // Only one instance may be made. A second call throws rather than replacing the
            // instance whose handlers are already attached to OneXpsManager.
            if (instance != null)
            {
                throw new System.Exception("Singleton class UserControlWizardMobileViewModel does not have an instance. You must first call Create().");
            }

            instance = new UserControlWizardMobileViewModel();
            return instance;
        }

        //-------------------------------------------------------
        // GetInstance
        //-------------------------------------------------------
        public static UserControlWizardMobileViewModel GetInstance()
        {
            // Never creates the instance itself, so Create must have run first.
            if (instance == null)
            {
                throw new System.Exception("Singleton class UserControlWizardMobileViewModel does not have an instance. You must first call Create().");
            }

            return instance;
        }

        private static void Destroy()
        {
            instance = null;
        }

        public string GetSmsAddress(string smsAddressandDomain)
        {
            int indexOftheAt = -1;
            indexOftheAt = smsAddressandDomain.IndexOf("@");
            if (indexOftheAt == -1)
            {
                return string.Empty;
            }
            string sms = smsAddressandDomain.Substring(0, indexOftheAt);
            return sms;
        }

        /// <summary>
        /// Counterpart of GetSmsAddress: returns everything after the first '@', so "a@b@c" gives
        /// "b@c", and input without '@' gives an empty string.
        /// </summary>
        public string GetDomainAddress(string smsAddressandDomain)
        {
            int indexOftheAt = -1;
            indexOftheAt = smsAddressandDomain.IndexOf("@");
            if (indexOftheAt == -1)
            {
                return string.Empty;
            }
            string domain = smsAddressandDomain.Substring(indexOftheAt + 1);
            return domain;
        }

        /// <summary>
        /// Get the list of manufacturers and the models of the given manufacturer
        /// </summary>
        /// <param name="manufacturer"></param>
        public void UpdateManufacturerandModelList(string manufacturer)
        {
            bool manufacturerExists;

            // PhoneModels is rebuilt from scratch for the given manufacturer, while Manufacturers
            // is never cleared, only extended with names it lacks.
            dispatcher.Invoke(new MethodInvoker(() =>
                                                    {
                                                        this.PhoneModels.Clear();
                                                    }));

            if (mobileApplicationList != null)
            {
                

                // Worked case: with pairs (A,m1), (A,m2), (B,m3) and manufacturer "A",
                // Manufacturers gains A and B, and PhoneModels becomes m1, m2; then "Other" is
                // added to both lists.
                foreach (MobileApplication mobileApplication in mobileApplicationList)
                {
                    manufacturerExists = false;
                    foreach (string listManufacturer in Manufacturers)
                    {
                        if (mobileApplication.manufacturer.Equals(listManufacturer))
                        {
                            manufacturerExists = true;
                        }
                    }
                    
                    if (!manufacturerExists)
                    {
                        dispatcher.Invoke(new MethodInvoker(() =>
                                                                {
                                                                    this.Manufacturers.Add(mobileApplication.manufacturer);

                                                                }));
                                               
                    }
                    if (mobileApplication.manufacturer.Equals(manufacturer))
                    {
                        // Skips a model already added, so duplicate pairs in the application list
                        // yield one entry.
                        if (!this.PhoneModels.Contains(mobileApplication.model))
                              dispatcher.Invoke(new MethodInvoker(() =>
                                                                {
                                                                    this.PhoneModels.Add(mobileApplication.model);

                                                                }));

                    }

                }

            }
            // A literal "Other" entry is added to each list when it lacks one, so it is present
            // even when the application list is empty or null.
            if (!this.Manufacturers.Contains("Other"))
            {
                this.dispatcher.Invoke(new MethodInvoker(() =>
                                                             {
                                                                
                                                                 this.Manufacturers.Add("Other");
                                                             }));
            }
            if (!this.PhoneModels.Contains("Other"))
            {
                this.dispatcher.Invoke(new MethodInvoker(() =>
                                                             {
                                                                 
                                                                     this.PhoneModels.Add("Other");
                                                             }));

            }

            // Reapplies the model last reported by the resource change event, whether or not it is
            // in the rebuilt list.
            SelectedPhoneModel = PhoneModel;
        }

        /// <summary>
        /// Rebuilds only the model list, using SelectedManufacturer rather than an argument. It has
        /// no duplicate check, so repeated pairs appear more than once, and it ends by reapplying
        /// the stored model the same way.
        /// </summary>
        public void UpdateModelList()
        {
            dispatcher.Invoke(new MethodInvoker(() =>
            {
                this.PhoneModels.Clear();
            }));

            if (mobileApplicationList != null)
            {
                foreach (MobileApplication mobileApplication in mobileApplicationList)
                {
                    if (mobileApplication.manufacturer.Equals(SelectedManufacturer))
                    {
                        this.dispatcher.Invoke(new MethodInvoker(() =>
                           {
                               this.PhoneModels.Add(mobileApplication.model);
                           }));

                    }

                }

            }
            if (!this.PhoneModels.Contains("Other"))
            {
                this.dispatcher.Invoke(new MethodInvoker(() =>
                {
                     this.PhoneModels.Add("Other");

                }));

            }

            SelectedPhoneModel = PhoneModel;
        }
                                   
        /// <summary>
        /// Get the list of SMS domains to be displayed in the settings tab
        /// This method is called when the country is changed
        /// </summary>
        public void UpdateSMSDomainList()
        {
            // Only sends the request; the list itself arrives later through the SMS domain list
            // handler. When the selected country is not found in Countries, the code passed is
            // null.
            OneXpsManager oneXpsManager = OneXpsManager.GetInstance();
           
            if (oneXpsManager != null)
            {
                oneXpsManager.RequestSMSDomainList(GetCountryCode(SelectedCountry));
            }

        }

        /// <summary>
        /// Linear search of Countries by display name, where the first match wins. Returns null if
        /// the country list has not arrived or holds no such name.
        /// </summary>
        public string GetCountryCode(string countryname)
        {
            foreach (CountryCode countryCode in Countries)
            {
                if (countryCode.name.Equals(countryname))
                {
                    return countryCode.code;
                }
            }
            return null;

        }

        /// <summary>
        /// Reverse of GetCountryCode, searching by code. The country handlers use it to turn a
        /// stored code into the name that SelectedCountry holds.
        /// </summary>
        public string GetCountryName(string countryCode)
        {
            foreach (CountryCode countryName in Countries)
            {
                if (countryName.code.Equals(countryCode))
                {
                    return countryName.name;
                }
            }
            return null;
        }
        

        public void DeletePhoneRequest()
        {
            // Does nothing when no manager instance exists; the other request methods behave the
            // same way.
            OneXpsManager oneXpsManager = OneXpsManager.GetInstance();

             if (oneXpsManager != null)
             {
                 oneXpsManager.RequestDeletePhone();
             }
        }

        public void SendSMSLinkRequest()
        {
            OneXpsManager oneXpsManager = OneXpsManager.GetInstance();

            // Nothing is sent while SMSAddress is empty.
            if (oneXpsManager != null && !string.IsNullOrEmpty(SMSAddress))
            {
                string concatenatedSMSAddress=string.Empty;
                // A typed OtherSMSDomain takes precedence over the selected domain. With no typed
                // domain and the localized "Other" label selected, there is no domain to use, so
                // the request is dropped.
                if (string.IsNullOrEmpty(OtherSMSDomain))
                {
                    if (SelectedSmsDomain.Equals(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString()))
                    {
                        return;
                    }
                    concatenatedSMSAddress = SMSAddress + "@" + SelectedSmsDomain;
                }
                else
                {
                    concatenatedSMSAddress = SMSAddress + "@" + OtherSMSDomain;
                }
                oneXpsManager.RequestResendSMSLink(SelectedManufacturer, SelectedPhoneModel, UserConfigManager.AppData.CultureName, concatenatedSMSAddress);
            }
        }
        public void SaveSettings()
        {
            OneXpsManager oneXpsManager = OneXpsManager.GetInstance();
             if (oneXpsManager != null)
             {
                 // Passes the field by reference, so a prefix is written straight into phoneNumber
                 // without raising PropertyChanged; the PhoneNumber read below sees the prefixed
                 // value.
                 PrependCountryCode(ref phoneNumber);
                 string concatenatedSMSAddress = string.Empty;
                 if (string.IsNullOrEmpty(OtherSMSDomain))
                 {
                     
                    // Unlike SendSMSLinkRequest, choosing the "Other" label with nothing typed
                    // still saves the settings, only with an empty SMS address.
                    if (SelectedSmsDomain.Equals(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString()))
                    {
                        concatenatedSMSAddress = string.Empty;
                    }
                    else
                    {
                        concatenatedSMSAddress = SMSAddress + "@" + SelectedSmsDomain;
                    }
                    
                   
                 }
                 else
                 {
                     concatenatedSMSAddress = SMSAddress + "@" + OtherSMSDomain;
                 }
                 // The country is sent as the code found for the selected name, or null if no
                 // entry matches.
                 oneXpsManager.SaveMobileSettings(this.PhoneNumber,
                                                 this.SelectedManufacturer, 
                                                 this.SelectedPhoneModel,
                                                 concatenatedSMSAddress,
                                                 
                                                 GetCountryCode(this.SelectedCountry));

             }
        }

        /// <summary>
        /// The argument is matched against each entry's code, and that entry's name is returned.
        /// PrependCountryCode passes a code from GetCountryCode and prepends the result; null means
        /// no match.
        /// </summary>
        public string GetCountryWithCallingCode(string countryName)
        {
            foreach (CountryCode countryCode in CountryCodes)
            {
                if (countryCode.code.Equals(countryName))
                {
                    return countryCode.name;
                }
            }
            return null;
        }
       
        #endregion

        #region event handlers
        private void oneXpsManager_MobileTelephonyResourceChangeEventReceived(MobileTelephonyResourceChangeEvent e)
        {
            PhoneNumber = HttpUtility.UrlDecode(e.phoneNumber);
            SelectedManufacturer =HttpUtility.UrlDecode(e.manufacturer);
            SelectedPhoneModel =HttpUtility.UrlDecode(e.model);
            SMSAddress = GetSmsAddress(HttpUtility.UrlDecode(e.SMSAddress));
            SelectedSmsDomain = GetDomainAddress(HttpUtility.UrlDecode(e.SMSAddress));
            // Copies kept for the list handlers, which reapply them once the domain or model lists
            // are rebuilt.
            SMSDomain = SelectedSmsDomain;
            PhoneModel = SelectedPhoneModel;

            
        }

        

        private void oneXpsManager_MobileTelephonySmsDomainListEventReceived(MobileTelephonySmsDomainListEvent e)
        {
            // The list is rebuilt from scratch on each event, skipping empty domain names.
            dispatcher.Invoke(new MethodInvoker(() =>
                                                    {
                                                        this.SmsDomainList.Clear();
                                                    }));

            if (e.domainList != null)
            {
                foreach (SmsDomain smsDomain in e.domainList)
                {
                    if (smsDomain.smsDomain != "")
                    this.dispatcher.Invoke(new MethodInvoker(() =>
                                                                 {
                                                                     this.SmsDomainList.Add(smsDomain.smsDomain);
                                                                 }));
                }
            }
            // Makes sure the localized "Other" label is in the list. When it is appended here it
            // is the last item, which the fallback branch below selects.
            if (!SmsDomainList.Contains(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString()))
            {
                this.dispatcher.Invoke(new MethodInvoker(() =>
                                                      {
                                                          this.SmsDomainList.Add(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString());
                                                      }));

            }
            // Reapplies the stored domain if the server list offers it. Otherwise the last item is
            // selected and the free-text box is shown, prefilled with the stored domain; for
            // example, a stored "mail.example" missing from the list ends up in OtherSMSDomain. A
            // stored value equal to the "Other" label itself leaves the box empty.
            if (SmsDomainList.Contains(SMSDomain) && (!SMSDomain.Equals(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString())))
            {
                this.SelectedSmsDomain = SMSDomain;
                this.ShowOtherSMSDomain = false;
            }
            else
            {
                this.SelectedSmsDomain = this.SmsDomainList.Last();
                this.ShowOtherSMSDomain=true;
                OtherSMSDomain = SMSDomain;
                if(SMSDomain.Equals(Application.Current.FindResource("String_LabelDiagLoggingIssueOther").ToString()))
                {
                    OtherSMSDomain = string.Empty;
                }
               
              
            }
        }

        private void oneXpsManager_MobileTelephonyApplicationListEventReceived(MobileTelephonyApplicationListEvent e)
        {
            // Replaces the cached application list through the dispatcher, like the bound
            // collections, then rebuilds manufacturers and models for the currently selected
            // manufacturer.
            dispatcher.Invoke(new MethodInvoker(() =>
            {
                this.mobileApplicationList.Clear();
            }));

            if (e.ApplicationList != null)
            {
                foreach (MobileApplication mobileApplication in e.ApplicationList)
                {
                    this.dispatcher.Invoke(new MethodInvoker(() =>
                    {
                        this.mobileApplicationList.Add(mobileApplication);
                    }));
                }
            }
            
            UpdateManufacturerandModelList(SelectedManufacturer);
            
        }

        private void oneXpsManager_CountryCodeListEventReceived(CountryCodeListEvent e)
        {
            // Rebuilds CountryList (names for display) and Countries (full entries for lookups)
            // side by side. Entries with an empty name are skipped in both, so the two stay
            // aligned.
            this.dispatcher.Invoke(new MethodInvoker(() =>
                                                         {
            CountryList.Clear();

                                                         }));
            this.dispatcher.Invoke(new MethodInvoker(() =>
                                                         {
            Countries.Clear();
                                                         }));
            if (e.countryCodeList != null)
            {
                foreach (CountryCode countryCode in e.countryCodeList)
                {
                    if (countryCode.name != "")
                    {
                        this.dispatcher.Invoke(new MethodInvoker(() =>
                                                         {
                        this.CountryList.Add(countryCode.name);

                                                         }));
                        this.dispatcher.Invoke(new MethodInvoker(() =>
                                                         {
                        this.Countries.Add(countryCode);
                                                         }));
                    }

                }

            }

            // The country name change event may arrive before this list; its GetCountryName lookup
            // then returns null. This line reapplies the stored code as a selection once the names
            // are known.
            SelectedCountry = GetCountryName(CountryName);

        }

        /// <summary>
        /// The argument is treated as a code. It is turned into a display name for SelectedCountry
        /// and kept raw in CountryName for the country list handler, and then a new SMS domain list
        /// is requested for the selected country.
        /// </summary>
        private void oneXpsManager_MobileTelephonyCountryNameChangeEventReceived(string countryName)
        {
            SelectedCountry = GetCountryName(countryName);
            CountryName = countryName;
            UpdateSMSDomainList();
        }

        private void oneXpsManager_CountryCallingCodeListEventReceived(CountryCallingCodeListEvent e)
        {
            // Entries are appended without clearing, so a repeated event adds to the existing ones
            // and GetCountryWithCallingCode keeps returning the first match. An entry is kept when
            // either its name or its code is non-empty. This collection is not bound, so no
            // dispatcher is used.
            foreach (CountryCode countryCode in e.countryCallingCodeList)
            {
                if (countryCode.name != "" || countryCode.code != "")
                    CountryCodes.Add(countryCode);

            }
        }

        #region oneXpsManager_VMMResourceChangedEventReceived(VMMResourceChangeEvent evt)
        /// <summary>
        /// OneXpsManager object's VMMResourceChangedEvent event handler
        /// </summary>
        /// <param name="evt">VMMResourceChangeEvent object</param>
        /// <returns>void</returns>
        private void oneXpsManager_VMMResourceChangedEventReceived(VMMResourceChangeEvent evt)
        {
            // Maps the decoded notifysms value onto one of the three constructor labels: "none",
            // "all" and "priority" in that order. The comparison is case-sensitive, and any other
            // value leaves the current selection unchanged.
            string notifyme = HttpUtility.UrlDecode(evt.notifysms);

            if (notifyme.Equals("none"))
            {
                SelectedSMSNotificationOption = Utility.GetResourceString("String_LabelNever");
            }
            else if (notifyme.Equals("all"))
            {
                SelectedSMSNotificationOption = Utility.GetResourceString("String_LabelOfNewVoicemail");
            }
            else if (notifyme.Equals("priority"))
            {
                SelectedSMSNotificationOption = Utility.GetResourceString("String_LabelOfUrgentVoicemail");
            }

        }
        #endregion oneXpsManager_VMMResourceChangedEventReceived(VMMResourceChangeEvent evt)

        #endregion
        /// <summary>
        /// Backing fields for the Show flags above, which all start false.
        /// </summary>
        private bool showUserData;
        private bool showMobileNotSupportedMessage;
        private bool showSMSSettings;
        private bool showDownloadConfirmationMessage;
        private bool showOtherSMSDomain;
    }
}
