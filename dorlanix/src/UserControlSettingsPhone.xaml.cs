/*
 * Edits telephony settings through a phone view model and keeps the deskphone flag of an
 * outgoing-calls view model in step with it. The constructor chooses the signalling protocol from
 * stored user data, falling back to SIP, and the Loaded handler then fills the controls and
 * computes deskphone mode. The controller list can be added to, edited, removed from and reordered
 * by drag and drop, and each add, remove or edit recomputes deskphone mode from the controllers'
 * transport type. SaveSettings flushes the bindings, copies the password, writes the controller
 * list, and returns true only when the protocol changed, storing the new protocol in user data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Serialization;
using System.Windows.Input;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using System.ComponentModel;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlSettingsPhone.xaml
    /// </summary>
    public partial class UserControlSettingsPhone : UserControl
    {
        /// <summary>
        /// Raised with this control as sender whenever a protocol radio button becomes checked.
        /// </summary>
        public event EventHandler ProtocolChangedEvent;
        public delegate void UserEnabledOrDisabledVideoEventManager(bool bIsEnabled);
		/// <summary>
		/// Static, so handlers get video toggles from every instance of this control and stay
		/// referenced until they unsubscribe.
		/// </summary>
		public static event UserEnabledOrDisabledVideoEventManager UserEnabledOrDisabledVideoEvent;

        private UserControlSettingsPhoneViewModel viewModel;
        private UserControlSettingsOutgoingCallsViewModel outgoingViewModel;
        public UserControlSettingsPhone()
        {
            viewModel = new UserControlSettingsPhoneViewModel();
            outgoingViewModel = UserControlSettingsOutgoingCallsViewModel.Create();
            this.DataContext = viewModel;

            if (Config.UserConfigManager.AppData != null)
            {
                // The stored int is cast without a range check, so a number with no matching
                // member yields an unnamed enum value.
                viewModel.SignalProtocol = (etSignalProtocol) Config.UserConfigManager.AppData.SignalProtocol;
            }
            else
            {
                viewModel.SignalProtocol = etSignalProtocol.SIP;
            }            
            
            InitializeComponent();
        }

        public etSignalProtocol SignalProtocol
        {
            get
            {
                // Anything other than H.323 is reported as SIP.
                return viewModel.IsH323 ? etSignalProtocol.H323 : etSignalProtocol.SIP;
            }
        }

        public void UpdateSettings()
        {
            // PasswordBox.Password is not a dependency property and cannot be bound, so it is
            // copied by hand here and back again in SaveSettings.
            TextBoxPassword.Password = viewModel.Password;
            viewModel.ReadControllerList();
            viewModel.Update();

            // DisableProperty disables the individual telephony controls, while HideProperty
            // disables the whole control rather than collapsing it.
            if (AdminConfig.UISettings.EnableTelephonySettings == (int)EnableOrDisableProperty.DisableProperty)
            {
                ListBoxControllers.IsEnabled = false;
                TextBoxDomain.IsEnabled = false;
                ComboBoxMode.IsEnabled = false;
                ComboBoxGaldeviaEnvironment.IsEnabled = false;
                ComboBoxFailbackPolicy.IsEnabled = false;
                ComboBoxSipRegProxyPolicy.IsEnabled = false;
                ButtonAdd.IsEnabled = false;
            }
            else if (AdminConfig.UISettings.EnableTelephonySettings == (int)EnableOrDisableProperty.HideProperty)
            {
                this.UserControl.IsEnabled = false;
            }
        }

        public bool SaveSettings()
        {
            TextBoxDomain.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            TextBoxExtension.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            ComboBoxMode.GetBindingExpression(Selector.SelectedIndexProperty).UpdateSource();
            ComboBoxGaldeviaEnvironment.GetBindingExpression(Selector.SelectedIndexProperty).UpdateSource();
            ComboBoxFailbackPolicy.GetBindingExpression(Selector.SelectedIndexProperty).UpdateSource();
            ComboBoxSipRegProxyPolicy.GetBindingExpression(Selector.SelectedIndexProperty).UpdateSource();
            CheckBoxEnableVideo.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
            CheckBoxEnableVideoLicenceOveride.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();

            viewModel.Password = TextBoxPassword.Password;
            viewModel.WriteControllerList();

            // Edits pushed through the bindings above do not affect the result; only a protocol
            // change returns true.
            if ((int)(viewModel.SignalProtocol) != Config.UserConfigManager.AppData.SignalProtocol)
            {
                Config.UserConfigManager.AppData.SignalProtocol = (int)viewModel.SignalProtocol;
                return true;
            }
            else
            {
                return false;
            }
        }

        public void AllowEditing(bool allow)
        {
            viewModel.AllowEditing = allow;
        }

        private object GetItemUnderMousePointer(DependencyObject dep)
        {
            // Walks up the visual tree from the element that was hit to the nearest ListBoxItem
            // and returns null when the pointer is not over an item, for example over empty list
            // space.
            while ((dep != null) && !(dep is ListBoxItem))
            {
                dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);
            }
            if (dep == null)
            {
                return null;
            }
            // Maps the item container back to the data item it displays.
            return ListBoxControllers.ItemContainerGenerator.ItemFromContainer(dep);
        }

        private bool ShowController(WindowControllerViewModel controllerViewModel)
        {
            if (controllerViewModel != null)
            {
                WindowController controllerWindow = new WindowController(controllerViewModel);
                controllerWindow.Owner = Window.GetWindow(this);
                controllerWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                var result = controllerWindow.ShowDialog();
                // ShowDialog returns a nullable bool, and only an explicit true counts as
                // accepted; false or null is treated as cancelled.
                if (result != null && result.Value == true)
                {
                    return true;
                }
            }
            return false;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateSettings();
            UpdateDeskhphoneMode();
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // This local hides the field of the same name, which is why the field is reached
            // through this.viewModel below, and the new controller is added only when its dialog
            // is accepted.
            var viewModel = new WindowControllerViewModel();
            if (ShowController(viewModel))
            {
                this.viewModel.Controllers.Add(viewModel);
                UpdateDeskhphoneMode();
            }
        }

        private void ButtonRemove_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when nothing is selected, and that null is passed to
            // RemoveController unchanged.
            WindowControllerViewModel removedController = (WindowControllerViewModel)ListBoxControllers.SelectedItem;
            viewModel.RemoveController(removedController);
            UpdateDeskhphoneMode();
        }

        private void ListBoxControllers_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            WindowControllerViewModel controllerViewModel = (WindowControllerViewModel)GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
            // The dialog result is ignored, and deskphone mode is recomputed whether the user
            // accepted or cancelled.
            ShowController(controllerViewModel);
            UpdateDeskhphoneMode();
        }

        /// <summary>
        /// DoDragDrop blocks until the drop finishes, and this flag stops mouse moves during that
        /// time from starting a nested drag.
        /// </summary>
        bool isDragDropInProgress = false;

        private void ListBoxControllers_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && !isDragDropInProgress)
            {
                ListBox controllerList = (ListBox)sender;
                WindowControllerViewModel controllerViewModel = (WindowControllerViewModel)GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
                if (controllerViewModel != null)
                {
                    isDragDropInProgress = true;
                    // This custom format key must match the one that the Drop handler checks and
                    // reads.
                    var data = new DataObject("WindowControllerViewModel", controllerViewModel);
                    DragDrop.DoDragDrop(controllerList, data, DragDropEffects.Move);
                    isDragDropInProgress = false;
                }
            }
        }

        private void ListBoxControllers_Drop(object sender, DragEventArgs e)
        {
            WindowControllerViewModel targetController = (WindowControllerViewModel)GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
            if (targetController != null && e.Data.GetDataPresent("WindowControllerViewModel"))
            {
                WindowControllerViewModel draggedController = (WindowControllerViewModel)e.Data.GetData("WindowControllerViewModel");
                // Dropping a controller onto itself does nothing.
                if (targetController != draggedController && viewModel != null)
                {
                    viewModel.MoveController(draggedController, targetController);
                }
            }
        }

        private void CheckBoxEnableVideo_Changed(object sender, RoutedEventArgs e)
        {
            if (UserEnabledOrDisabledVideoEvent != null)
            {
                // Passes the checkbox's new state to every static subscriber.
                UserEnabledOrDisabledVideoEvent(CheckBoxEnableVideo.IsChecked.Value);
            }
        }

        private void UpdateDeskhphoneMode()
        {
            // Deskphone mode is on exactly when the phone view model reports no TCP transport
            // among its controllers.
            outgoingViewModel.IsDeskphoneModeEnabled = !viewModel.UsingTcpTransportType();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (ProtocolChangedEvent != null)
            {
                ProtocolChangedEvent(this, EventArgs.Empty);
            }
        }
    }
}
