/*
 * A modal dialog for adding or editing one address. A static field keeps at most one instance
 * open: Create fills it and Window_Closed clears it. In edit mode the dialog loads the given
 * AddressInfo's address, name and qualifier into the controls. On OK it writes them back into that
 * same object and sets DialogResult to true, so the caller reads the edits from its own reference.
 * The address box decides which buttons are enabled, and the Format button asks the engine to
 * apply dialing rules, with the result shown through LoadFormattedNumber.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace dorlanix
{
    public partial class WindowSpecifyOtherAddress : Window
    {
        public enum AddressFunction { ADD, EDIT }



        private AddressInfo addressInfo;
        private AddressFunction function;

        /// <summary>
        /// Holds the open dialog, if any. It is cleared in Window_Closed, so the next Create builds
        /// a new window.
        /// </summary>
        private static WindowSpecifyOtherAddress instance = null;

        /// <summary>
        /// Returns null when no dialog is open, so callers must check before using the result.
        /// </summary>
        public static WindowSpecifyOtherAddress GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Only the first call after a close uses its arguments; while a dialog exists, later calls
        /// return it as it is.
        /// </summary>
        public static WindowSpecifyOtherAddress Create(AddressFunction function, ref AddressInfo addressInfo)
        {
            if (instance == null)
            {
                instance = new WindowSpecifyOtherAddress(function, ref addressInfo);
            }
            return instance;
        }

        private WindowSpecifyOtherAddress(AddressFunction function, ref AddressInfo addressInfo)
        {
            InitializeComponent();

            // Stores the caller's object itself, not a copy; OK changes it directly.
            this.addressInfo = addressInfo;
            SetWindowFunction(function);
            // Runs after the edit fields are filled, so OK starts enabled for an existing address
            // and disabled for an empty new one.
            ValidateTextEntered();
        }

        private void SetWindowFunction(AddressFunction function)
        {
            this.function = function;
            switch (function)
            {
                case AddressFunction.ADD:
                    TextBlockTitle.SetResourceReference(TextBlock.TextProperty, "String_LabelAddPhone");
                    break;
                case AddressFunction.EDIT:
                    TextBlockTitle.SetResourceReference(TextBlock.TextProperty, "String_LabelEditPhone");
                    TextBoxAddress.Text = this.addressInfo.Address;
                    TextBoxLabel.Text = this.addressInfo.Name;
                    // Qualifier codes map to combo positions h=0, w=1, m=2, p=3, the same mapping
                    // ButtonOk uses; any other code leaves the combo's initial selection.
                    if (this.addressInfo.Qualifier == "h")
                    {
                        ComboBoxQualifier.SelectedIndex = 0;
                    }
                    else if (this.addressInfo.Qualifier == "w")
                    {
                        ComboBoxQualifier.SelectedIndex = 1;
                    }
                    else if (this.addressInfo.Qualifier == "m")
                    {
                        ComboBoxQualifier.SelectedIndex = 2;
                    }
                    else if (this.addressInfo.Qualifier == "p")
                    {
                        ComboBoxQualifier.SelectedIndex = 3;
                    }
                    break;
                default:
                    break;
            }
        }

        private void CustomBackground_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void ButtonFormat_Click(object sender, RoutedEventArgs e)
        {
            // Sends the current text for dialing-rule formatting. Nothing is shown here; the
            // formatted text appears only when LoadFormattedNumber is called.
            CommonServiceLocator.ServiceLocator.Current.GetInstance<Galdevia.UCA.SparkManager.IEngine>().RequestApplyDialingRules(TextBoxAddress.Text, false, "");
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Makes the caller's ShowDialog return true; the assignments below still complete
            // before the caller's code after ShowDialog runs.
            DialogResult = true;
            addressInfo.Address = TextBoxAddress.Text;
            addressInfo.Name = TextBoxLabel.Text;
            // Label is rebuilt the same way UpdateAddress builds it, e.g. name "Work" and address
            // "200" give "Work: 200".
            addressInfo.Label = string.Format("{0}: {1}", addressInfo.Name, addressInfo.Address);
            // An index outside 0..3, such as -1 when nothing is selected, leaves Qualifier as it
            // was.
            switch (ComboBoxQualifier.SelectedIndex)
            {
                case 0:
                    addressInfo.Qualifier = "h";
                    break;
                case 1:
                    addressInfo.Qualifier = "w";
                    break;
                case 2:
                    addressInfo.Qualifier = "m";
                    break;
                case 3:
                    addressInfo.Qualifier = "p";
                    break;
            }

            Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void CheckBoxSave_Checked(object sender, RoutedEventArgs e)
        {
            ComboBoxQualifier.IsEnabled = true;
            TextBoxLabel.IsEnabled = true;
        }

        /// <summary>
        /// Unchecking clears the label and resets the qualifier to index 0. OK then saves an empty
        /// Name with qualifier "h" and a Label such as ": 200".
        /// </summary>
        private void CheckBoxSave_Unchecked(object sender, RoutedEventArgs e)
        {
            ComboBoxQualifier.IsEnabled = false;
            TextBoxLabel.IsEnabled = false;
            TextBoxLabel.Clear();
            ComboBoxQualifier.SelectedIndex = 0;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            instance = null;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Utility.ActivateOwner(this);
        }

        private void TextBoxAddress_TextChanged(object sender, RoutedEventArgs e)
        {
            ValidateTextEntered();
        }

        /// <summary>
        /// Runs on every address change. An empty box disables OK and the format controls and makes
        /// Cancel the default. Clearing TextBoxFormatted drops a formatted result that no longer
        /// matches the typed text.
        /// </summary>
        private void ValidateTextEntered()
        {
            ButtonOk.IsEnabled = (TextBoxAddress.Text != "");
            ButtonOk.IsDefault = (TextBoxAddress.Text != "");
            ButtonCancel.IsDefault = (TextBoxAddress.Text == "");
            GridFormat.IsEnabled = (TextBoxAddress.Text != "");
            TextBoxFormatted.Text = "";
        }

        /// <summary>
        /// Public so code that holds the dialog, for example through GetInstance, can show the
        /// formatted number; the next edit of the address clears it again.
        /// </summary>
        public void LoadFormattedNumber(string number)
        {
            TextBoxFormatted.Text = number;
        }

        /// <summary>
        /// Chooses the help topic by mode; F1 and the Help button both come here.
        /// </summary>
        private void OpenHelp()
        {
            switch (function)
            {
                case AddressFunction.ADD:
                    Help.Content.Open(Help.ID.Window_PhoneNumber_Add);
                    break;
                case AddressFunction.EDIT:
                    Help.Content.Open(Help.ID.Window_PhoneNumber_Edit);
                    break;
                default:
                    break;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            OpenHelp();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                OpenHelp();
            }
        }

    }
}
