namespace Galdevia.Collaboration.SettingsView.Models
{
    #region using Directives
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Windows.Input;

    using Ionic.Zip;

    using Galdevia.Collaboration.Framework;
    using Galdevia.Collaboration.SettingsView.Interfaces;

    using VALTETIA.Common;
    using VALTETIA.Languages;
    using VALTETIA.Logging;

    using log4net;
    #endregion

    /// <summary>
    /// Settings item for support
    /// </summary>
    public class SupportItem : INotifyPropertyChanged, ISettingsData
    {
        #region Private Data
        private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// {0} is a timestamp; ZipDebugLogs shows its form.
        /// </summary>
        private const string ZipFileFormat = "log_files_{0}.zip";

        private PropertyChangedEventHandler propertyChanged;

        private string zipFileName;

        private static readonly string Sender = string.Empty;
        #endregion

        #region  Events
        /// <summary>
        /// PropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { this.propertyChanged += value; }
            remove { this.propertyChanged -= value; }
        }
        #endregion

        #region  Properties
        #region Commands

        private ICommand reportIssueCommand;

        /// <summary>
        /// Gets command for contacting Support
        /// </summary>
        public ICommand ReportIssueCommand
        {
            get
            {
                // Created once on first access; the command is disabled while a report is already
                // running.
                return this.reportIssueCommand ?? (this.reportIssueCommand = new DelegateCommand(param => this.ReportIssue(), param => this.CanReportIssue()));
            }
        }

        /// <summary>
        /// Determines whether problem can be reported
        /// </summary>
        /// <returns>Can report</returns>
        private bool CanReportIssue()
        {
            return !this.reportingIssue;
        }
        #endregion

        #region Public Properties

        #region Validation variables
        private bool reportingIssue;
        #endregion

        /// <summary>
        /// Gets or Sets value of debug
        /// </summary>
        public bool DebugEnabled
        {
            get
            {
                return this.debugEnabled;
            }
            set
            {
                this.propertyChanged.ChangeAndNotify(ref this.debugEnabled, value, () => this.DebugEnabled);
            }
        }

        private bool debugEnabled;

        private bool hasValidMailClient;
        private string reportProblemExplanationLabel;
        private string loggingDirectory;

        /// <summary>
        /// Gets or Sets ReportProblemExplanationLabel
        /// </summary>
        public string ReportProblemExplanationLabel
        {
            get
            {
                return this.reportProblemExplanationLabel;
            }
            set
            {
                this.propertyChanged.ChangeAndNotify(ref this.reportProblemExplanationLabel, value, () => this.ReportProblemExplanationLabel);
            }
        }

        /// <summary>
        /// Gets or Sets string for zipped log file name
        /// </summary>
        public string ZipLogFileName
        {
            get
            {
                // Backed by loggingDirectory. It holds the full path of the saved archive, set
                // only after sending fails, and is empty otherwise.
                return this.loggingDirectory;
            }
            set
            {
                this.propertyChanged.ChangeAndNotify(ref this.loggingDirectory, value, () => this.ZipLogFileName);
            }
        }
        
        /// <summary>
        /// Gets or Sets HasValidMailClient
        /// </summary>
        public bool HasValidMailClient
        {
            get
            {
                return this.hasValidMailClient;
            }
            set
            {
                this.propertyChanged.ChangeAndNotify(ref this.hasValidMailClient, value, () => this.HasValidMailClient);
            }
        }
        #endregion

        #region Imports
        /// <summary>
        /// Gets ComponentFactory
        /// </summary>
        [System.ComponentModel.Composition.Import]
        public IComponentFactory ComponentFactory { get; set; }
        #endregion
        #endregion
        #region  Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SupportItem" /> class
        /// </summary>
        public SupportItem()
        {
            this.reportingIssue = false;
            // Fields are set directly because no listener exists yet, so no change notification is
            // needed.
            this.debugEnabled = Logger.DebugEnabled;

            // Fills ComponentFactory through MEF; ReportIssue dereferences it to reach the e-mail
            // interface.
            ComponentInjector.Instance.Import(this);

            this.RestoreGUISupportText();
        }

        #endregion

