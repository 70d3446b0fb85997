/*
 * Code-behind for the telephony page of a settings wizard, using a shared view model from
 * UserControlWizardTelephonyViewModel.GetInstance as its DataContext. Radio button handlers copy
 * their checked state into view model flags, and the H.323/SIP pair also re-reads the controller
 * list. The controller list box supports adding through a modal WindowController dialog, removing
 * the selection, editing on double-click and reordering by drag and drop, which hands the move to
 * the view model. Owners call SaveSettings and SavePhoneNumbers; SaveSettings first copies the
 * PasswordBox text into the view model, and the Loaded handler fills that box back in.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using dorlanix.ViewModel;
using System.Security;
using CommonServiceLocator;
using System.Windows.Input;
using System.Net.NetworkInformation;
using System.Management;
using System.Linq.Expressions;
using dorlanix.Config;

namespace dorlanix
{
    /// <summary>
    /// User control for the telephony settings
    /// </summary>
    public partial class UserControlWizardTelephony : UserControl
    {
        /// <summary>
        /// Shared view model set in the constructor; it stays null if GetInstance throws, and only
        /// the drop and Loaded handlers check for that.
        /// </summary>
        UserControlWizardTelephonyViewModel viewModel;

        /// <summary>
        /// Stops a new drag from starting while one is already in progress; DoDragDrop blocks until
        /// the drop ends, so the flag is cleared right after it returns.
        /// </summary>
        private bool isDragDropInProgress = false;

        /// <summary>
        /// constructor
        /// </summary>
        public UserControlWizardTelephony()
        {
            // The DataContext is set before InitializeComponent, so XAML bindings find it when
            // they are created. A failure is logged and construction goes on without a view model
            // or DataContext.
            try
            {
                viewModel = UserControlWizardTelephonyViewModel.GetInstance();
                this.DataContext = viewModel;
            }
            catch (Exception ex)
            {
                dorlanix.Log.DorlaNixLogger.LoggerInstance.LogException(ex);
            }
            
            InitializeComponent();
        }

        /// <summary>
        /// Walks up the visual tree from the element under the mouse to the nearest ListBoxItem
        /// container, then maps that container back to its data item. Returns null when the source
        /// is not inside an item, such as a click on empty list space, or when no source element
        /// was given.
        /// </summary>
        private object GetItemUnderMousePointer(DependencyObject dep)
        {
            while ((dep != null) && !(dep is ListBoxItem))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }
            if (dep == null) return (null);

            return (ListBoxControllers.ItemContainerGenerator.ItemFromContainer(dep));
        }

        #region events

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.UseMyExtensionForEmergencyCall = true;
        }

        private void RadioButton_Unchecked(object sender, RoutedEventArgs e)
        {
            viewModel.UseMyExtensionForEmergencyCall = false;
        }

        /// <summary>
        /// Checking this button sets the flag and also tells the view model to select the desk
        /// phone; unchecking only clears the flag.
        /// </summary>
        private void RadioButtonDeskPhone_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.UsingDeskPhone = true;
            viewModel.SelectDeskPhone();            
        }

        private void RadioButtonDeskPhone_Unchecked(object sender, RoutedEventArgs e)
        {
            viewModel.UsingDeskPhone = false;            
        }

        private void RadioButtonMyComputer_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.UsingMyComputer = true;
            viewModel.SelectMyComputer();            
        }

        private void RadioButtonMyComputer_Unchecked(object sender, RoutedEventArgs e)
        {
            viewModel.UsingMyComputer = false;            
        }

        private void RadioButtonMobileNumber_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.UsingMobileNumber = true;
        }

        private void RadioButtonMobileNumber_Unchecked(object sender, RoutedEventArgs e)
        {
            viewModel.UsingMobileNumber = false;
        }

        private void RadioButtonHomeNumber_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.UsingHomeNumber = true;
        }

        private void RadioButtonHomeNumber_Unchecked(object sender, RoutedEventArgs e)
        {
            viewModel.UsingHomeNumber = false;
        }

        private void RadioButtonOtherNumber_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.UsingOtherNumber = true;
        }

        private void RadioButtonOtherNumber_Unchecked(object sender, RoutedEventArgs e)
        {
            viewModel.UsingOtherNumber = false;
        }

        /// <summary>
        /// Captures the add controller button click event and launches the edit controller dlg
        /// </summary>
        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // The new controller joins the list only when the dialog returns true; on cancel it is
            // discarded.
            WindowControllerViewModel controllerViewModel = new WindowControllerViewModel();
            if (ShowController(controllerViewModel))
            {
                viewModel.Controllers.Add(controllerViewModel);
            }
        }

        /// <summary>
        /// Captures the remove controller button click event
        /// </summary>
        private void ButtonRemove_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when nothing is selected, and that null is passed on to
            // RemoveController as it is.
            WindowControllerViewModel controllerViewModel = (WindowControllerViewModel)ListBoxControllers.SelectedItem;
            viewModel.RemoveController(controllerViewModel);
        }

        /// <summary>
        /// Captures the controller double click event and launches the edit controller dlg
        /// </summary>
        private void ListBoxControllers_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Edits are made in place on the existing item, so the dialog result is not needed
            // here; a double-click outside any item gives null and ShowController does nothing.
            WindowControllerViewModel controllerViewModel = (WindowControllerViewModel)GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
            ShowController(controllerViewModel);
        }

        /// <summary>
        /// Captures drag drop on the list box
        /// </summary>
        private void ListBoxControllers_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only while the left button is held and the pointer is over a list
            // item.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!isDragDropInProgress)
                {
                    ListBox lb = (ListBox)sender;
                    WindowControllerViewModel controllerViewModel = (WindowControllerViewModel)GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
                    if (controllerViewModel != null)
                    {
                        // This format name must match the one the Drop handler tests for and reads
                        // back.
                        DataObject draggedItem = new DataObject("WindowControllerViewModel", controllerViewModel);

                        isDragDropInProgress = true;
                        DragDrop.DoDragDrop(lb, draggedItem, DragDropEffects.Move);
                        isDragDropInProgress = false;
                    }
                }
            }
        }

        /// <summary>
        /// Captures the drop event on the list
        /// </summary>
        private void ListBoxControllers_Drop(object sender, DragEventArgs e)
        {
            // The drop target is found in the same way as the drag source; drops outside any item,
            // or carrying other data formats, are ignored.
            WindowControllerViewModel dropTarget = (WindowControllerViewModel)GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
            // make sure the drag is valid
            if (dropTarget != null && e.Data.GetDataPresent("WindowControllerViewModel"))
            {
                WindowControllerViewModel itemBeingDragged = (WindowControllerViewModel)e.Data.GetData("WindowControllerViewModel");
                
                // dropping some place different from dragging?
                if (dropTarget != itemBeingDragged)
                {
                    if (viewModel != null)
                    {
                        viewModel.MoveController(itemBeingDragged, dropTarget);
                    }
                }
            }
        }

        private bool ShowController(WindowControllerViewModel controllerViewModel)
        {
            if (controllerViewModel != null)
            {
                WindowController windowController = new WindowController(controllerViewModel);
                windowController.Owner = Window.GetWindow(this);
                windowController.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                // ShowDialog returns a nullable bool; only an explicit true counts as a confirmed
                // change, and false or null give false.
                bool? dirty = windowController.ShowDialog();
                if (dirty != null && (bool)dirty == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Choosing H.323 turns SIP off and hides the advanced options, then re-reads the
        /// controller list; the SIP handler below does the reverse and allows advanced options.
        /// </summary>
        private void RadioButtonH323_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.IsH323 = true;
            viewModel.IsSIP = false;
            viewModel.AllowAdvancedOptions = false;
            viewModel.ReadControllerList();
        }

        private void RadioButtonSIP_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.IsSIP = true;
            viewModel.IsH323 = false;
            viewModel.AllowAdvancedOptions = true;
            viewModel.ReadControllerList();
        }

        #endregion events

        /// <summary>
        /// Save the password and the call settings radio button
        /// </summary>
        public void SaveSettings()
        {
            // The current PasswordBox text is copied into the view model first, so that
            // viewModel.SaveSettings saves what the user typed.
            viewModel.Password = TextBoxPassword.Password;
            viewModel.SaveSettings();
        }

        /// <summary>
        /// Save the phone numbers
        /// </summary>
        public void SavePhoneNumbers()
        {
            viewModel.AddPhones();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.ReadControllerList();
                // A null stored password is shown as an empty box.
                TextBoxPassword.Password = viewModel.Password ?? string.Empty;
            }
        }
    }
}
