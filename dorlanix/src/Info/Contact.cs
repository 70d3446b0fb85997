/*
 * Holds one contact's name, address, numbers, identifiers and presence in a single shape, whatever
 * source the data came from. A SparkManager.Contact enters through the constructor or Initialize.
 * Initialize copies the id, calls Update to rebuild the number list, handle, details, display name
 * and presence address, and then calls InitializeAvailability to seed the presence state from the
 * flags Update set. Most setters raise PropertyChanged through a lock-free subscriber list. The
 * static helpers make detached copies, optionally URL-decoded, and derive display names, handles
 * and presence addresses from the number list.
 */
using System;
using System.Threading;
using System.Collections.ObjectModel;
using System.ComponentModel;

using SparkManager;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using dorlanix.Config;

namespace dorlanix.Info
{
    /// <summary>
    /// Contact is a storage class to help represent contacts from different data sources uniformly.
    /// </summary>
    public class Contact : INotifyPropertyChanged
    {
        #region Properties.
        // Contact's PI.
        protected string displayname = "";
        protected string firstname = "";
        protected string lastname = "";
        protected string middleinitials = "";
        protected string nickname = "";
        protected string imaddress = "";
        protected string presenceaddress = "";
        protected string company = "";
        protected string address = "";
        protected string city = "";
        protected string state = "";
        protected string zipcode = "";
        protected string country = "";
        protected string department = "";
        /// <summary>
        /// Starts as an empty collection so a new Contact can be iterated at once; the Numbers
        /// setter still accepts null, which GetPrimaryNumber and GetNumberList check for.
        /// </summary>
        protected Collection<ContactNumber> numbers = new Collection<ContactNumber>();

        // ID for different purposes.
        protected string userid = "";
        protected string handle = "";
        /// <summary>
        /// Stays -1 until Initialize copies the source id; InitializeAvailability counts only Id
        /// &gt; 0 in its first favorite test.
        /// </summary>
        protected int id = -1;
        protected string onexid = "";

        /// <summary>
        /// Starts as a live object so InitializeAvailability can read Availability on a fresh
        /// contact; the Presence setter can still store null, which the Update* presence methods
        /// replace on demand.
        /// </summary>
        protected Presence presence = new Presence();