        #region Report Issue
        /// <summary>
        /// Report issue
        /// Contains a block of code that collects the ZIP info. 
        /// </summary>
        private void ReportIssue()
        {
            // Blocks a second report while one is running, even when Execute is called without
            // CanExecute.
            if (!this.reportingIssue)
            {
                this.reportingIssue = true;

                Action report = () =>
                {
                    // Runs on a thread-pool thread, so zipping and sending never block the UI
                    // thread.
                    try
                    {
                        // Any failure here, in zipping or in sending, switches the panel to the
                        // failure text and the archive path.
                        string zippedLogFileName = this.ZipDebugLogs();
                        string subject = string.Format(VALTETIA.Languages.Properties.Resources.errorReportSubject, "Galdevia Collaboration Services", FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
                        IEmailMessage iemail = this.ComponentFactory.Dispatcher.GetInterface<IEmailMessage>();
                        iemail.Send(Sender, subject, string.Format(VALTETIA.Languages.Properties.Resources.errorReportMessageBody, Environment.NewLine), zippedLogFileName);
                    }
                    catch (Exception exp)
                    {
                        //If Error in sending email update GUI with zip file path and HasValidEmailClient
                        this.UpdateGUIForEMailFailure();
                        logger.Error("Error in Send e-mail ReportIssue", exp);
                    }
                };

                // Execute the report entry method on a different thread and activate the callback when the
                // thread has completed its work.
                report.BeginInvoke(
                    (ar) =>
                    {
                        // Cleared when the worker finishes, whether or not the report succeeded,
                        // so the command is usable again.
                        this.reportingIssue = false;

                        try
                        {
                            // EndInvoke completes the asynchronous call and rethrows anything that
                            // escaped the delegate, such as an exception from the failure handler.
                            report.EndInvoke(ar);
                        }
                        catch (Exception exp)
                        {
                            logger.Error("Report issue failure", exp);
                        }
                    },
                    null);
            }
        }

        /// <summary>
        /// Zipped debug logs.
        /// </summary>
        /// <returns>The Zip File Path</returns>
        private string ZipDebugLogs()
        {
            // The archive goes to the parent of the folder being zipped, so it is not written
            // inside the directory it adds.
            string logFileDirectory = Path.Combine(SystemUtilities.UserApplicationDataDirectory, "..");
            // The "s" pattern yyyy-MM-ddTHH:mm:ss has colons, which Windows file names forbid, so
            // they become hyphens: log_files_yyyy-MM-ddTHH-mm-ss.zip. Kept in the field for
            // UpdateGUIForEMailFailure.
            zipFileName = string.Format(CultureInfo.CurrentUICulture, SupportItem.ZipFileFormat, DateTime.Now.ToString("s", CultureInfo.CurrentCulture).Replace(':', '-'));
            string zipFilePath = Path.Combine(logFileDirectory, zipFileName);
            
            // We have to create a new zip file in the folder in which our Applog folder is present.
            using (ZipFile zip = new ZipFile())
            {
                // The whole application data folder is added, subfolders included.
                zip.AddDirectory(SystemUtilities.UserApplicationDataDirectory);
                zip.Save(zipFilePath);
            }

            return zipFilePath;
        }
        #endregion

        #region Save
        /// <summary>
        /// Save settings
        /// </summary>
        public void Save()
        {
            // Logging changes only here; toggling the checkbox alone leaves Logger.DebugEnabled as
            // it was.
            Logger.DebugEnabled = this.DebugEnabled;
        }
        #endregion

        #region GUI update routines
        /// <summary>
        /// Update the GUI
        /// </summary>
        private void UpdateGUIForEMailFailure()
        {
            // Called from the worker thread when zipping or sending throws. The path joins the
            // parent of the application data folder with the name ZipDebugLogs recorded.
            this.HasValidMailClient = false;
            this.ReportProblemExplanationLabel = VALTETIA.Languages.Properties.Resources.EmailProgramNotWorking;
            string availableMemory = Directory.GetParent(SystemUtilities.UserApplicationDataDirectory).FullName;
            this.ZipLogFileName = Path.Combine(availableMemory, this.zipFileName);
        }

        /// <summary>
        /// Restore Support Button To Original GUI
        /// </summary>
        private void RestoreGUISupportText()
        {
            this.HasValidMailClient = true;
            this.ReportProblemExplanationLabel = VALTETIA.Languages.Properties.Resources.ReportProblemExplanation;
            this.ZipLogFileName = string.Empty;
            this.zipFileName = string.Empty;
        }
        #endregion
    }
}
