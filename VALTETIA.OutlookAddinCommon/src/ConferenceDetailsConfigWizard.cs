/*
 * Runs a four-page setup wizard that collects a user's audio conference bridges and saves them as
 * the shared ConferenceConfiguration. Page moves go through ManageWizardPagesMovingForward and
 * ManageWizardPagesMovingBackward, which set CurrentPage; its setter selects the matching tab,
 * then UpdateCurrentPage sets the button states and runs page validation. The optional calendar
 * scan runs on a BackgroundWorker. It reads appointments the current user sent within 28 days
 * either side of type initialization, groups their conference details by passcode, and on
 * completion merges new bridges into the stored configuration before moving on. Each row of the
 * bridge list view holds its ConferenceBridge object in Tag, and both Next and Finish build
 * configurations from those objects. A per-user registry flag records that the wizard has been
 * shown once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using Galdevia.Collaboration.ConferenceBridgeConfiguration;
using Galdevia.Collaboration.CustomMatching;
using System.Drawing;
using System.Threading;
using VALTETIA.MsiUtilities;
using VALTETIA.UserControls;
using Microsoft.Win32;
using VALTETIA.Common;
using VALTETIA.OfficeAddinCommon;

namespace VALTETIA.OutlookAddinCommon
{
    public class ConferenceDetailsConfigWizard : Form
    {
        /// <summary>
        /// Half-width of the calendar window the scan reads: SearchFilter runs from 28 days before
        /// to 28 days after the moment the type is initialized.
        /// </summary>
        private const int IntervalInDays = 28;
        /// <summary>
        /// Name of the registry value that HasWizardRun reads and writes as the text of a boolean.
        /// </summary>
        private const string HasRun = "HasRun";
        /// <summary>
        /// Built once when the type initializes, so the window stays fixed for as long as the
        /// process runs. The bounds are formatted with ToShortDateString in the current culture,
        /// and both comparisons are strict.
        /// </summary>
        private static readonly string SearchFilter = string.Format("[Start] > '{0}' And [Start] < '{1}'", DateTime.Now.Subtract(new TimeSpan(IntervalInDays, 0, 0, 0)).ToShortDateString(), DateTime.Now.AddDays(IntervalInDays).ToShortDateString());
        private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Page the wizard is on; change it only through CurrentPage so that the tab selection and
        /// the button states follow.
        /// </summary>
        private WizardPage currentPage;
        /// <summary>
        /// Backing field for UserConferenceDetails. It stays null until a scan completes or Next on
        /// the bridge page builds a configuration.
        /// </summary>
        private ConferenceConfiguration userConferenceDetails = null;
        /// <summary>
        /// Outlook instance passed in by the hosting code. It is null with the parameterless
        /// constructor, and the scan then starts its own Outlook application.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Application outlookApplication;
        /// <summary>
        /// When false, the scan page gives no choice: moving forward from Welcome starts the scan
        /// at once, and moving back from the bridge page skips the scan page.
        /// </summary>
        private bool promptForCalendarScan = false;
        /// <summary>
        /// Cached result of the installation check made in Init. When false, the scan page shows
        /// the Scan button disabled and a different prompt.
        /// </summary>
        private bool outlookInstalled;
        /// <summary>
        /// Set by the arrow-key handler and cleared by the Next and Previous buttons. The
        /// CurrentPage setter reads both flags to offset the tab index after a key press.
        /// </summary>
        private bool IsNavigationKeyPress = false; 
        private bool IsLeftNavigationKeyPress = false;

        private System.ComponentModel.IContainer components;
        private VALTETIA.UserControls.ExTableLayoutPanel exTableLayoutPanel1;
        private System.Windows.Forms.Button btPrevious;
        private System.Windows.Forms.Button btNext;
        private System.Windows.Forms.Button btFinish;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.ErrorProvider confDataErrorProvider;
        private System.ComponentModel.BackgroundWorker calendarDataScanner;
        private System.Windows.Forms.ToolTip wizardToolTip;
        private VALTETIA.UserControls.WizardPages wizardSteps;
        private System.Windows.Forms.TabPage stepWelcome;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.Label titleWelcome;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.Label descriptionWelcome;
        private System.Windows.Forms.TabPage stepScanForData;
        private System.Windows.Forms.Label labelScanOrNext;
        private System.Windows.Forms.Button btScan;
        private System.Windows.Forms.PictureBox pbLoading;
        private System.Windows.Forms.Label labelScanStatus;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label descriptionScanForData;
        private System.Windows.Forms.Label titleScanForData;
        private System.Windows.Forms.TabPage stepAudioBridgeDetails;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label descriptionBridgeDetails;
        private System.Windows.Forms.Label titleBridgeDetails;
        private System.Windows.Forms.TabPage stepSummary;
        private System.Windows.Forms.Label labelRunWizardNote;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label descriptionSummary;
        private System.Windows.Forms.Label titleSummary;
        private System.Windows.Forms.GroupBox gpBridges;
        private VALTETIA.UserControls.ExTableLayoutPanel tplBridgeActions;
        private System.Windows.Forms.Button btBridgeAdd;
        private System.Windows.Forms.Button btBridgeModify;
        private System.Windows.Forms.Button btBridgeDelete;
        private System.Windows.Forms.ListView lvBridgeDetails;
        private System.Windows.Forms.ColumnHeader headerBridgeDescription;
        private System.Windows.Forms.ColumnHeader headerBridgePasscode;
        private System.Windows.Forms.ColumnHeader headerBridgeAccessNumbers;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label labelDefaultBridge;
        private System.Windows.Forms.ComboBox comboBoxDefaultBridge;
        private System.Windows.Forms.Label labelMissingInformation;

        // --------------------------------------------------------------
        private class ConferenceConfigurationElement
        {
            #region Fields

            /// <summary>
            /// Gathers the conference details from all calendar appointments that share one
            /// passcode. LastUsed starts at the current time, but the first appointment overwrites
            /// it with its own start time.
            /// </summary>
            public ConferenceConfigurationElement(string passcode)
            {
                AccessNumber = new List<string>();
                LastUsed = DateTime.Now;
                Count = 0;
                Passcode = passcode;
            }

            #endregion

            #region Properties

            /// <summary>
            /// The passcode is the key under which the element is stored in the scan's map, so it
            /// is fixed at construction.
            /// </summary>
            public string Passcode { get; private set; }      
            public string Hostcode { get; set; }
            public int Count { get; set; }
            public string Url { get; set; }
            public DateTime LastUsed { get; set; }
            public List<string> AccessNumber { get; set; }

            #endregion
        }

        //------------------------------------------------------------
        private enum WizardPage : int
        {
            /// <summary>
            /// The numeric values double as one-based page numbers: the title shows the value, and
            /// the tab index is the value minus one unless an arrow key caused the move.
            /// </summary>
            Welcome = 1,
            ScanForData = 2,
            BridgeDetail = 3,
            Summary = 4,
        }

        //------------------------------------------------------------
        /// <summary>
        /// Disposes this instance.
        /// </summary>
        /// <param name="disposing">Whether this instance is to disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the error provider and the tooltip
            // were created with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inits the components.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConferenceDetailsConfigWizard));
            this.confDataErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.calendarDataScanner = new System.ComponentModel.BackgroundWorker();
            this.wizardToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btNext = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.exTableLayoutPanel1 = new VALTETIA.UserControls.ExTableLayoutPanel();
            this.btPrevious = new System.Windows.Forms.Button();
            this.btFinish = new System.Windows.Forms.Button();
            this.wizardSteps = new VALTETIA.UserControls.WizardPages();
            this.stepWelcome = new System.Windows.Forms.TabPage();
            this.panel5 = new System.Windows.Forms.Panel();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.titleWelcome = new System.Windows.Forms.Label();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.descriptionWelcome = new System.Windows.Forms.Label();
            this.stepScanForData = new System.Windows.Forms.TabPage();
            this.labelScanOrNext = new System.Windows.Forms.Label();
            this.btScan = new System.Windows.Forms.Button();
            this.pbLoading = new System.Windows.Forms.PictureBox();
            this.labelScanStatus = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.descriptionScanForData = new System.Windows.Forms.Label();
            this.titleScanForData = new System.Windows.Forms.Label();
            this.stepAudioBridgeDetails = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.labelDefaultBridge = new System.Windows.Forms.Label();
            this.comboBoxDefaultBridge = new System.Windows.Forms.ComboBox();
            this.gpBridges = new System.Windows.Forms.GroupBox();
            this.tplBridgeActions = new VALTETIA.UserControls.ExTableLayoutPanel();
            this.btBridgeAdd = new System.Windows.Forms.Button();
            this.btBridgeModify = new System.Windows.Forms.Button();
            this.btBridgeDelete = new System.Windows.Forms.Button();
            this.lvBridgeDetails = new System.Windows.Forms.ListView();
            this.headerBridgeDescription = new System.Windows.Forms.ColumnHeader();
            this.headerBridgePasscode = new System.Windows.Forms.ColumnHeader();
            this.headerBridgeAccessNumbers = new System.Windows.Forms.ColumnHeader();
            this.panel2 = new System.Windows.Forms.Panel();
            this.descriptionBridgeDetails = new System.Windows.Forms.Label();
            this.titleBridgeDetails = new System.Windows.Forms.Label();
            this.stepSummary = new System.Windows.Forms.TabPage();
            this.labelMissingInformation = new System.Windows.Forms.Label();
            this.labelRunWizardNote = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.descriptionSummary = new System.Windows.Forms.Label();
            this.titleSummary = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.confDataErrorProvider)).BeginInit();
            this.exTableLayoutPanel1.SuspendLayout();
            this.wizardSteps.SuspendLayout();
            this.stepWelcome.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.stepScanForData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).BeginInit();
            this.panel1.SuspendLayout();
            this.stepAudioBridgeDetails.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.gpBridges.SuspendLayout();
            this.tplBridgeActions.SuspendLayout();
            this.panel2.SuspendLayout();
            this.stepSummary.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // confDataErrorProvider
            // 
            this.confDataErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.confDataErrorProvider.ContainerControl = this;
            // 
            // calendarDataScanner
            // 
            this.calendarDataScanner.WorkerReportsProgress = true;
            // 
            // btNext
            // 
            this.btNext.AutoSize = true;
            this.btNext.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btNext.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btNext.Location = new System.Drawing.Point(139, 3);
            this.btNext.MaximumSize = new System.Drawing.Size(130, 0);
            this.btNext.MinimumSize = new System.Drawing.Size(75, 0);
            this.btNext.Name = "btNext";
            this.btNext.Size = new System.Drawing.Size(103, 24);
            this.btNext.TabIndex = 0;
            this.btNext.Text = "xxxxx Next XXXX";
            this.btNext.UseVisualStyleBackColor = true;
            this.btNext.Click += new System.EventHandler(this.OnNextClick);
            // 
            // btCancel
            // 
            this.btCancel.AutoSize = true;
            this.btCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btCancel.Location = new System.Drawing.Point(363, 3);
            this.btCancel.MaximumSize = new System.Drawing.Size(130, 0);
            this.btCancel.MinimumSize = new System.Drawing.Size(75, 0);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(108, 24);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "xxxx Cancel XXXX";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // exTableLayoutPanel1
            // 
            this.exTableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.exTableLayoutPanel1.AutoSize = true;
            this.exTableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.exTableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.exTableLayoutPanel1.ColumnCount = 4;
            this.exTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.exTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.exTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.exTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.exTableLayoutPanel1.Controls.Add(this.btPrevious, 0, 0);
            this.exTableLayoutPanel1.Controls.Add(this.btNext, 1, 0);
            this.exTableLayoutPanel1.Controls.Add(this.btFinish, 2, 0);
            this.exTableLayoutPanel1.Controls.Add(this.btCancel, 3, 0);
            this.exTableLayoutPanel1.Location = new System.Drawing.Point(61, 334);
            this.exTableLayoutPanel1.MaximumSize = new System.Drawing.Size(540, 0);
            this.exTableLayoutPanel1.Name = "exTableLayoutPanel1";
            this.exTableLayoutPanel1.RowCount = 1;
            this.exTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.exTableLayoutPanel1.Size = new System.Drawing.Size(474, 30);
            this.exTableLayoutPanel1.TabIndex = 10;
            // 
            // btPrevious
            // 
            this.btPrevious.AutoSize = true;
            this.btPrevious.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btPrevious.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btPrevious.Location = new System.Drawing.Point(3, 3);
            this.btPrevious.MaximumSize = new System.Drawing.Size(130, 0);
            this.btPrevious.MinimumSize = new System.Drawing.Size(75, 0);
            this.btPrevious.Name = "btPrevious";
            this.btPrevious.Size = new System.Drawing.Size(130, 24);
            this.btPrevious.TabIndex = 3;
            this.btPrevious.Text = "xxxxx Previous XXXXX";
            this.btPrevious.UseVisualStyleBackColor = true;
            this.btPrevious.Click += new System.EventHandler(this.OnPreviousClick);
            // 
            // btFinish
            // 
            this.btFinish.AutoSize = true;
            this.btFinish.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btFinish.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btFinish.Location = new System.Drawing.Point(248, 3);
            this.btFinish.MaximumSize = new System.Drawing.Size(130, 0);
            this.btFinish.MinimumSize = new System.Drawing.Size(75, 0);
            this.btFinish.Name = "btFinish";
            this.btFinish.Size = new System.Drawing.Size(109, 24);
            this.btFinish.TabIndex = 0;
            this.btFinish.Text = "xxxxx Finish XXXX";
            this.btFinish.UseVisualStyleBackColor = true;
            this.btFinish.Click += new System.EventHandler(this.OnFinishClick);
            // 
            // wizardSteps
            // 
            this.wizardSteps.Controls.Add(this.stepWelcome);
            this.wizardSteps.Controls.Add(this.stepScanForData);
            this.wizardSteps.Controls.Add(this.stepAudioBridgeDetails);
            this.wizardSteps.Controls.Add(this.stepSummary);
            this.wizardSteps.Dock = System.Windows.Forms.DockStyle.Top;
            this.wizardSteps.Location = new System.Drawing.Point(0, 0);
            this.wizardSteps.Name = "wizardSteps";
            this.wizardSteps.Padding = new System.Drawing.Point(0, 0);
            this.wizardSteps.SelectedIndex = 0;
            this.wizardSteps.Size = new System.Drawing.Size(539, 326);
            this.wizardSteps.TabIndex = 0;
            this.wizardSteps.KeyDown += new System.Windows.Forms.KeyEventHandler(this.wizardSteps_KeyDown);
            // 
            // stepWelcome
            // 
            this.stepWelcome.BackColor = System.Drawing.Color.White;
            this.stepWelcome.Controls.Add(this.panel5);
            this.stepWelcome.Controls.Add(this.descriptionWelcome);
            this.stepWelcome.Location = new System.Drawing.Point(4, 22);
            this.stepWelcome.Name = "stepWelcome";
            this.stepWelcome.Padding = new System.Windows.Forms.Padding(3);
            this.stepWelcome.Size = new System.Drawing.Size(531, 300);
            this.stepWelcome.TabIndex = 0;
            this.stepWelcome.Text = "Welcome";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.White;
            this.panel5.Controls.Add(this.pictureBox6);
            this.panel5.Controls.Add(this.titleWelcome);
            this.panel5.Controls.Add(this.pictureBox5);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(3, 3);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(525, 72);
            this.panel5.TabIndex = 4;
            // 
            // pictureBox6
            // 
            this.pictureBox6.Image = global::VALTETIA.OutlookAddinCommon.Properties.Resources.galdevia;
            this.pictureBox6.Location = new System.Drawing.Point(12, 35);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(72, 21);
            this.pictureBox6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox6.TabIndex = 2;
            this.pictureBox6.TabStop = false;
            // 
            // titleWelcome
            // 
            this.titleWelcome.AutoSize = true;
            this.titleWelcome.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleWelcome.Location = new System.Drawing.Point(6, 4);
            this.titleWelcome.Margin = new System.Windows.Forms.Padding(0);
            this.titleWelcome.Name = "titleWelcome";
            this.titleWelcome.Size = new System.Drawing.Size(498, 19);
            this.titleWelcome.TabIndex = 1;
            this.titleWelcome.Text = "Завершение работы мастера Galdevia Conference Bridge Wizard";
            // 
            // pictureBox5
            // 
            this.pictureBox5.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBox5.Image = global::VALTETIA.OutlookAddinCommon.Properties.Resources.conference;
            this.pictureBox5.Location = new System.Drawing.Point(477, 0);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(48, 72);
            this.pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox5.TabIndex = 0;
            this.pictureBox5.TabStop = false;
            // 
            // descriptionWelcome
            // 
            this.descriptionWelcome.AutoSize = true;
            this.descriptionWelcome.BackColor = System.Drawing.Color.Transparent;
            this.descriptionWelcome.Location = new System.Drawing.Point(44, 78);
            this.descriptionWelcome.MaximumSize = new System.Drawing.Size(460, 200);
            this.descriptionWelcome.Name = "descriptionWelcome";
            this.descriptionWelcome.Size = new System.Drawing.Size(458, 143);
            this.descriptionWelcome.TabIndex = 3;
            this.descriptionWelcome.Text = resources.GetString("descriptionWelcome.Text");
            // 
            // stepScanForData
            // 
            this.stepScanForData.BackColor = System.Drawing.SystemColors.Control;
            this.stepScanForData.Controls.Add(this.labelScanOrNext);
            this.stepScanForData.Controls.Add(this.btScan);
            this.stepScanForData.Controls.Add(this.pbLoading);
            this.stepScanForData.Controls.Add(this.labelScanStatus);
            this.stepScanForData.Controls.Add(this.panel1);
            this.stepScanForData.Location = new System.Drawing.Point(4, 22);
            this.stepScanForData.Name = "stepScanForData";
            this.stepScanForData.Padding = new System.Windows.Forms.Padding(3);
            this.stepScanForData.Size = new System.Drawing.Size(531, 300);
            this.stepScanForData.TabIndex = 1;
            this.stepScanForData.Text = "Scan for data";
            // 
            // labelScanOrNext
            // 
            this.labelScanOrNext.AutoSize = true;
            this.labelScanOrNext.Location = new System.Drawing.Point(74, 109);
            this.labelScanOrNext.MaximumSize = new System.Drawing.Size(400, 0);
            this.labelScanOrNext.Name = "labelScanOrNext";
            this.labelScanOrNext.Size = new System.Drawing.Size(398, 65);
            this.labelScanOrNext.TabIndex = 6;
            this.labelScanOrNext.Text = resources.GetString("labelScanOrNext.Text");
            // 
            // btScan
            // 
            this.btScan.AutoSize = true;
            this.btScan.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btScan.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btScan.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btScan.Location = new System.Drawing.Point(217, 197);
            this.btScan.MaximumSize = new System.Drawing.Size(200, 0);
            this.btScan.MinimumSize = new System.Drawing.Size(75, 0);
            this.btScan.Name = "btScan";
            this.btScan.Size = new System.Drawing.Size(100, 24);
            this.btScan.TabIndex = 5;
            this.btScan.Text = "xxxx Scan XXXX";
            this.btScan.UseVisualStyleBackColor = true;
            this.btScan.Click += new System.EventHandler(this.OnScanForDataClick);
            // 
            // pbLoading
            // 
            this.pbLoading.Image = global::VALTETIA.OutlookAddinCommon.Properties.Resources.loading;
            this.pbLoading.Location = new System.Drawing.Point(249, 188);
            this.pbLoading.Name = "pbLoading";
            this.pbLoading.Size = new System.Drawing.Size(32, 32);
            this.pbLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbLoading.TabIndex = 4;
            this.pbLoading.TabStop = false;
            // 
            // labelScanStatus
            // 
            this.labelScanStatus.AutoSize = true;
            this.labelScanStatus.Location = new System.Drawing.Point(239, 148);
            this.labelScanStatus.MaximumSize = new System.Drawing.Size(400, 0);
            this.labelScanStatus.Name = "labelScanStatus";
            this.labelScanStatus.Size = new System.Drawing.Size(52, 13);
            this.labelScanStatus.TabIndex = 3;
            this.labelScanStatus.Text = "Scanning";
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.descriptionScanForData);
            this.panel1.Controls.Add(this.titleScanForData);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.MinimumSize = new System.Drawing.Size(525, 70);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(525, 70);
            this.panel1.TabIndex = 1;
            // 
            // descriptionScanForData
            // 
            this.descriptionScanForData.AutoSize = true;
            this.descriptionScanForData.Location = new System.Drawing.Point(20, 28);
            this.descriptionScanForData.MaximumSize = new System.Drawing.Size(500, 100);
            this.descriptionScanForData.Name = "descriptionScanForData";
            this.descriptionScanForData.Size = new System.Drawing.Size(497, 39);
            this.descriptionScanForData.TabIndex = 2;
            this.descriptionScanForData.Text = resources.GetString("descriptionScanForData.Text");
            // 
            // titleScanForData
            // 
            this.titleScanForData.AutoSize = true;
            this.titleScanForData.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleScanForData.Location = new System.Drawing.Point(6, 4);
            this.titleScanForData.Name = "titleScanForData";
            this.titleScanForData.Size = new System.Drawing.Size(54, 19);
            this.titleScanForData.TabIndex = 1;
            this.titleScanForData.Text = "label2";
            // 
            // stepAudioBridgeDetails
            // 
            this.stepAudioBridgeDetails.BackColor = System.Drawing.SystemColors.Control;
            this.stepAudioBridgeDetails.Controls.Add(this.tableLayoutPanel2);
            this.stepAudioBridgeDetails.Controls.Add(this.gpBridges);
            this.stepAudioBridgeDetails.Controls.Add(this.panel2);
            this.stepAudioBridgeDetails.Location = new System.Drawing.Point(4, 22);
            this.stepAudioBridgeDetails.Name = "stepAudioBridgeDetails";
            this.stepAudioBridgeDetails.Padding = new System.Windows.Forms.Padding(3);
            this.stepAudioBridgeDetails.Size = new System.Drawing.Size(531, 300);
            this.stepAudioBridgeDetails.TabIndex = 2;
            this.stepAudioBridgeDetails.Text = "Audio Bridge Details";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.labelDefaultBridge, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.comboBoxDefaultBridge, 0, 1);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(11, 79);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(508, 49);
            this.tableLayoutPanel2.TabIndex = 12;
            // 
            // labelDefaultBridge
            // 
            this.labelDefaultBridge.AutoSize = true;
            this.labelDefaultBridge.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelDefaultBridge.Location = new System.Drawing.Point(3, 9);
            this.labelDefaultBridge.Name = "labelDefaultBridge";
            this.labelDefaultBridge.Size = new System.Drawing.Size(502, 13);
            this.labelDefaultBridge.TabIndex = 0;
            this.labelDefaultBridge.Text = "label1";
            // 
            // comboBoxDefaultBridge
            // 
            this.comboBoxDefaultBridge.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultBridge.FormattingEnabled = true;
            this.comboBoxDefaultBridge.Location = new System.Drawing.Point(3, 25);
            this.comboBoxDefaultBridge.Name = "comboBoxDefaultBridge";
            this.comboBoxDefaultBridge.Size = new System.Drawing.Size(248, 21);
            this.comboBoxDefaultBridge.TabIndex = 3;
            // 
            // gpBridges
            // 
            this.gpBridges.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.gpBridges.Controls.Add(this.tplBridgeActions);
            this.gpBridges.Controls.Add(this.lvBridgeDetails);
            this.gpBridges.Location = new System.Drawing.Point(5, 138);
            this.gpBridges.Name = "gpBridges";
            this.gpBridges.Size = new System.Drawing.Size(520, 156);
            this.gpBridges.TabIndex = 11;
            this.gpBridges.TabStop = false;
            this.gpBridges.Text = "Conference Bridge Phone Number(s)";
            // 
            // tplBridgeActions
            // 
            this.tplBridgeActions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tplBridgeActions.AutoSize = true;
            this.tplBridgeActions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tplBridgeActions.BackColor = System.Drawing.Color.Transparent;
            this.tplBridgeActions.ColumnCount = 3;
            this.tplBridgeActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tplBridgeActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tplBridgeActions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tplBridgeActions.Controls.Add(this.btBridgeAdd, 0, 0);
            this.tplBridgeActions.Controls.Add(this.btBridgeModify, 1, 0);
            this.tplBridgeActions.Controls.Add(this.btBridgeDelete, 2, 0);
            this.tplBridgeActions.Location = new System.Drawing.Point(196, 121);
            this.tplBridgeActions.MaximumSize = new System.Drawing.Size(500, 0);
            this.tplBridgeActions.Name = "tplBridgeActions";
            this.tplBridgeActions.RowCount = 1;
            this.tplBridgeActions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tplBridgeActions.Size = new System.Drawing.Size(318, 30);
            this.tplBridgeActions.TabIndex = 8;
            // 
            // btBridgeAdd
            // 
            this.btBridgeAdd.AutoSize = true;
            this.btBridgeAdd.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btBridgeAdd.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btBridgeAdd.Location = new System.Drawing.Point(3, 3);
            this.btBridgeAdd.MaximumSize = new System.Drawing.Size(130, 0);
            this.btBridgeAdd.MinimumSize = new System.Drawing.Size(75, 0);
            this.btBridgeAdd.Name = "btBridgeAdd";
            this.btBridgeAdd.Size = new System.Drawing.Size(102, 24);
            this.btBridgeAdd.TabIndex = 0;
            this.btBridgeAdd.Text = "xxxxx Add xxxxx";
            this.btBridgeAdd.UseVisualStyleBackColor = true;
            this.btBridgeAdd.Click += new System.EventHandler(this.OnBridgeNumberAddClick);
            // 
            // btBridgeModify
            // 
            this.btBridgeModify.AutoSize = true;
            this.btBridgeModify.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btBridgeModify.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btBridgeModify.Location = new System.Drawing.Point(111, 3);
            this.btBridgeModify.MaximumSize = new System.Drawing.Size(130, 0);
            this.btBridgeModify.MinimumSize = new System.Drawing.Size(75, 0);
            this.btBridgeModify.Name = "btBridgeModify";
            this.btBridgeModify.Size = new System.Drawing.Size(100, 24);
            this.btBridgeModify.TabIndex = 1;
            this.btBridgeModify.Text = "xxxxModify xxxx";
            this.btBridgeModify.UseVisualStyleBackColor = true;
            this.btBridgeModify.Click += new System.EventHandler(this.OnBridgeModifyClick);
            // 
            // btBridgeDelete
            // 
            this.btBridgeDelete.AutoSize = true;
            this.btBridgeDelete.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btBridgeDelete.Font = new System.Drawing.Font("Arial", 8.25F);
            this.btBridgeDelete.Location = new System.Drawing.Point(217, 3);
            this.btBridgeDelete.MaximumSize = new System.Drawing.Size(130, 0);
            this.btBridgeDelete.MinimumSize = new System.Drawing.Size(75, 0);
            this.btBridgeDelete.Name = "btBridgeDelete";
            this.btBridgeDelete.Size = new System.Drawing.Size(98, 24);
            this.btBridgeDelete.TabIndex = 2;
            this.btBridgeDelete.Text = "xxxxDelete xxxx";
            this.btBridgeDelete.UseVisualStyleBackColor = true;
            this.btBridgeDelete.Click += new System.EventHandler(this.OnBridgeDeleteClick);
            // 
            // lvBridgeDetails
            // 
            this.lvBridgeDetails.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvBridgeDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.headerBridgeDescription,
            this.headerBridgePasscode,
            this.headerBridgeAccessNumbers});
            this.lvBridgeDetails.FullRowSelect = true;
            this.lvBridgeDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvBridgeDetails.Location = new System.Drawing.Point(9, 19);
            this.lvBridgeDetails.MultiSelect = false;
            this.lvBridgeDetails.Name = "lvBridgeDetails";
            this.lvBridgeDetails.Size = new System.Drawing.Size(503, 98);
            this.lvBridgeDetails.TabIndex = 0;
            this.lvBridgeDetails.UseCompatibleStateImageBehavior = false;
            this.lvBridgeDetails.View = System.Windows.Forms.View.Details;
            // 
            // headerBridgeDescription
            // 
            this.headerBridgeDescription.Text = "xxx Description xxx";
            this.headerBridgeDescription.Width = 186;
            // 
            // headerBridgePasscode
            // 
            this.headerBridgePasscode.Text = "xxx Number xxx";
            this.headerBridgePasscode.Width = 273;
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.descriptionBridgeDetails);
            this.panel2.Controls.Add(this.titleBridgeDetails);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.MinimumSize = new System.Drawing.Size(525, 70);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(525, 70);
            this.panel2.TabIndex = 2;
            // 
            // descriptionBridgeDetails
            // 
            this.descriptionBridgeDetails.AutoSize = true;
            this.descriptionBridgeDetails.Location = new System.Drawing.Point(20, 28);
            this.descriptionBridgeDetails.MaximumSize = new System.Drawing.Size(500, 100);
            this.descriptionBridgeDetails.Name = "descriptionBridgeDetails";
            this.descriptionBridgeDetails.Size = new System.Drawing.Size(477, 26);
            this.descriptionBridgeDetails.TabIndex = 2;
            this.descriptionBridgeDetails.Text = "Enter your audio bridge details to include when sending meeting requests. The moderator passcode allows you to host conferences with a single click. It is never shared with others.";
            // 
            // titleBridgeDetails
            // 
            this.titleBridgeDetails.AutoSize = true;
            this.titleBridgeDetails.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleBridgeDetails.Location = new System.Drawing.Point(6, 4);
            this.titleBridgeDetails.Name = "titleBridgeDetails";
            this.titleBridgeDetails.Size = new System.Drawing.Size(54, 19);
            this.titleBridgeDetails.TabIndex = 1;
            this.titleBridgeDetails.Text = "label2";
            // 
            // stepSummary
            // 
            this.stepSummary.BackColor = System.Drawing.SystemColors.Control;
            this.stepSummary.Controls.Add(this.labelMissingInformation);
            this.stepSummary.Controls.Add(this.labelRunWizardNote);
            this.stepSummary.Controls.Add(this.panel4);
            this.stepSummary.Location = new System.Drawing.Point(4, 22);
            this.stepSummary.Name = "stepSummary";
            this.stepSummary.Padding = new System.Windows.Forms.Padding(3);
            this.stepSummary.Size = new System.Drawing.Size(531, 300);
            this.stepSummary.TabIndex = 4;
            this.stepSummary.Text = "Summary";
            // 
            // labelMissingInformation
            // 
            this.labelMissingInformation.AutoSize = true;
            this.labelMissingInformation.ForeColor = System.Drawing.Color.Red;
            this.labelMissingInformation.Location = new System.Drawing.Point(23, 117);
            this.labelMissingInformation.MaximumSize = new System.Drawing.Size(500, 40);
            this.labelMissingInformation.Name = "labelMissingInformation";
            this.labelMissingInformation.Size = new System.Drawing.Size(496, 26);
            this.labelMissingInformation.TabIndex = 8;
            this.labelMissingInformation.Text = "XXXXXXXXXXXXXXXXXXxxxxxxxxxxxxx Description Line 1 xxxxxxxxxxxxxxxxxxxxXXXXXXXXXXXXXXXXXX xxxxxxxxxxxxx Description Line 1 x x x x x x x x x x x x x ";
            this.labelMissingInformation.Visible = false;
            // 
            // labelRunWizardNote
            // 
            this.labelRunWizardNote.AutoSize = true;
            this.labelRunWizardNote.Location = new System.Drawing.Point(23, 165);
            this.labelRunWizardNote.MaximumSize = new System.Drawing.Size(500, 40);
            this.labelRunWizardNote.Name = "labelRunWizardNote";
            this.labelRunWizardNote.Size = new System.Drawing.Size(496, 26);
            this.labelRunWizardNote.TabIndex = 7;
            this.labelRunWizardNote.Text = "XXXXXXXXXXXXXXXXXXxxxxxxxxxxxxx Description Line 1 xxxxxxxxxxxxxxxxxxxxXXXXXXXXXXXXXXXXXX xxxxxxxxxxxxx Description Line 1 x x x x x x x x x x x x x ";
            // 
            // panel4
            // 
            this.panel4.AutoSize = true;
            this.panel4.BackColor = System.Drawing.Color.White;
            this.panel4.Controls.Add(this.descriptionSummary);
            this.panel4.Controls.Add(this.titleSummary);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(3, 3);
            this.panel4.MinimumSize = new System.Drawing.Size(525, 70);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(525, 70);
            this.panel4.TabIndex = 2;
            // 
            // descriptionSummary
            // 
            this.descriptionSummary.AutoSize = true;
            this.descriptionSummary.Location = new System.Drawing.Point(20, 28);
            this.descriptionSummary.MaximumSize = new System.Drawing.Size(500, 40);
            this.descriptionSummary.Name = "descriptionSummary";
            this.descriptionSummary.Size = new System.Drawing.Size(499, 40);
            this.descriptionSummary.TabIndex = 2;
            this.descriptionSummary.Text = resources.GetString("descriptionSummary.Text");
            // 
            // titleSummary
            // 
            this.titleSummary.AutoSize = true;
            this.titleSummary.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleSummary.Location = new System.Drawing.Point(6, 4);
            this.titleSummary.Name = "titleSummary";
            this.titleSummary.Size = new System.Drawing.Size(54, 19);
            this.titleSummary.TabIndex = 1;
            this.titleSummary.Text = "label2";
            // 
            // ConferenceDetailsConfigWizard
            // 
            this.AcceptButton = this.btNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(539, 372);
            this.Controls.Add(this.exTableLayoutPanel1);
            this.Controls.Add(this.wizardSteps);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConferenceDetailsConfigWizard";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ConferenceConfigWizard";
            ((System.ComponentModel.ISupportInitialize)(this.confDataErrorProvider)).EndInit();
            this.exTableLayoutPanel1.ResumeLayout(false);
            this.exTableLayoutPanel1.PerformLayout();
            this.wizardSteps.ResumeLayout(false);
            this.stepWelcome.ResumeLayout(false);
            this.stepWelcome.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.stepScanForData.ResumeLayout(false);
            this.stepScanForData.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.stepAudioBridgeDetails.ResumeLayout(false);
            this.stepAudioBridgeDetails.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.gpBridges.ResumeLayout(false);
            this.gpBridges.PerformLayout();
            this.tplBridgeActions.ResumeLayout(false);
            this.tplBridgeActions.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.stepSummary.ResumeLayout(false);
            this.stepSummary.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #region Implementation
        #region Construction

        //--------------------------------------------------------------------------------------------------
        public ConferenceDetailsConfigWizard(Microsoft.Office.Interop.Outlook.Application app, bool promptForScan)
        {
            // Outlook is stored before Init because Init does not take it; the worker thread reads
            // this field later during the scan.
            outlookApplication = app;
            Init(promptForScan);
        }

        //--------------------------------------------------------------------------------------------------
        public ConferenceDetailsConfigWizard()
        {
            // With no Outlook instance, the scan creates its own, and the scan page offers
            // scanning as an option.
            Init(true);
        }
        
        //--------------------------------------------------------------------------------------------------
        private void Init(bool promptForScan)
        {
            // Designer setup must run first, because every step after it uses the controls it
            // creates.
            InitializeComponent();

            // Unhandled Exception Handler Routine
            AppDomain.CurrentDomain.UnhandledException += delegate(object sender, UnhandledExceptionEventArgs e)
            {
                // This handler is added to the whole AppDomain each time a wizard is constructed.
                // The message box and log entry appear only when IsTerminating is set, but the
                // finally block calls Environment.Exit(1) in every case that reaches this handler.
                try
                {
                    if ((e != null) && (e.IsTerminating))
                    {
                        object obj = e.ExceptionObject;
                        MessageBox.Show(VALTETIA.Languages.Properties.Resources.msgInternalError + Environment.NewLine + VALTETIA.Languages.Properties.Resources.msgShutdown, VALTETIA.Languages.Properties.Resources.msgTitleInternalError);

                        log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                        logger.Error("Unhandled Exception: " + ((null == obj) ? "No Exception Data" : obj.ToString()));
                    }
                }
                finally
                {
                    Environment.Exit(1);
                }
            };

            promptForCalendarScan = promptForScan;

            // Checked once here; both InitControls and UpdateScanForDataPage read the cached
            // value.
            outlookInstalled = OutlookInstallation.IsOutlookInstalled();

            // lets make sure we have this so that we can create on the main thread
            if (!IsHandleCreated)
            {
                // Reading Handle forces the window handle to be created on the constructing
                // thread. BeginInvoke in DisplayWizard and in the scan completion handler needs an
                // existing handle and marshals onto the thread that created it.
                IntPtr handle = Handle;
            }

            // The worker handlers must be attached before any scan can start. InitControls then
            // sets CurrentPage to Welcome, which runs UpdateCurrentPage for the first time.
            InitializeBackgroundWorker();
            InitControls();

        }

        /// <summary>
        /// Sets up the message on cancel.
        /// </summary>
        private void SetupMessageOnCancel()
        {
            // Adds a FormClosing handler that tells the user how to run the tool again whenever
            // the form closes with a result other than OK. Within this class, only OnFinishClick
            // sets OK.
            this.FormClosing += (s, e) =>
            {
                MethodInvoker invoker = () =>
                {
                    if (this.DialogResult != System.Windows.Forms.DialogResult.OK)
                    {
                        MessageBox.Show(VALTETIA.Languages.Properties.Resources.promptRunConferenceConfigTool, VALTETIA.Languages.Properties.Resources.titleConferenceConfigWizardMessage, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                };
                // FormClosing is raised on the form's own thread, so Invoke runs the delegate at
                // once, and the message box holds the close until it is dismissed.
                Invoke(invoker);
            }; 
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stored per Windows user under HKEY_CURRENT_USER. CreateSubKey opens the key or creates
        /// it, so even a read creates the keys the first time. A missing value defaults to False,
        /// and text that does not parse as a boolean also gives false.
        /// </summary>
        public static bool HasWizardRun
        {
            get
            {
                bool hasRun = false;
                RegistryKey hkcu = Registry.CurrentUser.CreateSubKey(ApplicationData.Collaboration.UserRegistry);
                RegistryKey key = hkcu.CreateSubKey(ApplicationData.UserRegistryElement.GaldeviaCollaboration.ToString());
                Boolean.TryParse((string)key.GetValue(HasRun, Boolean.FalseString), out hasRun);
                key.Close();
                hkcu.Close();

                return hasRun;
            }
            
            set
            {
           
                RegistryKey hkcu = Registry.CurrentUser.CreateSubKey(ApplicationData.Collaboration.UserRegistry);
                RegistryKey key = hkcu.CreateSubKey(ApplicationData.UserRegistryElement.GaldeviaCollaboration.ToString());
                // Written as the text True or False, which the getter parses back.
                key.SetValue(HasRun, value.ToString());
                key.Close();
                hkcu.Close();
            }
        }

        /// <summary>
        /// Queues the display onto the form's thread with BeginInvoke, so the call returns at once
        /// and can come from another thread once the handle exists. Unless forced, the form is
        /// shown only the first time for this user; otherwise it is closed.
        /// </summary>
        public void DisplayWizard(bool force = false)
        {
            MethodInvoker invoker = delegate
                       {
                           if (!HasWizardRun || force)
                           {
                               // The flag is set before the form is shown, so a wizard that is
                               // later cancelled still counts as run and will not appear again
                               // unless forced.
                               HasWizardRun = true;

                               // A forced display closes without the reminder about running the
                               // tool again.
                               if (!force)
                               {
                                   this.SetupMessageOnCancel();
                               }

                               // bit of a hack, but should do to hot lawnch the val when its done...
                               this.TopMost = true;
                               // Together these handlers keep the form on top while it is active,
                               // focused or under the mouse. They release it when the form is
                               // deactivated, loses focus or the mouse leaves.
                               this.Activated += delegate { this.TopMost = true; };
                               this.MouseEnter += delegate { this.TopMost = true; };
                               this.MouseLeave += delegate { this.TopMost = false; };
                               this.GotFocus += delegate { this.TopMost = true; };
                               this.LostFocus += delegate { this.TopMost = false; };
                               this.Deactivate += delegate { this.TopMost = false; };

                               // Show is modeless, so control returns to the caller. The outcome
                               // reaches other code through the shared configuration that
                               // OnFinishClick writes.
                               Show();
                               this.BringToFront();
                           }
                           else
                           {
                               Close();
                           }
                       };
            this.BeginInvoke(invoker);
        }

        //--------------------------------------------------------------------------------------------------
        private void InitControls()
        {
           
            // The language pack must be set up before any of the localized resource strings below
            // are read.
            VALTETIA.Languages.LangUtils.SetupLanguagePack();
            titleWelcome.Text = VALTETIA.Languages.Properties.Resources.titleWizardWelcome;
            descriptionWelcome.Text = VALTETIA.Languages.Properties.Resources.descWizardWelcomeWithScan;

            titleScanForData.Text = VALTETIA.Languages.Properties.Resources.titleWizardScanForData;
            descriptionScanForData.Text = VALTETIA.Languages.Properties.Resources.descWizardScanForData;
            labelScanStatus.Text = VALTETIA.Languages.Properties.Resources.labelScanningCalendar;

            // Without Outlook, the prompt explains that scanning is not available;
            // UpdateScanForDataPage also disables the Scan button in that case.
            if (!outlookInstalled)
            {
                labelScanOrNext.Text = VALTETIA.Languages.Properties.Resources.labelClickToScanOrNextNoOutlook;
            }
            else
            {
                labelScanOrNext.Text = VALTETIA.Languages.Properties.Resources.labelClickToScanOrNext;
            }

            btScan.Text = VALTETIA.Languages.Properties.Resources.btnWizardScan;

            titleBridgeDetails.Text = VALTETIA.Languages.Properties.Resources.titleWizardAudioBridgeDetails;
            descriptionBridgeDetails.Text = VALTETIA.Languages.Properties.Resources.descWizardBridgeDetails;
            headerBridgeDescription.Text = VALTETIA.Languages.Properties.Resources.labelBridgeDescription;
            headerBridgePasscode.Text = VALTETIA.Languages.Properties.Resources.labelParticipantPasscode;
            headerBridgeAccessNumbers.Text = VALTETIA.Languages.Properties.Resources.labelConferenceNumbers;
   
            labelDefaultBridge.Text = VALTETIA.Languages.Properties.Resources.labelDefaultConferenceBridge;
            gpBridges.Text = VALTETIA.Languages.Properties.Resources.labelConferenceBrides;
            btBridgeAdd.Text = VALTETIA.Languages.Properties.Resources.btnAddBridge;
            btBridgeDelete.Text = VALTETIA.Languages.Properties.Resources.btnDeleteBridge;
            btBridgeModify.Text = VALTETIA.Languages.Properties.Resources.btnModifyBridge;            
            lvBridgeDetails.ShowItemToolTips = true;
            lvBridgeDetails.DoubleClick += OnBridgeDetailsDoubleClick;
            lvBridgeDetails.SelectedIndexChanged += OnBridgeDetailsSelectedIndexChanged;

            titleSummary.Text = VALTETIA.Languages.Properties.Resources.titleWizardSummary;
            descriptionSummary.Text = VALTETIA.Languages.Properties.Resources.descWizardSummary;
            labelRunWizardNote.Text = VALTETIA.Languages.Properties.Resources.promptRunConferenceConfigTool;
            btPrevious.Text = VALTETIA.Languages.Properties.Resources.btnWizardPrevious;
            btNext.Text = VALTETIA.Languages.Properties.Resources.btnWizardNext;
            btFinish.Text = VALTETIA.Languages.Properties.Resources.btnWizardFinish;
            btCancel.Text = VALTETIA.Languages.Properties.Resources.btnCancel;

            // Setting the page here runs UpdateCurrentPage, which sets the first title and button
            // states.
            this.CurrentPage = WizardPage.Welcome;

            this.HelpButtonClicked += OnHelpButtonClicked;
            // Centering waits for Load so that the form width and the auto-sized control widths
            // are final. For example, a form 545 wide and a button 100 wide give Left = 272 - 50 =
            // 222.
            this.Load += (s, e) =>
                {
                    labelScanStatus.Left = this.Width / 2 - labelScanStatus.Width / 2;
                    labelScanOrNext.Left = this.Width / 2 - labelScanOrNext.Width / 2;
                    btScan.Left = this.Width / 2 - btScan.Width / 2;
                };

            foreach (ColumnHeader header in lvBridgeDetails.Columns)
            {
                // A width of -2 tells a ListView column to size itself to its header text; for the
                // last column it fills the remaining width.
                header.Width = -2;
            }
        }

        //--------------------------------------------------------------------------------------------------
        private WizardPage CurrentPage
        {
            get
            {
                return this.currentPage;
            }

            set
            {
                // The field is set first so that UpdateCurrentPage, called at the end, works with
                // the new page.
                this.currentPage = value;
                try
                {
                    // For a button move, the tab index is the page value minus one, so
                    // BridgeDetail (3) selects tab 2. For an arrow key, the index is set one step
                    // behind the target in the key's direction. Right from Welcome to ScanForData
                    // (2) selects tab 0, and Left from Summary to BridgeDetail (3) selects tab 3.
                    if (this.IsNavigationKeyPress)
                    {
                        if (this.IsLeftNavigationKeyPress)
                        {
                            wizardSteps.SelectedIndex = (int)this.currentPage;
                        }
                        else
                        {
                            wizardSteps.SelectedIndex = (int)this.currentPage - 2;
                        }
                    }
                    else
                    {
                        wizardSteps.SelectedIndex = (int)this.currentPage - 1;
                    }
                    
                }
                catch (System.ArgumentOutOfRangeException e)
                {
                    // An index outside the tab range is only logged; UpdateCurrentPage still runs
                    // for the new page.
                    logger.Error("ArgumentOutOfRangeException at CurrentPage ", e);
                }
                UpdateCurrentPage();
            }
        }

        //--------------------------------------------------------------------------------------------------
        public ConferenceConfiguration UserConferenceDetails
        {
            get { return userConferenceDetails; }
            set
            {
                // Every assignment, including null, rebuilds the bridge list and the default combo
                // from the new value.
                userConferenceDetails = value;
                OnUserConferenceDetailsUpdated();
            }
        }

        //--------------------------------------------------------------------------------------------------
        private void OnUserConferenceDetailsUpdated()
        {
            // Both controls are cleared first, so they always mirror the configuration. Each row
            // keeps its ConferenceBridge in Tag, and later validation and building read it back
            // from there.
            lvBridgeDetails.Items.Clear();
            comboBoxDefaultBridge.Items.Clear();
            if ((userConferenceDetails != null) && (userConferenceDetails.ConferenceBridges.Count > 0))
            {
                foreach (ConferenceBridge bridge in userConferenceDetails.ConferenceBridges)
                {
                    ListViewItem item = new ListViewItem(new string[] { bridge.Description, bridge.PassCode, AccessNumbersToString(bridge.AccessNumbers) }, -1);
                    item.ToolTipText = VALTETIA.Languages.Properties.Resources.tipEditBridgeDetails;
                    item.Tag = bridge;
                    this.lvBridgeDetails.Items.Add(item);
                    this.comboBoxDefaultBridge.Items.Add(bridge.Description);
                    // If several bridges are marked default, the last one wins. Because the combo
                    // holds descriptions, SelectedItem then picks the first entry with equal text.
                    if (bridge.IsDefault)
                    {
                        comboBoxDefaultBridge.SelectedItem = bridge.Description;
                    }
                }

                // When no bridge is marked default, the first one becomes the default.
                if ((comboBoxDefaultBridge.Items.Count > 0) && (comboBoxDefaultBridge.SelectedIndex < 0))
                {
                    comboBoxDefaultBridge.SelectedIndex = 0;
                }
            }
            else
            {
                comboBoxDefaultBridge.SelectedIndex = -1;
                comboBoxDefaultBridge.Text = string.Empty;
            }

        }

        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Updates the current page.
        /// </summary>
        private void UpdateCurrentPage()
        {
           
            // update title with the page we are on
            this.Text = string.Format(VALTETIA.Languages.Properties.Resources.titleConferenceConfigWizard, (int)this.CurrentPage, Enum.GetValues(typeof(WizardPage)).Length);
            bool isEnabled;
            // The title shows the current page value against the number of WizardPage values, for
            // example 3 of 4 on the bridge page. Each case then sets which navigation buttons are
            // visible and enabled; Finish appears only on Summary.
            switch (CurrentPage)
            {
                case WizardPage.Welcome:
                    {
                        btNext.Enabled = btNext.Visible = true;
                        btPrevious.Enabled = btPrevious.Visible = false;
                        btFinish.Enabled = btFinish.Visible = false;
                        btCancel.Enabled = btCancel.Visible = true;
                    }
                    break;
                
                case WizardPage.ScanForData:
                    // The scan page's buttons depend on whether Outlook is installed and on the
                    // scan mode, so they are set in UpdateScanForDataPage.
                    UpdateScanForDataPage();
                    break;

                case WizardPage.BridgeDetail:
                    {
                        // Next stays enabled even when ValidateConferenceBridges finds problems;
                        // that validation only colors rows and sets the error icon. Add is
                        // disabled once the list reaches
                        // ConferenceConfiguration.MaxNumberOfBridges.
                        isEnabled = true;
                        this.ValidateConferenceBridges();
                        this.btBridgeAdd.Enabled = this.lvBridgeDetails.Items.Count < ConferenceConfiguration.MaxNumberOfBridges;
                        this.btBridgeModify.Enabled = this.btBridgeDelete.Enabled = (this.lvBridgeDetails.SelectedItems.Count != 0);
                        this.btNext.Visible = true;
                        this.btNext.Enabled = isEnabled;
                        this.btPrevious.Enabled = this.btPrevious.Visible = true;
                        this.btFinish.Enabled = this.btFinish.Visible = false;
                        this.btCancel.Enabled = this.btCancel.Visible = true;
                    }
                    break;

                case WizardPage.Summary:
                    {
                        // Shows the red missing-information note if any bridge fails validation.
                        // Finish stays enabled either way, and OnFinishClick keeps only the valid
                        // bridges.
                        this.ValidateMissingBridgeInfoSummaryNote();
                        this.btNext.Enabled = this.btNext.Visible = false;
                        this.btPrevious.Enabled = this.btPrevious.Visible = true;
                        this.btFinish.Enabled = this.btFinish.Visible = true;
                        this.btCancel.Enabled = this.btCancel.Visible = true;
                    }
                    break;
            } // switch
        }

        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Validates the missing bridge info summary note.
        /// </summary>
        /// <returns></returns>
        private bool ValidateMissingBridgeInfoSummaryNote()
        {
            // Each bridge is checked by building a ConferenceBridgeConfigWizard around it and
            // reading IsValid. The loop stops at the first invalid bridge with the note shown, and
            // each valid bridge before that hides the note. With an empty list, the note keeps its
            // previous visibility.
            bool invalidbridge = false;
            if (this.lvBridgeDetails != null && this.lvBridgeDetails.Items.Count > 0 )
            {
                foreach (var listElement in this.lvBridgeDetails.Items)
                {
                    if (listElement != null && listElement is ListViewItem && ((ListViewItem)listElement).Tag != null &&
                        ((ListViewItem)listElement).Tag is ConferenceBridge)
                    {
                        ConferenceBridge bridgeConfig = ((ListViewItem)listElement).Tag as ConferenceBridge;
                        using (ConferenceBridgeConfigWizard configWizard = new ConferenceBridgeConfigWizard(bridgeConfig))
                        {
                            if (!configWizard.IsValid)
                            {
                                this.labelMissingInformation.ForeColor = System.Drawing.Color.Red;
                                this.labelMissingInformation.Text = VALTETIA.Languages.Properties.Resources.missingBridgeInformation;
                                this.labelMissingInformation.Visible = true;
                                invalidbridge = true;
                                break;
                            }
                            else
                            {
                                this.labelMissingInformation.Visible = false;
                            }
                        }
                    }
                }
            }

            return invalidbridge;
        }

        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Collects the valid bridges into a new configuration.
        /// </summary>
        /// <returns></returns>
        private ConferenceConfiguration AltereMissingBridgeAndCreateBridgeDetails()
        {
            // Keeps only the bridges that pass validation, and none at all when the default combo
            // has no selection. IsDefault is not set here; it comes from
            // BuildUserConferenceDetailsFromData, which Next on the bridge page runs on the same
            // bridge objects the rows hold.
            List<ConferenceBridge> validBridges = new List<ConferenceBridge>() ;
            if (this.lvBridgeDetails != null && this.lvBridgeDetails.Items.Count > 0 )
            {
                foreach (var listElement in this.lvBridgeDetails.Items)
                {
                    if (listElement != null && listElement is ListViewItem && ((ListViewItem)listElement).Tag != null &&
                        ((ListViewItem)listElement).Tag is ConferenceBridge)
                    {
                        ConferenceBridge bridgeConfig = ((ListViewItem)listElement).Tag as ConferenceBridge;
                        if (comboBoxDefaultBridge != null && comboBoxDefaultBridge.SelectedItem != null)
                        {
                            using (ConferenceBridgeConfigWizard configWizard = new ConferenceBridgeConfigWizard(bridgeConfig))
                            {
                                if (configWizard.IsValid)
                                {
                                    validBridges.Add(bridgeConfig);
                                }
                            }
                        }
                    }
                }
            }

            // For example, three rows with the second one invalid give a configuration holding the
            // first and third bridges.
            return new ConferenceConfiguration(validBridges);
        }

        //--------------------------------------------------------------------------------------------------
        private void UpdateScanForDataPage()
        {
            // check if outlook is installed
            if (!this.outlookInstalled)
            {
                // Without Outlook, the user can only move forward or back, and Scan is shown but
                // disabled. The early return skips the Finish and Cancel lines below, so both keep
                // the state the previous page gave them.
                this.btNext.Enabled = btNext.Visible = true; ;
                this.btScan.Visible = true;
                this.btScan.Enabled = false;
                this.labelScanOrNext.Visible = true;
                this.labelScanStatus.Visible = false;
                this.btPrevious.Enabled = this.btPrevious.Visible = true;
                this.pbLoading.Enabled  = this.pbLoading.Visible = false;
                return;
            }


            // check if we should try and scan the calendar
            if (this.promptForCalendarScan)
            {
                // In prompt mode, the user chooses between scanning and moving on; the progress
                // image stays hidden until a scan starts.
                this.btNext.Enabled = this.btNext.Visible = true;
                this.btScan.Enabled = this.btScan.Visible = true;
                this.labelScanOrNext.Visible = true;
                this.labelScanStatus.Visible = false;
                this.btPrevious.Enabled = this.btPrevious.Visible = true;
                this.pbLoading.Enabled = this.pbLoading.Visible = false;
                
            }
            else
            {
                // Without the prompt, the forward move has already started the scan, so the page
                // shows only the progress image and status text until the scan completes.
                this.btNext.Enabled = this.btNext.Visible = false;
                this.btScan.Enabled = this.btScan.Visible = false;
                this.labelScanOrNext.Visible = false;
                this.labelScanStatus.Visible = true;
                this.btPrevious.Enabled = this.btPrevious.Visible = false;
                this.pbLoading.Enabled = this.pbLoading.Visible = true;
            }

            this.btFinish.Enabled = this.btFinish.Visible = false;
            this.btCancel.Enabled = this.btCancel.Visible = true;
        }

        //--------------------------------------------------------------------------------------------------
        private void ResetDefaultConferenceBridges()
        {
            // Rebuilds the combo from the first column of each row and always selects the first
            // entry. Any earlier choice of default is therefore lost after an add, modify, delete
            // or scan merge.
            this.comboBoxDefaultBridge.Items.Clear();
            foreach (ListViewItem item in this.lvBridgeDetails.Items)
            {
                this.comboBoxDefaultBridge.Items.Add(item.SubItems[0].Text);
            }

            if (this.comboBoxDefaultBridge.Items.Count > 0)
            {
                this.comboBoxDefaultBridge.SelectedIndex = 0;
            }
            else
            {
                this.comboBoxDefaultBridge.SelectedIndex = -1;
                this.comboBoxDefaultBridge.Text = string.Empty;
            }
        }

        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Accesses the numbers to string.
        /// </summary>
        /// <param name="accessNumbers">The access numbers.</param>
        /// <returns></returns>
        private static string AccessNumbersToString(List<AccessNumber> accessNumbers)
        {
            // For example, numbers 555-0100 and 555-0199 give "555-0100, 555-0199"; an empty list
            // gives an empty string.
            List<string> numbers = new List<string>();
            accessNumbers.ForEach(n => numbers.Add(n.Number));
            return string.Join(", ", numbers.ToArray());
        }

        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Validates the conference bridges.
        /// </summary>
        /// <returns></returns>
        private bool ValidateConferenceBridges()
        {
            // An empty list is an error on its own. Otherwise each row is checked through
            // ConferenceBridgeConfigWizard.IsValid: invalid rows turn red and valid rows black.
            // The error icon appears only if at least one row failed, and an empty message clears
            // it.
            bool valid = true;
            if (this.lvBridgeDetails.Items.Count == 0)
            {
                this.confDataErrorProvider.SetIconAlignment(this.tplBridgeActions, ErrorIconAlignment.MiddleLeft);
                this.confDataErrorProvider.SetError(this.tplBridgeActions, VALTETIA.Languages.Properties.Resources.errorNoConferenceBridge);
                valid = false;
            }
            else
            {
                foreach (ListViewItem item in this.lvBridgeDetails.Items)
                {
                    ConferenceBridge conferenceBridge = item.Tag as ConferenceBridge;
                    using (ConferenceBridgeConfigWizard configWizard = new ConferenceBridgeConfigWizard(conferenceBridge))
                    {
                        if (!configWizard.IsValid)
                        {
                            item.ForeColor = System.Drawing.Color.Red;
                            valid = false;
                        }
                        else
                        {
                            item.ForeColor = System.Drawing.Color.Black;
                        }
                    }
                }

                this.confDataErrorProvider.SetIconAlignment(this.tplBridgeActions, ErrorIconAlignment.MiddleLeft);
                this.confDataErrorProvider.SetError(this.tplBridgeActions, valid ? string.Empty : VALTETIA.Languages.Properties.Resources.errorInvalidBrideDetails);
            }

            return valid;
        }

        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Called when [bridge details selected index changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnBridgeDetailsSelectedIndexChanged(object sender, EventArgs e)
        {
            // Modify and Delete need a selected row; the list allows at most one.
            this.btBridgeModify.Enabled = this.btBridgeDelete.Enabled = (this.lvBridgeDetails.SelectedItems.Count != 0);
        }

      
        //--------------------------------------------------------------------------------------------------
        private void ModifySelectedBridge()
        {
            // MultiSelect is off, so at most one row can be selected; with none selected, nothing
            // happens.
            if (lvBridgeDetails.SelectedItems.Count == 1)
            {
                ListViewItem item = lvBridgeDetails.SelectedItems[0] as ListViewItem;

                using (ConferenceBridgeConfigWizard wizard = new ConferenceBridgeConfigWizard(item.Tag as ConferenceBridge))
                {
                    DialogResult dr = wizard.ShowDialog(this);
                    if (dr == DialogResult.OK)
                    {
                        // The row takes the wizard's ConferenceBridge, and its three columns are
                        // refreshed in list column order: description, passcode, access numbers.
                        item.Tag = wizard.ConferenceBridge;
                        item.SubItems[0].Text = wizard.ConferenceBridge.Description;
                        item.SubItems[1].Text = wizard.ConferenceBridge.PassCode;
                        item.SubItems[2].Text = AccessNumbersToString(wizard.ConferenceBridge.AccessNumbers);


                        // The combo is rebuilt because the edited description may have changed.
                        // UpdateCurrentPage then validates the list again and refreshes the button
                        // states.
                        this.ResetDefaultConferenceBridges();
                        this.UpdateCurrentPage();
                    }
                }
            }

        }
        
        //--------------------------------------------------------------------------------------------------
        private void OnBridgeNumberAddClick(object sender, EventArgs e)
        {
            // A null bridge opens the editor for a new entry. The page is refreshed afterwards
            // even if the dialog was cancelled.
            using (ConferenceBridgeConfigWizard wizard = new ConferenceBridgeConfigWizard(null))
            {
                DialogResult dr = wizard.ShowDialog(this);
                if (dr == DialogResult.OK)
                {
                    ListViewItem item = new ListViewItem(new string[] { wizard.ConferenceBridge.Description, wizard.ConferenceBridge.PassCode, AccessNumbersToString(wizard.ConferenceBridge.AccessNumbers) }, -1);
                    item.Tag = wizard.ConferenceBridge;
                    item.ToolTipText = VALTETIA.Languages.Properties.Resources.tipEditBridgeDetails;
                    lvBridgeDetails.Items.Add(item);
                    
                    
                    this.ResetDefaultConferenceBridges();
                }
            }

            // have to update page to reflect UI changes after returning to caller
            this.UpdateCurrentPage();
        }

        //--------------------------------------------------------------------------------------------------
        private void OnBridgeDetailsDoubleClick(object sender, EventArgs e)
        {
            this.ModifySelectedBridge();
        }

        //--------------------------------------------------------------------------------------------------
        private void OnBridgeModifyClick(object sender, EventArgs e)
        {
            this.ModifySelectedBridge();
        }

        //--------------------------------------------------------------------------------------------------
        private void OnBridgeDeleteClick(object sender, EventArgs e)
        {
            // The selected rows are copied first, because removing them while enumerating
            // SelectedItems would change the collection being enumerated.
            List<ListViewItem> itemsToRemove = new List<ListViewItem>();
            foreach (ListViewItem item in this.lvBridgeDetails.SelectedItems)
            {
                itemsToRemove.Add(item);
            }

            foreach (ListViewItem item in itemsToRemove)
            {
                lvBridgeDetails.Items.Remove(item);
            }

            this.ResetDefaultConferenceBridges();

            // have to update page to reflect UI changes after returning to caller
            this.UpdateCurrentPage();
            // Returns focus to the list after the button click.
            this.lvBridgeDetails.Select();
        }

        //--------------------------------------------------------------------------------------------------
        private void OnScanForDataClick(object sender, EventArgs e)
        {
            // Clearing the details empties the list and the default combo. The completion handler
            // rebuilds them from the stored configuration merged with the scan results. The page
            // is put in its busy state before the worker starts.
            this.UserConferenceDetails = null;
            this.btNext.Enabled = this.btNext.Visible = false;
            this.btScan.Enabled = this.btScan.Visible = false;
            this.labelScanOrNext.Visible = false;
            this.labelScanStatus.Visible = true;
            this.btPrevious.Enabled = this.btPrevious.Visible = false;
            this.pbLoading.Enabled = this.pbLoading.Visible = true;
            // Starting a BackgroundWorker that is already busy throws, so a second start is only
            // logged.
            if (!this.calendarDataScanner.IsBusy)
            { 
                this.calendarDataScanner.RunWorkerAsync();
            }
            else
            {
                logger.Error("Failed to run the scanner as it is already running.");
            }
        }

        private void OnNextClick(object sender, EventArgs e)
        {
            // A button move clears the arrow-key flag, so CurrentPage uses the plain
            // page-minus-one tab index.
            this.IsNavigationKeyPress = false;
            this.ManageWizardPagesMovingForward(sender, e);
        }

        private void ManageWizardPagesMovingForward(object sender, EventArgs e)
        {
            switch (this.CurrentPage)
            {
                case WizardPage.Welcome:
                    // Without the scan prompt, the scan starts right away. Its completion handler
                    // calls OnNextClick, which moves on to the bridge page.
                    this.CurrentPage = WizardPage.ScanForData;
                    if(!this.promptForCalendarScan)
            {
                        this.OnScanForDataClick(sender, e);
                    }
                    break;

                case WizardPage.ScanForData:
                    this.CurrentPage = WizardPage.BridgeDetail;
                    break;

                case WizardPage.BridgeDetail:
                    // Building the details sets IsDefault on each row's bridge, and assigning the
                    // result rebuilds the rows before the summary page validates them. When no
                    // default is selected, for example because the list is empty, the
                    // configuration is empty.
                    this.UserConferenceDetails = BuildUserConferenceDetailsFromData();
                    this.CurrentPage = WizardPage.Summary;
                    break;
            } // switch
        }

        private void ManageWizardPagesMovingBackward(object sender, EventArgs e)
        {
            // Welcome has no earlier page, so a backward move there does nothing, just as a
            // forward move does nothing on Summary.
            switch (this.CurrentPage)
            {
                case WizardPage.ScanForData:
                    this.CurrentPage = WizardPage.Welcome;
                    break;

                case WizardPage.BridgeDetail:
                    // Without the scan prompt, the scan page only shows progress, so going back
                    // skips to Welcome; Next from there starts a new scan.
                    if (this.promptForCalendarScan)
                    {
                        this.CurrentPage = WizardPage.ScanForData;
                    }
                    else
                    {
                        this.CurrentPage = WizardPage.Welcome;
                    }
                    break;

                case WizardPage.Summary:
                    this.CurrentPage = WizardPage.BridgeDetail;
                    break;
            } // switch
        }
        //--------------------------------------------------------------------------------------------------
        private void OnPreviousClick(object sender, EventArgs e)
        {
            this.IsNavigationKeyPress = false;
            this.ManageWizardPagesMovingBackward(sender, e);
        }

        //--------------------------------------------------------------------------------------------------
        private ConferenceConfiguration BuildUserConferenceDetailsFromData()
        {
            List<ConferenceBridge> bridges = new List<ConferenceBridge>();
            foreach (ListViewItem item in lvBridgeDetails.Items)
            {
                if ((item != null) && (item.Tag != null) && (item.Tag is ConferenceBridge))
                {
                    ConferenceBridge bridge = item.Tag as ConferenceBridge;
                    if ((comboBoxDefaultBridge != null) && (comboBoxDefaultBridge.SelectedItem != null))
                    {
                        bridge.IsDefault = (bridge.Description == comboBoxDefaultBridge.SelectedItem.ToString());
                        bridges.Add(bridge);
                    }
                }
            }
            
            return new ConferenceConfiguration(bridges);
        }

        //--------------------------------------------------------------------------------------------------
        private void OnFinishClick(object sender, EventArgs e)
        {
            // Configure and store user data (conference details) to the windows registry.
            // Write the Conference configuration.
            Galdevia.Collaboration.ConferenceBridgeConfiguration.ConferenceConfiguration.Configuration = this.AltereMissingBridgeAndCreateBridgeDetails();
           
            // DialogResult must be OK before Close, so that the FormClosing reminder added by
            // SetupMessageOnCancel is not shown.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }
        //--------------------------------------------------------------------------------------------------
        private void OnCancelClick(object sender, EventArgs e)
        {
            // Closing with Cancel triggers the reminder, if one was added, and the cancellation of
            // any running scan.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        //--------------------------------------------------------------------------------------------------

        private void InitializeBackgroundWorker()
        {
            // DoWork runs on a pool thread and must not touch controls. Cancellation has to be
            // enabled, because CancelAsync throws InvalidOperationException when it is not.
            this.calendarDataScanner.DoWork += OnScanCalendarForData;
            this.calendarDataScanner.RunWorkerCompleted += OnScanCalendarForDataCompleted;
            this.calendarDataScanner.WorkerSupportsCancellation = true;

            // if we are closing while the scanner is running, shut that down immediately
            this.FormClosing += (s, e) =>
                {
                    try
                    {
                        // CancelAsync only sets CancellationPending. The scan checks it before
                        // reading items and before building bridges, so an item loop already
                        // running finishes first.
                        if (this.calendarDataScanner.IsBusy)
                    {
                        this.calendarDataScanner.CancelAsync();
                    }
                    }
                    catch (System.InvalidOperationException exc)
                    {
                        logger.Error("Failed to cancel data scan.", exc);
                }
                };
        }

        /// <summary>
        /// Called when [scan calendar for data].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void OnScanCalendarForData(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. The result is stored before the cancellation check; a
            // cancelled run is reported as cancelled, and its result is not read.
            BackgroundWorker worker = sender as BackgroundWorker;
            e.Result = ScanForConferenceSettings(worker);
            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Called when [scan calendar for data completed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void OnScanCalendarForDataCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error and Cancelled are checked before Result is read, because reading Result throws
            // when either is set. In both cases the handler returns without advancing, so the page
            // stays busy with only Cancel enabled.
            ConferenceConfiguration confDetails = null;
            if (e.Error != null)
            {
                logger.Error("OnScanCalendarForDataCompleted failure during scan.", e.Error);
                return;
            }
            else if (!e.Cancelled)
            {
                confDetails = e.Result as ConferenceConfiguration;
            }
            else
            {
                logger.Debug("OnScanCalendarForDataCompleted : scan was cancelled.");
                return;
            }

            // The merge runs through BeginInvoke on the form's thread. It starts from the stored
            // configuration, or an empty one, and adds each scanned bridge whose access numbers
            // and passcode are not already present, so repeated scans do not create duplicates.
            MethodInvoker invoker = () =>
                    {
                        ConferenceConfiguration config = Galdevia.Collaboration.ConferenceBridgeConfiguration.ConferenceConfiguration.Configuration;
                        if (config == null)
                        {
                            config = new ConferenceConfiguration(new List<ConferenceBridge>());
                        }

                        if (confDetails != null)
                        {
                            foreach (ConferenceBridge bridge in confDetails.ConferenceBridges)
                            {
                                if (!config.IsConferenceBridgeExist(bridge.AccessNumbers, bridge.PassCode))
                                {
                                    config.AddConferenceBridge(bridge);
                                }
                            }

                            Galdevia.Collaboration.ConferenceBridgeConfiguration.ConferenceConfiguration.Configuration = config;
                            // The list is reloaded from the configuration as read back after the
                            // write, and then the default is reset to the first bridge.
                            this.UserConferenceDetails = Galdevia.Collaboration.ConferenceBridgeConfiguration.ConferenceConfiguration.Configuration;
                            this.ResetDefaultConferenceBridges();
                        }

                        // The wizard advances from the scan page to the bridge page even when the
                        // scan found nothing.
                        this.OnNextClick(this, null);
                    };
            this.BeginInvoke(invoker);
            
        }
        
        /// <summary>
        /// Scans for conference settings.
        /// </summary>
        /// <param name="worker">The worker.</param>
        /// <returns></returns>
        private ConferenceConfiguration ScanForConferenceSettings(BackgroundWorker worker)
        {
            ConferenceConfiguration confConfig = null;
            // The map is keyed by passcode, with one ConferenceConfigurationElement for each
            // distinct passcode found.
            Hashtable conferenceMap = BuildConferenceMapFromCalendar(worker);

            // Each pause blocks the worker thread for one second, so a scan lasts at least two
            // seconds even with no appointments.
            Thread.Sleep(1000);

            List<ConferenceBridge> bridges = new List<ConferenceBridge>();
            if ((!worker.CancellationPending) && (conferenceMap.Values != null) && (conferenceMap.Values.Count > 0))
            {
                int index = 0;
                // Hashtable enumeration order is not defined, so the numbering of bridge
                // descriptions does not follow calendar order. For example, an element with two
                // access numbers becomes a bridge whose numbers are labelled with the format
                // applied to 1 and 2; its description uses the running index.
                foreach (ConferenceConfigurationElement configElement in conferenceMap.Values)
                {
                    List<AccessNumber> accessNumbers = new List<AccessNumber>();
                    for (int i = 0; i < configElement.AccessNumber.Count; i++)
                    {
                        accessNumbers.Add(new AccessNumber(CleanAccessNumber(configElement.AccessNumber[i]), string.Format(VALTETIA.Languages.Properties.Resources.AccessNumberCountFormat, (i + 1).ToString()), false));
                    }
                    
                    bridges.Add(new ConferenceBridge(string.Format(VALTETIA.Languages.Properties.Resources.defaultBridgeDescriptionFormat, (++index).ToString()), configElement.Passcode, accessNumbers, configElement.Url, configElement.Hostcode, null, false));
                }
            }
            // A cancelled or empty scan still returns a configuration, just with no bridges.
            confConfig = new ConferenceConfiguration(bridges);

            Thread.Sleep(1000);

            return confConfig;
        }

        //--------------------------------------------------------------------------------------------------
        private static string CleanAccessNumber(string accessNumber)
        {
            // Removes every "tel:" occurrence, so "tel:+15550100" becomes "+15550100"; null or
            // empty input is returned unchanged.
            string cleanAccessNumber = accessNumber;
            if (!string.IsNullOrEmpty(accessNumber))
            {
                cleanAccessNumber = accessNumber.Replace("tel:", string.Empty);
            }

            return cleanAccessNumber;
        }

        //--------------------------------------------------------------------------------------------------
        private Hashtable BuildConferenceMapFromCalendar(BackgroundWorker worker)
        {
            Hashtable hashList = new Hashtable();

            // open calendar
            Microsoft.Office.Interop.Outlook.Application app = null;
            Microsoft.Office.Interop.Outlook.Items outlookItems = null;

            try
            {
                // Uses the host's Outlook instance when one was given and otherwise starts a new
                // Outlook application; Restrict narrows the calendar items to SearchFilter's
                // window. Any failure here is logged as a warning and leaves the map empty.
                app = outlookApplication ?? new Microsoft.Office.Interop.Outlook.Application() as Microsoft.Office.Interop.Outlook.Application;
                outlookItems = app.Session.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderCalendar).Items;
                outlookItems = outlookItems.Restrict(SearchFilter);

            }
            catch (Exception exc)
            {
                logger.Warn("Failed to connect to outlook", exc);
            }

            // Cancellation is checked once before the loop; after that, every item is processed
            // even if a cancel request arrives.
            if ((!worker.CancellationPending) && (null != outlookItems) && (null != app))
            {
                foreach (object o in outlookItems)
            {
                    this.BuildConferenceMapForCalenderAppointmentItem(hashList, app, o);
                }
            }

            return hashList;
        }

        private void BuildConferenceMapForCalenderAppointmentItem(Hashtable conferenceMap, Microsoft.Office.Interop.Outlook.Application app, object o)
        {
            // Only appointments the current user sent are used. The first conference contact's Uri
            // must split on commas into exactly two parts, number and passcode;
            // "tel:+15550100,123456" gives passcode 123456, and a Uri without a passcode is
            // skipped. A new passcode creates an entry, and a known one is merged into its entry.
            if (o is Microsoft.Office.Interop.Outlook.AppointmentItem)
            {
                Microsoft.Office.Interop.Outlook.AppointmentItem ai = o as Microsoft.Office.Interop.Outlook.AppointmentItem;
                try
                {
                    if (OutlookAddinCommon.IsSenderCurrentUser(ai, app))
                    {
                        // find conference data in the meeting request
                        CollaborationItem confItem = CollaborationItem.FindCollaborationDetails(ai, false);
                        if ((confItem != null) && (confItem.ConferenceParty != null) && (confItem.ConferenceParty.Contacts.Count > 0))
                        {
                            string[] uri = confItem.ConferenceParty.Contacts[0].Uri.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            if (uri.Length == 2)
                            {
                                string passcode = uri[1];
                                if (!conferenceMap.ContainsKey(passcode))
                                {
                                    this.UpdateConferenceMapWithoutPasscode(conferenceMap, ai, confItem, passcode);
                                }
                                else
                                {
                                    this.UpdateConferenceMapWithPasscode(conferenceMap, ai, confItem, passcode);
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    // A failure on one appointment is logged with its start date and location, and
                    // the scan moves on to the next appointment.
                    logger.Warn("Failed to parse location:" + ai.Start.ToShortDateString() + "--" + ai.Location, exc);
                }
            }
        }

        private void UpdateConferenceMapWithPasscode(Hashtable conferenceMap, Microsoft.Office.Interop.Outlook.AppointmentItem ai, CollaborationItem confItem, string passcode)
        {
            // Each contact adds the part of its Uri before the first comma, unless exactly that
            // string is already stored.
            ConferenceConfigurationElement configElement = conferenceMap[passcode] as ConferenceConfigurationElement;
            if (configElement != null)
            {
                // update access numbers
                foreach (ContactNumber contact in confItem.ConferenceParty.Contacts)
                {
                    string number = contact.Uri.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries)[0];
                    if (!configElement.AccessNumber.Contains(number))
                    {
                        configElement.AccessNumber.Add(number);
                    }
                }

                // update URL if we have it
                if (!string.IsNullOrEmpty(confItem.WebCollaborationUrl))
                {
                    // The URL, like the hostcode below, is replaced when none is stored yet or
                    // when this appointment starts later than LastUsed, so the latest meeting
                    // wins. For example, a stored LastUsed at day 3 and an appointment at day 5
                    // replace the URL.
                    if (string.IsNullOrEmpty(configElement.Url) || (ai.Start.CompareTo(configElement.LastUsed) > 0))
                    {
                        configElement.Url = confItem.WebCollaborationUrl;
                    }
                }

                // update hostcode if found
                string hostcode = FindHostCode(ai.Location);
                if (!string.IsNullOrEmpty(hostcode))
                {
                    if (string.IsNullOrEmpty(configElement.Hostcode) || (ai.Start.CompareTo(configElement.LastUsed) > 0))
                    {
                        configElement.Hostcode = hostcode;
                    }
                }

                // LastUsed moves forward only after the URL and hostcode checks. If it moved
                // first, the current appointment would never count as later.
                configElement.Count++;
                if (ai.Start.CompareTo(configElement.LastUsed) > 0)
                {
                    configElement.LastUsed = ai.Start;
                }
            }
        }

        private void UpdateConferenceMapWithoutPasscode(Hashtable conferenceMap, Microsoft.Office.Interop.Outlook.AppointmentItem ai, CollaborationItem confItem, string passcode)
        {
            // new passcode so add this access and URL details
            ConferenceConfigurationElement configElement = new ConferenceConfigurationElement(passcode);
            // LastUsed takes the appointment's start, replacing the constructor's current time.
            // The access numbers from this first appointment are added without a duplicate check.
            configElement.Count = 1;
            configElement.LastUsed = ai.Start;
            foreach (ContactNumber contact in confItem.ConferenceParty.Contacts)
            {
                configElement.AccessNumber.Add(contact.Uri.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries)[0]);
            }

            if (!string.IsNullOrEmpty(confItem.WebCollaborationUrl))
            {
                configElement.Url = confItem.WebCollaborationUrl;
            }

            // May be an empty string when no hostcode is found, which the merge step treats as
            // missing.
            configElement.Hostcode = FindHostCode(ai.Location);

            conferenceMap.Add(passcode, configElement);
        }

        //--------------------------------------------------------------------------------------------------
        private string FindHostCode(string text)
        {
            string hostcode = string.Empty;
            
            if (!string.IsNullOrEmpty(text))
            {
                // The first search uses the Outlook locale; if it finds nothing and that locale's
                // country code is not 1, the search is repeated with country code 1. Only the
                // first match is used, and its CallElement must split on commas into exactly two
                // parts, the second being the hostcode. "tel:+15550100,4321" yields 4321; anything
                // else yields an empty string.
                OutlookLocale locale = new OutlookLocale();
                string tokenList = string.Format("({0})", ConferencePasscode.BuildConferencePasscodeTokenList("hostcodeTokens"));
                List<MatchedElement> parse = MatchedElement.FindElements(text, new MatchingProperties(locale, false, true, tokenList));
                if ((parse.Count == 0) && (locale.CountryCode != "1"))
                {
                    // try USA for now
                    locale = new OutlookLocale("1");
                    parse = MatchedElement.FindElements(text, new MatchingProperties(locale, false, true, tokenList));
                }

                if (parse.Count > 0)
                {
                    string[] values = parse[0].CallElement.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    // skip tel:hostcode
                    if (2 == values.Length)
                    {
                        hostcode = values[1];
                    }
                }
            }

            return hostcode;
        }
        
        #endregion

        /// <summary>
        /// Called when [help button clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void OnHelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Handles the KeyDown event of the wizardSteps control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void wizardSteps_KeyDown(object sender, KeyEventArgs e)
        {
            // Right and Left mirror Next and Previous but set the flags that make CurrentPage
            // offset the tab index; other keys are ignored. The flags stay set until a Next or
            // Previous click clears them.
            if (e.KeyCode == Keys.Right)
            {
                this.IsNavigationKeyPress = true;
                this.IsLeftNavigationKeyPress = false;
                this.ManageWizardPagesMovingForward(sender, e);
            }
            else if (e.KeyCode == Keys.Left)
            {
                this.IsNavigationKeyPress = true;
                this.IsLeftNavigationKeyPress = true;
                this.ManageWizardPagesMovingBackward(sender, e);
            }

        }
        #endregion
    }
}
