/*
 * Shows a modal message dialog whose buttons and icon depend on a MessageType. Constructors set
 * the title and message, hide either one when it is exactly empty, then call SetMessageType; the
 * checkbox and timed constructors build on the three-argument one. Click handlers raise the
 * optional OK or Cancel event, set DialogResult only for confirmation types, then close. The
 * static helpers therefore return true only for an OK click on a confirmation type. A timed dialog
 * closes itself with a preset result, and closing disposes its timer and reactivates the owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using dorlanix.Log;

namespace dorlanix
{
    public partial class WindowMessageBox : Window
    {
        public enum MessageType
        {
            NOTIFY,             // normal message
            CONFIRMATION,       // confirm message
            ALERT,              // alert message
            ALERT_CONFIRMATION,  // alert and confirm message
            STOP,               // error message
            NOTIFY_NO_INPUT,    // notify message without confirmation button
            ALERT_CONFIRMATION_CONTINUE_NO    // alert and confirm message
        };

        #region Event manager
        public event WindowMessageBox.ClickedEventManager ClickOkEvent;
        public event WindowMessageBox.ClickedEventManager ClickCancelEvent;
        
        /// <summary>
        /// Handlers run while the dialog is still open and get no arguments.
        /// </summary>
        private void OnClickOk()
        {
            if (ClickOkEvent != null)
            {
                ClickOkEvent();
            }
        }

        private void OnClickCancel()
        {
            if (ClickCancelEvent != null)
            {
                ClickCancelEvent();
            }
        }
        #endregion

        #region Constructor
        public WindowMessageBox(string title, string message)
        {
            InitializeComponent();

            TextBlockTitle.Text = title;
            TextBlockMessage.Text = message;

            // Only an exact "" collapses the block; a null title is not equal to "" and stays
            // visible.
            TextBlockTitle.Visibility = (title == "") ? Visibility.Collapsed : Visibility.Visible;
            TextBlockMessage.Visibility = (message == "") ? Visibility.Collapsed : Visibility.Visible;

            SetMessageType(MessageType.NOTIFY);
        }

        public WindowMessageBox(string title, string message, MessageType type)
        {
            InitializeComponent();

            TextBlockTitle.Text = title;
            TextBlockMessage.Text = message;

            TextBlockTitle.Visibility = (title == "") ? Visibility.Collapsed : Visibility.Visible;
            TextBlockMessage.Visibility = (message == "") ? Visibility.Collapsed : Visibility.Visible;

            SetMessageType(type);
        }

        /// <summary>
        /// Chains to the four-argument constructor with NOTIFY, which then chains to the
        /// three-argument one.
        /// </summary>
        public WindowMessageBox(string title, string message, string checkboxText)
            : this(title, message, checkboxText, MessageType.NOTIFY)
        {
        }

        public WindowMessageBox(string title, string message, string checkboxText, MessageType type)
           : this(title, message, type)
        {
            ConfirmCheckBoxContent.Text = checkboxText;
            // An empty checkbox text hides the checkbox.
            ConfirmCheckBox.Visibility = (checkboxText == "") ? Visibility.Collapsed : Visibility.Visible;
        }

        public WindowMessageBox(string title, string message, MessageType type, int timeOut, bool defaultValue)
           : this(title, message, type)
        {
            this.defaultValue = defaultValue;
            // The WinForms Timer Interval is in milliseconds and must be positive: a timeOut of
            // 5000 ticks after five seconds. The timer is created here but started only by the
            // timed Show overload.
            this.overrideTimer = new System.Windows.Forms.Timer();            
            this.overrideTimer.Tick += new System.EventHandler(DisplayTimeEvent);
            this.overrideTimer.Interval = timeOut;
        }
        #endregion

        private void SetMessageType(MessageType type)
        {
            // Stored before anything can throw, so the click handlers still see the type even if
            // the styling fails.
            this.type = type;

            try
            {
                // NOTIFY, ALERT and STOP leave only the OK button. CONFIRMATION and both
                // ALERT_CONFIRMATION types relabel the two buttons through resource keys.
                switch (type)
                {
                    case MessageType.NOTIFY:
                        this.ButtonCancel.Visibility = Visibility.Collapsed;
                        this.ImageIcon.SetResourceReference(Image.StyleProperty, "NotifyImageStyle");
                        break;
                    case MessageType.CONFIRMATION:
                        this.ButtonOk.SetResourceReference(Button.ContentProperty, "String_ButtonYes");
                        this.ButtonCancel.SetResourceReference(Button.ContentProperty, "String_ButtonNo");
                        this.ImageIcon.SetResourceReference(Image.StyleProperty, "ConfirmImageStyle");
                        break;

                    case MessageType.ALERT:
                        this.ButtonCancel.Visibility = Visibility.Collapsed;
                        this.ImageIcon.SetResourceReference(Image.StyleProperty, "AlertImageStyle");
                        break;

                    case MessageType.STOP:
                        this.ButtonCancel.Visibility = Visibility.Collapsed;
                        this.ImageIcon.SetResourceReference(Image.StyleProperty, "StopImageStyle");
                        break;

                    case MessageType.NOTIFY_NO_INPUT:
                        // With the button row hidden, no click can close the dialog; only the
                        // timer or a caller's Close can.
                        this.StackPanelButtons.Visibility = Visibility.Collapsed;
                        this.StackPanelMain.Margin = new Thickness(0,0,20,20);
                        this.ImageIcon.SetResourceReference(Image.StyleProperty, "NotifyImageStyle");
                        break;

                    case MessageType.ALERT_CONFIRMATION:
                        this.ButtonOk.SetResourceReference(Button.ContentProperty, "String_ButtonRe-login");
                        this.ButtonCancel.SetResourceReference(Button.ContentProperty, "String_ButtonCancel");
                        this.ImageIcon.SetResourceReference(Image.StyleProperty, "AlertImageStyle");
                        break;

                    case MessageType.ALERT_CONFIRMATION_CONTINUE_NO:
                        this.ButtonOk.SetResourceReference(Button.ContentProperty, "String_MessageDiagnosticLoggingContinue");
                        this.ButtonCancel.SetResourceReference(Button.ContentProperty, "String_ButtonNo");
                        this.ImageIcon.SetResourceReference(Image.StyleProperty, "AlertImageStyle");
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and the dialog keeps whatever settings were applied
                // before it.
                DorlaNixLogger.LoggerInstance.LogException(ex);
            }
        }

        #region ButtonEvent
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Raised before DialogResult is set, so subscribers run while the dialog is still
            // open.
            OnClickOk();

            // For NOTIFY, ALERT and STOP, DialogResult stays unset, and Show turns that into false
            // through "?? false". An OK click on CONFIRMATION gives true.
            if ((type == MessageType.CONFIRMATION || type == MessageType.ALERT_CONFIRMATION) ||
                (type == MessageType.ALERT_CONFIRMATION_CONTINUE_NO))
            {
                this.DialogResult = true;
            }

            Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            OnClickCancel();

            // ALERT_CONFIRMATION is not listed here, but its result is still unset, so Show
            // returns false for it too.
            if (type == MessageType.CONFIRMATION || type == MessageType.ALERT_CONFIRMATION_CONTINUE_NO)
            {
                this.DialogResult = false;
            }

            Close();
        }
        #endregion

        #region Static show method
        /// <summary>
        /// Blocks until the dialog closes. Setting DialogResult in the click handlers works only on
        /// a window opened with ShowDialog.
        /// </summary>
        public static bool Show(Window owner, string title, string message, MessageType type)
        {
            WindowMessageBox box = new WindowMessageBox(title, message, type);
            box.Owner = owner;
            box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            return box.ShowDialog() ?? false;
        }

        public static bool Show(Window owner, string title, string message, MessageType type, int timeOut, bool defaultValue)
        {
            WindowMessageBox box = new WindowMessageBox(title, message, type, timeOut, defaultValue);
            box.Owner = owner;
            box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Started before ShowDialog so the countdown runs while the dialog blocks. If it fires
            // first, DisplayTimeEvent makes defaultValue the return value.
            box.overrideTimer.Start();
            return box.ShowDialog() ?? false;
        }

        /// <summary>
        /// Ignores the result, so it suits dialogs shown only to inform.
        /// </summary>
        public static void ShowMessage(Window owner, string title, string message, MessageType type)
        {
            WindowMessageBox box = new WindowMessageBox(title, message, type);
            box.Owner = owner;
            box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            box.ShowDialog();
        }

        public static bool Show(Window owner, string title, string message)
        {
            WindowMessageBox box = new WindowMessageBox(title, message);
            box.Owner = owner;
            box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            return box.ShowDialog() ?? false;
        }

        /// <summary>
        /// Returns the checkbox state, not which button was pressed. A null IsChecked, the
        /// indeterminate state, counts as false.
        /// </summary>
        public static bool Show(Window owner, string title, string message, string checkBoxText, MessageType type)
        {
            WindowMessageBox box = new WindowMessageBox(title, message, checkBoxText, type);
            box.Owner = owner;
            box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            box.ShowDialog();
            bool b = false;
            if (box.ConfirmCheckBox.IsChecked != null)
            {
                b = (bool)box.ConfirmCheckBox.IsChecked;
            }
            return b;
        }

        
        /// <summary>
        /// Does not show the dialog, so the caller picks ShowDialog or Show. Without an owner it
        /// centres on the screen.
        /// </summary>
        public static WindowMessageBox Create(Window owner, string title, string message, MessageType type)
        {
            WindowMessageBox box = new WindowMessageBox(title, message, type);
            if (owner != null)
            {
                box.Owner = owner;
                box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                box.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            return box;
        }
        #endregion

        #region Occur events
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Null unless the timed constructor ran.
            if (overrideTimer != null)
            {
                overrideTimer.Dispose();
            }

            Utility.ActivateOwner(this);
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            WindowUtility.AdjustContentSize(this);
        }

        /// <summary>
        /// Disposes the timer first so it cannot tick again. Setting DialogResult to defaultValue
        /// then becomes the ShowDialog result.
        /// </summary>
        public void DisplayTimeEvent(Object source, EventArgs e)
        {
            if (overrideTimer != null)
            {
                overrideTimer.Dispose();
            }
            this.DialogResult = this.defaultValue;
            Close();
        }
        #endregion

        #region Members
        /// <summary>
        /// Owned by this window and disposed in both DisplayTimeEvent and Window_Closing.
        /// </summary>
        private System.Windows.Forms.Timer overrideTimer = null;
        private bool defaultValue;
        /// <summary>
        /// Holds NOTIFY, the enum's zero value, until SetMessageType assigns it.
        /// </summary>
        private MessageType type;
        #endregion

        #region Delegate
        /// <summary>
        /// Takes the same parameters as ShowMessage.
        /// </summary>
        public delegate void MessageShow(Window owner, string title, string message, MessageType type);
        /// <summary>
        /// The signature for ClickOkEvent and ClickCancelEvent: no sender and no event data.
        /// </summary>
        public delegate void ClickedEventManager();
        #endregion
    }
}
