/*
 * Code-behind for a dialing-rules settings panel that copies dial-plan values between text boxes
 * and check boxes and the shared WindowLaunchPad.SparkConfig object. UpdateSettings fills the
 * controls from the config, and the constructor calls it right away. SaveSettings writes the
 * controls back. ValidateAreaCode keeps the include-area-code option usable only while an area
 * code is entered. The local call prefix is not shown as its own field: it is derived from the
 * area code when saving, and it is read back only as the checked state of the include-area-code
 * box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;

#pragma warning disable 1591
namespace dorlanix
{
    //-----------------------------------------------------------------------
    public partial class UserControlSettingsDialingRules : UserControl
    {
        //-----------------------------------------------------------------------
        public UserControlSettingsDialingRules()
        {
            InitializeComponent();
            // Controls are filled as soon as they exist, so the panel shows the current config
            // without a separate call.
            UpdateSettings();
        }

        //-----------------------------------------------------------------------
        public void UpdateSettings()
        {
            TextBoxOutsideLineAccessCode.Text = WindowLaunchPad.SparkConfig.DialPlanOutsideLineAccessCode;
            TextBoxAreaCode.Text = WindowLaunchPad.SparkConfig.DialPlanAreaCode;
            TextBoxCountryCode.Text = WindowLaunchPad.SparkConfig.DialPlanCountryCode;
            TextBoxLongDistanceAccessCode.Text = WindowLaunchPad.SparkConfig.DialPlanLongDistanceAccessCode;
            TextBoxInternationalCallAccessCode.Text = WindowLaunchPad.SparkConfig.DialPlanInternationalAccessCode;
            TextBoxExtensionLength.Text = WindowLaunchPad.SparkConfig.DialPlanExtensionLengthList;
            TextBoxNationalPhoneNumberLength.Text = WindowLaunchPad.SparkConfig.DialPlanNationalPhoneNumbLengthList;
            TextBoxPBXPrefix.Text = WindowLaunchPad.SparkConfig.DialPlanPBXPrefix;
            // The user-level toggle is shown only when EnableDialingRules equals 2. In every other
            // case it is collapsed, but its checked state is still loaded and saved.
            CheckBoxUserEnableDialingRules.Visibility = (WindowLaunchPad.SparkConfig.EnableDialingRules == 2) ? Visibility.Visible : Visibility.Collapsed;
            CheckBoxUserEnableDialingRules.IsChecked = WindowLaunchPad.SparkConfig.UserEnableDialingRules;

            CheckBoxConfirmDialString.IsChecked = WindowLaunchPad.SparkConfig.ConfirmDialStringEnabled;

            // A stored local call prefix is reflected only as a checked box. It is ticked only
            // when both the area code and that prefix are non-empty.
            if (!string.IsNullOrEmpty(TextBoxAreaCode.Text) && !string.IsNullOrEmpty(WindowLaunchPad.SparkConfig.DialPlanLocalCallPrefix))
            {
                CheckBoxIncludeAreaCode.IsChecked = true;
            }
            else
            {
                CheckBoxIncludeAreaCode.IsChecked = false;
            }

            // This runs after the check state is set, so an empty area code overrides the line
            // above by disabling and unchecking the box.
            ValidateAreaCode();
        }

        //-----------------------------------------------------------------------
        public void SaveSettings()
        {
            WindowLaunchPad.SparkConfig.DialPlanOutsideLineAccessCode = TextBoxOutsideLineAccessCode.Text;
            WindowLaunchPad.SparkConfig.DialPlanAreaCode = TextBoxAreaCode.Text;
            WindowLaunchPad.SparkConfig.DialPlanCountryCode = TextBoxCountryCode.Text;
            WindowLaunchPad.SparkConfig.DialPlanLongDistanceAccessCode = TextBoxLongDistanceAccessCode.Text;
            WindowLaunchPad.SparkConfig.DialPlanInternationalAccessCode = TextBoxInternationalCallAccessCode.Text;
            WindowLaunchPad.SparkConfig.DialPlanExtensionLengthList = TextBoxExtensionLength.Text;
            WindowLaunchPad.SparkConfig.DialPlanNationalPhoneNumbLengthList = TextBoxNationalPhoneNumberLength.Text;
            WindowLaunchPad.SparkConfig.DialPlanPBXPrefix = TextBoxPBXPrefix.Text;
            WindowLaunchPad.SparkConfig.UserEnableDialingRules = (bool)CheckBoxUserEnableDialingRules.IsChecked;
            WindowLaunchPad.SparkConfig.ConfirmDialStringEnabled = (bool)CheckBoxConfirmDialString.IsChecked;

            // The local call prefix is rebuilt on each save rather than edited directly. It comes
            // from the area code text only when include-area-code is ticked, and it is set to ""
            // otherwise.
            if ((bool)CheckBoxIncludeAreaCode.IsChecked)
            {
                if (WindowLaunchPad.SparkConfig.DialPlanAreaCode.Length > 0)
                {
                    // An area code field holding a list keeps only its first entry. For example,
                    // "408,650" has its comma at index 3, so the prefix becomes "408". With no
                    // comma, the whole text is used.
                    int index = WindowLaunchPad.SparkConfig.DialPlanAreaCode.IndexOf(",");
                    if (index < 0)
                    {
                        WindowLaunchPad.SparkConfig.DialPlanLocalCallPrefix = WindowLaunchPad.SparkConfig.DialPlanAreaCode;
                    }
                    else
                    {
                        WindowLaunchPad.SparkConfig.DialPlanLocalCallPrefix = WindowLaunchPad.SparkConfig.DialPlanAreaCode.Substring(0,index);
                    }
                }
                else
                {
                    WindowLaunchPad.SparkConfig.DialPlanLocalCallPrefix = "";
                }
            }
            else
            {
                WindowLaunchPad.SparkConfig.DialPlanLocalCallPrefix = "";
            }
        }

        //-----------------------------------------------------------------------
        private void TextBoxAreaCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the area code therefore unchecks include-area-code at once, which makes the
            // next save blank the local call prefix.
            ValidateAreaCode();
        }

        //-----------------------------------------------------------------------
        private void ValidateAreaCode()
        {
            // Any non-empty text, even whitespace, enables the option and uses normal text colour.
            // Empty text grays the label, disables the box and unchecks it.
            if (!string.IsNullOrEmpty(TextBoxAreaCode.Text))
            {
                CheckBoxIncludeAreaCode.IsEnabled = true;
                TextBlockIncludeAreaCode.Foreground = System.Windows.SystemColors.WindowTextBrush;
            }
            else
            {
                CheckBoxIncludeAreaCode.IsEnabled = false;
                TextBlockIncludeAreaCode.Foreground = System.Windows.SystemColors.GrayTextBrush;
                CheckBoxIncludeAreaCode.IsChecked = false;
            }
        }
    }
}
#pragma warning restore 1591
