/*
 * Holds the discover settings as bindable properties and moves them to and from a Discover object
 * through an IConfigDoc under the name "discover". OpenFile copies each value present in the
 * loaded object into the properties, whose setters raise change notices, including those for the
 * derived AllowDateTime and AllowSave flags; SaveFile builds a new Discover from the fields and
 * marks optional ones with their Specified flags. The auto-run time is stored as an
 * invariant-culture date string but edited as month, day, year, a 12-hour clock hour, minute and
 * the IsAM flag, and the two methods convert between these forms. ParseDateTime reads the stored
 * string by trying a list of cultures.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using dorlanix.Config;
using sydelor.Config;

namespace sydelor.ViewModel
{
    public class UserControlDiscoverViewModel: ConfigViewModelBase
    {
        private const string fileName = "discover";
        /// <summary>
        /// Null means auto-run is not set, and it is then left out of the saved file.
        /// </summary>
        private bool? autoRun;
        private bool specifyDateTime;
        private int month = 1;
        private int day = 1;
        private int year = 2009;
        private int hour = 12;
        private int minute = 0;
        /// <summary>
        /// True marks an afternoon hour, since SaveFile adds 12 to hours 1 to 11 when it is true;
        /// with null, an hour of 12 means midnight.
        /// </summary>
        private bool? isAM;
        private int? group;
        private string server = string.Empty;
        private string serverDirectory = string.Empty;
        private string serverFile = string.Empty;
        /// <summary>
        /// Defaults to a ConfigDoc; the second constructor replaces it.
        /// </summary>
        private IConfigDoc configDoc = new ConfigDoc();

        public UserControlDiscoverViewModel()
        { }

        /// <summary>
        /// Reads and writes through the given document instead of the file dialogs.
        /// </summary>
        public UserControlDiscoverViewModel(IConfigDoc configDoc)
        {
            this.configDoc = configDoc;
        }

        public bool? AutoRun
        {
            get { return autoRun; }
            set 
            { 
                autoRun = value;
                OnPropertyChanged("AutoRun");
                OnPropertyChanged("AllowDateTime");
                OnPropertyChanged("AllowSave");

                // Turning auto-run off or clearing it also clears SpecifyDateTime, so no time is
                // saved unless that flag is set again.
                if (!autoRun.HasValue || !autoRun.Value)
                {
                    SpecifyDateTime = false;
                }
            }
        }

        public bool SpecifyDateTime
        {
            get { return specifyDateTime; }
            set 
            { 
                specifyDateTime = value;
                OnPropertyChanged("SpecifyDateTime");
            }
        }

        public int Month
        {
            get { return month; }
            set 
            { 
                month = value;
                OnPropertyChanged("Month");
            }
        }

        public int Day
        {
            get { return day; }
            set 
            { 
                day = value;
                OnPropertyChanged("Day");
            }
        }

        public int Year
        {
            get { return year; }
            set 
            { 
                year = value;
                OnPropertyChanged("Year");
            }
        }

        public int Hour
        {
            get { return hour; }
            set 
            { 
                hour = value;
                OnPropertyChanged("Hour");
            }
        }

        public int Minute
        {
            get { return minute; }
            set 
            { 
                minute = value;
                OnPropertyChanged("Minute");
            }
        }

        public bool? IsAM
        {
            get { return isAM; }
            set 
            { 
                isAM = value;
                OnPropertyChanged("IsAM");
            }
        }

        public int? Group
        {
            get { return group; }
            set 
            { 
                group = value;
                OnPropertyChanged("Group");
                // Each of these setters also raises AllowSave, since that flag depends on their
                // values.
                OnPropertyChanged("AllowSave");
            }
        }

        public string Server
        {
            get { return server; }
            set 
            { 
                server = value;
                OnPropertyChanged("Server");
                OnPropertyChanged("AllowSave");
            }
        }

        public string ServerDirectory
        {
            get { return serverDirectory; }
            set 
            { 
                serverDirectory = value;
                OnPropertyChanged("ServerDirectory");
                OnPropertyChanged("AllowSave");
            }
        }

        public string ServerFile
        {
            get { return serverFile; }
            set 
            { 
                serverFile = value;
                OnPropertyChanged("ServerFile");
                OnPropertyChanged("AllowSave");
            }
        }

        public bool AllowDateTime
        {
            get
            {
                // True only when AutoRun is true; null and false both give false.
                if (!autoRun.HasValue || !autoRun.Value)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public override bool AllowSave
        {
            get
            {
                // Saving is allowed unless all five of these are empty; the date fields and
                // SpecifyDateTime are not considered.
                if (!group.HasValue
                    && !autoRun.HasValue
                    && string.IsNullOrEmpty(server)
                    && string.IsNullOrEmpty(serverDirectory)
                    && string.IsNullOrEmpty(serverFile))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public override void OpenFile()
        {
            // A null result leaves every property unchanged. Otherwise only values present in the
            // file are assigned, and the rest keep whatever they held before.
            Discover data = (Discover)configDoc.Load(typeof(Discover), fileName, null);

            if (data == null)
            {
                return;
            }

            if (data.AutoRunSpecified)
            {
                AutoRun = data.AutoRun;
            }

            if (!string.IsNullOrEmpty(data.AutoRunDateTime))
            {
                // SpecifyDateTime is set before parsing, so it stays true even when the parse
                // fails below.
                SpecifyDateTime = true;
                DateTime datetime = new DateTime();
                if (ParseDateTime(data.AutoRunDateTime, ref datetime))
                {
                    Month = datetime.Month;
                    Day = datetime.Day;
                    Year = datetime.Year;
                    // Converts the 24-hour value to the 12-hour fields: 00:30 gives Hour 12 with
                    // IsAM null, 09:05 gives 9 with null, 12:10 gives 12 with true, and 15:45
                    // gives 3 with true.
                    if (datetime.Hour == 0)
                    {
                        Hour = 12;
                        IsAM = null;
                    }
                    else
                        if (datetime.Hour >= 12)
                        {
                            // Noon stays 12 PM; saving keeps a PM 12 as hour 12.
                            Hour = datetime.Hour == 12 ? 12 : datetime.Hour - 12;
                            IsAM = true;
                        }
                        else
                        {
                            Hour = datetime.Hour;
                            IsAM = null;
                        }
                    Minute = datetime.Minute;
                }
                else
                {
                    // Properties assigned before this point keep their new values, while Group and
                    // the server fields are not loaded; the caller shows the message.
                    throw new System.Exception("Unable to parse AutoRunDateTime.");
                }
            }

            if (data.GroupSpecified)
            {
                Group = data.Group;
            }

            if (!string.IsNullOrEmpty(data.Server))
            {
                Server = data.Server;
            }

            if (!string.IsNullOrEmpty(data.ServerDirectory))
            {
                ServerDirectory = data.ServerDirectory;
            }

            if (!string.IsNullOrEmpty(data.ServerFile))
            {
                ServerFile = data.ServerFile;
            }
        }

        public override void SaveFile()
        {
            // Built fresh on every save, so only the values set here are written.
            Discover data = new Discover();

            if (autoRun.HasValue)
            {
                data.AutoRunSpecified = true;
                data.AutoRun = autoRun.Value;
            }

            if (specifyDateTime)
            {
                int _hour = hour;

                // Reverses the OpenFile mapping: Hour 3 with IsAM true becomes 15, Hour 12 with
                // true stays 12, Hour 12 with null becomes 0, and with IsAM false the hour is kept
                // as entered.
                if (isAM.HasValue)
                {
                    if (isAM.Value)
                    {
                        if (_hour > 0 && _hour <= 11)
                        {
                            _hour += 12;
                        }
                    }
                }
                else
                {
                    if (_hour == 12)
                    {
                        _hour = 0;
                    }
                }

                // The constructor throws ArgumentOutOfRangeException for an impossible date such
                // as February 30, so nothing is saved in that case.
                DateTime datetime = new DateTime(
                    year, month, day,
                    _hour, minute, 0);
                // The invariant format gives text like "03/15/2009 15:45:00", which ParseDateTime
                // reads back with its first candidate culture.
                data.AutoRunDateTime = datetime.ToString(CultureInfo.InvariantCulture);
            }

            if (group.HasValue)
            {
                data.GroupSpecified = true;
                data.Group = group.Value;
            }

            if (!string.IsNullOrEmpty(server))
            {
                data.Server = server;
            }

            if (!string.IsNullOrEmpty(serverDirectory))
            {
                data.ServerDirectory = serverDirectory;
            }

            if (!string.IsNullOrEmpty(serverFile))
            {
                data.ServerFile = serverFile;
            }

            configDoc.Save(data, typeof(Discover), fileName, null);
        }

        /// <summary>
        /// Tries each culture in order and keeps the first successful parse, so an ambiguous string
        /// such as "03/04/2009" is read month first by the invariant culture. Returns false when no
        /// culture accepts the string. Only FormatException is caught, so any other exception from
        /// DateTime.Parse reaches the caller.
        /// </summary>
        public static bool ParseDateTime(string value, ref DateTime dateTime)
        {
            List<CultureInfo> cultureInfos = new List<CultureInfo> 
            {    
                //begin basic candidates
                CultureInfo.InvariantCulture,
                CultureInfo.CurrentUICulture,
                CultureInfo.InstalledUICulture,
                //end basic candidates

                //begin complementary candidates
                CultureInfo.CreateSpecificCulture("en-US"),
                CultureInfo.CreateSpecificCulture("de-DE"),
                CultureInfo.CreateSpecificCulture("fr-FR"),
                CultureInfo.CreateSpecificCulture("es-MX"),
                CultureInfo.CreateSpecificCulture("zh-CN"),
                CultureInfo.CreateSpecificCulture("nl-NL"),
                CultureInfo.CreateSpecificCulture("it-IT"),
                CultureInfo.CreateSpecificCulture("ja-JP"),
                CultureInfo.CreateSpecificCulture("ko-KR"),
                CultureInfo.CreateSpecificCulture("pt-BR"),
                CultureInfo.CreateSpecificCulture("ru-RU")
                //end complementary candidates
            };
            
            foreach (CultureInfo cultureInfo in cultureInfos)
            {
                try
                {
                    dateTime = DateTime.Parse(value, cultureInfo);
                    return true;
                }
                catch (FormatException)
                {
                }
            }

            return false;
        }
    }
}
