/*
 * A details dialog for one call log entry that keeps at most one open instance at a time. Create
 * builds the window only when none exists, and Window_Closed clears the static reference so the
 * next Create builds a new one. LoadInfo can point an open window at another entry. Deleted and
 * Delete close the window when its entry is removed, whether the removal came from elsewhere or
 * from this dialog's own confirmation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using dorlanix.Controls;
using dorlanix.Info;
using dorlanix.Help;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;

namespace dorlanix
{
    public partial class WindowCallLogDetails : Window
    {       
        // A pointer to the single instance (only one instance at a time)
        private static WindowCallLogDetails instance = null;

        // Return the instance
        public static WindowCallLogDetails GetInstance()
        {
            return instance;
        }

        // Create an instance
        public static WindowCallLogDetails Create(CallLogEntry entry, Window owner)
        {
            // When a window is already open, the entry and owner passed in are ignored and the
            // existing window is returned unchanged.
            if (null == instance)
            {
                instance = new WindowCallLogDetails(entry);
                instance.Owner = owner;         
                instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            return instance;
        }

        private CallLogEntry entry = new CallLogEntry();

        private WindowCallLogDetails(CallLogEntry entry)
        {
            // The DataContext is set before InitializeComponent, so bindings see the entry as soon
            // as the XAML loads. LoadInfo then sets it again.
            this.DataContext = entry;
            this.InitializeComponent();
            this.LoadInfo(entry);
        }

        public void LoadInfo(CallLogEntry entry)
        {
            this.DataContext = entry;
            this.entry = entry;

            // Any type other than these three leaves the title text as it was.
            switch (entry.Type)
            {
            case CallLogEntry.TYPE.INCOMING:
                TextBlockTitle.SetResourceReference(TextBlock.TextProperty, "String_LabelReceivedCall");
                break;
            case CallLogEntry.TYPE.OUTGOING:
                TextBlockTitle.SetResourceReference(TextBlock.TextProperty, "String_LabelPlacedCall");
                break;
            case CallLogEntry.TYPE.MISSED:
                TextBlockTitle.SetResourceReference(TextBlock.TextProperty, "String_LabelMissedCall");
                break;
            }

            EntryIcon.Type = entry.Type;

            // Activate brings the window to the front, so reloading an open instance also raises
            // it.
            this.Activate();
        }

        public void Deleted(int id)
        {
            // An id of -1 closes the window whatever entry it shows. Any other id closes it only
            // when it matches the displayed entry.
            if ((-1 == id) || (id == entry.Id))
            {        
                this.Close();
            }
        }
        
        
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Without this reset, Create would keep returning a window that has already been
            // closed.
            instance = null;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The owner is activated while this window closes, so focus goes back to it.
            dorlanix.Utility.ActivateOwner(this);
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                Help.Content.Open(Help.ID.Window_CallLog_Details);
            }             
        }

        private void ButtonMenu_Click(object sender, RoutedEventArgs e)
        {
            // Placement is set on the menu and also through ContextMenuService, so the menu opens
            // below the button.
            ButtonMenu.ContextMenu.PlacementTarget = ButtonMenu;
            ButtonMenu.ContextMenu.Placement = PlacementMode.Bottom;

            ContextMenuService.SetPlacement(ButtonMenu, PlacementMode.Bottom);

            ButtonMenu.ContextMenu.IsOpen = true;  
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            Delete();
        }

        private void Delete()
        {
            // Nothing is deleted unless the user confirms.
            bool delete = WindowMessageBox.Show(this, "", FindResource("String_LabelConfirmHistoryDelete").ToString(), WindowMessageBox.MessageType.CONFIRMATION);

            if (delete)
            {
                // The window closes right after the delete request is sent, without waiting for a
                // result.
                ServiceLocator.Current.GetInstance<IEngine>().RequestDeleteCallLogEntry(entry.Id);
                Close();
            }  
        }

        private void MenuItemDelete_Click(object sender, RoutedEventArgs e)
        {
            Delete();
        }

        private void MenuItemClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MenuItemHelpContents_Click(object sender, RoutedEventArgs e)
        {
            Help.Content.Open(Help.ID.Window_CallLog_Details);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            WindowUtility.AdjustContentSize(this);
            // The size is adjusted first, so the position check uses the final size.
            WindowUtility.ValidateWindowPosition(this);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left-button press anywhere on the window that is not handled elsewhere starts a
            // drag of the window.
            DragMove();
        }
    }
}
