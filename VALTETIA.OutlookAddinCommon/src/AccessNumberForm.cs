/*
 * Shows a dialog where the user enters a description and a dial-in number for a conference bridge,
 * and hands the result back as an AccessNumber through ConferenceBridge. Each edit in either text
 * box reruns both checks. OK is enabled only when the description is non-empty and the number is 4
 * to 20 digits after whitespace and one leading plus are removed. On OK the number is matched with
 * the Outlook locale, and again with country code "1" if nothing matched; the user confirms any
 * change before the dialog closes.
 */
using VALTETIA.Languages;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Galdevia.Collaboration.ConferenceBridgeConfiguration;
using Galdevia.Collaboration.CustomMatching;
using Regex = System.Text.RegularExpressions.Regex;

namespace VALTETIA.OutlookAddinCommon
{
    public partial class AccessNumberForm : Form
    {
        /// <summary>
        /// Holds the value set by the caller, and is replaced only when the user accepts on OK, so
        /// after Cancel it still holds the preset value.
        /// </summary>
        private AccessNumber conferenceBridge;

        public AccessNumberForm()
        {
            LangUtils.SetupLanguagePack();
            InitializeComponent();

            this.Text = Languages.Properties.Resources.titleConferenceBridge;

            this.labelDescription.Text = Languages.Properties.Resources.labelBridgeDescription;
            this.labelNumber.Text = Languages.Properties.Resources.labelBridgeNumber;
            this.btCancel.Text = Languages.Properties.Resources.btnCancel;
            this.btOk.Text = Languages.Properties.Resources.btnOK;

            this.tbDescription.TextChanged += OnTextChanged;
            this.tbNumber.TextChanged += OnTextChanged;

            // Setting ConferenceBridge changes the text boxes, which raises TextChanged, so a
            // preset valid bridge enables OK again.
            btOk.Enabled = false;

        }

        public AccessNumber ConferenceBridge
        {
            get { return conferenceBridge; }
            set
            {
                // A null value is ignored, which keeps the earlier bridge and the current text box
                // contents.
                if (value != null)
                {
                    conferenceBridge = value;
                    tbDescription.Text = conferenceBridge.Description;
                    // The number is shown cleaned, for example "+1 (555) 010-1234" becomes
                    // "+15550101234".
                    tbNumber.Text = CleanNumber(conferenceBridge.Number);
                }
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            bool allValid = true;

            // The checks are not short-circuited, so ValidateBridgeNumber always runs and updates
            // the error icon even when the description is empty.
            if ( !ValidateBridgeNumber() ) 
            {
                allValid = false;
            }

            if (!ValidateDescription()) 
            {
                allValid = false;
            }

            btOk.Enabled = allValid;
        }

        private bool ValidateDescription()
        {
            bool wasValidated = false;

            // Whitespace-only text counts as a valid description.
            if ( !String.IsNullOrEmpty(tbDescription.Text) )
            {
                wasValidated = true;
            }

            return wasValidated;
        }

        /// <summary>
        /// Keeps a "+" only if it leads the trimmed text and removes every non-digit, so " +44
        /// 20-7946" becomes "+44207946". Null or empty input is returned unchanged.
        /// </summary>
        private static string CleanNumber(string num)
        {
            string rv = num;

            if (!string.IsNullOrEmpty(num))
            {
                string sign = string.Empty;

                if (num.Trim().StartsWith("+"))
                {
                    sign = "+";
                }

                rv = sign + Regex.Replace(num, @"[^\d]", string.Empty);
            }

            return rv;
        }
      

        private bool ValidateBridgeNumber()
        {
            bool wasValidated = false;

            // The error is cleared first so it disappears when the box is emptied, and an empty
            // box returns false without showing an error.
            confBridgeError.SetError(tbNumber, string.Empty);

            if (!string.IsNullOrEmpty(tbNumber.Text))
            {
                string conferenceBridge = Regex.Replace(tbNumber.Text, @"\s+", string.Empty);

                if (!string.IsNullOrEmpty(conferenceBridge))
                {
                    if (conferenceBridge.StartsWith("+"))
                    {
                        // Only one plus is removed, so "++123" leaves "+123", which then fails the
                        // digit check.
                        conferenceBridge = conferenceBridge.Substring(1);        
                    }

                    // Any character left after digits are removed, such as "-" or "(", is
                    // rejected. The length range counts digits only, so "+1234" is valid with 4
                    // digits, and the box's 21-character limit leaves room for the plus.
                    if (!string.IsNullOrEmpty(Regex.Replace(conferenceBridge, @"[\d]", string.Empty)))
                    {
                        confBridgeError.SetError(tbNumber, Languages.Properties.Resources.errorInvalidCharsInNumber);
                    } 
                    else if ( ( 4 <= conferenceBridge.Length ) && (conferenceBridge.Length <= 20 )) 
                    {
                        wasValidated = true;
                        confBridgeError.SetError(tbNumber, string.Empty);
                    }
                    else
                    {
                        confBridgeError.SetError(tbNumber, Languages.Properties.Resources.errorDigitRange);
                    }
                    
                }
            }

            return wasValidated;
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnOkClick(object sender, EventArgs  e)
        {
            string number = tbNumber.Text;
            OutlookLocale locale = new OutlookLocale();
            MatchingProperties properties = new MatchingProperties(locale, false, false);

            properties[MatchingProperties.ValidationTest.VT_IsPhoneNumber] = false;
            List<MatchedElement> elements = MatchedElement.FindElements(number, properties);

            // Try to parse with a "US code" if we did not find a match
            if ((elements.Count == 0) && (locale.CountryCode != "1"))
            {
                // The retry runs only when the first locale was not already country code "1", so
                // the same search is never run twice.
                locale = new OutlookLocale("1");
                properties = new MatchingProperties(locale, false, false);
                properties[MatchingProperties.ValidationTest.VT_IsPhoneNumber] = false;
                elements = MatchedElement.FindElements(number, properties);
            }

            // Exactly one match is required; zero or several matches go to the prompt in the else
            // branch.
            if (elements.Count == 1)
            {
                // The "tel:" prefix is removed so that the match can be compared with the typed
                // number and saved.
                string match = elements[0].CallElement.Replace("tel:", string.Empty);

                // If the found number does does not exactly match the entered up to formatting,
                // ask the user if she would like for us to change the number saving it.
                if (CleanNumber(match) != CleanNumber(number))
                {
                    DialogResult dr = MessageBox.Show(string.Format(Languages.Properties.Resources.promptReplaceNumber, number, match), 
                        Languages.Properties.Resources.titleConferenceBridge, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (dr == System.Windows.Forms.DialogResult.Yes)
                    {
                        number = match;
                    }
                }

                // The saved number is always cleaned, whether the user kept the typed text or took
                // the match.
                conferenceBridge = new AccessNumber(CleanNumber(number), tbDescription.Text, false);
                DialogResult = DialogResult.OK;
                Close();

            } 
            else
            {
                // If the user answers Yes, the typed text is saved as entered, without cleaning.
                // If the user answers No, the dialog stays open for editing.
                DialogResult dr = MessageBox.Show(string.Format(Languages.Properties.Resources.propmptNotaValidNumber, number),
                    Languages.Properties.Resources.titleConferenceBridge, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (dr == System.Windows.Forms.DialogResult.Yes)
                {
                    DialogResult = DialogResult.OK;
                    conferenceBridge = new AccessNumber(number, tbDescription.Text, false);
                    Close();
                }
            }
        }
    }
}
