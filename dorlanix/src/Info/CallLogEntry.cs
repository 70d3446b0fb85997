/*
 * Holds one call-history record as a bindable object whose setters each raise PropertyChanged so
 * bound views refresh. Initialize stores the remote id and then calls Update, which turns a
 * CallHistoryData into name, number, contact details, call type, start time, duration and the two
 * display strings. The Name and Number setters also announce NumberVisibility, which compares the
 * two under the user display setting or, failing that, the admin default. When the remote user
 * carries no contact key, Update fills the Contact with a single phone number built from the
 * far-end address.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using Galdevia.UCA.Logger;
using dorlanix.Info.Contacts;
using dorlanix.Config;
using dorlanix.ViewModel;

namespace dorlanix.Info
{
    public class CallLogEntry : System.ComponentModel.INotifyPropertyChanged
    {
        #region Properties and Member Variables
        public event PropertyChangedEventHandler PropertyChanged;
        public enum TYPE { INCOMING, OUTGOING, MISSED };
        protected TYPE type;
        public TYPE Type
        {
            get { return type; }
            set { type = value; OnPropertyChanged("Type"); }
        }
        protected String name;
        public String Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); OnPropertyChanged("NumberVisibility");}
        }
        protected String number;
        public String Number
        {
            get { return number; }
            set { number = value; OnPropertyChanged("Number"); OnPropertyChanged("NumberVisibility");}
        }
        protected int id; //id used to tie in to remote CallLog
        public int Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }
        protected DateTime time;
        public DateTime Time
        {
            get { return time; }
            set { time = value; OnPropertyChanged("Time"); }
        }
        /// <summary>
        /// Computed from the time field on each read; the Time setter raises only "Time", so bound
        /// views get no change notice for this property or ShortDateString.
        /// </summary>
        public String ShortTimeString
        {
            get { return time.ToShortTimeString(); }
        }
        public String ShortDateString
        {
            get { return time.ToShortDateString(); }
        }
        protected TimeSpan length;
        public TimeSpan Length
        {
            get { return length; }
            set { length = value; OnPropertyChanged("Length"); }
        }
        //Generated time string
        protected String timestring;
        public String TimeString
        {
            get { return timestring; }
            set { timestring = value; OnPropertyChanged("TimeString"); }
        }
        //Generated length string
        protected String lengthstring;
        public String LengthString
        {
            get { return lengthstring; }
            set { lengthstring = value; OnPropertyChanged("LengthString"); }
        }
        protected bool isconference;
        public bool IsConference
        {
            get { return isconference; }
            set { isconference = value; OnPropertyChanged("IsConference"); }
        }
        protected string lineappearanceowner;
        public string LineAppearanceOwner
        {
            get { return lineappearanceowner; }
            set { lineappearanceowner = value; OnPropertyChanged("LineAppearanceOwner"); }
        }

        protected String contactkey;
        public String ContactKey
        {
            get { return contactkey; }
            set { contactkey = value; OnPropertyChanged("ContactKey"); }
        }
        protected int contactid = -1;
        public int ContactId
        {
            get { return contactid; }
            set { contactid = value; OnPropertyChanged("ContactId"); }
        }
        protected Contact contact = new Contact();
        public Contact Contact
        {
            get { return contact; }
            set { contact = value; OnPropertyChanged("Contact"); }
        }
        /// <summary>
        /// Depends only on the contact key; ContactId stays -1 until Update assigns it and plays no
        /// part here.
        /// </summary>
        public bool IsResolved
        {
            get
            {
                return !String.IsNullOrEmpty(contactkey);
            }
        }

        /// <summary>
        /// A user setting that is specified overrides the admin default. Once enabled by either, a
        /// name that differs from the number gives Visible, and an equal pair such as "1001"/"1001"
        /// gives Hidden, which keeps the row's layout space.
        /// </summary>
        public Visibility NumberVisibility
        {
            get
            {
                if (UserConfigManager.Display.ShowCallLogEntryNameAndNumberSpecified)
                {
                    if (UserConfigManager.Display.ShowCallLogEntryNameAndNumber)
                    {
                        if (!name.Equals(number))
                        {
                            return Visibility.Visible;
                        }
                        else
                        {
                            return Visibility.Hidden;
                        }
                    }
                }
                else if (AdminConfig.CallLog.ShowCallNameAndNumberDefault)
                {
                    if (!name.Equals(number))
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Hidden;
                    }
                }
                // Reached when the user setting is specified but turned off, or when it is
                // unspecified and the admin default is off.
                return Visibility.Collapsed;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Copies the handler to a local before the null check so an unsubscribe on another thread
        /// between the check and the call cannot leave a null delegate.
        /// </summary>
        protected void OnPropertyChanged(String info)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Writes the id field directly, so no "Id" notification is raised here, unlike every field
        /// that Update sets through its property.
        /// </summary>
        public void Initialize(Galdevia.UCA.SparkManager.CallHistoryData data)
        {
            id = data.callHistoryId;

            Update(data);
        }

        /// <summary>
        /// Updates information based on given CallHistoryData and saved id
        /// You should only update CallHistoryDatas that match
        /// </summary>
        /// <param name="data"></param>
        public void Update(Galdevia.UCA.SparkManager.CallHistoryData data)
        {
            // A null record leaves every field as it was.
            if (data == null) return;

            //Set the name to the last Remote User's name

            String fname = "";
            String farendaddress = "";
            if (data.remoteUsers != null)
            {
                // Each pass overwrites the previous values, so the last remote user wins. With two
                // users, the second one's name, address, key and id are kept. If the list is null
                // or empty, the name and number become "" and the contact key keeps its old value.
                foreach (Galdevia.UCA.SparkManager.RemoteUser remoteuser in data.remoteUsers)
                {
                    fname = remoteuser.name;
                    farendaddress = remoteuser.farEndAddress;

                    ContactKey = remoteuser.contactKey;
                    ContactId = remoteuser.contactId;
                }
            }
            // An empty name falls back to the address, which makes Name equal Number so
            // NumberVisibility yields Hidden instead of showing the number twice.
            if (fname == "") { fname = farendaddress; }
            Name = fname;
            Number = farendaddress;

            //Generate Contact content for resolved and unresolved CallLogEntries
            if (!IsResolved)
            {
                // Cleared first so repeated Updates on an unresolved entry keep exactly one number
                // instead of piling them up.
                Contact.Numbers.Clear();
                Galdevia.UCA.SparkManager.ContactNumber number = new Galdevia.UCA.SparkManager.ContactNumber();
                number.data = farendaddress;
                number.type = Galdevia.UCA.SparkManager.ContactNumberType.TYPE.PHONE; //default type
                number.favorite = "";
                number.fnKey = "";
                number.speedDial = false;
                Contact.Numbers.Add(number);
                Contact.Id = ContactId;
            }
            // Filled only while empty, so later Updates never replace a display name that was set
            // earlier.
            if (string.IsNullOrEmpty(Contact.DisplayName))
            {
                if (string.IsNullOrEmpty(Name))
                {
                    Contact.DisplayName = Number;
                }
                else
                {
                    Contact.DisplayName = Name;
                }
            }
            

            //generate type
            if (data.incoming)
            {
                // The missed flag counts only for incoming calls; an outgoing call is OUTGOING
                // whatever data.missed says.
                Type = data.missed ? TYPE.MISSED : TYPE.INCOMING; //switch if missed
            }
            else
            {
                Type = TYPE.OUTGOING;
            }

            IsConference = data.isConference;
            LineAppearanceOwner = data.lineAppearanceOwner;

            //generate date
            Time = Utility.GetDateTime(data.startTime);

            //generate length(time)
            Length = Utility.GetTimeSpan(data.duration);
            // Both display strings are derived from Time and Length, so they must come after those
            // assignments.
            UpdateTimeString();
            LengthString = CallLog.GenerateLengthString(Length);
        }

        /// <summary>
        /// Rebuilds TimeString from the stored Time without new call data, so callers can refresh
        /// the text on its own.
        /// </summary>
        public void UpdateTimeString()
        {
            TimeString = CallLog.GenerateTimeString(Time);
        }

        #endregion
    };

}
