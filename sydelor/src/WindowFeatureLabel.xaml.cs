/*
 * Runs the dialog that adds or edits one button's fnu and label, with a combo box for the fnu and
 * a text box for the label, backed by a WindowFeatureLabelViewModel as data context. The
 * constructor sets that context and, when the model already has an fnu, disables the combo so only
 * the label can change. On load the combo is filled with a fixed list of codes, focused and
 * checked. The label's text-change handler and the combo's selection-change and key-up handlers
 * each re-run VerifyOkAllowed, which enables OK only when both values are non-empty. Clicking OK
 * sets the dialog result, then writes both controls' text back through their bindings into the
 * model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using sydelor.ViewModel;
using dorlanix.Config;

namespace sydelor {
	/// <summary>
	/// Interaction logic for WindowFeatureLabel.xaml
	/// </summary>
	public partial class WindowFeatureLabel : Window {
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowFeatureLabel"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <exception cref="System.ArgumentNullException">viewModel</exception>
		public WindowFeatureLabel(WindowFeatureLabelViewModel viewModel) {
            // A null model is rejected up front because both branches below read its Fnu and use
            // it as the data context.
            if (viewModel == null) throw new ArgumentNullException("viewModel");
            // An empty fnu means a new button: the context is set before the XAML is loaded, and
            // the combo stays enabled so a code can be picked or typed.
            if (string.IsNullOrEmpty(viewModel.Fnu)) {
                DataContext = viewModel;
				this.InitializeComponent();
			}
			else {
				// A non-empty fnu means an existing button is being edited; once the XAML is
				// loaded and bound, the combo is disabled so the code from the model stays fixed
				// and only the label is editable.
				this.InitializeComponent();
				DataContext = viewModel;
				ComboBoxFnu.IsEnabled = false;
			}
		}

        /// <summary>
        /// 2012/03/09 Checks both fields are filled in order to enable/disable the OK button.
        /// </summary>
        private void VerifyOkAllowed() {
            // The change handlers can fire while the window is still being built and bound, before
            // the list is filled; the IsLoaded guard ignores those calls, and Window_Loaded makes
            // the first real check.
            if (this.IsLoaded) {
                string buttonFnu = "";
                // A selected row supplies its Content, which FillComboBoxFnu sets to the
                // dictionary key, so the check uses a code such as "call-park" and not its tooltip
                // text.
                if (ComboBoxFnu.SelectedIndex >= 0) {
                    // The cast holds because FillComboBoxFnu adds only ComboBoxItem rows whose
                    // Content is a string key.
                    ComboBoxItem item = (ComboBoxItem)ComboBoxFnu.SelectedItem;
                    buttonFnu = (string)item.Content;
                }
                else {
                    // With no selection the editable combo's typed text is used, so a custom code
                    // that is not in the list can still pass the check.
                    buttonFnu = ComboBoxFnu.Text;
                }
                // Example: "call-park" selected with the label "Park" enables OK; the same
                // selection with an empty label, or an empty typed code with any label, disables
                // it.
                ButtonOk.IsEnabled = WindowFeatureLabelViewModel.IsPairValid(buttonFnu
                    , TextBoxLabel.Text);
            }
        }

        #region Handling events
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // The list is built on load and VerifyOkAllowed runs last, so OK reflects the values
            // the model already supplied, for example enabled at once when editing a button that
            // has both an fnu and a label.
            FillComboBoxFnu();
            ComboBoxFnu.Focus();
            VerifyOkAllowed();
        }
        private void ButtonOk_Click(object sender, RoutedEventArgs e) {
            // Setting DialogResult to true accepts the dialog for the caller of ShowDialog, but
            // the rest of this handler still runs, so both values are written before the caller
            // gets control back and reads the model.
            this.DialogResult = true;
            // The combo's Text, not its selected item, is pushed into the model, so a typed custom
            // code is kept; both controls need a binding on these properties, because
            // GetBindingExpression returns null otherwise and UpdateSource would then throw.
            BindingExpression be = ComboBoxFnu.GetBindingExpression(ComboBox.TextProperty);
            be.UpdateSource();
            be = TextBoxLabel.GetBindingExpression(TextBox.TextProperty);
            be.UpdateSource();
        }

        /// <summary>
        /// Each edit of the label re-checks OK, so clearing the label disables it at once.
        /// </summary>
        private void TextBoxLabel_TextChanged(object sender, TextChangedEventArgs e) {
            VerifyOkAllowed();
        }

        /// <summary>
        /// Picking a list row re-checks OK; heading rows are disabled, so they cannot be picked.
        /// </summary>
        private void ComboBoxFnu_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            VerifyOkAllowed();
        }

        /// <summary>
        /// 2012/04/05 fills combo box with strings
        /// </summary>
        private void FillComboBoxFnu() {
            // Maps each selectable fnu code to the description shown as its tooltip;
            // Dictionary.Add throws ArgumentException on a repeated key, so every code here must
            // be distinct even where descriptions repeat.
            Dictionary<string, string> strings = new Dictionary<string, string>();
            strings.Add("aut-msg-wt", "Auto Msg Wt");
            strings.Add("call-park", "Call park");
            strings.Add("exclusion", "Exclusion");
            strings.Add("team", "Team");
            // The two angle-bracket keys with empty descriptions are headings, not codes; the loop
            // below turns them into disabled grey rows, and the codes added after each heading are
            // listed under it.
            strings.Add("<SIP>", "");
            strings.Add("auto-callback", "Auto Callback");
            strings.Add("auto-intercom", "Auto Intercom");
            strings.Add("busy-indicator", "Busy Indicator");
            strings.Add("call-forwarding-all", "Call forwarding all");
            strings.Add("call-forwarding-busy-no-answer", "Call forwarding busy/no answer");
            strings.Add("call-pickup", "Call pick-up Group");
            strings.Add("call-pickup-directed", "Call pickup Directed");
            strings.Add("call-pickup-extended", "Call pickup Extended group");
            strings.Add("call-unpark", "Call unpark (answer back)");
            strings.Add("calling-party-block", "Per call calling party number block");
            strings.Add("calling-party-unblock", "Per call calling party number unblock");
            strings.Add("dial-intercom", "Dial Intercom");
            strings.Add("enhanced-call-forwarding", "Enhanced Call Forwarding");
            strings.Add("extend-call", "Extended Call");
            strings.Add("hunt-group-busy-position", "Hunt Group Busy");
            strings.Add("mct", "Malicious Call Trace activation");
            strings.Add("mct-cancel", "Malicious Call Trace de-activation");
            strings.Add("off-pbx", "EC500");
            strings.Add("one-touch-recording", "One Touch Recording");
            strings.Add("priority-call", "Priority call");
            strings.Add("sac", "Send all calls");
            strings.Add("transfer-to-voicemail", "Transfer to voice mail");
            strings.Add("whisper-page", "Whisper page");
            // Second heading key; like the first, it gets no tooltip and is shown as a disabled
            // row.
            strings.Add("<H323>", "");
            strings.Add("abr-prog", "Abbreviated Dialing Program");
            strings.Add("abr-spchar", "Abbreviated Dialing Special Character");
            strings.Add("abrv-dial", "Abbreviated Dialing");
            strings.Add("abrv-ring", "Abbreviated and Delayed Ringing");
            strings.Add("aca-halt", "Automatic Circuit Assurance");
            strings.Add("ac-alarm", "Administered Connection alarm notification");
            strings.Add("account", "Account");
            strings.Add("act-tr-grp", "Attendant Control of Trunk Group Access (Activate)");
            strings.Add("admin", "Administration");
            strings.Add("alrt-agchg", "Alert Agent");
            strings.Add("alt-frl", "Alternate Facility Restriction Level");
            strings.Add("ani-requst", "Automatic Number Identification Request");
            strings.Add("asvn-halt", "Authorization Code Security Violation Notification");
            strings.Add("atd-qcalls", "Attendant Queue Calls");
            strings.Add("atd-qtime", "Attendant Queue Time");
            strings.Add("audix-rec", "Audix Record");
            strings.Add("auto-cback", "Automatic Call Back");
            strings.Add("autodial", "Autodial");
            strings.Add("auto-icom", "Automatic Intercom");
            strings.Add("auto-wkup", "Automatic Wakeup");
            strings.Add("aux-work", "Auxiliary Work Mode");
            strings.Add("btn-ring", "Button Ring");
            strings.Add("btn-view", "Button View");
            strings.Add("busy-ind", "Busy Indication");
            strings.Add("call-disp", "Call Displayed Number");
            strings.Add("call-fwd", "Call Forwarding All Calls");
            strings.Add("call-pkup", "Call Pickup");
            strings.Add("callr-info", "Caller Info");
            strings.Add("call-timer", "Call Timer");
            strings.Add("cancel", "Cancel");
            strings.Add("cas-backup", "Centralized Attendant Service Backup");
            strings.Add("cdr1-alrm", "CDR 1 Fail");
            strings.Add("cdr2-alrm", "CDR 2 Fail");
            strings.Add("cfwd-bsyda", "Call Forward Busy/Don’t Answer");
            strings.Add("cfwd-enh", "Call Forwarding - Enhanced");
            strings.Add("check-in", "Check In");
            strings.Add("check-out", "Check Out");
            strings.Add("class-rstr", "Class of Restriction");
            strings.Add("clk-overid", "Clocked Manual Override");
            strings.Add("conf-dsp", "Conf Display");
            strings.Add("con-stat", "Console Status");
            strings.Add("consult", "Consult");
            strings.Add("cov-cback", "Coverage Call Back ");
            strings.Add("cov-msg-rt", "Coverage Message Retrieval");
            strings.Add("cpn-blk", "CPN Block");
            strings.Add("cpn-unblk", "CPN Unblock");
            strings.Add("crss-alert", "Crisis Alert");
            strings.Add("cscrn", "CSCRN");
            strings.Add("cw-ringoff", "CW Aud Off");
            strings.Add("data-ext", "Data Extension");
            strings.Add("date-time", "Date and Time");
            strings.Add("deact-tr-g", "Attendant Control of Trunk Group Access (Deactivate)");
            strings.Add("delete-msg", "Delete message");
            strings.Add("dial-icom", "Dial Intercom");
            strings.Add("did-remove", "DID Remove");
            strings.Add("did-view", "DID View");
            strings.Add("directory", "Directory");
            strings.Add("dir-pkup", "Directed call pickup");
            strings.Add("disp-chrg", "Disp Charges");
            strings.Add("display", "Display");
            strings.Add("disp-norm", "Local/Normal");
            strings.Add("dn-dst", "Do Not Disturb");
            strings.Add("dont-split", "Don’t Split");
            strings.Add("dtgs-stat", "DTGS Status");
            strings.Add("ec500", "EC500");
            strings.Add("em-acc-att", "Emergency Access To the Attendant");
            strings.Add("ext-dn-dst", "Extension — Do Not Disturb");
            strings.Add("extnd-call", "Extend Call");
            strings.Add("fe-mute", "Far End Mute");
            strings.Add("flash", "Flash");
            strings.Add("forced-rel", "Forced Rel");
            strings.Add("goto-cover", "Go To Coverage");
            strings.Add("group-disp", "Group Display");
            strings.Add("group-sel", "Group Select");
            strings.Add("grp-dn-dst", "Group Do Not Disturb");
            strings.Add("grp-page", "Group Page");
            strings.Add("headset", "Headset");
            strings.Add("hundrd-sel", "Attendant Hundreds Group Select");
            strings.Add("hunt-ns", "Hunt-Group Night Service");
            strings.Add("in-call-id", "The Coverage Incoming Call Identification");
            strings.Add("in-ringoff", "In Aud Off");
            strings.Add("inspect", "Inspect");
            strings.Add("inst-trans", "Inst Trans");
            strings.Add("int-aut-an", "Internal Automatic Answer");
            strings.Add("intrusion", "Call Offer (Intrusion)");
            strings.Add("last-mess", "Last Message");
            strings.Add("last-numb", "Last Number Dialed");
            strings.Add("last-op", "Last Operation");
            strings.Add("lic-error", "License Error");
            strings.Add("limit-call", "Limit Number of Concurrent Calls");
            strings.Add("link-alarm", "Link Fail");
            // This key and the next share the description "Local TG", which is allowed because
            // only the keys must be unique.
            strings.Add("local-tgs", "Local TG");
            strings.Add("local-tgs3", "Local TG");
            strings.Add("logout-ovr", "Logout Override");
            strings.Add("lsvn-halt", "Login Security Violation Notification");
            strings.Add("lwc-cancel", "Leave Word Calling Cancel");
            strings.Add("lwc-lock", "Leave Word Calling Lock");
            strings.Add("lwc-store", "Leave Word Calling Store");
            strings.Add("maid-stat", "Maid Status");
            strings.Add("major-alrm", "Major Alarm");
            strings.Add("man-msg-wt", "Manual Message Waiting");
            strings.Add("man-overid", "Immediate Manual Override");
            strings.Add("mct-act", "Malicious Call Trace Activation");
            strings.Add("mct-contr", "Malicious Call Trace Control");
            strings.Add("mf-da-intl", "Directory Assistance");
            strings.Add("mf-op-intl", "CO attendant");
            strings.Add("mj/mn-alrm", "Mj/Mn Alarm");
            strings.Add("mm-basic", "Multimedia Basic");
            strings.Add("mm-call", "Multimedia Call");
            strings.Add("mm-cfwd", "Multimedia Call Forward");
            strings.Add("mm-datacnf", "Multimedia Data Conference");
            strings.Add("mmi-cp-alm", " MMI CP ALM");
            strings.Add("mm-multnbr", "Multimedia Multi Number");
            strings.Add("mm-pcaudio", "Multimedia PC Audio");
            strings.Add("msg-retr", "Message Retrieval");
            strings.Add("mst-debug", "MST Debug");
            strings.Add("mwn-act", "Message Waiting Activation");
            strings.Add("mwn-deact", "Message Waiting Deactivation");
            strings.Add("next", "Next");
            strings.Add("nh-consult", "NH Consult");
            strings.Add("night-serv", "Night Service Activation");
            strings.Add("noans-alrt", "No Answer Alert");
            strings.Add("no-hld-cnf", "No Hold Conf");
            strings.Add("normal", "Normal Mode");
            strings.Add("occ-rooms", "Occupied Rooms Status");
            strings.Add("off-bd-alm", "Off board Alarm");
            strings.Add("override", "Attendant Override");
            strings.Add("per-COline", "Personal CO Line");
            strings.Add("pg1-alarm", "Page 1 Link Alarm Indication");
            strings.Add("pg2-alarm", "Page 2 Link Alarm Indication");
            strings.Add("pms-alarm", "PMS Failure");
            strings.Add("pos-avail", "Pos Avail");
            strings.Add("pos-busy", "Position Busy");
            strings.Add("post-msgs", "Posted MSGs");
            strings.Add("pr-awu-alm", "Automatic Wakeup Printer Alarm");
            strings.Add("print-msgs", "Print Messages");
            strings.Add("prio-grp", "Priority Attendant Group");
            strings.Add("priority", "Priority Calling");
            strings.Add("pr-pms-alm", "PMS Printer Alarm");
            strings.Add("pr-sys-alm", "System Printer Alarm");
            strings.Add("q-calls", "Queue Calls");
            strings.Add("q-time", "Queue Time");
            strings.Add("release", "Release");
            strings.Add("remote-tgs", "Remote TG");
            strings.Add("remote-tgs3", "Remote TG");
            strings.Add("re-ringoff", "RC Aud Off");
            strings.Add("ringer-off", "Ringer-Cutoff");
            strings.Add("ring-stat", "Ringer Status");
            strings.Add("rs-alert", "Reset Alert");
            strings.Add("rsvn-halt", "Remote Access Barrier Code Security Violation Notification Call");
            strings.Add("scroll", "Scroll");
            strings.Add("send-calls", "Send All Calls");
            strings.Add("send-nn", "Send NN");
            strings.Add("send-term", "Send All Calls For Terminating Extension Group");
            strings.Add("serial-cal", "Serial Call");
            strings.Add("serv-obsrv", "Service Observing");
            strings.Add("share-talk", "Share Talk");
            strings.Add("signal", "Signal");
            strings.Add("split", "Split");
            strings.Add("split-swap", "Split/Swap");
            strings.Add("ssvn-halt", "SSVN Halt");
            strings.Add("sta-lock", "Station Lock");
            strings.Add("start", "Start");
            strings.Add("start-bill", "Start Bill");
            strings.Add("stored-num", "Stored Number");
            strings.Add("term-x-gr", "Terminating Extension Group");
            strings.Add("timer", "Timer");
            strings.Add("togle-swap", "Toggle-Swap");
            strings.Add("trk-ac-alm", "Facility Test Call Alarm");
            strings.Add("trk-id", "Trunk Identification");
            strings.Add("trunk-name", "Trunk Name");
            strings.Add("trunk-ns", "Trunk-Group Night Service");
            strings.Add("usr-addbsy", "Add Busy Indicator");
            strings.Add("usr-rembsy", "Remove Busy Indicator");
            strings.Add("uui-info", "UUI-Info");
            strings.Add("vc-cp-alm", "VC CP ALM");
            strings.Add("verify", "Busy Verification");
            strings.Add("vip-chkin", "VIP Check In");
            strings.Add("vip-retry", "VIP Retry");
            strings.Add("vip-wakeup", "VIP Wakeup");
            strings.Add("vis", "VIS");
            strings.Add("voa-repeat", "VOA Repeat");
            strings.Add("voice-mail", "Message");
            strings.Add("warn-alrm", "Warning Alarm");
            strings.Add("whisp-act", "Whisper Page Activation");
            strings.Add("whisp-anbk", "Whisper Page Answerback");
            // Last entry; the loop below adds one row per entry in the order the dictionary
            // enumerates them.
            strings.Add("whisp-off", "Deactivate Whisper Paging");

			// Each entry becomes one ComboBoxItem whose Content is the key; the description is
			// used only as a tooltip, so a picked row yields the code and not its description.
			foreach (KeyValuePair<string, string> value in strings) {
				ComboBoxItem newItem = new ComboBoxItem();
                // Heading rows are disabled and shaded so they show as dividers that cannot be
                // selected; they get no tooltip because their descriptions are empty.
                if (value.Key == "<SIP>" || value.Key == "<H323>") {
					newItem.Content = value.Key;
					newItem.Background = Brushes.LightGray;
					newItem.Foreground = Brushes.Black;
					newItem.IsEnabled = false;
					ComboBoxFnu.Items.Add(newItem);
				}
				else {
					// Normal rows show the code with a tooltip holding its description; hovering
					// over "sac", for example, shows "Send all calls".
					newItem.Content = value.Key;
					ToolTip t = new ToolTip();
					t.Content = value.Value;
					newItem.ToolTip = t;
					ComboBoxFnu.Items.Add(newItem);
				}
			}
            {
                // The combo gets its own tooltip and is made editable after the rows are in place;
                // being editable is what lets VerifyOkAllowed fall back to the typed Text when
                // nothing is selected.
                ToolTip t = new ToolTip();
                t.Content = "You can customize the fnu type by editing any entry";
                ComboBoxFnu.ToolTip = t;
                ComboBoxFnu.IsEditable = true;
            }
        }
        #endregion

        #region Keyboard
        /// <summary>
        /// Typing into the editable combo can change its Text without a selection change, so key
        /// release is what re-checks OK while a custom code is typed.
        /// </summary>
        private void ComboBoxFnu_KeyUp(object sender, KeyEventArgs e) {
            VerifyOkAllowed();
        }
        #endregion
    }
}
