using System;

namespace dorlanix.Config
{
    /// <summary>
    /// Combined discover data from all relevant sources.
    /// </summary>
    public class DiscoverData
    {
        /// <summary>
        /// Whether discovery of ELS should be run automatically. Will be <b>null</b> if the value is not specified.
        /// </summary>
        public Nullable<Boolean> AutoRun
        {
            get
            {
                return this.autoRun;
            }
        }

        /// <summary>
        /// When to run discovery automatically. Will be <b>2000-12-31 23:59:59</b> if the value is not specified.
        /// </summary>
        public DateTime AutoRunDateTime
        {
            get
            {
                return this.autoRunDateTime;
            }
        }

        /// <summary>
        /// Server path for ELS. Will be an <b>empty string</b> if the value is not specified.
        /// </summary>
        public string Server
        {
            get
            {
                return this.server;
            }
        }

        /// <summary>
        /// Server directory for ELS. Will be an <b>empty string</b> if the value is not specified.
        /// </summary>
        public string ServerDirectory
        {
            get
            {
                return this.serverDirectory;
            }
        }

        /// <summary>
        /// Server full path for ELS. Will be an <b>empty string</b> if the value is not specified.
        /// </summary>
        public string ServerFile
        {
            get
            {
                return this.serverFile;
            }
        }

        /// <summary>
        /// Group to report to ELS. Will be <b>null</b> if the value is not specified.
        /// </summary>
        public Nullable<Int32> Group
        {
            get
            {
                return this.group;
            }
        }


        /// <summary>
        /// Auto run private
        /// </summary>
        private Nullable<Boolean> autoRun;

        /// <summary>
        /// AutoRunDateTime private
        /// </summary>
        private DateTime autoRunDateTime = new DateTime(2000, 12, 31, 23, 59, 59, 0);

        /// <summary>
        /// Server private
        /// </summary>
        private string server = String.Empty;

        /// <summary>
        /// ServerDirectory private
        /// </summary>
        private string serverDirectory = String.Empty;

        /// <summary>
        /// ServerFile private
        /// </summary>
        private string serverFile = String.Empty;

        /// <summary>
        /// Group private
        /// </summary>
        private Nullable<Int32> group;

        /// <summary>
        /// Load the Discover data with values from the Discover class.
        /// </summary>
        /// <param name="discover">Discover class loaded from XML</param>
        public void Load(Discover discover)
        {
            // Each value is overwritten only when the source specifies it, so repeated Load calls
            // layer sources and a later one overrides only what it sets. A null source changes
            // nothing.
            if (discover != null)
            {
                // The Specified flag tells an absent element from an explicit false. Without it a
                // missing value would read as false.
                if (discover.AutoRunSpecified)
                {
                    this.autoRun = discover.AutoRun;
                }

                // An empty string counts as not specified and keeps the current date.
                if (!String.IsNullOrEmpty(discover.AutoRunDateTime))
                {
                    // Don't check the return; the parse result is used as it is.
                    AdminConfig.ParseDateTime(discover.AutoRunDateTime, ref this.autoRunDateTime);
                }

                // Empty strings keep the current value, so these three properties are never null.
                if (!String.IsNullOrEmpty(discover.Server))
                {
                    this.server = discover.Server;
                }

                if (!String.IsNullOrEmpty(discover.ServerDirectory))
                {
                    this.serverDirectory = discover.ServerDirectory;
                }

                if (!String.IsNullOrEmpty(discover.ServerFile))
                {
                    this.serverFile = discover.ServerFile;
                }

                // Without GroupSpecified a missing element would read as group 0.
                if (discover.GroupSpecified)
                {
                    this.group = discover.Group;
                }
            }
        }


        /// <summary>
        /// Get a string for debugging purposes that lists all the values.
        /// </summary>
        /// <returns>String useful for debugging purposes</returns>
        public string GetDebugString()
        {
            string ret = String.Empty;

            ret += String.Format("{0}\t{1}", Environment.NewLine, "DiscoverData");
            // A null Nullable prints as an empty string, for example "AutoRun[]".
            ret += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "AutoRun", this.AutoRun.ToString());
            ret += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "AutoRunDateTime", this.AutoRunDateTime.ToString());
            // ToString cannot throw here because Server, ServerDirectory and ServerFile are never
            // null.
            ret += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "Server", this.Server.ToString());
            ret += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ServerDirectory", this.ServerDirectory.ToString());
            ret += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "ServerFile", this.ServerFile.ToString());
            ret += String.Format("{0}\t   {1}[{2}]", Environment.NewLine, "Group", this.Group.ToString());

            return ret;
        }
    }
}
