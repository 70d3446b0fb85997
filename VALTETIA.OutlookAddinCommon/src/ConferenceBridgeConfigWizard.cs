/*
 * Drives a two-page modal wizard that edits one conference bridge: audio details (description,
 * access-number list, default number, passcodes) on the first page and participant and moderator
 * web links on the second. The constructor's bridge fills the controls, and every edit re-runs
 * UpdateCurrentPage, which validates the visible page, sets error icons through the shared error
 * provider and enables or hides the Previous, Next and Finish buttons. Moving between pages only
 * goes through the CurrentPage setter, which keeps the tab selection, window title and buttons in
 * step. Finish builds a new ConferenceBridge from the controls, with passcodes and URLs cleaned,
 * and exposes it through the ConferenceBridge property with an OK dialog result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using VALTETIA.Languages.Properties;
using VALTETIA.Logging;
using Galdevia.Collaboration.ConferenceBridgeConfiguration;
using VALTETIA.Languages;
using VALTETIA.UserControls;
using System.Text.RegularExpressions;

namespace VALTETIA.OutlookAddinCommon
{
    public partial class ConferenceBridgeConfigWizard : Form
    {
        /// <summary>
        /// The bridge is stored before the controls are built because InitControls reads it to fill
        /// them; a null bridge opens the wizard with empty fields.
        /// </summary>
        public ConferenceBridgeConfigWizard( ConferenceBridge bridge = null )
        {
            ConferenceBridge = bridge;

            InitializeComponent();

            InitControls();
        }

        /// <summary>
        /// Order matters: the language pack is set up before any resource text is read, and the
        /// text-changed handlers are attached before the bridge values are loaded. Loading those
        /// values therefore fires UpdateCurrentPage while CurrentPage still holds its default of 0,
        /// which only hits the switch's default case; assigning AudioBridgeDetail afterwards runs
        /// the real validation and button update.
        /// </summary>
        private void InitControls()
        {
            VALTETIA.Languages.LangUtils.SetupLanguagePack();

            SetDefaultValues();

            lvAccessNumbers.DoubleClick += OnAccessNumberDetailsDoubleClick;
            lvAccessNumbers.SelectedIndexChanged += OnAccessNumberDetailsSelectedIndexChanged;
            tbModeratorPasscode.TextChanged += OnConferenceDetailsTextChanged;
            tbParticipantPasscode.TextChanged += OnConferenceDetailsTextChanged;
            tbDescription.TextChanged += OnConferenceDetailsTextChanged;
            tbModeratorUrl.TextChanged += OnConferenceDetailsTextChanged;
            tbParticipantUrl.TextChanged += OnConferenceDetailsTextChanged;

            UpdateConferenceBridgeDetails();

            CurrentPage = WizardPage.AudioBridgeDetail;

            HelpButtonClicked += OnHelpButtonClicked;

            foreach ( ColumnHeader header in this.lvAccessNumbers.Columns )
            {

                // A width of -2 makes each ListView column size itself to fit its header text.
                header.Width = -2;
            }
        }

        /// <summary>
        /// Replaces every placeholder caption from the designer with localized resource text,
        /// including the cue hints shown in the empty URL boxes.
        /// </summary>
        private void SetDefaultValues()
        {
            titleAudioBridgeDetails.Text = Resources.titleWizardAudioBridgeDetails;
            descriptionAudioBridgeDetails.Text = Resources.descWizardAudioBridgeDetails;

            headerBridgeNumber.Text = Resources.labelBridgeNumber;
            headerBridgeDescription.Text = Resources.labelBridgeDescription;

            labelModeratorPasscode.Text = Resources.labelModeratorPasscode;
            labelParticipantPasscode.Text = Resources.labelParticipantPasscode;
            labelDescription.Text = Resources.labelBridgeDescription;
            labelDefaultAccessNumber.Text = Resources.labelDefaultAccessNumber;

            gpAccessNumbers.Text = Resources.labelConferenceNumbers;
            btAccessNumberAdd.Text = Resources.btnAddBridge;
            btAccessNumberDelete.Text = Resources.btnDeleteBridge;
            btAccessNumberModify.Text = Resources.btnModifyBridge;

            lvAccessNumbers.ShowItemToolTips = true;

            titleWebCollaboration.Text = Resources.titleWizardWebCollaborationDetails;
            descriptionWebCollaboration.Text = Resources.descWizardWebCollaborationDetails;

            labelParticipantUrl.Text = Resources.labelParticipantUrl;
            labelModeratorUrl.Text = Resources.labelModeratorUrl;

            tbModeratorUrl.CueText = Resources.hintModeratorUrl;
            tbParticipantUrl.CueText = Resources.hintParticipantUrl;

            btTestModeratorUrl.Text = Resources.btnTestUrl;
            btTestParticipantUrl.Text = Resources.btnTestUrl;

            wizardToolTip.SetToolTip( btTestModeratorUrl, Resources.tipTestUrl );
            wizardToolTip.SetToolTip( btTestParticipantUrl, Resources.tipTestUrl );

            btPrevious.Text = Resources.btnWizardPrevious;
            btNext.Text = Resources.btnWizardNext;
            btFinish.Text = Resources.btnWizardFinish;
            btCancel.Text = Resources.btnCancel;
        }


        /// <summary>
        /// Copies the bridge's values into the controls. Each access number becomes a list row
        /// (description, then number) and a combo entry. The combo selects the description of the
        /// entry flagged IsDefault, the last such entry if several are flagged, and falls back to
        /// the first entry when none is.
        /// </summary>
        private void UpdateConferenceBridgeDetails()
        {
            if ( ConferenceBridge != null )
            {
                tbDescription.Text = ConferenceBridge.Description;
                tbParticipantPasscode.Text = ConferenceBridge.PassCode;
                tbModeratorPasscode.Text = ConferenceBridge.HostCode;
                tbModeratorUrl.Text = ConferenceBridge.HostWebCollaborationUrl;
                tbParticipantUrl.Text = ConferenceBridge.WebCollaborationUrl;

                lvAccessNumbers.Items.Clear();

                comboBoxDefaultAccessNumbers.Items.Clear();
                comboBoxDefaultAccessNumbers.DisplayMember = "Description";

                foreach ( AccessNumber accessnumber in ConferenceBridge.AccessNumbers )
                {
                    ListViewItem item = new ListViewItem( new string[] { accessnumber.Description, accessnumber.Number }, -1 );
                    item.ToolTipText = Resources.tipEditBridgeDetails;
                    lvAccessNumbers.Items.Add( item );

                    comboBoxDefaultAccessNumbers.Items.Add( accessnumber.Description );
                    if ( accessnumber.IsDefault )
                    {
                        comboBoxDefaultAccessNumbers.SelectedItem = accessnumber.Description;
                    }
                }

                // Covers a bridge with numbers but no default flag, so Finish always has a
                // selected default when the list is non-empty.
                if ( comboBoxDefaultAccessNumbers.Items.Count > 0 && comboBoxDefaultAccessNumbers.SelectedIndex < 0 )
                {
                    comboBoxDefaultAccessNumbers.SelectedIndex = 0;
                }
            }
            else
            {
                tbParticipantPasscode.Text = tbModeratorPasscode.Text = tbModeratorUrl.Text = tbParticipantUrl.Text = string.Empty;
                lvAccessNumbers.Items.Clear();

                comboBoxDefaultAccessNumbers.Items.Clear();
                comboBoxDefaultAccessNumbers.SelectedIndex = -1;
                comboBoxDefaultAccessNumbers.Text = string.Empty;
            }

        }

        /// <summary>
        /// Values start at 1 so they can be shown directly as "page n of 2" in the title and turned
        /// into the zero-based tab index by subtracting one.
        /// </summary>
        private enum WizardPage
        {
            AudioBridgeDetail = 1,
            WebCollaborationDetail = 2
        }

        private WizardPage currentPage;

        /// <summary>
        /// The setter is the single place that switches tabs: AudioBridgeDetail (1) selects tab
        /// index 0, WebCollaborationDetail (2) selects index 1, and the buttons are refreshed for
        /// the new page.
        /// </summary>
        private WizardPage CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                currentPage = value;
                wizardSteps.SelectedIndex = (int) currentPage - 1;
                UpdateCurrentPage();
            }
        }

        /// <summary>
        /// The title gets the page number and the count of enum values, so it reads page 1 or 2 of
        /// 2. On the first page all three checks run, without stopping at the first failure, so
        /// every error icon is refreshed; Next is enabled only if all pass. The second page shows
        /// Finish, enabled only when the URL check passes.
        /// </summary>
        private void UpdateCurrentPage()
        {
            Text = string.Format( Resources.titleConferenceConfigWizard, (int) CurrentPage, Enum.GetValues( typeof( WizardPage ) ).Length );
            switch ( CurrentPage )
            {
                case WizardPage.AudioBridgeDetail:
                    bool valid = true;
                    if ( !ValidateDescription() )
                    {
                        valid = false;
                    }

                    if ( !ValidateAccessNumbers() )
                    {
                        valid = false;
                    }

                    if ( !ValidatePasscodes() )
                    {
                        valid = false;
                    }

                    // Add is disabled once the list reaches the configured maximum; Modify and
                    // Delete need a selected row.
                    btAccessNumberAdd.Enabled = lvAccessNumbers.Items.Count < ConferenceConfiguration.MaxNumberOfAccessNumbers;
                    btAccessNumberModify.Enabled = btAccessNumberDelete.Enabled = lvAccessNumbers.SelectedItems.Count != 0;

                    btNext.Visible = true;
                    btNext.Enabled = valid;

                    btPrevious.Enabled = btPrevious.Visible = false;

                    btFinish.Enabled = btFinish.Visible = false;

                    btCancel.Enabled = btCancel.Visible = true;
                    break;
                case WizardPage.WebCollaborationDetail:
                    btFinish.Visible = true;
                    btFinish.Enabled = ValidateUrls();

                    btPrevious.Enabled = btPrevious.Visible = true;

                    btNext.Enabled = btNext.Visible = false;

                    btCancel.Enabled = btCancel.Visible = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Chains the checks with &amp;&amp;, so it stops at the first failure and error icons of
        /// the later checks keep whatever state they last had.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return ValidateDescription() && ValidateAccessNumbers() && ValidatePasscodes() && ValidateUrls();
            }
        }

        /// <summary>
        /// Shared by all five text boxes so any keystroke re-validates the current page.
        /// </summary>
        private void OnConferenceDetailsTextChanged( object sender, EventArgs e )
        {
            UpdateCurrentPage();
        }


        private void OnAccessNumberDetailsSelectedIndexChanged( object sender, EventArgs e )
        {
            btAccessNumberModify.Enabled = btAccessNumberDelete.Enabled = lvAccessNumbers.SelectedItems.Count != 0;
        }

        /// <summary>
        /// Acts only when exactly one row is selected. The row's subitems are read back into a
        /// temporary AccessNumber (number from column 1, description from column 0) for the edit
        /// dialog; on OK the row is updated and the default combo is rebuilt, which resets the
        /// default to the first entry.
        /// </summary>
        private void ModifySelectedAccessNumber()
        {
            if ( lvAccessNumbers.SelectedItems.Count == 1 )
            {
                ListViewItem item = lvAccessNumbers.SelectedItems[ 0 ];

                AccessNumber accessNr = new AccessNumber( item.SubItems[ 1 ].Text, item.SubItems[ 0 ].Text );
                using ( AccessNumberForm dialog = new AccessNumberForm() )
                {
                    dialog.ConferenceBridge = accessNr;
                    DialogResult result = dialog.ShowDialog( this );
                    if ( result == DialogResult.OK )
                    {
                        item.SubItems[ 0 ].Text = dialog.ConferenceBridge.Description;
                        item.SubItems[ 1 ].Text = dialog.ConferenceBridge.Number;
                        ResetDefaultAccessNumbers();
                    }
                }

            }
        }

        /// <summary>
        /// The page is re-evaluated even when the dialog is cancelled, so the Add button's limit
        /// and the list's error icon stay current.
        /// </summary>
        private void OnAccessNumberAddClick( object sender, EventArgs e )
        {
            using ( AccessNumberForm dialog = new AccessNumberForm() )
            {
                DialogResult result = dialog.ShowDialog( this );
                if ( result == DialogResult.OK )
                {
                    ListViewItem item = new ListViewItem( new string[] { dialog.ConferenceBridge.Description, dialog.ConferenceBridge.Number }, -1 );
                    item.ToolTipText = Resources.tipEditBridgeDetails;
                    lvAccessNumbers.Items.Add( item );

                    ResetDefaultAccessNumbers();
                }
            }
            UpdateCurrentPage();
        }

        /// <summary>
        /// Rebuilds the default-number combo from the list's description column and always selects
        /// the first entry, or clears the combo when the list is empty.
        /// </summary>
        private void ResetDefaultAccessNumbers()
        {
            comboBoxDefaultAccessNumbers.Items.Clear();

            foreach ( ListViewItem item in lvAccessNumbers.Items )
            {
                comboBoxDefaultAccessNumbers.Items.Add( item.SubItems[ 0 ].Text );
            }

            if ( comboBoxDefaultAccessNumbers.Items.Count > 0 )
            {
                comboBoxDefaultAccessNumbers.SelectedIndex = 0;
            }
            else
            {
                comboBoxDefaultAccessNumbers.SelectedIndex = -1;
                comboBoxDefaultAccessNumbers.Text = string.Empty;
            }
        }

        private void OnAccessNumberDetailsDoubleClick( object sender, EventArgs e )
        {
            ModifySelectedAccessNumber();
        }

        private void OnAccessNumberModifyClick( object sender, EventArgs e )
        {
            ModifySelectedAccessNumber();
        }

        /// <summary>
        /// Selected rows are copied to a separate list before removal because removing items
        /// changes SelectedItems while it is being enumerated. Focus is returned to the list
        /// afterwards.
        /// </summary>
        private void OnAccessNumberDeleteClick( object sender, EventArgs e )
        {
            List<ListViewItem> list = new List<ListViewItem>();
            foreach ( ListViewItem item in lvAccessNumbers.SelectedItems )
            {
                list.Add( item );
            }

            foreach ( ListViewItem item in list )
            {
                lvAccessNumbers.Items.Remove( item );
            }

            ResetDefaultAccessNumbers();

            UpdateCurrentPage();
            lvAccessNumbers.Select();
        }

        /// <summary>
        /// Only the first page has a next page; any other value is ignored.
        /// </summary>
        private void OnNextClick( object sender, EventArgs e )
        {
            switch ( CurrentPage )
            {
                case WizardPage.AudioBridgeDetail:
                    CurrentPage = WizardPage.WebCollaborationDetail;
                    break;
                default:
                    break;
            }
        }

        private void OnPreviousClick( object sender, EventArgs e )
        {
            switch ( CurrentPage )
            {
                case WizardPage.WebCollaborationDetail:
                    CurrentPage = WizardPage.AudioBridgeDetail;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The result is built before the dialog closes so callers can read ConferenceBridge once
        /// ShowDialog returns OK.
        /// </summary>
        private void OnFinishClick( object sender, EventArgs e )
        {
            ConferenceBridge = BuildConferenceBridgeFromData();
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void OnCancelClick( object sender, EventArgs e )
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        

        /// <summary>
        /// An empty description shows the missing-description icon; any text clears it.
        /// </summary>
        private bool ValidateDescription()
        {
            bool valid = false;

            if ( string.IsNullOrEmpty( tbDescription.Text ) )
            {
                confDataErrorProvider.SetError( tbDescription, Resources.errorNoBridgeDescription );
            }
            else
            {
                confDataErrorProvider.SetError( tbDescription, string.Empty );
                valid = true;
            }

            return valid;
        }

        /// <summary>
        /// The error icon is attached to the button panel, left-aligned so it sits next to the Add
        /// button, because the list itself is not what the user must act on.
        /// </summary>
        private bool ValidateAccessNumbers()
        {
            bool valid = false;

            if ( lvAccessNumbers.Items.Count > 0 )
            {
                confDataErrorProvider.SetError( tplBridgeActions, string.Empty );
                valid = true;
            }
            else
            {
                confDataErrorProvider.SetIconAlignment( tplBridgeActions, ErrorIconAlignment.MiddleLeft );
                confDataErrorProvider.SetError( tplBridgeActions, Resources.errorNoConferenceBridge );
            }

            return valid;
        }

        /// <summary>
        /// A row is flagged as default when its description text equals the combo's selected text,
        /// so matching is by description rather than by position. Passcodes lose their whitespace
        /// and URLs are normalized before being stored.
        /// </summary>
        private ConferenceBridge BuildConferenceBridgeFromData()
        {
            List<AccessNumber> numbers = new List<AccessNumber>();
            foreach ( ListViewItem item in lvAccessNumbers.Items )
            {
                numbers.Add( new AccessNumber( item.SubItems[ 1 ].Text, item.SubItems[ 0 ].Text, item.SubItems[ 0 ].Text == comboBoxDefaultAccessNumbers.SelectedItem.ToString() ) );
            }

            return new ConferenceBridge(
                tbDescription.Text,
                CleanPasscode( tbParticipantPasscode.Text ),
                numbers,
                CleanUrl( tbParticipantUrl.Text ),
                CleanPasscode( tbModeratorPasscode.Text ),
                CleanUrl( tbModeratorUrl.Text ) );
        }

        /// <summary>
        /// Each URL box is checked on its own, empty counting as valid. The pair passes only if
        /// both are well formed and a moderator URL is not given without a participant URL. Each
        /// Test button is enabled only when its own box holds a well-formed, non-empty URL.
        /// </summary>
        private bool ValidateUrls()
        {
            bool present = false;
            bool moderatorUrl = this.ValidateUrl( this.tbModeratorUrl );
            bool participantUrl = this.ValidateUrl( this.tbParticipantUrl );

            if ( moderatorUrl && participantUrl )
            {
                // A moderator link alone is rejected; a participant link alone, or both empty, is
                // accepted.
                if ( string.IsNullOrEmpty( this.tbParticipantUrl.Text ) && ! string.IsNullOrEmpty( this.tbModeratorUrl.Text ) )
                {
                    this.confDataErrorProvider.SetError( this.tbParticipantUrl, Resources.errorEmptyParticipantUrl );
                }
                else
                {
                    present = true;
                }
            }

            this.btTestModeratorUrl.Enabled = moderatorUrl && ! string.IsNullOrEmpty( this.tbModeratorUrl.Text );
            this.btTestParticipantUrl.Enabled = participantUrl && ! string.IsNullOrEmpty( this.tbParticipantUrl.Text );

            return present;
        }

        /// <summary>
        /// Empty or null input is returned unchanged. Otherwise backslashes become forward slashes,
        /// trailing slashes are trimmed and the http scheme with its delimiter is prefixed when the
        /// lower-cased text does not already start with "http". For example, "abc\def\" becomes
        /// "abc/def" and then gets the prefix; text already starting with "https" also matches the
        /// "http" test and is left alone.
        /// </summary>
        private string CleanUrl( string url )
        {
            string clean = url;
            if ( ! string.IsNullOrEmpty( clean ) )
            {
                clean = clean.Replace( "\\", "/" );
                clean = clean.TrimEnd( '/' );

                if ( !clean.ToLower().StartsWith( Uri.UriSchemeHttp ) )
                {
                    clean = Uri.UriSchemeHttp + Uri.SchemeDelimiter + clean;
                }
            }

            return clean;
        }

        /// <summary>
        /// A null box returns false without touching any error icon. Well-formedness is judged on
        /// the cleaned text, so a bare host name without a scheme still passes.
        /// </summary>
        private bool ValidateUrl( TextBox box )
        {
            bool valid = false;

            if ( box != null )
            {
                string text = box.Text;
                if ( string.IsNullOrEmpty( box.Text ) )
                {
                    // no url is also valid
                    valid = true;
                    this.confDataErrorProvider.SetError( box, string.Empty );
                }
                else
                {
                    try
                    {
                        Uri uri = new Uri( CleanUrl( text ) );
                        this.confDataErrorProvider.SetError( box, string.Empty );
                        valid = true;
                    }
                    catch ( UriFormatException )
                    {
                        this.confDataErrorProvider.SetError( box, Resources.errorInvalidWebCollaborationUrl );
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// Both boxes are always checked so both error icons are refreshed, even when the first
        /// fails.
        /// </summary>
        private bool ValidatePasscodes()
        {
            bool valid = true;

            if ( ! this.ValidatePasscode( this.tbParticipantPasscode ) )
            {
                valid = false;    
            }

            if ( ! this.ValidatePasscode( this.tbModeratorPasscode ) )
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Removes every whitespace run; null or empty input yields an empty string. For example,
        /// "12 34 #" becomes "1234#".
        /// </summary>
        private string CleanPasscode( string passcode )
        {
            string clean = string.Empty;
            if ( !string.IsNullOrEmpty( passcode ) )
            {
                clean = Regex.Replace( passcode, @"\s+", string.Empty );
            }

            return clean;
        }

        /// <summary>
        /// Whitespace is stripped first. The rest may contain only digits, '#', ',' and '*', and
        /// must contain at least three digits. For example, "12 3#" becomes "123#" with digits
        /// "123" and passes; "1#*" has one digit and gets the minimum-digits error; "12a4" gets the
        /// invalid-characters error; blank input gets the undefined-code error. A null box returns
        /// false with no error set.
        /// </summary>
        private bool ValidatePasscode( TextBox box )
        {
            bool valid = false;

            if ( box != null )
            {
                string passcode = CleanPasscode( box.Text );

                if ( ! string.IsNullOrEmpty( passcode ) )
                {
                    if ( string.IsNullOrEmpty( Regex.Replace( passcode, @"[0-9#,\*\s]", string.Empty ) ) )
                    {
                        string digits = Regex.Replace( passcode, @"[^\d]", string.Empty );
                        if ( string.IsNullOrEmpty( digits) || digits.Length < 3 )
                        {
                            this.confDataErrorProvider.SetError( box, Resources.errorMinPasscodeDigits );
                        }
                        else
                        {
                            valid = true;
                            this.confDataErrorProvider.SetError( box, string.Empty );
                        }
                    }
                    else
                    {
                        this.confDataErrorProvider.SetError( box, Resources.errorInvalidPasscodeCharacters );
                    }
                }
                else
                {
                    this.confDataErrorProvider.SetError( box, Resources.errorUndefinedCode );
                }
            }

            return valid;
        }

        private void OnHelpButtonClicked( object sender, CancelEventArgs e )
        {
        }

        /// <summary>
        /// Opens the cleaned participant URL; the button is only enabled while that URL is well
        /// formed and non-empty.
        /// </summary>
        private void OnTestParticipantUrlClick( object sender, EventArgs e )
        {
            WebCollaboration.StartWebCollaborationAsync( CleanUrl( this.tbParticipantUrl.Text ) );
        }

        /// <summary>
        /// Opens the cleaned moderator URL under the same enabling rule as the participant test.
        /// </summary>
        private void OnTestModeratorUrlClick( object sender, EventArgs e )
        {
            WebCollaboration.StartWebCollaborationAsync( CleanUrl( this.tbModeratorUrl.Text ) );
        }

        private static log4net.ILog logger = log4net.LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );

        /// <summary>
        /// Holds the constructor's bridge, or null, until Finish replaces it with a newly built
        /// one; Cancel leaves it unchanged.
        /// </summary>
        public ConferenceBridge ConferenceBridge { get; private set; }

    }
}
