/*
 * Wraps a contact record from the Galdevia.UCA.SparkManager library in a bindable object that
 * raises PropertyChanged from each property setter. Update maps a source record onto the instance.
 * It sets the identity and group flags, then picks a handle with FindHandle. It rebuilds the
 * number collection with the handle entry first and filtered source entries after it. It formats
 * user ids by endpoint mode, copies the details, and takes the given display name or generates
 * one. Static helpers classify contacts and numbers, merge IM handles across refreshes under
 * H.323, and return the first valid entry of a type. Copy builds a detached instance with new
 * number objects.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel;
using dorlanix.Config;
using dorlanix.Info.Presence;

namespace dorlanix.Info.Contacts
{
    public class Contact : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns false for null, or when the source is not REP and stringId equals "". Otherwise
        /// it returns true: a MANUAL record with stringId "" gives false, and a MANUAL record with
        /// any other stringId, or any REP record, gives true.
        /// </summary>
        public static bool IsOneXContact(Galdevia.UCA.SparkManager.Contact data)
        {
            if (data == null || (data.dataSource != Galdevia.UCA.SparkManager.ContactDataSource.TYPE.REP && data.stringId == ""))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Applies the same rule to the wrapper through DataSource and OneXId. Update assigns both
        /// before it calls this, so the two overloads agree for a freshly updated contact.
        /// </summary>
        public static bool IsOneXContact(Contact contact)
        {
            if (contact == null || (contact.DataSource != Galdevia.UCA.SparkManager.ContactDataSource.TYPE.REP && contact.OneXId == ""))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Contains is a case-sensitive substring test, so a qualifying record with group "Personal
        /// Contacts" gets an empty group id. A record that fails IsOneXContact keeps its group text
        /// even when it mentions Personal.
        /// </summary>
        public static string GetGroupId(Galdevia.UCA.SparkManager.Contact data)
        {
            if (IsOneXContact(data) && data.group.Contains("Personal"))
                return string.Empty;

            else
                return data.group;
        }

        /// <summary>
        /// True only for IMHandle entries whose subtype is one of the six listed. A SIP-subtype IM
        /// entry, or any non-IM entry, gives false, which is how Update keeps SIP entries out of
        /// Numbers.
        /// </summary>
        public static bool IsImHandle(Galdevia.UCA.SparkManager.ContactNumber number)
        {
            bool result = false;
            if (number.type == Galdevia.UCA.SparkManager.ContactNumberType.TYPE.IMHandle)
            {
                switch (number.handleSubtype)
                {
                    case Galdevia.UCA.SparkManager.HandleSubtype.TYPE.OTHERIM:
                    case Galdevia.UCA.SparkManager.HandleSubtype.TYPE.HTTE:
                    case Galdevia.UCA.SparkManager.HandleSubtype.TYPE.LOTUSSAMETIME:
                    case Galdevia.UCA.SparkManager.HandleSubtype.TYPE.MSLYNC:
                    case Galdevia.UCA.SparkManager.HandleSubtype.TYPE.XMPP:
                    case Galdevia.UCA.SparkManager.HandleSubtype.TYPE.OTHERPPM:
                        result = true;
                        break;

                    default:
                        result = false;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the data of the first IM entry with non-empty data that passes the XMPP test or
        /// IsImHandle. XMPP is also accepted by IsImHandle, so list order decides which handle
        /// wins. When no such entry exists and the list is non-empty, it returns the URI, or a
        /// phone number in the manual SIP case below. With a null or empty list it returns the
        /// normalized URI.
        /// </summary>
        private static string FindHandle(Galdevia.UCA.SparkManager.Contact contact)
        {
            var handle = contact.URI;
            var urlresult = contact.URI;
            if (contact == null)
                return string.Empty;

            if (contact.numberList != null && contact.numberList.Length > 0)
            {
                foreach (var number in contact.numberList)
                {
                    if (number != null && number.type == Galdevia.UCA.SparkManager.ContactNumberType.TYPE.IMHandle && number.data.Length > 0)
                    {
                        // We only interested in XMPP presence
                        if (number.handleSubtype == Galdevia.UCA.SparkManager.HandleSubtype.TYPE.XMPP)
                        {
                            handle = number.data;
                            return handle;
                        }

                        if (IsImHandle(number))
                        {
                            handle = number.data;
                            return handle;
                        }
                    }

                    // These conditions are checked for each entry. Every qualifying phone entry
                    // overwrites urlresult, so the last one in the list is returned.
                    if (WindowLaunchPad.UsingSIP && WindowLaunchPad.SparkConfig.EnablePresence 
                        && contact.id == -1 
                        && contact.dataSource == Galdevia.UCA.SparkManager.ContactDataSource.TYPE.MANUAL)
                    {
                        if (AdminConfig.InstallConfig.AuraOnlyEnvironment == true)
                        {
                            if (number != null && number.type == Galdevia.UCA.SparkManager.ContactNumberType.TYPE.PHONE && number.data.Length > 0)
                            {
                                // Writes the reformatted value back into the source record's
                                // number entry, so the caller's object is changed as a side
                                // effect.
                                if (number.data.StartsWith("+"))
                                    number.data = Utility.Format164Number(number.data);

                                urlresult = number.data;
                            }
                        }
                    }
                }
                // Reached only when no IM entry qualified. This path returns the URI as it stands,
                // without the normalization used on the empty-list path.
                return urlresult;
            }
            else
            {
                return Utility.GetNormalizedIMAddress(handle);
            }
        }

        /// <summary>
        /// For each IM handle in the old list, the first new entry with the same handleSubtype
        /// supplies its data to the old object, and the old entry is not added. If no same-subtype
        /// entry exists but the new list holds another IM handle, the old entry is appended.
        /// Example: old {XMPP "a", MSLYNC "b"} and new {XMPP "c"} give new {XMPP "c", MSLYNC "b"}.
        /// If the new list has no IM handles, old handles are dropped.
        /// </summary>
        public static void MergeIMHandles(IEnumerable<Galdevia.UCA.SparkManager.ContactNumber> oldNumberList, Collection<Galdevia.UCA.SparkManager.ContactNumber> newNumberList)
        {
            foreach (Galdevia.UCA.SparkManager.ContactNumber number in oldNumberList)
            {
                if (IsImHandle(number))
                {
                    bool find = false;
                    bool hasImHandle = false;
                    foreach (Galdevia.UCA.SparkManager.ContactNumber item in newNumberList)
                    {
                        if (item.handleSubtype == number.handleSubtype)
                        {
                            number.data = item.data;
                            find = true;
                            break;
                        }
                        else if (IsImHandle(item))
                        {
                            hasImHandle = true;
                            continue;
                        }
                    }
                    if ((!find) && (hasImHandle))
                    {
                        // Added after the inner loop has finished. Later old entries are matched
                        // against the grown list, so an appended subtype can absorb a later old
                        // entry with that subtype.
                        newNumberList.Add(number);
                    }
                }
            }

        }

        #region Data

        /// <summary>
        /// Assigned only by Update and Copy; exposed read-only through DataSource.
        /// </summary>
        protected Galdevia.UCA.SparkManager.ContactDataSource.TYPE dataSource;
        protected string address = "";
        protected string city = "";
        protected string company = "";
        protected string country = "";
        protected string displayname = "";
        protected string firstname = "";
        protected string groupId = "";
        protected string groupName = "";
        protected string handle = "";
        protected string e164Number = "";
        protected bool hasHandle = false;
        protected int id = -1;
        protected string imaddress = "";
        protected bool isEnterprise = false;
        protected bool isFavorite = false;
        protected bool isVip = false;
        /// <summary>
        /// Decides whether UpdateDisplayName may overwrite DisplayName. Update writes it to the
        /// field directly, so no notification is raised there.
        /// </summary>
        private bool isDisplayNameAutoGenerated;
        protected string lastname = "";
        protected string middleinitials = "";
        protected string nickname = "";
        /// <summary>
        /// Replaced wholesale by Update. The lookup helpers tolerate a null collection.
        /// </summary>
        protected Collection<Galdevia.UCA.SparkManager.ContactNumber> numbers = new Collection<Galdevia.UCA.SparkManager.ContactNumber>();
        protected string onexid = "";
        private PresenceInfo presence = PresenceInfo.Empty;
        protected string state = "";
        protected string userid = "";
        protected string sipUserId = "";
        protected string zipcode = "";
        /// <summary>
        /// Cache for AdvancedSearchPhoneIconStyle, filled on first read.
        /// </summary>
        private Style advancedSearchPhoneIconStyle;

        /// <summary>
        /// The resource key is chosen from EnablePrivateCalls at the first successful lookup, and
        /// later changes to that setting do not affect the cached style. If the resource is not a
        /// Style, the cast yields null and the lookup repeats on the next read.
        /// </summary>
        public Style AdvancedSearchPhoneIconStyle
        {
            get
            {
                if (advancedSearchPhoneIconStyle == null)
                {
                    string styleKey = WindowLaunchPad.SparkConfig.EnablePrivateCalls ? "ButtonChannelCallNoPresenceMenuStyle" : "ButtonChannelCallNoPresenceStyle";
                    advancedSearchPhoneIconStyle = WindowLaunchPad.GetInstance().FindResource(styleKey) as Style;
                }
                return advancedSearchPhoneIconStyle;
            }
        }

        #endregion

        #region PropertyChanged

        /// <summary>
        /// Backing delegate for PropertyChanged, updated only through compare-exchange in the
        /// accessors below.
        /// </summary>
        private PropertyChangedEventHandler propertyChangedHandler;
        /// <summary>
        /// Each accessor reads the current delegate, builds a combined or reduced delegate, and
        /// swaps it in only if the field still holds what was read. If another thread changed it in
        /// between, the loop retries with the newer value, so no subscription is lost.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                var handler = this.propertyChangedHandler;
                PropertyChangedEventHandler compare;
                do
                {
                    compare = handler;
                    var updated = Delegate.Combine(compare, value) as PropertyChangedEventHandler;
                    handler = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedHandler, updated, compare);
                }
                while (handler != compare);
            }

            remove
            {
                var handler = this.propertyChangedHandler;
                PropertyChangedEventHandler compare;
                do
                {
                    compare = handler;
                    var updated = Delegate.Remove(compare, value) as PropertyChangedEventHandler;
                    handler = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedHandler, updated, compare);
                }
                while (handler != compare);
            }
        }

        /// <summary>
        /// The handler is copied to a local before the null test, so a concurrent removal cannot
        /// null it between the test and the call. Subscribers run synchronously on the caller's
        /// thread.
        /// </summary>
        protected void OnPropertyChanged(string info)
        {
            var handler = this.propertyChangedHandler;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// This setter and the ones below raise their notification on every assignment, even when
        /// the value is unchanged.
        /// </summary>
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

        public string Department
        {
            get { return department; }
            set { department = value; OnPropertyChanged("Department"); }
        }

        protected string department = "";
        #endregion

        #region ContactNumber

        /// <summary>
        /// Replacing the collection notifies "Numbers". Inserts or removals inside the collection,
        /// such as those done by UpdateNumber, raise nothing here.
        /// </summary>
        public Collection<Galdevia.UCA.SparkManager.ContactNumber> Numbers
        {
            get { return numbers; }
            set { numbers = value; OnPropertyChanged("Numbers"); }
        }

        /// <summary>
        /// Recomputed on every read from the first valid PHONE entry. No notification is raised
        /// under this name, so bindings refresh only through other events.
        /// </summary>
        public string PrimaryWorkNumber
        {
            get
            {
                return GetPrimaryNumber(Galdevia.UCA.SparkManager.ContactNumberType.TYPE.PHONE);
            }
        }

        public string PrimaryHomeNumber
        {
            get
            {
                // Home numbers are looked up by the HomeHandle type.
                return GetPrimaryNumber(Galdevia.UCA.SparkManager.ContactNumberType.TYPE.HomeHandle);
            }
        }

        public string PrimaryMobileNumber
        {
            get
            {
                return GetPrimaryNumber(Galdevia.UCA.SparkManager.ContactNumberType.TYPE.MOBILE);
            }
        }

        public string PrimaryEmail
        {
            get
            {
                return GetPrimaryNumber(Galdevia.UCA.SparkManager.ContactNumberType.TYPE.EMailAddress);
            }
        }
        #endregion

        #region Identity

        public string UserId
        {
            get { return userid; }
            set { userid = value; OnPropertyChanged("UserId"); }
        }

        public string SipUserId
        {
            get { return sipUserId; }
            set { sipUserId = value; OnPropertyChanged("SipUserId"); }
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

        public PresenceInfo Presence
        {
            get { return presence; }
            set { presence = value; OnPropertyChanged("Presence"); }
        }

        public string GroupId
        {
            get { return groupId; }
            set { groupId = value; OnPropertyChanged("GroupId"); }
        }

        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; OnPropertyChanged("GroupName"); }
        }

        public bool IsEnterprise
        {
            get { return isEnterprise; }
            set { isEnterprise = value; OnPropertyChanged("IsEnterprise"); }
        }
        #endregion

        #region Handles and Numbers
        public bool IsFavorite
        {
            get { return isFavorite; }
            set { isFavorite = value; OnPropertyChanged("IsFavorite"); }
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

        public string E164Number
        {
            get { return e164Number; }
            set { e164Number = value; OnPropertyChanged("E164Number"); }
        }

        /// <summary>
        /// The getter reads the first valid IMHandle entry from Numbers, but the setter writes the
        /// handle field, the same storage as Handle, and notifies only "IMAddress". Assigning it
        /// therefore changes what Handle returns.
        /// </summary>
        public string IMAddress
        {
            get
            {
                return GetPrimaryNumber(Galdevia.UCA.SparkManager.ContactNumberType.TYPE.IMHandle);
            }
            set
            {
                handle = value; OnPropertyChanged("IMAddress");
            }
        }
        #endregion

        #region Sync Status Text/Icon

        /// <summary>
        /// Read-only, so only Update and Copy can change the source type that IsOneXContact tests.
        /// </summary>
        public Galdevia.UCA.SparkManager.ContactDataSource.TYPE DataSource
        {
            get { return dataSource; }
        }
        #endregion

        public bool IsVIP
        {
            get { return isVip; }
            set { isVip = value; OnPropertyChanged("IsVIP"); }
        }

        /// <summary>
        /// Plain auto-property that raises no change notification.
        /// </summary>
        public int StartIMSessionRequestId { get; set; }

        public bool IsDisplayNameAutoGenerated
        {
            get { return isDisplayNameAutoGenerated; }
            set { isDisplayNameAutoGenerated = value; OnPropertyChanged("IsDisplayNameAutoGenerated"); }
        }
        #region Constructors
        /// <summary>
        /// Leaves the defaults: Id -1, empty strings, an empty Numbers collection,
        /// PresenceInfo.Empty, and no data source assigned.
        /// </summary>
        public Contact() { }
        public Contact(Galdevia.UCA.SparkManager.Contact contact)
        {
            Initialize(contact);
        }

        /// <summary>
        /// Id is taken here because Update never assigns it, so refreshing an existing instance
        /// through Update keeps its Id.
        /// </summary>
        public void Initialize(Galdevia.UCA.SparkManager.Contact contact)
        {
            Id = contact.id;
            Update(contact);
        }

        /// <summary>
        /// Number entries are rebuilt as new objects carrying data, favorite, fnKey, speedDial,
        /// type, handleType and handleSubtype. Members not listed, such as shortForm and favPos,
        /// keep their defaults. String.Copy throws ArgumentNullException on null, so each copied
        /// string property other than favorite and fnKey must be non-null.
        /// </summary>
        public static Contact Copy(Contact contact)
        {
            if (contact == null)
                return null;

            var c = new Contact();
            c.dataSource = contact.dataSource;
            c.DisplayName = String.Copy(contact.DisplayName);
            c.FirstName = String.Copy(contact.FirstName);
            c.LastName = String.Copy(contact.LastName);
            c.MiddleInitials = String.Copy(contact.MiddleInitials);
            c.Nickname = String.Copy(contact.Nickname);
            c.Company = String.Copy(contact.Company);
            c.Address = String.Copy(contact.Address);
            c.City = String.Copy(contact.City);
            c.State = String.Copy(contact.State);
            c.ZipCode = String.Copy(contact.ZipCode);
            c.Country = String.Copy(contact.Country);
            // Setting IMAddress writes the handle field, and the next line overwrites it with the
            // source Handle, so the copy ends with the source's Handle.
            c.IMAddress = String.Copy(contact.IMAddress);
            c.Handle = String.Copy(contact.Handle);

            if (contact.Numbers != null)
            {
                foreach (var number in contact.Numbers)
                {
                    if (number != null)
                    {
                        var n = new Galdevia.UCA.SparkManager.ContactNumber();
                        // data goes through String.Copy, so a null data string throws here.
                        n.data = String.Copy(number.data);
                        n.favorite = number.favorite == null ? null : String.Copy(number.favorite);
                        n.fnKey = number.fnKey == null ? null : String.Copy(number.fnKey);
                        n.speedDial = number.speedDial;
                        n.type = number.type;
                        n.handleType = number.handleType;
                        n.handleSubtype = number.handleSubtype;

                        c.Numbers.Add(n);
                    }
                }
            }

            c.UserId = contact.UserId;
            c.SipUserId = contact.SipUserId;
            c.E164Number = contact.E164Number;
            c.IsDisplayNameAutoGenerated = contact.IsDisplayNameAutoGenerated;
            c.Id = contact.Id;
            c.OneXId = String.Copy(contact.OneXId);
            c.Presence = contact.Presence;
            c.GroupId = contact.GroupId;
            c.GroupName = contact.GroupName;
            c.IsEnterprise = contact.IsEnterprise;
            c.IsFavorite = contact.IsFavorite;
            c.HasHandle = contact.HasHandle;
            c.IsVIP = contact.IsVIP;
            c.Department = contact.Department;

            return c;
        }

        /// <summary>
        /// Fields not covered here keep their previous values, including Id, the detail fields when
        /// details is null, and E164Number when no SIP entry exists.
        /// </summary>
        public void Update(Galdevia.UCA.SparkManager.Contact contact)
        {
            if (contact == null)
                return;

            // Must precede IsEnterprise, because IsOneXContact(this) reads DataSource and the
            // OneXId set two lines below.
            dataSource = contact.dataSource;
            FirstName = contact.firstName;
            LastName = contact.lastName;
            OneXId = contact.stringId;
            // vip counts only when vipSpecified is true.
            IsVIP = contact.vipSpecified && contact.vip;
            IsFavorite = contact.isBuddy;
            IsEnterprise = IsOneXContact(this) && !contact.group.Contains("Personal");

            GroupId = GetGroupId(contact);

            var numberCollection = new Collection<Galdevia.UCA.SparkManager.ContactNumber>();

            // A PPM handle is cleared through IMAddress, which writes the handle field. HasHandle
            // is then false, no handle entry is added, and in non-SIP mode UserId becomes empty.
            Handle = FindHandle(contact);
            if (!string.IsNullOrEmpty(Handle))
            {
                if (Utility.IsPPMHandle(Handle))
                {
                    IMAddress = string.Empty;
                }
                else
                {
                    IMAddress = Handle;
                }
            }

            HasHandle = !string.IsNullOrEmpty(Handle);

            // The synthesized handle entry is added first, so GetPrimaryNumber for IMHandle
            // returns it ahead of any IM entries from the list.
            var number = new Galdevia.UCA.SparkManager.ContactNumber();
            if (HasHandle)
            {
                number.type = Galdevia.UCA.SparkManager.ContactNumberType.TYPE.IMHandle;
                number.data = Handle;
                number.shortForm = contact.shortForm;
                number.favorite = "";
                number.favPos = "";
                number.fnKey = "";
                numberCollection.Add(number);
            }


            if (contact.numberList != null && contact.numberList.Length > 0)
            {
                foreach (var item in contact.numberList)
                {
                    if (item != null)
                    {
                        // Non-IM entries are kept as is, and IM entries are kept only when
                        // IsImHandle accepts their subtype.
                        if (item.type != Galdevia.UCA.SparkManager.ContactNumberType.TYPE.IMHandle || IsImHandle(item))
                        {
                            numberCollection.Add(item);
                        }

                        // SIP-subtype IM entries are left out of Numbers, and their data goes into
                        // E164Number. With several, the last one wins.
                        if (item.type == Galdevia.UCA.SparkManager.ContactNumberType.TYPE.IMHandle && item.handleSubtype == Galdevia.UCA.SparkManager.HandleSubtype.TYPE.SIP)
                        {
                            E164Number = item.data;
                        }
                    }
                }
            }

            // Runs before Numbers is replaced, because it reads the current collection. It writes
            // new data into the old entry objects and may append them to the new collection.
            if (EndpointManager.UsingH323)
            {
                MergeIMHandles(this.Numbers, numberCollection);
            }

            Numbers = numberCollection;

            string memberId = contact.userId;
            string sipMemberId = contact.sipUserId;
            // When the formatted ids come out empty, UserId falls back to Handle and SipUserId to
            // the primary PHONE number. That second fallback reads the collection assigned just
            // above.
            if (EndpointManager.UsingSIP)
            {
                UserId = Utility.FormatUserId(memberId, Utility.GetPresenceDomain());
                sipMemberId = Utility.GetNormalizedIMAddress(sipMemberId);
                SipUserId = Utility.FormatUserId(sipMemberId, Galdevia.UCA.SparkManager.Configuration.Instance.SipDomain);

                if (string.IsNullOrEmpty(UserId))
                {
                    UserId = Handle;
                }

                if (string.IsNullOrEmpty(SipUserId))
                {
                    SipUserId = Utility.FormatUserId(GetPrimaryNumber(Galdevia.UCA.SparkManager.ContactNumberType.TYPE.PHONE), Galdevia.UCA.SparkManager.Configuration.Instance.SipDomain);
                }
            }
            else
            {
                // Without SIP, the chosen handle doubles as the user id and no SIP id is kept.
                UserId = Handle;
                SipUserId = string.Empty;
            }

            if (contact.details != null)
            {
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


            if (!string.IsNullOrEmpty(contact.displayName))
            {
                this.isDisplayNameAutoGenerated = false;
                DisplayName = contact.displayName;
            }
            else
            {
                this.isDisplayNameAutoGenerated = true;
                GenerateDisplayName(this);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns an array snapshot holding the same entry objects. Later additions or removals in
        /// Numbers do not show in it. A null collection gives an empty array.
        /// </summary>
        public Galdevia.UCA.SparkManager.ContactNumber[] GetNumberList()
        {
            if (Numbers == null)
                return new Galdevia.UCA.SparkManager.ContactNumber[0];
            Galdevia.UCA.SparkManager.ContactNumber[] numberList = new Galdevia.UCA.SparkManager.ContactNumber[Numbers.Count];
            for (int i = 0; i < numberList.Length; i++)
            {
                numberList[i] = Numbers[i];
            }
            return numberList;
        }

        /// <summary>
        /// Returns the trimmed data of the first entry of the given type that IsDataValid accepts,
        /// or "". Example: entries " + " then " 555 1234 " of the same type give "555 1234".
        /// </summary>
        public string GetPrimaryNumber(Galdevia.UCA.SparkManager.ContactNumberType.TYPE type)
        {

            if (numbers != null)
            {
                foreach (var number in numbers)
                {
                    if (number.type == type && IsDataValid(number.data))
                    {

                        return FormatData(number.data);
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Unlike GetPrimaryNumber for IMHandle, this skips SIP-subtype and other unlisted
        /// subtypes, along with any entry IsImHandle rejects.
        /// </summary>
        public string GetPrimaryIMHandle()
        {
            if (numbers != null)
            {
                foreach (var number in numbers)
                {
                    if (number.type == Galdevia.UCA.SparkManager.ContactNumberType.TYPE.IMHandle && IsImHandle(number) && IsDataValid(number.data))
                    {
                        return FormatData(number.data);
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Valid means non-empty after trimming and not a lone "+". Null, "  " and " + " are
        /// invalid, and "+1" is valid.
        /// </summary>
        public static bool IsDataValid(string data)
        {
            data = FormatData(data);

            if (data != "" && data != "+")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null becomes "", and any other value is returned trimmed of surrounding whitespace.
        /// </summary>
        public static string FormatData(string data)
        {
            if (data == null)
                return "";

            // Trim data so that numbers with spaces will be valid
            try
            {
                data = data.Trim();

            }
            catch
            {
            }
            return data;
        }

        /// <summary>
        /// An existing entry is removed and reinserted at its old index, or at index 0 if it was
        /// not in the list or headListPos is set. A null entry becomes a new one of the given type
        /// at the end. An empty value after trimming leaves the entry out. Example: with [A,B,C]
        /// and B, " 123 " gives [A,B,C] with B.data "123", headListPos gives [B,A,C], and "  "
        /// gives [A,C].
        /// </summary>
        public static void UpdateNumber(Contact contact, Galdevia.UCA.SparkManager.ContactNumberType.TYPE type,string value, Galdevia.UCA.SparkManager.ContactNumber number, bool headListPos = false)
        {
            int pos = 0;
            value = FormatData(value);

            if (number == null)
            {
                number = new Galdevia.UCA.SparkManager.ContactNumber();
                number.type = type;
                pos = contact.Numbers.Count;
            }
            else
            {
                int oldpos = contact.Numbers.IndexOf(number);
                if (oldpos >= 0)
                {
                    pos = oldpos;
                    contact.Numbers.RemoveAt(oldpos);
                }
            }
            if (headListPos)
                pos = 0;

            if (!string.IsNullOrEmpty(value))
            {
                number.data = value;
                contact.Numbers.Insert(pos, number);
            }
        }

        /// <summary>
        /// Uses the current user display-name format setting and writes the result to DisplayName,
        /// which raises a notification.
        /// </summary>
        private static void GenerateDisplayName(Contact contact)
        {
            if (contact != null)
            {
                contact.DisplayName = GenerateDisplayName(contact, UserConfigManager.Display.ContactDisplayNameFormatFirstLast);
            }
        }

        /// <summary>
        /// Does nothing when the display name came from the source record, so supplied names
        /// survive a format change.
        /// </summary>
        public static void UpdateDisplayName(Contact contact, bool contactDisplayNameFormatFirstLast)
        {
            if (contact.isDisplayNameAutoGenerated)
            {
                contact.DisplayName = GenerateDisplayName(contact, contactDisplayNameFormatFirstLast);
            }
        }

        /// <summary>
        /// A contact that passes IsOneXContact and already has a DisplayName keeps it unchanged.
        /// Otherwise, if both names are empty, the current DisplayName is returned. With first
        /// "Ann" and last "Lee", true gives "Ann Lee" and false gives "Lee Ann". With only "Ann",
        /// true gives "Ann " with a trailing space. FirstName must be non-null, and so must
        /// LastName when FirstName is empty.
        /// </summary>
        public static string GenerateDisplayName(Contact contact, bool contactDisplayNameFormatFirstLast)
        {
            if (contact == null)
                return "";

            string name = "";
            if ((IsOneXContact(contact)) && contact.DisplayName != "")
            {
                return contact.DisplayName;
            }

            if (contact.FirstName.Equals("") && contact.LastName.Equals(""))
                name = contact.DisplayName;
            else
            {
                name = string.Format(contactDisplayNameFormatFirstLast ? "{0} {1}" : "{1} {0}", contact.FirstName, contact.LastName);
            }
            return name;
        }
        #endregion

        /// <summary>
        /// Matches on handleType rather than handleSubtype and compares the data with exact,
        /// untrimmed equality against the given handle. It returns the stored entry object itself,
        /// or null when nothing matches.
        /// </summary>
        public Galdevia.UCA.SparkManager.ContactNumber GetXMPPContactNumber(string handle)
        {
            var numbers = GetNumberList();
            if (numbers != null)
            {
                foreach (var number in numbers)
                {
                    if (number.type == Galdevia.UCA.SparkManager.ContactNumberType.TYPE.IMHandle
                        && number.handleType == Galdevia.UCA.SparkManager.HandleType.TYPE.XMPP
                        && number.data == handle
                        && IsDataValid(number.data))
                    {
                        return number;
                    }
                }
            }
            return null;
        }
    }
}