        // Change event support.
        private PropertyChangedEventHandler m_OnChange;
        /// <summary>
        /// Subscribing and unsubscribing use a compare-and-swap loop instead of a lock, so
        /// concurrent add/remove calls cannot lose each other's handlers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = m_OnChange;
                PropertyChangedEventHandler compare;
                do
                {
                    compare = handler;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(compare, value);
                    // CompareExchange installs the combined delegate only if m_OnChange still
                    // equals the snapshot, and it returns the value it found; if another thread
                    // changed the field in between, the loop retries from that newer value.
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref m_OnChange, combined, compare);
                }
                while ((object)handler != (object)compare);
            }
            remove
            {
                PropertyChangedEventHandler handler = m_OnChange;
                PropertyChangedEventHandler compare;
                do
                {
                    compare = handler;
                    // Delegate.Remove returns the list unchanged when value is not subscribed, so
                    // removing an unknown handler just swaps in an equal delegate and exits.
                    PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(compare, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref m_OnChange, remaining, compare);
                }
                while ((object)handler != (object)compare);
            }
        }

        public string DisplayName
        {
            get { return displayname; }
            set { displayname = value; OnPropertyChanged("DisplayName"); }
        }

        public string FirstName
        {
            get { return firstname; }
            set { firstname = value; OnPropertyChanged("FirstName"); }
        }

        public string LastName
        {
            get { return lastname; }
            set { lastname = value; OnPropertyChanged("LastName"); }
        }

        public string MiddleInitials
        {
            get { return middleinitials; }
            set { middleinitials = value; OnPropertyChanged("MiddleInitials"); }
        }

        public string Nickname
        {
            get { return nickname; }
            set { nickname = value; OnPropertyChanged("Nickname"); }
        }

        public string Company
        {
            get { return company; }
            set { company = value; OnPropertyChanged("Company"); }
        }

        public string Address
        {
            get { return address; }
            set { address = value; OnPropertyChanged("Address"); }
        }
        
        public string City
        {
            get { return city; }
            set { city = value; OnPropertyChanged("City"); }
        }

        public string State
        {
            get { return state; }
            set { state = value; OnPropertyChanged("State"); }
        }

        public string ZipCode
        {
            get { return zipcode; }
            set { zipcode = value; OnPropertyChanged("ZipCode"); }
        }

        public string Country
        {
            get { return country; }
            set { country = value; OnPropertyChanged("Country"); }
        }

        public Collection<ContactNumber> Numbers
        {
            get { return numbers; }
            set { numbers = value; OnPropertyChanged("Numbers"); }
        }

        /// <summary>
        /// Computed from Numbers on every read; assigning Numbers raises only "Numbers", so this
        /// and the other Primary* values send no change notice of their own.
        /// </summary>
        public string PrimaryWorkNumber
        {
            get { return GetPrimaryNumber(ContactNumberType.TYPE.TYPE_WORK); }
        }

        public string PrimaryHomeNumber
        {
            get { return GetPrimaryNumber(ContactNumberType.TYPE.TYPE_HOME); }
        }

        public string PrimaryMobileNumber
        {
            get { return GetPrimaryNumber(ContactNumberType.TYPE.TYPE_MOBILE); }
        }

        public string PrimaryEmail
        {
            get { return GetPrimaryNumber(ContactNumberType.TYPE.TYPE_EMAIL); }
        }

        public string UserId
        {
            get { return userid; }
            set { userid = value; OnPropertyChanged("UserId"); }
        }

        public int Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }

        public string OneXId
        {
            get { return onexid; }
            set { onexid = value; OnPropertyChanged("OneXId"); }
        }

        public Presence Presence
        {
            get { return presence; }
            set { presence = value; OnPropertyChanged("Presence"); }
        }

        public bool Enterprise
        {
            get { return enterprise; }
            set { enterprise = value; OnPropertyChanged("Enterprise"); }
        }

        public bool Favorite
        {
            get { return favorite; }
            set { favorite = value; OnPropertyChanged("Favorite"); }
        }

        /// <summary>
        /// Derived on each read from dataSource and OneXId, so it reflects the latest Update
        /// without a stored flag.
        /// </summary>
        public bool IsOneX
        {
            get { return IsOneXContact(this); }
        }

        public bool HasHandle
        {
            get { return hasHandle; }
            set { hasHandle = value; OnPropertyChanged("HasHandle"); }
        }

        public string Handle
        {
            get { return handle; }
            set { handle = value; OnPropertyChanged("Handle"); }
        }

        /// <summary>
        /// The getter returns the first valid TYPE_IMADDRESS entry in Numbers through
        /// GetPrimaryNumber; the setter stores into imaddress and raises "IMAddress", and that
        /// field is not what the getter reads.
        /// </summary>
        public string IMAddress
        {
            get { return GetPrimaryNumber(ContactNumberType.TYPE.TYPE_IMADDRESS); }
            set { imaddress = value; OnPropertyChanged("IMAddress"); }
        }

        /// <summary>
        /// A null assignment is stored as "", so reads through this property return a non-null
        /// string.
        /// </summary>
        public string PresenceAddress
        {
            get { return presenceaddress; }
            set
            {
                if (value == null)
                    presenceaddress = "";
                else
                    presenceaddress = value;

                OnPropertyChanged("PresenceAddress");
            }
        }

        protected bool enterprise;
        protected bool favorite;
        protected bool vip;
        protected bool hasHandle;
        protected ContactDataSource.TYPE dataSource;

        /// <summary>
        /// Has no change notification; its setter only stores the value.
        /// </summary>
        private int startIMSessionRequestId;

        /// <summary>
        /// Has no change notification; Copy carries it over, and Update leaves it unchanged.
        /// </summary>
        private bool presenceReceived = false;

        public ContactDataSource.TYPE DataSource
        {
            get{ return dataSource; }
        }

        public bool IsVIP
        {
            get { return vip; }
            set { vip = value; OnPropertyChanged("IsVIP"); }
        }

        public string Department
        {
            get { return department; }
            set { department = value; OnPropertyChanged("Department"); }
        }

        public int StartIMSessionRequestId
        {
            get { return startIMSessionRequestId; }
            set { startIMSessionRequestId = value; }
        }

        /// <summary>
        /// Update resets this to null; InitializeAvailability treats any non-null value as enough
        /// to move an Unknown availability forward.
        /// </summary>
        private int? searchId = null;
        public int? SearchID
        {
            get
            {
                return searchId;
            }
            set
            {
                searchId = value;
                OnPropertyChanged("SearchID");
            }
        }

        public bool PresenceReceived
        {
            set
            {
                presenceReceived = value;
            }
            get
            {
                return presenceReceived;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public Contact()
        {
        }

        /// <summary>
        /// Constructor, set to copy over contact's values.
        /// </summary>
        /// <param name="contact">SparkManager.Contact object</param>
        public Contact(SparkManager.Contact contact)
        {
            // contact must not be null here, because Initialize reads contact.id before Update
            // runs its own null check.
            Initialize(contact);
        }

        /// <summary>
        /// Initializer, updates information from contact.
        /// </summary>
        /// <param name="contact">SparkManager.Contact object</param>
        public void Initialize(SparkManager.Contact contact)
        {
            // Update never assigns Id, so it is set first; InitializeAvailability runs last
            // because it reads Favorite, Enterprise, IsOneX and SearchID, which Update has just
            // set.
            Id = contact.id;
            Update(contact);

            InitializeAvailability();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Copies existing Info.Contact and data to a new Info.Contact object
        /// </summary>
        /// <param name="contact">Info.Contact object to copy from</param>
        /// <returns>New Contact object with data from the old one</returns>
        public static Contact Copy(Contact contact)
        {
            // Builds an independent contact: strings go through string.Copy, and each number
            // becomes a new ContactNumber, so later edits to the copy's numbers do not reach the
            // source.
            if (contact == null)
                return null;

            Contact newContact = new Contact();
            // DataSource has no setter, so the field is assigned directly.
            newContact.dataSource = contact.dataSource;
            // string.Copy throws on null, so every string property copied this way must be
            // non-null on the source; only PresenceAddress gets its own null check.
            newContact.DisplayName = string.Copy(contact.DisplayName);
            newContact.FirstName = string.Copy(contact.FirstName);
            newContact.LastName = string.Copy(contact.LastName);
            newContact.MiddleInitials = string.Copy(contact.MiddleInitials);
            newContact.Nickname = string.Copy(contact.Nickname);
            newContact.Company = string.Copy(contact.Company);
            newContact.Address = string.Copy(contact.Address);
            newContact.City = string.Copy(contact.City);
            newContact.State = string.Copy(contact.State);
            newContact.ZipCode = string.Copy(contact.ZipCode);
            newContact.Country = string.Copy(contact.Country);
            newContact.Handle = string.Copy(contact.Handle);
            newContact.IMAddress = string.Copy(contact.IMAddress);
            if (contact.PresenceAddress != null)
                newContact.PresenceAddress = string.Copy(contact.PresenceAddress);
            else
                newContact.PresenceAddress = string.Empty;

            // Null entries are skipped. Only data, favorite, fnKey, speedDial, type and the two
            // handle fields move to the new number objects.
            if (contact.Numbers != null)
            {
                foreach (ContactNumber number in contact.Numbers)
                {
                    if (number == null)
                        continue;
                    ContactNumber newNumber = new ContactNumber();
                    newNumber.data = string.Copy(number.data);
                    newNumber.favorite = string.Copy(number.favorite);
                    newNumber.fnKey = string.Copy(number.fnKey);
                    newNumber.speedDial = number.speedDial;
                    newNumber.type = number.type;

                    newNumber.handleType = number.handleType;
                    newNumber.handleSubtype = number.handleSubtype;

                    newContact.Numbers.Add(newNumber);
                }
            }

            newContact.UserId = contact.UserId;
            newContact.Id = contact.Id;
            newContact.OneXId = string.Copy(contact.OneXId);
            newContact.Presence = Presence.Copy(contact.Presence);
            newContact.Enterprise = contact.Enterprise;
            newContact.Favorite = contact.Favorite;
            newContact.HasHandle = contact.HasHandle;
            newContact.IsVIP = contact.IsVIP;
            newContact.Department = contact.Department;
            newContact.SearchID = contact.SearchID;
            newContact.PresenceReceived = contact.PresenceReceived;
            return newContact;
        }

        /// <summary>
        /// Copies existing url contact and decodes the string data
        /// </summary>
        /// <param name="contact">Info.Contact object to copy from</param>
        /// <returns>New Contact object with data from the old one</returns>
        public static Contact DecodeUrlContact(Contact contact)
        {
            // Follows the same steps as Copy, but passes each string through
            // HttpUtility.UrlDecode. For example, "John%20Smith" becomes "John Smith", and a
            // number stored as "%2B15550100" becomes "+15550100". A literal "+" decodes to a
            // space.
            if (contact == null)
                return null;

            Contact newContact = new Contact();
            newContact.dataSource = contact.dataSource;
            newContact.DisplayName = HttpUtility.UrlDecode(string.Copy(contact.DisplayName));
            newContact.FirstName = HttpUtility.UrlDecode(string.Copy(contact.FirstName));
            newContact.LastName = HttpUtility.UrlDecode(string.Copy(contact.LastName));
            newContact.MiddleInitials = HttpUtility.UrlDecode(string.Copy(contact.MiddleInitials));
            newContact.Nickname = HttpUtility.UrlDecode(string.Copy(contact.Nickname));
            newContact.Company = HttpUtility.UrlDecode(string.Copy(contact.Company));
            newContact.Address = HttpUtility.UrlDecode(string.Copy(contact.Address));
            newContact.City = HttpUtility.UrlDecode(string.Copy(contact.City));
            newContact.State = HttpUtility.UrlDecode(string.Copy(contact.State));
            newContact.ZipCode = HttpUtility.UrlDecode(string.Copy(contact.ZipCode));
            newContact.Country = HttpUtility.UrlDecode(string.Copy(contact.Country));
            newContact.Handle = HttpUtility.UrlDecode(string.Copy(contact.Handle));
            newContact.IMAddress = HttpUtility.UrlDecode(string.Copy(contact.IMAddress));
            // Unlike Copy, this copies Department before the numbers and decodes it.
            newContact.Department = HttpUtility.UrlDecode(string.Copy(contact.Department));

            if (contact.Numbers != null)
            {
                foreach (ContactNumber number in contact.Numbers)
                {
                    if (number == null)
                        continue;
                    ContactNumber newNumber = new ContactNumber();
                    newNumber.data = HttpUtility.UrlDecode(string.Copy(number.data));
                    newNumber.favorite = HttpUtility.UrlDecode(string.Copy(number.favorite));
                    newNumber.fnKey = HttpUtility.UrlDecode(string.Copy(number.fnKey));
                    newNumber.speedDial = number.speedDial;
                    newNumber.type = number.type;
                    newNumber.handleType = number.handleType;
                    newNumber.handleSubtype = number.handleSubtype;
                    newContact.Numbers.Add(newNumber);
                }
            }

            newContact.UserId = contact.UserId;
            newContact.Id = contact.Id;
            newContact.OneXId = string.Copy(contact.OneXId);
            newContact.Presence = Presence.Copy(contact.Presence);
            newContact.Enterprise = contact.Enterprise;
            newContact.Favorite = contact.Favorite;
            newContact.HasHandle = contact.HasHandle;
            newContact.IsVIP = contact.IsVIP;
            newContact.SearchID = contact.SearchID;

            // The presence address is recomputed from the decoded IM address and numbers rather
            // than copied, so it matches the decoded data.
            newContact.PresenceAddress = GetPresenceAddress(newContact.IMAddress, newContact.Numbers.ToArray());

            return newContact;
        }

        /// <summary>
        /// Aggregated validation.
        /// </summary>
        /// <param name="data">String data to check validity</param>
        /// <returns>True is valid, false if empty or just a "+"</returns>
        public static bool IsDataValid(string data)
        {
            // Examples: null, "", "   " and " + " all reduce to "" or "+" after trimming and
            // return false; " 5550100 " returns true.
            data = FormatData(data);
            if (data != "" && data != "+")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Aggregated formatting.
        /// </summary>
        /// <param name="data">String data to format.</param>
        /// <returns>String formatted.</returns>
        public static string FormatData(string data)
        {
            // Turns null into "" and strips surrounding whitespace, so callers can compare the
            // result with "" directly.
            if (data == null)
                return "";
            try
            { data = data.Trim(); }
            catch { }

            return data;
        }

        /// <summary>
        /// Constructs and updates the display name found in the GUI based on contact.
        /// </summary>
        /// <param name="contact">Contact to get information from.</param>
        private static void GenerateDisplayName(Contact contact)
        {
            // Uses the current thread's UI culture name, for example "ja-JP", to choose the name
            // order and writes the result into DisplayName.
            if(contact != null)
                contact.DisplayName = GenerateDisplayName(contact, Thread.CurrentThread.CurrentUICulture.Name);
        }

        /// <summary>
        /// Constructs the display name found in the GUI based on contact.
        /// </summary>
        /// <param name="contact">Contact to get information from.</param>
        /// <param name="cultureName">The culture name string to use</param>
        public static string GenerateDisplayName(Contact contact, string cultureName)
        {
            // Checks are taken in order. A ONEX contact with a non-empty DisplayName keeps it, and
            // two empty name parts also keep DisplayName. Otherwise the family name comes first
            // for exactly "ja-JP", "zh-CN" or "ko-KR": "Yamada Taro" under ja-JP, "Taro Yamada"
            // under en-US. Any other culture name, even "ja" alone, uses given-name-first order.
            // FirstName and LastName must be non-null.
            if (contact == null)
                return "";

            string displayName = "";
            if (contact.IsOneX && contact.DisplayName != "")
            {
                return contact.DisplayName;
            }
            else if (contact.FirstName.Equals("") && contact.LastName.Equals(""))
            {
                displayName = contact.DisplayName;
            }
            else if (cultureName == "ja-JP" || cultureName == "zh-CN" || cultureName == "ko-KR")
            {
                // With one part empty, the space remains: LastName "Kim" and FirstName "" give
                // "Kim ".
                displayName = String.Format("{0} {1}", contact.LastName, contact.FirstName);
            }
            else
            {
                displayName = String.Format("{0} {1}", contact.FirstName, contact.LastName);
            }

            return displayName;
        }

        /// <summary>
        /// Determines if the contact is a ONEX contact or not. Provides 
        /// interface to SparkManager.Contact.
        /// </summary>
        /// <param name="data">SparkManager.Contact object.</param>
        /// <returns>True if it comes from the ONEX data source or has an ONEXID.</returns>
        public static bool IsOneXContact(SparkManager.Contact data)
        {
            // Returns true when the source is ONEX or when stringId is anything other than "", so
            // only a non-ONEX contact whose stringId equals "" returns false.
            if (data == null || (data.dataSource != ContactDataSource.TYPE.DATASOURCE_ONEX && data.stringId == ""))
                return false;
            return true;
        }

        /// <summary>
        /// Determines if the contact is a ONEX contact or not. Provides 
        /// interface to Info.Contact.
        /// </summary>
        /// <param name="contact">Info.Contact object.</param>
        /// <returns>True if it comes from the ONEX data source or has an ONEXID.</returns>
        public static bool IsOneXContact(Contact contact)
        {
            // Same rule as the overload above, applied to dataSource and OneXId of an
            // Info.Contact.
            if (contact == null || (contact.dataSource != ContactDataSource.TYPE.DATASOURCE_ONEX && contact.OneXId == ""))
                return false;
            return true;
        }

        /// <summary>
        /// Detects whether or not the specified number is an IM Handle.
        /// </summary>
        /// <param name="number">Contact number to test</param>
        /// <returns>True if the number is an IM handle.</returns>
        public static bool IsIMHandle(ContactNumber number)
        {
            // number must be non-null; only IM-address entries are considered.
            if (number.type != ContactNumberType.TYPE.TYPE_IMADDRESS)
                return false;

            // Only these four subtypes count as handles; an IM-address entry with any other
            // subtype, such as HANDLESUBTYPE_13, returns false.
            switch (number.handleSubtype)
            {
                case HandleSubtype.TYPE.HANDLESUBTYPE_MSRTC_SIP:
                case HandleSubtype.TYPE.HANDLESUBTYPE_IRC:
                case HandleSubtype.TYPE.HANDLESUBTYPE_YAHOO:
                case HandleSubtype.TYPE.HANDLESUBTYPE_AIM:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Find's the contact's IM Address from the internal list of numbers
        /// </summary>
        /// <param name="contact">SparkManager.Contact object</param>
        /// <returns>String with the IM address or empty string.</returns>
        private static string FindHandle(SparkManager.Contact contact)
        {
            // The fallback result is the contact's URI, returned when no matching number is found.
            string imHandle = contact.URI;
            if (contact == null)
                return string.Empty;

            if (null != contact.numberList && contact.numberList.Length > 0)
            {
                foreach (ContactNumber number in contact.numberList)
                {
                    // these numbers can come down without proper subtypes from the LDAP read functions
                    if (WindowLaunchPad.UsingSIP && WindowLaunchPad.SparkConfig.EnablePresence && WindowLaunchPad.InitialPresenceReceived && contact.id == -1 &&
                        contact.dataSource == ContactDataSource.TYPE.DATASOURCE_LDAP)
                    {
                        if (number.type == ContactNumberType.TYPE.TYPE_WORK && number.data.Length > 0)
                        {
                            // Reformats the number in the source list itself, so the caller's
                            // number entry is changed as well as returned.
                            if (number.data.StartsWith("+"))
                                number.data = Utility.Format164Number(number.data);
                            return number.data;
                        }
                    }

                    if (number == null || number.type != ContactNumberType.TYPE.TYPE_IMADDRESS || number.data.Length <= 0)
                        continue;
                    // The loop does not stop on a match, so the last qualifying entry wins: an AIM
                    // handle followed by a Yahoo handle yields the Yahoo data.
                    if (IsIMHandle(number))
                        imHandle = number.data;
                }
            }

            return imHandle;
        }

        /// <summary>
        /// For each IM handle in the old list, copies its data onto the first new number with the
        /// same handleSubtype (whatever that number's type), or appends the old object itself when
        /// none matches. The append happens after the inner loop has finished, so newNumberList is
        /// not modified while it is being enumerated.
        /// </summary>
        public static void MergeIMHandles(IEnumerable<ContactNumber> oldNumberList, Collection<ContactNumber> newNumberList)
        {
            foreach (var oldnumber in oldNumberList)
            {
                if (IsIMHandle(oldnumber))
                {
                    bool match = false;
                    foreach (var newnumber in newNumberList)
                    {
                        if (newnumber.handleSubtype == oldnumber.handleSubtype)
                        {
                            newnumber.data = oldnumber.data;
                            match = true;
                            break;
                        }
                    }

                    if (!match)
                        newNumberList.Add(oldnumber);
                }
            } // end foreach 
        } // end method

        /// <summary>
        /// Updates contact's basic information.
        /// </summary>
        /// <param name="contact">SparkManager.Contact object</param>
        public void Update(SparkManager.Contact contact)
        {
            // A null source leaves every field as it was.
            if(contact == null)
                return;

            //Basic Information
            dataSource = contact.dataSource;
            FirstName = contact.firstName;
            LastName = contact.lastName;
            UserId = contact.userId;
            // dataSource and OneXId must be set before Enterprise is computed below, because
            // IsOneX reads both.
            OneXId = contact.stringId;
            // vip counts only when vipSpecified is set; otherwise the contact is not VIP.
            IsVIP = contact.vipSpecified ? contact.vip : false;

            // Example: a ONEX contact in a group containing "Personal" is not Enterprise; a ONEX
            // contact in "Favorite" is both Favorite and Enterprise.
            Favorite = contact.isBuddy || contact.group.Contains("Favorite");
            Enterprise = IsOneX && !contact.group.Contains("Personal");

            // The new list is built apart from Numbers, so the previous list stays readable for
            // MergeIMHandles and the swap raises one "Numbers" notification.
            Collection<ContactNumber> tempNumbers = new Collection<ContactNumber>();

            // Update imAddress dependent on whether the contact is a buddy or not.
            if (contact.isBuddy)
            {
                // A buddy is marked as having a handle even if FindHandle then finds none.
                HasHandle = true;
                Handle = FindHandle(contact);

                // The synthetic IM entry goes first, so GetPrimaryNumber returns it for
                // TYPE_IMADDRESS ahead of any handle from the source list.
                if (Handle != "")
                {
                    ContactNumber imAddress = new ContactNumber();
                    imAddress.type = ContactNumberType.TYPE.TYPE_IMADDRESS;
                    imAddress.data = Handle;
                    imAddress.shortForm = contact.shortForm;

                    imAddress.favorite = "";
                    imAddress.favPos = "";
                    imAddress.fnKey = "";

                    tempNumbers.Add(imAddress);
                }
                
                // Keeps every non-IM number and only the IM entries IsIMHandle accepts; other
                // IM-address entries from the source are dropped for buddies.
                if (null != contact.numberList && contact.numberList.Length > 0)
                {
                    // add non-IM handles to the list
                    foreach (ContactNumber number in contact.numberList)
                        if (number != null)
                            if (number.type != ContactNumberType.TYPE.TYPE_IMADDRESS || IsIMHandle(number))
                                    tempNumbers.Add(number);
                }

                // Under H.323, IM handles from the previous list survive this update, either
                // merged into matching entries or appended.
                if (EndpointManager.UsingH323)
                    MergeIMHandles(Numbers, tempNumbers);

                Numbers = tempNumbers;
            }
            else
            {
                //If the new numbers list has contents, use it
                if (contact.numberList != null)
                {
                    // Every source entry is kept as-is here, IM entries included, with no
                    // filtering.
                    foreach (ContactNumber number in contact.numberList)
                        tempNumbers.Add(number);

                    if (EndpointManager.UsingH323)
                        MergeIMHandles(Numbers, tempNumbers);

                    Numbers = tempNumbers;
                }
                //If the new numbers list is empty, create a new imAddress contact
                else
                {
                    // Reached only when numberList is null. An empty array is not null, so it
                    // takes the branch above and leaves Numbers empty.
                    Handle = FindHandle(contact);
                    HasHandle = !string.IsNullOrEmpty(Handle);
                    if (HasHandle)
                    {
                        ContactNumber imAddress = new ContactNumber();
                        imAddress.type = ContactNumberType.TYPE.TYPE_IMADDRESS;
                        imAddress.data = Handle;
                        imAddress.shortForm = contact.shortForm;
                        imAddress.favorite = "";
                        imAddress.favPos = "";
                        imAddress.fnKey = "";

                        tempNumbers.Add(imAddress);
                        // Without a handle, Numbers is left holding its previous contents.
                        Numbers = tempNumbers;
                    }
                }

                // always update the TEL handle, human or machine:

                // added EndpointManager.IsOneXpsUsed condition to only update the contact handle when using 1X
                // Because the sever need the contact real handle for initiate IM
                if (EndpointManager.UsingH323 && EndpointManager.IsOneXpsUsed)
                {
                    // Under H.323 with 1X, the handle is recomputed even when the source supplied
                    // numbers, so Handle tracks the source on every update.
                    Handle = FindHandle(contact);
                    HasHandle = !string.IsNullOrEmpty(Handle);
                }
            }
            
            //Contact Details
            if (contact.details != null)
            {
                // Without details, the previous company and address fields are kept.
                Company = contact.details.company;
                Address = contact.details.street;
                City = contact.details.city;
                State = contact.details.state;
                ZipCode = contact.details.zipCode;
                Country = contact.details.country;
                MiddleInitials = contact.details.middleInitials;
                Nickname = contact.details.nickName;
                Department = contact.details.department;
            }
            
            //The display name
            if (!string.IsNullOrEmpty(contact.displayName))
                DisplayName = contact.displayName;
            else
                GenerateDisplayName(this);

            // Runs after Numbers has been replaced because IMAddress reads from Numbers; the
            // number array passed is the source's, not the merged list.
            PresenceAddress = GetPresenceAddress(IMAddress, contact.numberList);

           // Each update clears the search tag, so a contact initialized from a source starts with
           // SearchID null.
           SearchID = null;
        }

        /// <summary>
        /// Initializes a presence state.
        /// 
        /// If the contact is "favorite" and is from the directory service, then we retrieve its "presence".
        /// </summary>
        public void InitializeAvailability()
        {
            // Only an Unknown state is changed; any state already set is kept.
            if (Presence.Availability == AvailabilityState.Unknown)
            {
                // && binds tighter than ||, so the test reads (Id > 0 and Favorite) or (IsOneX,
                // Enterprise and Favorite) or SearchID set. For example, Id 0 with SearchID 5
                // qualifies.
                if (Id > 0 && Favorite || (IsOneX && Enterprise && Favorite || SearchID != null))
                {
                    if(MachineData.EnableDebug)
                        Presence.Availability = AvailabilityState.Updating;
                    else
                        Presence.Availability = AvailabilityState.Offline;
                }
            }
        }

        /// <summary>
        /// Updates this contact's presence.
        /// Shows that the availability was recieved.
        /// </summary>
        public void UpdateAvailability(AvailabilityState state)
        {
            // Creates a Presence object when none exists. Changing a property on an existing
            // Presence does not raise this contact's PropertyChanged; only replacing the object
            // does.
            if (Presence == null)
                Presence = new Presence();

            Presence.Availability = state;
        }

        /// <summary>
        /// Updates this contact's activity.
        /// </summary>
        public void UpdateMode(PresenceMode mode)
        {
            if (Presence == null)
                Presence = new Presence();

            Presence.Mode = mode;
        }

        /// <summary>
        /// Updates this contact's note.
        /// </summary>
        public void UpdateNote(string note)
        {
            if (Presence == null)
                Presence = new Presence();

            Presence.Message = note;
        }

        /// <summary>
        /// Updates this contact's system message.
        /// </summary>
        public void UpdateSystemMessage(string systemMessage)
        {
            if (Presence == null)
                Presence = new Presence();

            Presence.SystemMessage = systemMessage;
        }

        /// <summary>
        /// Updates this contact's context.
        /// </summary>
        public void UpdateLocationMode(PresenceMode locationMode)
        {
            // Unlike the other presence updates, this does nothing when Presence is null rather
            // than creating one.
            if (Presence != null)
            {
                Presence.Mode = locationMode;
            }
        }
        /// <summary>
        /// Clears the Presence object.
        /// </summary>
        public void ClearPresence()
        {
            // A fresh Presence is installed first so InitializeAvailability re-evaluates from its
            // state; availability is changed only if the new object reports Unknown.
            Presence = new Presence();

            InitializeAvailability();
        }

        /// <summary>
        /// Copy the collection of ContactNumber to an array
        /// </summary>
        /// <returns>ContactNumber array</returns>
        public ContactNumber[] GetNumberList()
        {
            // Returns a new array, but its entries are the same ContactNumber objects as in
            // Numbers, so edits to them show up in this contact.
            if (Numbers == null)
                return new ContactNumber[0];

            ContactNumber[] tempNumbers = new ContactNumber[Numbers.Count];

            for (int i = 0; i < tempNumbers.Length; ++i)
                tempNumbers[i] = Numbers[i];

            return tempNumbers;
        }


        /// <summary>
        /// Looks into the contact's numbers and returns the number of said type.
        /// This is a helper function for easy access to ContactNumber's.
        /// </summary>
        /// <param name="type">Type of contact number to find.</param>
        /// <returns>The first valid number of the specified type, or an empty string.</returns>
        public string GetPrimaryNumber(ContactNumberType.TYPE type)
        {
            // Scans the field directly in list order and returns the first entry of the type whose
            // data passes IsDataValid, trimmed. Example: work entries " + " and " 555 0100 " give
            // "555 0100".
            if (numbers != null)
            {
                foreach (ContactNumber number in numbers)
                    if (number.type == type)
                        if (IsDataValid(number.data))
                            return FormatData(number.data);
            }
            return "";
        }

        /// <summary>
        /// Calculates the sub address for presence with a fall back to the imAddress
        /// given.
        /// </summary>
        /// <param name="IMAddress">Contact's imAddress</param>
        /// <param name="Numbers">List of contact numbers</param>
        /// <returns>A Sub-Address string for traffic over presence, or imAddress.</returns>
        public static string GetPresenceAddress(string IMAddress, SparkManager.ContactNumber[] Numbers)
        {
            // With SignalProtocol equal to 1, the IM address is used directly and the numbers are
            // ignored.
            if (UserConfigManager.AppData.SignalProtocol == 1)
                return PresenceRegistry.NormalizeHandle(IMAddress);

            if (Numbers != null)
            {
                foreach (ContactNumber number in Numbers)
                {
                    // The first entry with subtype HANDLESUBTYPE_13 and non-null data wins,
                    // whatever its number type; the IM address is only the fallback.
                    if (number.handleSubtype == HandleSubtype.TYPE.HANDLESUBTYPE_13 && number.data != null)
                        return PresenceRegistry.NormalizeHandle(number.data);
                }
            }

            if (IMAddress != null)
                return PresenceRegistry.NormalizeHandle(IMAddress);

            // Reached only when no such entry exists and IMAddress is null.
            return String.Empty;
        }
        #endregion

        #region On Change events
        /// <summary>
        /// Allows classes which use these to capture changes.
        /// </summary>
        /// <param name="info"></param>
        protected void OnPropertyChanged(string info)
        {
            // The handler is read into a local, so a concurrent unsubscribe that empties
            // m_OnChange between the null check and the call cannot cause a null invocation;
            // handlers run on the setter's thread.
            PropertyChangedEventHandler handler = m_OnChange;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(info));
        }
        #endregion
    }
}
