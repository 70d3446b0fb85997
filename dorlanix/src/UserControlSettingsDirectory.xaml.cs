using System;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;

namespace dorlanix
{
    /// <summary>
    /// Public directory page of the settings window and the set-up wizard: the LDAP server the
    /// engine searches and the attribute that holds a contact's IM handle. The page asks the engine
    /// for its directory when it loads; the reply reaches it through ProcessDirectorySettings.
    /// </summary>
    public partial class UserControlSettingsDirectory : UserControl
    {
        private static UserControlSettingsDirectory instance;

        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        private SearchDirectory directory;

        public UserControlSettingsDirectory()
        {
            InitializeComponent();
            instance = this;
        }

        /// <summary>
        /// The page created last, or null when none was created.
        /// </summary>
        public static UserControlSettingsDirectory GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// The directory as last received from the engine or discovery, with the page's saved
        /// edits; null until one arrives.
        /// </summary>
        public SearchDirectory Directory
        {
            get { return directory; }
        }

        /// <summary>
        /// Takes the engine's directory reply; other messages change nothing.
        /// </summary>
        public void ProcessDirectorySettings(object msg)
        {
            GetSearchDirectoryResponse response = msg as GetSearchDirectoryResponse;
            if (response != null)
            {
                UpdateSettings(response.searchDir);
            }
        }

        /// <summary>
        /// Shows the given directory; a null directory changes nothing.
        /// </summary>
        public void UpdateSettings(SearchDirectory searchDirectory)
        {
            if (searchDirectory == null)
            {
                return;
            }

            directory = searchDirectory;
            TextBoxServerAddress.Text = searchDirectory.address;
            TextBoxServerPort.Text = searchDirectory.port.ToString();
            TextBoxSearchRoot.Text = searchDirectory.searchRoot;
            TextBoxUserName.Text = searchDirectory.userName;
            TextBoxPassword.Password = searchDirectory.userPassword;
            TextBoxMaxEntries.Text = searchDirectory.maxEntriesReturned.ToString();
            TextBoxSearchTimeout.Text = searchDirectory.searchTimeout.ToString();
            TextBoxAttributeName.Text = searchDirectory.imHandleAttributeName;

            // An IM handle type the list does not offer is read from the e-mail address, as the
            // presence service does.
            ComboBoxIMHandle.SelectedIndex = 0;
            foreach (ComboBoxItem item in ComboBoxIMHandle.Items)
            {
                if (searchDirectory.imHandle.Equals(item.Tag))
                {
                    ComboBoxIMHandle.SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// A custom IM handle attribute needs a name.
        /// </summary>
        public bool ValidateSettings()
        {
            return ComboBoxIMHandle.SelectedItem != ComboBoxItemOther || TextBoxAttributeName.Text.Trim().Length > 0;
        }

        /// <summary>
        /// Sends the page's directory to the engine. Numbers that do not parse keep their earlier
        /// values.
        /// </summary>
        public void SaveSettings()
        {
            if (directory == null)
            {
                directory = new SearchDirectory();
            }

            directory.address = TextBoxServerAddress.Text.Trim();
            directory.port = ParseOrKeep(TextBoxServerPort.Text, directory.port);
            directory.searchRoot = TextBoxSearchRoot.Text.Trim();
            directory.userName = TextBoxUserName.Text.Trim();
            directory.userPassword = TextBoxPassword.Password;
            directory.maxEntriesReturned = ParseOrKeep(TextBoxMaxEntries.Text, directory.maxEntriesReturned);
            directory.searchTimeout = ParseOrKeep(TextBoxSearchTimeout.Text, directory.searchTimeout);

            ComboBoxItem selected = ComboBoxIMHandle.SelectedItem as ComboBoxItem;
            if (selected != null)
            {
                directory.imHandle = (ContactNumberType.TYPE)selected.Tag;
            }
            directory.imHandleAttributeName = TextBoxAttributeName.Text.Trim();

            engine.RequestChangeSearchDirectory(directory);
        }

        private static int ParseOrKeep(string text, int current)
        {
            int value;
            return Int32.TryParse(text.Trim(), out value) ? value : current;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The reply comes back through the main window's message handler.
            engine.RequestSearchDirectory();
        }

        private void ComboBoxIMHandle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TextBoxAttributeName.IsEnabled = ComboBoxIMHandle.SelectedItem == ComboBoxItemOther;
        }
    }
}
