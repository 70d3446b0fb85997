/*
 * A WPF dialog that lets the user transfer a call or bring another party into a conference. One
 * window at a time is built by Create and reached through GetInstance, and Initialize must run
 * after Create to set the action, its labels and the call being acted on. When candidate calls are
 * supplied they are listed as items; otherwise the user types a target in the search box, and OK
 * either asks the service-located engine for a session transfer or passes the call and text to
 * WindowLaunchPad.Conference. Closing re-enables the video and launch pad windows and clears the
 * shared instance.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using CommonServiceLocator;

using dorlanix.Session;

namespace dorlanix
{
    public partial class WindowCallAction : Window
    {
        #region enums

        public enum CallAction
        {
            TRANSFER,
            CONFERENCE
        }

        #endregion

        #region fields

        private int connectionId;
        private CallSessionData callData;
        private ArrayList potentialTargets;

        /// <summary>
        /// Stays TRANSFER until Initialize changes it; it picks the labels, the action given to
        /// target items, what OK does and which help page opens.
        /// </summary>
        private CallAction callAction = CallAction.TRANSFER;

        #endregion

        #region singleton

        /// <summary>
        /// Shared by Create and GetInstance until Window_Closed sets it back to null.
        /// </summary>
        private static WindowCallAction instance;

        public static WindowCallAction GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// The owner is applied only when a new window is built; while one exists, later calls
        /// return it unchanged and ignore the owner argument.
        /// </summary>
        public static WindowCallAction Create(Window owner)
        {
            if (instance == null)
            {
                instance = new WindowCallAction();
                instance.Owner = owner;
                instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            return instance;
        }

        private WindowCallAction()
        {
            InitializeComponent();
        }

        #endregion

        #region event handlers

        private void Window_Closed(object sender, EventArgs e)
        {
            Utility.EnableWindow(WindowVideo.GetInstance(), true);
            Utility.EnableWindow(WindowLaunchPad.GetInstance(), true);
            // A closed WPF window cannot be shown again, so clearing the reference makes the next
            // Create build a fresh one.
            instance = null;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Utility.ActivateOwner(this);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Initialize the window for the specified action and targets
        /// </summary>
        /// <param name="data">data for the call the action is acting upon</param>
        /// <param name="targets">a list of targets, if available, for the action to act upon</param>
        /// <param name="action">the action to perform</param>
        public void Initialize(CallSessionData data, ArrayList targets, CallAction action)
        {
            callAction = action;

            if (action == CallAction.TRANSFER)
            {
                TextBlockAction.SetResourceReference(TextBlock.TextProperty, "String_LabelTransfer");
                TextBlockTarget.SetResourceReference(TextBlock.TextProperty, "String_LabelTo");
            }
            else if (action == CallAction.CONFERENCE)
            {
                TextBlockAction.SetResourceReference(TextBlock.TextProperty, "String_LabelConference");
                TextBlockTarget.SetResourceReference(TextBlock.TextProperty, "String_LabelWith");
            }

            LoadCallData(data, targets);
        }


        #endregion

        #region private methods

        private void LoadCallData(CallSessionData data, ArrayList targets)
        {
            this.callData = data;
            this.potentialTargets = targets;

            // The top item shows the call being acted on, with no related call and
            // TargetAction.NONE.
            CallActionItemSource.Initialize(data, null, UserControlCallActionItem.TargetAction.NONE);

            // Kept for the transfer request made in ButtonOk_Click.
            connectionId = data.connectionId;

            // targets must not be null, since ShowPotentialTargetCalls reads its Count; an empty
            // list switches to manual entry there.
            ShowPotentialTargetCalls(true);
        }

        private void ShowPotentialTargetCalls(bool show)
        {
            // If there are no transfer targets
            if (potentialTargets.Count == 0)
            {
                // With nothing to list, the user has to type a target, so the search box gets
                // focus and the manual view is forced.
                TextBoxSearch.Focus();
                show = false;
            }

            if (show)
            {
                ButtonOk.Visibility = Visibility.Collapsed;
                ButtonAdvanced.Visibility = Visibility.Collapsed;
                StackPanelOtherTarget.Visibility = Visibility.Collapsed;
                StackPanelPotentialTargets.Visibility = Visibility.Visible;

                // Maps the window's action onto the item's action so each listed call offers the
                // matching operation.
                UserControlCallActionItem.TargetAction action = UserControlCallActionItem.TargetAction.TRANSFER;
                if (callAction == CallAction.CONFERENCE)
                {
                    action = UserControlCallActionItem.TargetAction.CONFERENCE;
                }

                // Add the first call to the display
                CallActionItemTarget.Initialize((CallSessionData)potentialTargets[0], callData, action);
                // The first target fills the fixed CallActionItemTarget and the rest are created
                // here; with three targets, index 0 goes to the fixed item and indexes 1 and 2 are
                // appended to the panel.
                if (potentialTargets.Count > 1)
                {
                    for (int i = 1; i < potentialTargets.Count; i++)
                    {
                        UserControlCallActionItem item = new UserControlCallActionItem();
                        item.Initialize((CallSessionData)potentialTargets[i], callData, action);
                        item.Margin = new Thickness(0, 2, 0, 0); // Keep space between targets similar
                        StackPanelPotentialTargets.Children.Add(item);
                    }
                }
            }
            else
            {
                // Manual entry view; ButtonOther is hidden because the user is already entering a
                // target by hand.
                ButtonOk.Visibility = Visibility.Visible;
                ButtonOther.Visibility = Visibility.Collapsed;
                StackPanelOtherTarget.Visibility = Visibility.Visible;
                StackPanelPotentialTargets.Visibility = Visibility.Collapsed;
            }
        }

        private void ValidateTextEntered()
        {
            // OK is enabled and becomes the Enter default only when text is present; with an empty
            // box Cancel is the default, so Enter closes the window.
            ButtonOk.IsEnabled = (TextBoxSearch.Text != "");
            ButtonOk.IsDefault = (TextBoxSearch.Text != "");
            ButtonCancel.IsDefault = (TextBoxSearch.Text == "");
        }

        #endregion

        #region events

        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            // Emptying the box brings OK back to disabled once ValidateTextEntered next runs.
            TextBoxSearch.Text = "";
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // The target is always the typed text in the search box, not a listed item.
            if (callAction == CallAction.TRANSFER)
            {
                // Do the session transfer to the specified target
                ServiceLocator.Current.GetInstance<Galdevia.UCA.SparkManager.IEngine>().RequestSessionTransfer(connectionId, TextBoxSearch.Text, callData.lineAppearanceId);
            }
            else if (callAction == CallAction.CONFERENCE)
            {
                // The conference itself is set up by WindowLaunchPad using the call data and the
                // typed target.
                WindowLaunchPad.Conference(callData, TextBoxSearch.Text);
            }

            // The window closes right after the request is handed off, whichever action ran.
            Close();
        }

        private void ButtonOther_Click(object sender, RoutedEventArgs e)
        {
            ShowPotentialTargetCalls(false);
        }

        private void TextBoxSearch_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Re-checks the search text whenever the selection in the search box changes, keeping
            // OK and the default button in step.
            ValidateTextEntered();
        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            OpenHelp();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                OpenHelp();
            }
        }

        private void OpenHelp()
        {
            // Starts at the transfer page, so any action not matched below still opens a help
            // page.
            Help.ID helpId = Help.ID.Window_Transfer;

            if (callAction == CallAction.TRANSFER)
            {
                helpId = Help.ID.Window_Transfer;
            }
            else if (callAction == CallAction.CONFERENCE)
            {
                helpId = Help.ID.Window_Conference;
            }

            Help.Content.Open(helpId);
        }

        #endregion

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Size is adjusted first so the position check works with the final dimensions.
            WindowUtility.AdjustContentSize(this);
            WindowUtility.ValidateWindowPosition(this);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Allows the window to be dragged from any spot that passes the left-button press
            // through to this handler.
            this.DragMove();
        }


    }
}
