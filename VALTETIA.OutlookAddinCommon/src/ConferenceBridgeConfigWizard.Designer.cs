namespace VALTETIA.OutlookAddinCommon
{
    partial class ConferenceBridgeConfigWizard
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ConferenceBridgeConfigWizard ) );
            this.confDataErrorProvider = new System.Windows.Forms.ErrorProvider( this.components );
            this.calendarDataScanner = new System.ComponentModel.BackgroundWorker();
            this.wizardToolTip = new System.Windows.Forms.ToolTip( this.components );
            this.btNext = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.exTableLayoutPanel1 = new VALTETIA.UserControls.ExTableLayoutPanel();
            this.btPrevious = new System.Windows.Forms.Button();
            this.btFinish = new System.Windows.Forms.Button();
            this.wizardSteps = new VALTETIA.UserControls.WizardPages();
            this.stepAudioBridgeDetails = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelDefaultAccessNumber = new System.Windows.Forms.Label();
            this.comboBoxDefaultAccessNumbers = new System.Windows.Forms.ComboBox();
            this.tlpPasscodes = new System.Windows.Forms.TableLayoutPanel();
            this.tbParticipantPasscode = new System.Windows.Forms.TextBox();
            this.tbModeratorPasscode = new System.Windows.Forms.TextBox();
            this.labelParticipantPasscode = new System.Windows.Forms.Label();
            this.labelModeratorPasscode = new System.Windows.Forms.Label();
            this.gpAccessNumbers = new System.Windows.Forms.GroupBox();
            this.tplBridgeActions = new VALTETIA.UserControls.ExTableLayoutPanel();
            this.btAccessNumberAdd = new System.Windows.Forms.Button();
            this.btAccessNumberModify = new System.Windows.Forms.Button();
            this.btAccessNumberDelete = new System.Windows.Forms.Button();
            this.lvAccessNumbers = new System.Windows.Forms.ListView();
            this.headerBridgeDescription = new System.Windows.Forms.ColumnHeader();
            this.headerBridgeNumber = new System.Windows.Forms.ColumnHeader();
            this.panel2 = new System.Windows.Forms.Panel();
            this.descriptionAudioBridgeDetails = new System.Windows.Forms.Label();
            this.titleAudioBridgeDetails = new System.Windows.Forms.Label();
            this.stepWebCollaborationDetails = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.exTableLayoutPanel2 = new VALTETIA.UserControls.ExTableLayoutPanel();
            this.tbParticipantUrl = new VALTETIA.UserControls.CueTextBox();
            this.btTestParticipantUrl = new System.Windows.Forms.Button();
            this.exTableLayoutPanel3 = new VALTETIA.UserControls.ExTableLayoutPanel();
            this.tbModeratorUrl = new VALTETIA.UserControls.CueTextBox();
            this.btTestModeratorUrl = new System.Windows.Forms.Button();
            this.labelParticipantUrl = new System.Windows.Forms.Label();
            this.labelModeratorUrl = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.descriptionWebCollaboration = new System.Windows.Forms.Label();
            this.titleWebCollaboration = new System.Windows.Forms.Label();
            ( (System.ComponentModel.ISupportInitialize) ( this.confDataErrorProvider ) ).BeginInit();
            this.exTableLayoutPanel1.SuspendLayout();
            this.wizardSteps.SuspendLayout();
            this.stepAudioBridgeDetails.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tlpPasscodes.SuspendLayout();
            this.gpAccessNumbers.SuspendLayout();
            this.tplBridgeActions.SuspendLayout();
            this.panel2.SuspendLayout();
            this.stepWebCollaborationDetails.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.exTableLayoutPanel2.SuspendLayout();
            this.exTableLayoutPanel3.SuspendLayout();
            this.panel3.SuspendLayout();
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
            this.btNext.Font = new System.Drawing.Font( "Arial", 8.25F );
            this.btNext.Location = new System.Drawing.Point( 139, 3 );
            this.btNext.MaximumSize = new System.Drawing.Size( 130, 0 );
            this.btNext.MinimumSize = new System.Drawing.Size( 75, 0 );
            this.btNext.Name = "btNext";
            this.btNext.Size = new System.Drawing.Size( 103, 24 );
            this.btNext.TabIndex = 0;
            this.btNext.Text = "xxxxx Next XXXX";
            this.btNext.UseVisualStyleBackColor = true;
            this.btNext.Click += new System.EventHandler( this.OnNextClick );
            // 
            // btCancel
            // 
            this.btCancel.AutoSize = true;
            this.btCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Font = new System.Drawing.Font( "Arial", 8.25F );
            this.btCancel.Location = new System.Drawing.Point( 363, 3 );
            this.btCancel.MaximumSize = new System.Drawing.Size( 130, 0 );
            this.btCancel.MinimumSize = new System.Drawing.Size( 75, 0 );
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size( 108, 24 );
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "xxxx Cancel XXXX";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler( this.OnCancelClick );
            // 
            // exTableLayoutPanel1
            // 
            this.exTableLayoutPanel1.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.exTableLayoutPanel1.AutoSize = true;
            this.exTableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.exTableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.exTableLayoutPanel1.ColumnCount = 4;
            this.exTableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.exTableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.exTableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.exTableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.exTableLayoutPanel1.Controls.Add( this.btPrevious, 0, 0 );
            this.exTableLayoutPanel1.Controls.Add( this.btNext, 1, 0 );
            this.exTableLayoutPanel1.Controls.Add( this.btFinish, 2, 0 );
            this.exTableLayoutPanel1.Controls.Add( this.btCancel, 3, 0 );
            this.exTableLayoutPanel1.Location = new System.Drawing.Point( 61, 383 );
            this.exTableLayoutPanel1.MaximumSize = new System.Drawing.Size( 540, 0 );
            this.exTableLayoutPanel1.Name = "exTableLayoutPanel1";
            this.exTableLayoutPanel1.RowCount = 1;
            this.exTableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.exTableLayoutPanel1.Size = new System.Drawing.Size( 474, 30 );
            this.exTableLayoutPanel1.TabIndex = 10;
            // 
            // btPrevious
            // 
            this.btPrevious.AutoSize = true;
            this.btPrevious.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btPrevious.Font = new System.Drawing.Font( "Arial", 8.25F );
            this.btPrevious.Location = new System.Drawing.Point( 3, 3 );
            this.btPrevious.MaximumSize = new System.Drawing.Size( 130, 0 );
            this.btPrevious.MinimumSize = new System.Drawing.Size( 75, 0 );
            this.btPrevious.Name = "btPrevious";
            this.btPrevious.Size = new System.Drawing.Size( 130, 24 );
            this.btPrevious.TabIndex = 3;
            this.btPrevious.Text = "xxxxx Previous XXXXX";
            this.btPrevious.UseVisualStyleBackColor = true;
            this.btPrevious.Click += new System.EventHandler( this.OnPreviousClick );
            // 
            // btFinish
            // 
            this.btFinish.AutoSize = true;
            this.btFinish.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btFinish.Font = new System.Drawing.Font( "Arial", 8.25F );
            this.btFinish.Location = new System.Drawing.Point( 248, 3 );
            this.btFinish.MaximumSize = new System.Drawing.Size( 130, 0 );
            this.btFinish.MinimumSize = new System.Drawing.Size( 75, 0 );
            this.btFinish.Name = "btFinish";
            this.btFinish.Size = new System.Drawing.Size( 109, 24 );
            this.btFinish.TabIndex = 0;
            this.btFinish.Text = "xxxxx Finish XXXX";
            this.btFinish.UseVisualStyleBackColor = true;
            this.btFinish.Click += new System.EventHandler( this.OnFinishClick );
            // 
            // wizardSteps
            // 
            this.wizardSteps.Controls.Add( this.stepAudioBridgeDetails );
            this.wizardSteps.Controls.Add( this.stepWebCollaborationDetails );
            this.wizardSteps.Dock = System.Windows.Forms.DockStyle.Top;
            this.wizardSteps.Location = new System.Drawing.Point( 0, 0 );
            this.wizardSteps.Name = "wizardSteps";
            this.wizardSteps.Padding = new System.Drawing.Point( 0, 0 );
            this.wizardSteps.SelectedIndex = 0;
            this.wizardSteps.Size = new System.Drawing.Size( 539, 377 );
            this.wizardSteps.TabIndex = 0;
            // 
            // stepAudioBridgeDetails
            // 
            this.stepAudioBridgeDetails.BackColor = System.Drawing.SystemColors.Control;
            this.stepAudioBridgeDetails.Controls.Add( this.tableLayoutPanel2 );
            this.stepAudioBridgeDetails.Controls.Add( this.tlpPasscodes );
            this.stepAudioBridgeDetails.Controls.Add( this.gpAccessNumbers );
            this.stepAudioBridgeDetails.Controls.Add( this.panel2 );
            this.stepAudioBridgeDetails.Location = new System.Drawing.Point( 4, 22 );
            this.stepAudioBridgeDetails.Name = "stepAudioBridgeDetails";
            this.stepAudioBridgeDetails.Padding = new System.Windows.Forms.Padding( 3 );
            this.stepAudioBridgeDetails.Size = new System.Drawing.Size( 531, 351 );
            this.stepAudioBridgeDetails.TabIndex = 2;
            this.stepAudioBridgeDetails.Text = "Audio Bridge Details";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tableLayoutPanel2.Controls.Add( this.tbDescription, 0, 1 );
            this.tableLayoutPanel2.Controls.Add( this.labelDescription, 0, 0 );
            this.tableLayoutPanel2.Controls.Add( this.labelDefaultAccessNumber, 1, 0 );
            this.tableLayoutPanel2.Controls.Add( this.comboBoxDefaultAccessNumbers, 1, 1 );
            this.tableLayoutPanel2.Location = new System.Drawing.Point( 11, 79 );
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel2.Size = new System.Drawing.Size( 508, 49 );
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // tbDescription
            // 
            this.tbDescription.Dock = System.Windows.Forms.DockStyle.Left;
            this.tbDescription.Location = new System.Drawing.Point( 3, 25 );
            this.tbDescription.MaxLength = 20;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new System.Drawing.Size( 200, 20 );
            this.tbDescription.TabIndex = 1;
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelDescription.Location = new System.Drawing.Point( 3, 9 );
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size( 248, 13 );
            this.labelDescription.TabIndex = 0;
            this.labelDescription.Text = "label1";
            // 
            // labelDefaultAccessNumber
            // 
            this.labelDefaultAccessNumber.AutoSize = true;
            this.labelDefaultAccessNumber.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelDefaultAccessNumber.Location = new System.Drawing.Point( 257, 9 );
            this.labelDefaultAccessNumber.Name = "labelDefaultAccessNumber";
            this.labelDefaultAccessNumber.Size = new System.Drawing.Size( 248, 13 );
            this.labelDefaultAccessNumber.TabIndex = 2;
            this.labelDefaultAccessNumber.Text = "label1";
            // 
            // comboBoxDefaultAccessNumbers
            // 
            this.comboBoxDefaultAccessNumbers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultAccessNumbers.FormattingEnabled = true;
            this.comboBoxDefaultAccessNumbers.Location = new System.Drawing.Point( 257, 25 );
            this.comboBoxDefaultAccessNumbers.Name = "comboBoxDefaultAccessNumbers";
            this.comboBoxDefaultAccessNumbers.Size = new System.Drawing.Size( 248, 21 );
            this.comboBoxDefaultAccessNumbers.TabIndex = 3;
            // 
            // tlpPasscodes
            // 
            this.tlpPasscodes.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.tlpPasscodes.ColumnCount = 2;
            this.tlpPasscodes.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpPasscodes.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpPasscodes.Controls.Add( this.tbParticipantPasscode, 0, 1 );
            this.tlpPasscodes.Controls.Add( this.tbModeratorPasscode, 1, 1 );
            this.tlpPasscodes.Controls.Add( this.labelParticipantPasscode, 0, 0 );
            this.tlpPasscodes.Controls.Add( this.labelModeratorPasscode, 1, 0 );
            this.tlpPasscodes.Location = new System.Drawing.Point( 11, 294 );
            this.tlpPasscodes.Name = "tlpPasscodes";
            this.tlpPasscodes.RowCount = 2;
            this.tlpPasscodes.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpPasscodes.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tlpPasscodes.Size = new System.Drawing.Size( 508, 53 );
            this.tlpPasscodes.TabIndex = 2;
            // 
            // tbParticipantPasscode
            // 
            this.tbParticipantPasscode.Dock = System.Windows.Forms.DockStyle.Left;
            this.tbParticipantPasscode.Location = new System.Drawing.Point( 3, 29 );
            this.tbParticipantPasscode.Name = "tbParticipantPasscode";
            this.tbParticipantPasscode.Size = new System.Drawing.Size( 200, 20 );
            this.tbParticipantPasscode.TabIndex = 1;
            // 
            // tbModeratorPasscode
            // 
            this.tbModeratorPasscode.Location = new System.Drawing.Point( 257, 29 );
            this.tbModeratorPasscode.Name = "tbModeratorPasscode";
            this.tbModeratorPasscode.Size = new System.Drawing.Size( 200, 20 );
            this.tbModeratorPasscode.TabIndex = 3;
            // 
            // labelParticipantPasscode
            // 
            this.labelParticipantPasscode.AutoSize = true;
            this.labelParticipantPasscode.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelParticipantPasscode.Location = new System.Drawing.Point( 3, 13 );
            this.labelParticipantPasscode.Name = "labelParticipantPasscode";
            this.labelParticipantPasscode.Size = new System.Drawing.Size( 248, 13 );
            this.labelParticipantPasscode.TabIndex = 0;
            this.labelParticipantPasscode.Text = "label1";
            // 
            // labelModeratorPasscode
            // 
            this.labelModeratorPasscode.AutoSize = true;
            this.labelModeratorPasscode.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelModeratorPasscode.Location = new System.Drawing.Point( 257, 13 );
            this.labelModeratorPasscode.Name = "labelModeratorPasscode";
            this.labelModeratorPasscode.Size = new System.Drawing.Size( 248, 13 );
            this.labelModeratorPasscode.TabIndex = 2;
            this.labelModeratorPasscode.Text = "label2";
            // 
            // gpAccessNumbers
            // 
            this.gpAccessNumbers.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.gpAccessNumbers.Controls.Add( this.tplBridgeActions );
            this.gpAccessNumbers.Controls.Add( this.lvAccessNumbers );
            this.gpAccessNumbers.Location = new System.Drawing.Point( 5, 132 );
            this.gpAccessNumbers.Name = "gpAccessNumbers";
            this.gpAccessNumbers.Size = new System.Drawing.Size( 520, 156 );
            this.gpAccessNumbers.TabIndex = 1;
            this.gpAccessNumbers.TabStop = false;
            this.gpAccessNumbers.Text = "Conference Bridge Phone Number(s)";
            // 
            // tplBridgeActions
            // 
            this.tplBridgeActions.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.tplBridgeActions.AutoSize = true;
            this.tplBridgeActions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tplBridgeActions.BackColor = System.Drawing.Color.Transparent;
            this.tplBridgeActions.ColumnCount = 3;
            this.tplBridgeActions.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.tplBridgeActions.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.tplBridgeActions.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.tplBridgeActions.Controls.Add( this.btAccessNumberAdd, 0, 0 );
            this.tplBridgeActions.Controls.Add( this.btAccessNumberModify, 1, 0 );
            this.tplBridgeActions.Controls.Add( this.btAccessNumberDelete, 2, 0 );
            this.tplBridgeActions.Location = new System.Drawing.Point( 196, 121 );
            this.tplBridgeActions.MaximumSize = new System.Drawing.Size( 500, 0 );
            this.tplBridgeActions.Name = "tplBridgeActions";
            this.tplBridgeActions.RowCount = 1;
            this.tplBridgeActions.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tplBridgeActions.Size = new System.Drawing.Size( 318, 30 );
            this.tplBridgeActions.TabIndex = 1;
            // 
            // btAccessNumberAdd
            // 
            this.btAccessNumberAdd.AutoSize = true;
            this.btAccessNumberAdd.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btAccessNumberAdd.Font = new System.Drawing.Font( "Arial", 8.25F );
            this.btAccessNumberAdd.Location = new System.Drawing.Point( 3, 3 );
            this.btAccessNumberAdd.MaximumSize = new System.Drawing.Size( 130, 0 );
            this.btAccessNumberAdd.MinimumSize = new System.Drawing.Size( 75, 0 );
            this.btAccessNumberAdd.Name = "btAccessNumberAdd";
            this.btAccessNumberAdd.Size = new System.Drawing.Size( 102, 24 );
            this.btAccessNumberAdd.TabIndex = 0;
            this.btAccessNumberAdd.Text = "xxxxx Add xxxxx";
            this.btAccessNumberAdd.UseVisualStyleBackColor = true;
            this.btAccessNumberAdd.Click += new System.EventHandler( this.OnAccessNumberAddClick );
            // 
            // btAccessNumberModify
            // 
            this.btAccessNumberModify.AutoSize = true;
            this.btAccessNumberModify.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btAccessNumberModify.Font = new System.Drawing.Font( "Arial", 8.25F );
            this.btAccessNumberModify.Location = new System.Drawing.Point( 111, 3 );
            this.btAccessNumberModify.MaximumSize = new System.Drawing.Size( 130, 0 );
            this.btAccessNumberModify.MinimumSize = new System.Drawing.Size( 75, 0 );
            this.btAccessNumberModify.Name = "btAccessNumberModify";
            this.btAccessNumberModify.Size = new System.Drawing.Size( 100, 24 );
            this.btAccessNumberModify.TabIndex = 1;
            this.btAccessNumberModify.Text = "xxxxModify xxxx";
            this.btAccessNumberModify.UseVisualStyleBackColor = true;
            this.btAccessNumberModify.Click += new System.EventHandler( this.OnAccessNumberModifyClick );
            // 
            // btAccessNumberDelete
            // 
            this.btAccessNumberDelete.AutoSize = true;
            this.btAccessNumberDelete.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btAccessNumberDelete.Font = new System.Drawing.Font( "Arial", 8.25F );
            this.btAccessNumberDelete.Location = new System.Drawing.Point( 217, 3 );
            this.btAccessNumberDelete.MaximumSize = new System.Drawing.Size( 130, 0 );
            this.btAccessNumberDelete.MinimumSize = new System.Drawing.Size( 75, 0 );
            this.btAccessNumberDelete.Name = "btAccessNumberDelete";
            this.btAccessNumberDelete.Size = new System.Drawing.Size( 98, 24 );
            this.btAccessNumberDelete.TabIndex = 2;
            this.btAccessNumberDelete.Text = "xxxxDelete xxxx";
            this.btAccessNumberDelete.UseVisualStyleBackColor = true;
            this.btAccessNumberDelete.Click += new System.EventHandler( this.OnAccessNumberDeleteClick );
            // 
            // lvAccessNumbers
            // 
            this.lvAccessNumbers.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvAccessNumbers.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.headerBridgeDescription,
            this.headerBridgeNumber} );
            this.lvAccessNumbers.FullRowSelect = true;
            this.lvAccessNumbers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvAccessNumbers.Location = new System.Drawing.Point( 9, 19 );
            this.lvAccessNumbers.MultiSelect = false;
            this.lvAccessNumbers.Name = "lvAccessNumbers";
            this.lvAccessNumbers.Size = new System.Drawing.Size( 503, 98 );
            this.lvAccessNumbers.TabIndex = 0;
            this.lvAccessNumbers.UseCompatibleStateImageBehavior = false;
            this.lvAccessNumbers.View = System.Windows.Forms.View.Details;
            // 
            // headerBridgeDescription
            // 
            this.headerBridgeDescription.Text = "xxx Description xxx";
            this.headerBridgeDescription.Width = 186;
            // 
            // headerBridgeNumber
            // 
            this.headerBridgeNumber.Text = "xxx Number xxx";
            this.headerBridgeNumber.Width = 273;
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add( this.descriptionAudioBridgeDetails );
            this.panel2.Controls.Add( this.titleAudioBridgeDetails );
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point( 3, 3 );
            this.panel2.MinimumSize = new System.Drawing.Size( 525, 70 );
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size( 525, 70 );
            this.panel2.TabIndex = 2;
            // 
            // descriptionAudioBridgeDetails
            // 
            this.descriptionAudioBridgeDetails.AutoSize = true;
            this.descriptionAudioBridgeDetails.Location = new System.Drawing.Point( 20, 28 );
            this.descriptionAudioBridgeDetails.MaximumSize = new System.Drawing.Size( 500, 100 );
            this.descriptionAudioBridgeDetails.Name = "descriptionAudioBridgeDetails";
            this.descriptionAudioBridgeDetails.Size = new System.Drawing.Size( 477, 26 );
            this.descriptionAudioBridgeDetails.TabIndex = 2;
            this.descriptionAudioBridgeDetails.Text = "Enter your audio bridge details to include when sending meeting requests. The moderator passcode allows you to host conferences with a single click. It is never shared with others.";
            // 
            // titleAudioBridgeDetails
            // 
            this.titleAudioBridgeDetails.AutoSize = true;
            this.titleAudioBridgeDetails.Font = new System.Drawing.Font( "Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.titleAudioBridgeDetails.Location = new System.Drawing.Point( 6, 4 );
            this.titleAudioBridgeDetails.Name = "titleAudioBridgeDetails";
            this.titleAudioBridgeDetails.Size = new System.Drawing.Size( 54, 19 );
            this.titleAudioBridgeDetails.TabIndex = 1;
            this.titleAudioBridgeDetails.Text = "label2";
            // 
            // stepWebCollaborationDetails
            // 
            this.stepWebCollaborationDetails.BackColor = System.Drawing.SystemColors.Control;
            this.stepWebCollaborationDetails.Controls.Add( this.tableLayoutPanel1 );
            this.stepWebCollaborationDetails.Controls.Add( this.panel3 );
            this.stepWebCollaborationDetails.Location = new System.Drawing.Point( 4, 22 );
            this.stepWebCollaborationDetails.Name = "stepWebCollaborationDetails";
            this.stepWebCollaborationDetails.Padding = new System.Windows.Forms.Padding( 3 );
            this.stepWebCollaborationDetails.Size = new System.Drawing.Size( 531, 351 );
            this.stepWebCollaborationDetails.TabIndex = 3;
            this.stepWebCollaborationDetails.Text = "Web Collaboration Details";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.tableLayoutPanel1.Controls.Add( this.exTableLayoutPanel2, 0, 1 );
            this.tableLayoutPanel1.Controls.Add( this.exTableLayoutPanel3, 0, 3 );
            this.tableLayoutPanel1.Controls.Add( this.labelParticipantUrl, 0, 0 );
            this.tableLayoutPanel1.Controls.Add( this.labelModeratorUrl, 0, 2 );
            this.tableLayoutPanel1.Location = new System.Drawing.Point( 6, 111 );
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50.00001F ) );
            this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel1.Size = new System.Drawing.Size( 519, 101 );
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // exTableLayoutPanel2
            // 
            this.exTableLayoutPanel2.ColumnCount = 2;
            this.exTableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.exTableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.exTableLayoutPanel2.Controls.Add( this.tbParticipantUrl, 0, 0 );
            this.exTableLayoutPanel2.Controls.Add( this.btTestParticipantUrl, 1, 0 );
            this.exTableLayoutPanel2.Location = new System.Drawing.Point( 3, 17 );
            this.exTableLayoutPanel2.Name = "exTableLayoutPanel2";
            this.exTableLayoutPanel2.RowCount = 1;
            this.exTableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.exTableLayoutPanel2.Size = new System.Drawing.Size( 508, 30 );
            this.exTableLayoutPanel2.TabIndex = 6;
            // 
            // tbParticipantUrl
            // 
            this.tbParticipantUrl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tbParticipantUrl.Location = new System.Drawing.Point( 3, 5 );
            this.tbParticipantUrl.Name = "tbParticipantUrl";
            this.tbParticipantUrl.Size = new System.Drawing.Size( 380, 20 );
            this.tbParticipantUrl.TabIndex = 6;
            // 
            // btTestParticipantUrl
            // 
            this.btTestParticipantUrl.AutoSize = true;
            this.btTestParticipantUrl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btTestParticipantUrl.Font = new System.Drawing.Font( "Arial", 8.25F );
            this.btTestParticipantUrl.Location = new System.Drawing.Point( 397, 3 );
            this.btTestParticipantUrl.MaximumSize = new System.Drawing.Size( 130, 0 );
            this.btTestParticipantUrl.MinimumSize = new System.Drawing.Size( 75, 0 );
            this.btTestParticipantUrl.Name = "btTestParticipantUrl";
            this.btTestParticipantUrl.Size = new System.Drawing.Size( 108, 24 );
            this.btTestParticipantUrl.TabIndex = 7;
            this.btTestParticipantUrl.Text = "xxxxx Test XXXXX";
            this.btTestParticipantUrl.UseVisualStyleBackColor = true;
            this.btTestParticipantUrl.Click += new System.EventHandler( this.OnTestParticipantUrlClick );
            // 
            // exTableLayoutPanel3
            // 
            this.exTableLayoutPanel3.ColumnCount = 2;
            this.exTableLayoutPanel3.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.exTableLayoutPanel3.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.exTableLayoutPanel3.Controls.Add( this.tbModeratorUrl, 0, 0 );
            this.exTableLayoutPanel3.Controls.Add( this.btTestModeratorUrl, 1, 0 );
            this.exTableLayoutPanel3.Location = new System.Drawing.Point( 3, 67 );
            this.exTableLayoutPanel3.Name = "exTableLayoutPanel3";
            this.exTableLayoutPanel3.RowCount = 1;
            this.exTableLayoutPanel3.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.exTableLayoutPanel3.Size = new System.Drawing.Size( 508, 30 );
            this.exTableLayoutPanel3.TabIndex = 7;
            // 
            // tbModeratorUrl
            // 
            this.tbModeratorUrl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tbModeratorUrl.Location = new System.Drawing.Point( 3, 5 );
            this.tbModeratorUrl.Name = "tbModeratorUrl";
            this.tbModeratorUrl.Size = new System.Drawing.Size( 380, 20 );
            this.tbModeratorUrl.TabIndex = 6;
            // 
            // btTestModeratorUrl
            // 
            this.btTestModeratorUrl.AutoSize = true;
            this.btTestModeratorUrl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btTestModeratorUrl.Font = new System.Drawing.Font( "Arial", 8.25F );
            this.btTestModeratorUrl.Location = new System.Drawing.Point( 397, 3 );
            this.btTestModeratorUrl.MaximumSize = new System.Drawing.Size( 130, 0 );
            this.btTestModeratorUrl.MinimumSize = new System.Drawing.Size( 75, 0 );
            this.btTestModeratorUrl.Name = "btTestModeratorUrl";
            this.btTestModeratorUrl.Size = new System.Drawing.Size( 108, 24 );
            this.btTestModeratorUrl.TabIndex = 7;
            this.btTestModeratorUrl.Text = "xxxxx Test XXXXX";
            this.btTestModeratorUrl.UseVisualStyleBackColor = true;
            this.btTestModeratorUrl.Click += new System.EventHandler( this.OnTestModeratorUrlClick );
            // 
            // labelParticipantUrl
            // 
            this.labelParticipantUrl.AutoSize = true;
            this.labelParticipantUrl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelParticipantUrl.Location = new System.Drawing.Point( 3, 1 );
            this.labelParticipantUrl.Name = "labelParticipantUrl";
            this.labelParticipantUrl.Size = new System.Drawing.Size( 513, 13 );
            this.labelParticipantUrl.TabIndex = 3;
            this.labelParticipantUrl.Text = "label1";
            // 
            // labelModeratorUrl
            // 
            this.labelModeratorUrl.AutoSize = true;
            this.labelModeratorUrl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelModeratorUrl.Location = new System.Drawing.Point( 3, 51 );
            this.labelModeratorUrl.Name = "labelModeratorUrl";
            this.labelModeratorUrl.Size = new System.Drawing.Size( 513, 13 );
            this.labelModeratorUrl.TabIndex = 4;
            this.labelModeratorUrl.Text = "label1";
            // 
            // panel3
            // 
            this.panel3.AutoSize = true;
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add( this.descriptionWebCollaboration );
            this.panel3.Controls.Add( this.titleWebCollaboration );
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point( 3, 3 );
            this.panel3.MinimumSize = new System.Drawing.Size( 525, 70 );
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size( 525, 70 );
            this.panel3.TabIndex = 0;
            // 
            // descriptionWebCollaboration
            // 
            this.descriptionWebCollaboration.AutoSize = true;
            this.descriptionWebCollaboration.Location = new System.Drawing.Point( 20, 28 );
            this.descriptionWebCollaboration.MaximumSize = new System.Drawing.Size( 500, 100 );
            this.descriptionWebCollaboration.Name = "descriptionWebCollaboration";
            this.descriptionWebCollaboration.Size = new System.Drawing.Size( 488, 39 );
            this.descriptionWebCollaboration.TabIndex = 1;
            this.descriptionWebCollaboration.Text = resources.GetString( "descriptionWebCollaboration.Text" );
            // 
            // titleWebCollaboration
            // 
            this.titleWebCollaboration.AutoSize = true;
            this.titleWebCollaboration.Font = new System.Drawing.Font( "Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.titleWebCollaboration.Location = new System.Drawing.Point( 6, 4 );
            this.titleWebCollaboration.Name = "titleWebCollaboration";
            this.titleWebCollaboration.Size = new System.Drawing.Size( 54, 19 );
            this.titleWebCollaboration.TabIndex = 0;
            this.titleWebCollaboration.Text = "label2";
            // 
            // ConferenceBridgeConfigWizard
            // 
            this.AcceptButton = this.btNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size( 539, 420 );
            this.Controls.Add( this.exTableLayoutPanel1 );
            this.Controls.Add( this.wizardSteps );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.Icon = ( (System.Drawing.Icon) ( resources.GetObject( "$this.Icon" ) ) );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConferenceBridgeConfigWizard";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ConferenceConfigWizard";
            ( (System.ComponentModel.ISupportInitialize) ( this.confDataErrorProvider ) ).EndInit();
            this.exTableLayoutPanel1.ResumeLayout( false );
            this.exTableLayoutPanel1.PerformLayout();
            this.wizardSteps.ResumeLayout( false );
            this.stepAudioBridgeDetails.ResumeLayout( false );
            this.stepAudioBridgeDetails.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout( false );
            this.tableLayoutPanel2.PerformLayout();
            this.tlpPasscodes.ResumeLayout( false );
            this.tlpPasscodes.PerformLayout();
            this.gpAccessNumbers.ResumeLayout( false );
            this.gpAccessNumbers.PerformLayout();
            this.tplBridgeActions.ResumeLayout( false );
            this.tplBridgeActions.PerformLayout();
            this.panel2.ResumeLayout( false );
            this.panel2.PerformLayout();
            this.stepWebCollaborationDetails.ResumeLayout( false );
            this.stepWebCollaborationDetails.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout( false );
            this.tableLayoutPanel1.PerformLayout();
            this.exTableLayoutPanel2.ResumeLayout( false );
            this.exTableLayoutPanel2.PerformLayout();
            this.exTableLayoutPanel3.ResumeLayout( false );
            this.exTableLayoutPanel3.PerformLayout();
            this.panel3.ResumeLayout( false );
            this.panel3.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        private VALTETIA.UserControls.ExTableLayoutPanel exTableLayoutPanel1;
        private System.Windows.Forms.Button btPrevious;
        private System.Windows.Forms.Button btNext;
        private System.Windows.Forms.Button btFinish;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.ErrorProvider confDataErrorProvider;
        private System.ComponentModel.BackgroundWorker calendarDataScanner;
        private System.Windows.Forms.ToolTip wizardToolTip;
        private VALTETIA.UserControls.WizardPages wizardSteps;
        private System.Windows.Forms.TabPage stepAudioBridgeDetails;
        private System.Windows.Forms.TableLayoutPanel tlpPasscodes;
        private System.Windows.Forms.TextBox tbParticipantPasscode;
        private System.Windows.Forms.TextBox tbModeratorPasscode;
        private System.Windows.Forms.Label labelParticipantPasscode;
        private System.Windows.Forms.Label labelModeratorPasscode;
        private System.Windows.Forms.GroupBox gpAccessNumbers;
        private VALTETIA.UserControls.ExTableLayoutPanel tplBridgeActions;
        private System.Windows.Forms.Button btAccessNumberAdd;
        private System.Windows.Forms.Button btAccessNumberModify;
        private System.Windows.Forms.Button btAccessNumberDelete;
        private System.Windows.Forms.ListView lvAccessNumbers;
        private System.Windows.Forms.ColumnHeader headerBridgeDescription;
        private System.Windows.Forms.ColumnHeader headerBridgeNumber;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label descriptionAudioBridgeDetails;
        private System.Windows.Forms.Label titleAudioBridgeDetails;
        private System.Windows.Forms.TabPage stepWebCollaborationDetails;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private VALTETIA.UserControls.ExTableLayoutPanel exTableLayoutPanel2;
        private VALTETIA.UserControls.CueTextBox tbParticipantUrl;
        private System.Windows.Forms.Button btTestParticipantUrl;
        private VALTETIA.UserControls.ExTableLayoutPanel exTableLayoutPanel3;
        private VALTETIA.UserControls.CueTextBox tbModeratorUrl;
        private System.Windows.Forms.Button btTestModeratorUrl;
        private System.Windows.Forms.Label labelParticipantUrl;
        private System.Windows.Forms.Label labelModeratorUrl;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label descriptionWebCollaboration;
        private System.Windows.Forms.Label titleWebCollaboration;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TextBox tbDescription;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelDefaultAccessNumber;
        private System.Windows.Forms.ComboBox comboBoxDefaultAccessNumbers;
    }
}
