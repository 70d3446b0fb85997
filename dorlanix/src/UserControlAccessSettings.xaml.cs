/*
 * Code-behind for the access-settings page, which shows pending requests and current settings in
 * two lists taken from the shared ACLManager on WindowLaunchPad. On load it asks the engine for a
 * fresh ACL and sets each list view's DataContext. Assigning an access option, by button or by
 * changing the option on a pending entry, moves that entry from the pending list to the current
 * list. Each path that uses the manager returns quietly when it is null.
 */
namespace dorlanix
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using CommonServiceLocator;
    using SparkManager = Galdevia.UCA.SparkManager;
    using dorlanix.Info;

    /// <summary>
    /// Interaction logic for UserControlAccessSettings.xaml
    /// </summary>
	public partial class UserControlAccessSettings : UserControl
	{
		public UserControlAccessSettings()
		{
			this.InitializeComponent();
		}

        public void SaveSettings()
        {
            if (WindowLaunchPad.ACLManager == null)
                return;

            WindowLaunchPad.ACLManager.SaveSettings();
        }

        public void CancelSettings()
        {
            if (WindowLaunchPad.ACLManager == null)
                return;

            WindowLaunchPad.ACLManager.CancelSettings();
        }

        private void ButtonAssign_Click(object sender, RoutedEventArgs e)
        {
            // Get the selected Access Option from the combo box
            int nSelectedAccessOptionIndex = AssignComboBox.SelectedIndex;

            List<ACLEntry> selectedRequests = new List<ACLEntry>();
            foreach (ACLEntry request in CurrentACLSettings.UserAccessListView.SelectedItems)
            {
                request.AccessOptionIndex = nSelectedAccessOptionIndex;
            }
            // Pending selections are copied out first so the later move loop does not enumerate
            // SelectedItems while entries leave the pending list.
            foreach (ACLEntry request in NewACLRequests.UserAccessListView.SelectedItems)
            {
                selectedRequests.Add(request);
            }

            foreach (ACLEntry request in selectedRequests)
            {
                request.AccessOptionIndex = nSelectedAccessOptionIndex;
            }

            // Option indices are already set at this point even when there is no manager; only the
            // move is skipped.
            if (WindowLaunchPad.ACLManager == null)
                return;

            foreach (ACLEntry request in selectedRequests)
            {
                // Remove the selected entries from 'New ACL Requests' list
                WindowLaunchPad.ACLManager.PendingACLList.RemoveEntry(request);

                // Add the selected entries to the 'Current Settings' list
                WindowLaunchPad.ACLManager.CurrentACLList.AddEntry(request);
            }
        }

        private void AccessSettings_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // The Assign check box stays enabled while either list has a selection; it is disabled
            // and unchecked only when both are empty.
            if (CurrentACLSettings.UserAccessListView.SelectedItems.Count > 0)
            {
                AssignCheckBox.IsEnabled = true;
            }
            else if (NewACLRequests.UserAccessListView.SelectedItems.Count == 0)
            {
                AssignCheckBox.IsEnabled = false;
                AssignCheckBox.IsChecked = false;
            }
        }

        private void AccessRequest_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Mirror of the handler above with the two lists swapped.
            if (NewACLRequests.UserAccessListView.SelectedItems.Count > 0)
            {
                AssignCheckBox.IsEnabled = true;
            }
            else if (CurrentACLSettings.UserAccessListView.SelectedItems.Count == 0)
            {
                AssignCheckBox.IsEnabled = false;
                AssignCheckBox.IsChecked = false;
            }
        }

        public void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (WindowLaunchPad.ACLManager == null)
                return;
            
            // The request goes out before the DataContexts are set; the list objects themselves
            // are bound, so whatever UpdateACLEntry later puts in them is in the bound instances.
            ServiceLocator.Current.GetInstance<SparkManager.IEngine>().RequestACL();
            NewACLRequests.DataContext = WindowLaunchPad.ACLManager.PendingACLList;
            CurrentACLSettings.DataContext = WindowLaunchPad.ACLManager.CurrentACLList;
        }

        private void NewACLRequests_ACLRequestAccessOptionChanged(object sender, ACLEntryEventArgs e)
        {
            ACLEntry oChangedACLEntry = e.TheEntry;

            if (oChangedACLEntry == null)
                return;

            if (WindowLaunchPad.ACLManager == null)
                return;

            // The entry is added to the current list before it is removed from the pending one.
            WindowLaunchPad.ACLManager.CurrentACLList.AddEntry(oChangedACLEntry);
            WindowLaunchPad.ACLManager.PendingACLList.RemoveEntry(oChangedACLEntry);
        }
	}
}
