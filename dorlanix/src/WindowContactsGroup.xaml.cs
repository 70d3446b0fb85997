/*
 * Dialog that creates a new contacts group or renames the one passed to the constructor; a null
 * group selects create mode. The window records itself in a static field that GetInstance exposes
 * until it closes. OK sends an add or change request to the engine obtained from the service
 * locator and leaves the window open. OnMessageReceived then takes the response, moves itself onto
 * the UI thread, and closes the window on success or shows an error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowContactsGroup.xaml
    /// </summary>
    public partial class WindowContactsGroup : Window
    {
        /// <summary>
        /// Only the most recently constructed window is held here, and Window_Closed clears it, so
        /// GetInstance returns null once the dialog has closed.
        /// </summary>
        private static WindowContactsGroup instance = null;
        private ContactsGroup contactsGroup = null;
        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
        /// <summary>
        /// This is the localized name of the built-in other-contacts group. ButtonOk_Click treats a
        /// typed name equal to it as a duplicate.
        /// </summary>
        private string groupNameOtherContacts = Utility.GetResourceString("String_LabelOtherContacts");

        public WindowContactsGroup(ContactsGroup group)
        {
            InitializeComponent();
            contactsGroup = group;

            if (contactsGroup != null)
            {
                TextBlockWindowTitle.Text = Utility.GetResourceString("String_LabelRenameContactsGroup");
                TextBoxGroupName.Text = contactsGroup.name;
            }
            else
            {
                TextBlockWindowTitle.Text = Utility.GetResourceString("String_LabelNewContactsGroup");
                TextBoxGroupName.Text = String.Empty;
            }

            instance = this;
        }

        public static WindowContactsGroup GetInstance()
        {
            return instance;
        }

        public void OnMessageReceived(object msg)
        {
            // On a call from another thread, the method queues itself on the window's dispatcher
            // and returns at once. The queued call then runs the rest on the UI thread.
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(
                    new Action<object>(OnMessageReceived),
                    msg);
                return;
            }

            if (msg == null)
            {
                return;
            }

            // A message of any other type leaves the status at SUCCESS, so it closes the window.
            ReturnCode status = ReturnCode.SUCCESS;
            string messageDetail = String.Empty;
            if (msg is AddContactsGroupResponse)
            {
                AddContactsGroupResponse response = (AddContactsGroupResponse)msg;
                status = (ReturnCode)response.statusCode;
                messageDetail = Utility.GetResourceString("String_MessageAddContactsGroupFailed");
            }
            else if (msg is ChangeContactsGroupResponse)
            {
                ChangeContactsGroupResponse response = (ChangeContactsGroupResponse)msg;
                status = (ReturnCode)response.statusCode;
                messageDetail = Utility.GetResourceString("String_MessageChangeContactsGroupFailed");
            }

            switch (status)
            {
                case ReturnCode.SUCCESS:
                    Close();
                    break;

                case ReturnCode.ContactsGroupAlreadyExists:
                    OnContactsGroupExists();
                    break;

                default:
                    // Failure codes other than a duplicate name show the message chosen for the
                    // response type.
                    WindowMessageBox.Show(
                    this,
                    TextBlockWindowTitle.Text,
                    messageDetail,
                    WindowMessageBox.MessageType.STOP);
                    break;
            }
        }

        private void OnContactsGroupExists()
        {
            WindowMessageBox.Show(
                this,
                TextBlockWindowTitle.Text,
                Utility.GetResourceString("String_MessageContactsGroupExists"),
                WindowMessageBox.MessageType.STOP);
        }


        private void ButtonOk_Click(object sender, EventArgs e)
        {
            string groupName = TextBoxGroupName.Text.Trim();

            // An empty name, or a rename to the unchanged name, closes without sending a request.
            // For example, " Work " trims to "Work", so renaming a group named Work just closes.
            if (groupName != String.Empty
                && (contactsGroup == null || contactsGroup.name != groupName))
            {
                if (groupName == groupNameOtherContacts)
                {
                    OnContactsGroupExists();
                    return;
                }

                if (contactsGroup != null)
                {
                    // The rename is sent on a deep copy, so this method leaves the group passed to
                    // the constructor unchanged.
                    ContactsGroup cg = (ContactsGroup)contactsGroup.DeepClone();
                    cg.name = groupName;
                    engine.RequestChangeContactsGroup(cg);
                }
                else
                {
                    // The window stays open after either request until OnMessageReceived handles
                    // the outcome.
                    engine.RequestAddContactsGroup(groupName);
                }
            }
            else
            {
                Close();
            }
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            instance = null;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Sizing is done once content has rendered, and focus then goes to the name box for
            // typing.
            WindowUtility.AdjustContentSize(this);
            TextBoxGroupName.Focus();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing the left button anywhere on the window lets the user drag it.
            this.DragMove();
        }
    }
}
