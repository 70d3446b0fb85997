namespace VALTETIA.BrowserAddin
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using Galdevia.Collaboration.ApplicationConfiguration;
    using Galdevia.Collaboration.ApplicationInterface;
    using Galdevia.Collaboration.ClientProxy;
    using VALTETIA.BrowserAddin.Properties;
    using VALTETIA.Common;
    using VALTETIA.Languages;
    using log4net;
    using Microsoft.Win32;

    /// <summary>
    /// VALTETIA implementaion of Internet Explorer toolbar 
    /// </summary>
    [Guid("72188C15-44B0-4DDF-9ADF-0F6AF46FFD28")]
    [ComVisible(true)]
    [BandObject(BandObjectStyle.Horizontal | BandObjectStyle.ExplorerToolbar)]
    public class AddinToolbar : BandObject, IWin32Window
    {
        /// <summary>
        /// Flag image name format
        /// </summary>
        private const string FlagImageNameFormat = @"countryName_{0}";
  
        /// <summary>
        /// Flag Image tooltip text format
        /// </summary>
        private const string FlagImageToolTipFormat = @"{0} (+{1})";

        /// <summary>
        /// Timer tick interval
        /// </summary>
        private const int PollInterval = 500;

        /// <summary>
        /// Browser type key
        /// </summary>
        private const string IEBrowserKey = @"IE";

        /// <summary>
        /// The logger
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        /// CS270: Use one object for locking resources properly.
        private static readonly object syncObject = new object();

        /// <summary>
        /// The default size of the toolbar
        /// </summary>
        private static readonly Point ToolbarSize = new Point(24, 24);

        /// <summary>
        /// The toolbar settings panel point
        /// </summary>
        private Point settingsPanelPoint;

        /// <summary>
        /// The timer to check for updates
        /// </summary>
        private System.Threading.Timer pollTimer;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The toolbar button
        /// </summary>
        protected ToolStripButton browserAddinToolbarButton;

        /// <summary>
        /// The toolbar strip
        /// </summary>
        protected ToolStrip browserAddinToolStrip;

        /// <summary>
        /// Gets bandsize value
        /// </summary>
        protected override Point BandSize
        {
            get
            {
                // The toolbar always reports a fixed 24x24 band.
                return ToolbarSize;
            }
        }

        /// <summary>
        /// Initializes a new instance of the AddinToolbar class.
        /// </summary>
        [SuppressMessage("Gendarme.Rules.Exceptions", "StrictExceptionsRule", Justification = "Implementing Microsoft defined interface methods")]
        public AddinToolbar()
        {
            try
            {
                Application.EnableVisualStyles();

                InitializeComponent();

                // Logging and language-pack setup run on their own STA thread, so the constructor
                // does not wait for them. The button exists by then, as that thread sets it up.
                System.Threading.Thread newThread = new System.Threading.Thread(InitAsync);
                newThread.SetApartmentState(System.Threading.ApartmentState.STA);
                newThread.Start();
            }
            catch (Exception e)
            {
                // All exceptions are logged and swallowed, so construction never throws back to
                // the browser.
                logger.Error("AddinToolbar failure.", e);
            }
        }

        /// <summary>
        /// Perform asynchronous part of initialization.
        /// </summary>
        private void InitAsync()
        {
            try
            {
                using (VALTETIA.Logging.TimingLogger tlogger = new VALTETIA.Logging.TimingLogger("Logger confugure"))
                {
                    // Configure the logger.
                    VALTETIA.Logging.Logger.ConfigureLogging(ApplicationData.InstallDirectory, ApplicationData.Application.BrowserAddIn.ToString());
                }
                using (VALTETIA.Logging.TimingLogger tlogger = new VALTETIA.Logging.TimingLogger("setup lang pack"))
                {
                    LangUtils.SetupLanguagePack();
                }

                this.browserAddinToolbarButton.ToolTipText = VALTETIA.Languages.Properties.Resources.browserIsoUnknownBtn;
                Load += (s, e) =>
                {
                    // ToolStripManager.Renderer is process-wide, so this renderer applies to every
                    // ToolStrip in the process that uses the manager renderer.
                    ToolStripManager.Renderer = new NoBorderToolStripRenderer();
                };

                this.browserAddinToolbarButton.MouseDown += new MouseEventHandler(this.OnBrowserAddinToolbarButtonMouseDown);
            }
            catch (Exception e)
            {
                logger.Error("AddinToolbar failure.", e);
            }
        }

        /// <summary>
        /// Called when the explorer window gets attached. Use to hook up explorer events.
        /// </summary>
        /// <param name="ea">Event args</param>
        protected override void OnExplorerAttached(EventArgs ea)
        {
            // The handler is keyed by the host window's HWND, which is the same value
            // AddinBho.WindowId returns. The current active helper is then applied straight away
            // instead of waiting for its next update.
            BrowserHelperEventManager.Instance.AddHelperUpdatedHandler(this.HostExplorer.HWND, this.OnHelperChanged);
            HelperUpdatedEventArgs active = BrowserHelperEventManager.Instance.ActiveHelper;
            if (active != null)
            {
                this.OnHelperChanged(this, active);
            }
        }
        
        /// <summary>
        /// Called when the state of the browser changes.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Arguements</param>
        private void OnHelperChanged(object sender, HelperUpdatedEventArgs e)
        {
            // Off the UI thread, this same method is queued onto the UI thread with BeginInvoke,
            // where InvokeRequired is false. The caller does not wait.
            MethodInvoker mi = delegate() { this.OnHelperChanged(sender, e); };
            if (this.InvokeRequired)
            {
                this.BeginInvoke(mi);
            }
            else
            {
                this.SynchronizedOnHelperChanged(e);
            }
        }

        /// <summary>
        /// Called when the state of the browser changes synchronously.
        /// </summary>
        /// <param name="e">Event Arguements</param>
        [SuppressMessage("Microsoft.Reliability", "CA2002", Justification = "CS270-Using fix lock mechanism.")]
        private void SynchronizedOnHelperChanged(HelperUpdatedEventArgs e)
        {
            // syncObject is static, so updates from all toolbar instances are serialized.
            lock (syncObject)
            {
                if (e != null)
                {
                    // Offline is the only disabled state. Success and Ignored both show the flag
                    // found by the ISO key, or no image when no resource has that name. Any other
                    // status leaves the button unchanged.
                    if (e.Status == MarkingStatus.Success)
                    {
                        this.browserAddinToolbarButton.Enabled = true;
                        this.browserAddinToolbarButton.Image = Resources.ResourceManager.GetObject(e.Iso) as Bitmap;
                        this.browserAddinToolbarButton.ToolTipText = this.IsoTip(e.Iso);
                    }
                    else if (e.Status == MarkingStatus.Blocked)
                    {
                        this.browserAddinToolbarButton.Enabled = true;
                        this.browserAddinToolbarButton.Image = Resources.PageBlocked;
                        this.browserAddinToolbarButton.ToolTipText = VALTETIA.Languages.Properties.Resources.siteStatusBlocked;
                    }
                    else if (e.Status == MarkingStatus.Offline)
                    {
                        this.browserAddinToolbarButton.Enabled = false;
                        this.browserAddinToolbarButton.Image = Resources.unknown;
                        this.browserAddinToolbarButton.ToolTipText = VALTETIA.Languages.Properties.Resources.pageStatusOffline;
                    }
                    else if (e.Status == MarkingStatus.Unknown)
                    {
                        this.browserAddinToolbarButton.Enabled = true;
                        this.browserAddinToolbarButton.Image = Resources.unknown;
                        this.browserAddinToolbarButton.ToolTipText = VALTETIA.Languages.Properties.Resources.pageStatusNeedRefresh;
                    }
                    else if (e.Status == MarkingStatus.Ignored)
                    {
                        this.browserAddinToolbarButton.Enabled = true;
                        this.browserAddinToolbarButton.Image = Resources.ResourceManager.GetObject(e.Iso) as Bitmap;
                        this.browserAddinToolbarButton.ToolTipText = this.IsoTip(e.Iso);
                    }
                }
            }
        }

        /// <summary>
        /// This function returns complex ISO tooltip message on format:
        /// [Country name] (+[calling code])
        /// It contains localized country name and calling code.
        /// </summary>
        /// <param name="iso">2 character ISO code</param>
        /// <returns>Complex tooltip message.</returns>
        private string IsoTip(string iso)
        {
            // The generic text is kept unless the code has exactly two characters, a localized
            // name exists, and the calling code is positive. For "FR" the key is "countryName_FR",
            // and a calling code of 33 gives "<name> (+33)".
            string tip = VALTETIA.Languages.Properties.Resources.browserIsoUnknownBtn;

            // Obtain language-specific iso code.
            if (iso.Length == 2)
            {
                // Format base image name.
                string languageSepSpecificIso = string.Format(FlagImageNameFormat, iso);

                // Load name according to current language pack.
                string countryName = LangUtils.GetString(languageSepSpecificIso);

                if (!string.IsNullOrEmpty(countryName))
                {
                    // Obtain calling code.
                    short callingCode = Galdevia.Collaboration.CustomMatching.IsoUtilities.IsoToCallingCode(iso);

                    if (callingCode > 0)
                    {
                        tip = string.Format(FlagImageToolTipFormat, countryName, callingCode.ToString());
                    }
                }
            }

            return tip;
        }

        /// <summary>
        /// Short description: When the user clicks the toolbar button, this is what gets invoked.
        /// Shows the Settings Panel and starts the Poll Timer to monitor for completion.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguements</param>
        protected void OnBrowserAddinToolbarButtonClick(object sender, EventArgs e)
        {
            // With no active helper the panel opens with an empty URL.
            string url = BrowserHelperEventManager.Instance.ActiveHelper == null ? string.Empty : BrowserHelperEventManager.Instance.ActiveHelper.Url;
            string panelId = Proxy.ShowBrowserSettingsPanel(url, this.settingsPanelPoint.X, this.settingsPanelPoint.Y, AddinToolbar.IEBrowserKey);
            // The first check runs after 1000 ms and then every 500 ms on a thread-pool thread.
            // The panel id travels as the timer state.
            this.pollTimer = new System.Threading.Timer(new TimerCallback(this.CheckPanelStatus), panelId, 1000, AddinToolbar.PollInterval);
        }

        /// <summary>
        /// <para>Short description:</para>
        /// <para>This method checks if the Settings Panel is still running or not.
        /// It Polls for the Status of the Settings Panel.
        /// If the Settings Panel is not running anymore,  refresh the active WebBrowser.</para>
        /// </summary>
        /// <param name="stateInfo">Panel Id</param>
        private void CheckPanelStatus(object stateInfo)
        {
            try
            {
                // Only a string state, the panel id, is polled.
                if (stateInfo != null && stateInfo is string)
                {
                    SettingsPanelResponse panelResult = Proxy.GetBrowserSettingsPanelStatus((string)stateInfo);
                    if (panelResult.Result.Equals(BrowserSettingsPanelStatus.HasCompleted))
                    {
                        // Disposing stops further polls once the panel reports completion.
                        pollTimer.Dispose();

                        // Refresh WebBrowser content after the Settings Panel had closed.
                        if (this.HostExplorer != null)
                        {
                            try
                            {
                                // Refresh2 takes its level by ref object, so the constant is boxed
                                // as an int.
                                object refreshType = (int)SHDocVw.tagREFRESH_CONSTANTS.REFRESH_COMPLETELY;
                                this.HostExplorer.Refresh2(ref refreshType);
                            }
                            catch (Exception exc)
                            {
                               logger.Warn("Failed to refresh page", exc);
                            }
                        }

                        // The Settings Panel has completed. 
                    }
                    else if (panelResult.Result.Equals(BrowserSettingsPanelStatus.HasDismissed))
                    {
                        // A dismissed panel stops polling without refreshing the page.
                        pollTimer.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure while polling also stops the timer.
                logger.Warn("CheckPanelStatus() exception: " + exc.Message);
                logger.Warn(exc.StackTrace);
                pollTimer.Dispose();
            }
        }

        /// <summary>
        /// Short Description: When the user mouses down over the toolbar button, we store the intended position of 
        /// the settings panel, based on the current mouse position.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguements</param>
        protected void OnBrowserAddinToolbarButtonMouseDown(object sender, MouseEventArgs e)
        {
            // Cursor minus the click point inside the sender gives the button's screen origin, and
            // half the toolbar size, 12, moves it to the centre. For example, a cursor at (500,
            // 40) and a click at (5, 8) give (507, 44) before DPI scaling adjusts it in place.
            this.settingsPanelPoint = new Point(
                Cursor.Position.X - e.X + (AddinToolbar.ToolbarSize.X / 2), 
                Cursor.Position.Y - e.Y + (AddinToolbar.ToolbarSize.Y / 2));         
            DPIUtility dpi = new DPIUtility();
            dpi.getScaledCoordinates(ref this.settingsPanelPoint);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">If true, dispose the items</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing and only if it was ever created.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
                                                
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.browserAddinToolStrip = new ToolStrip();
            this.browserAddinToolbarButton = new ToolStripButton();
            this.browserAddinToolStrip.SuspendLayout();
            this.SuspendLayout();

            this.browserAddinToolStrip.BackColor = Color.Transparent;
            this.browserAddinToolStrip.Dock = DockStyle.None;
            this.browserAddinToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.browserAddinToolStrip.Items.AddRange(new ToolStripItem[] { this.browserAddinToolbarButton });
            this.browserAddinToolStrip.Name = "browserAddinToolStrip";
            this.browserAddinToolStrip.Bounds = new Rectangle(0, 0, 57, 25);
            this.browserAddinToolStrip.Stretch = true;
            this.browserAddinToolStrip.TabIndex = 0;
            this.browserAddinToolStrip.Text = "toolStrip1";

            this.browserAddinToolbarButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.browserAddinToolbarButton.ImageTransparentColor = Color.White;
            this.browserAddinToolbarButton.Name = "browserAddinToolbarButton";
            this.browserAddinToolbarButton.Size = new Size(23, 22);
            this.browserAddinToolbarButton.Text = "toolStripButton1";
            this.browserAddinToolbarButton.Click += new EventHandler(this.OnBrowserAddinToolbarButtonClick);

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = Color.Transparent;
            this.browserAddinToolStrip.Parent = this;
            this.Margin = new Padding(1);
            this.MaximumSize = new Size(24, 24);
            this.MinimumSize = new Size(24, 24);
            this.Name = "AddinToolbar";
            this.Size = new Size(24, 24);
            this.browserAddinToolStrip.ResumeLayout(false);
            this.browserAddinToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Register the toolbar with Internet explorer
        /// </summary>
        /// <param name="t">Current type</param>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1", Justification = "The main reason to implement thhis little thing")]
        [ComRegisterFunction]
        public static void Register(Type t)
        {
            // Called during COM registration; AddinInstaller does the work for this type.
            AddinInstaller.Register(t);
        }

        /// <summary>
        /// Unregister the toolbar with Internet explorer
        /// </summary>
        /// <param name="t">Current type</param>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1", Justification = "The only reason")]
        [ComUnregisterFunction()]
        public static void Unregister(Type t)
        {
            AddinInstaller.Unregister(t);
        }
    }
}
