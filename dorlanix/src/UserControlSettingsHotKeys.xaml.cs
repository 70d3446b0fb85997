/*
 * Lets the user record a key combination for the hot key selected in the list, warns when it is
 * already in use, and hands it to the view model to save or clear. Key presses in the text box are
 * folded into one HotKey, with modifiers OR-ed together and the last non-modifier key kept. Each
 * change made through the CurrentPressedKey setter refreshes the box text and clears the warning.
 * The combination is then compared by its string with the view model's hot keys, and a match, or a
 * MatchFound event from HotKeysManager while the box has focus, fills in the warning.
 * SetHotKey_Click saves only while that warning is empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using dorlanix.Config;
using dorlanix.HotKeys;
using dorlanix.Log;
using dorlanix.ViewModel;
using System.Linq;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using KeyInterop = System.Windows.Input.KeyInterop;
using UserControl = System.Windows.Controls.UserControl;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlSettingsHotkeys.xaml
    /// </summary>
    public partial class UserControlSettingsHotKeys : UserControl
    {
        #region Data Members

        UserControlSettingsHotKeysViewModel viewModel;
        HotKeysManager manager;
        /// <summary>
        /// The combination being recorded; it is reset to an empty HotKey on selection change, on
        /// clear and after a save.
        /// </summary>
        HotKey currentPressedKey;

        #endregion

        #region Properties

        /// <summary>
        /// Assigning through this property keeps the text box in step; writing the field directly
        /// does not refresh the text.
        /// </summary>
        HotKey CurrentPressedKey
        {
            get { return currentPressedKey; }
            set
            {
                currentPressedKey = value;
                UpdateCombinationText();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// CurrentPressedKey is set last because its setter reads ListViewHotKeys, which exists
        /// only after InitializeComponent.
        /// </summary>
        public UserControlSettingsHotKeys()
        {
            InitializeComponent();
            viewModel = new UserControlSettingsHotKeysViewModel();
            DataContext = viewModel;
            manager = HotKeysManager.GetInstance();
            CurrentPressedKey = new HotKey();
        }

        #endregion

        #region Events

        private void ListViewHotKeys_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Loads the global flag of the newly selected hot key into the check box and drops any
            // half-entered combination; a null or other item leaves both as they are.
            if (ListViewHotKeys.SelectedItem is HotKeysCombination)
            {
                CheckBoxGlobalHotKey.IsChecked = ((HotKeysCombination)ListViewHotKeys.SelectedItem).IsGlobal;
                ClearEnteredCombination();
            }
        }

        /// <summary>
        /// Empties the recorded keys, which also resets the box text through the setter when an
        /// item is selected, and blanks the warning so the save guard passes again.
        /// </summary>
        private void ClearEnteredCombination()
        {
            CurrentPressedKey = new HotKey();
            viewModel.HotKeyUsedText = "";
        }

        /// <summary>
        /// Saves settings to configuration file
        /// </summary>
        public void SaveSettings()
        {
            viewModel.SaveSettings();
        }

        #endregion

        #region Updating Hot Key

        private void TextBoxPressedKeys_KeyDown(object sender, KeyEventArgs e)
        {
            // With Alt involved, Key is System and the real key is in SystemKey; the WPF key is
            // turned into a virtual-key code and cast to a Forms Keys value for HotKeysManager.
            Keys key = (Keys)KeyInterop.VirtualKeyFromKey((e.SystemKey == Key.None ? e.Key : e.SystemKey));
            AddToCombination(key);

            // Marking the event handled keeps the typed character out of the box, which shows only
            // the formatted combination.
            e.Handled = true;
        }

        /// <summary>
        /// With isNewKey false nothing is added, and the current combination is only shown and
        /// checked again. Example: Ctrl, then Shift, then K ORs two modifier bits and sets Key to
        /// K; pressing J next replaces K.
        /// </summary>
        private void AddToCombination(Keys key, bool isNewKey = true)
        {
            if (isNewKey)
            {
                if (manager.IsModifier(key))
                {
                    // Modifiers only accumulate; ClearEnteredCombination is the only way to drop
                    // one.
                    CurrentPressedKey.Modifiers |= (int)manager.ConvertToReadableModifier(key);
                }
                else
                {
                    CurrentPressedKey.Key = (int)key;
                }
            }

            UpdateCombinationText();

            // With no match the warning stays as UpdateCombinationText left it, which is empty
            // when an item is selected.
            HotKeysCombination matchingHotKey = CheckMatch(new HotKeysCombination(CurrentPressedKey));
            if (matchingHotKey != null)
            {
                UpdateMatchText(new MatchHotKeyEventArgs(matchingHotKey.ResourceKey, matchingHotKey));
            }
        }

        /// <summary>
        /// Checks if the hot key combination already exists
        /// </summary>
        private HotKeysCombination CheckMatch(HotKeysCombination pressedKey)
        {
            // Two combinations match when their display strings are equal; the first match is
            // returned, or null.
            return viewModel.HotKeys.FirstOrDefault(hotkey => hotkey.ToString() == pressedKey.ToString());
        }

        /// <summary>
        /// Updates the text portion of the text box
        /// </summary>
        private void UpdateCombinationText()
        {
            // With nothing selected, neither the text nor the warning is touched.
            if (ListViewHotKeys.SelectedItem != null)
            {
                TextBoxPressedKeys.Text = new HotKeysCombination(currentPressedKey).ToString();
                UpdateMatchText(null);
            }
        }

        private void TextBoxPressedKeys_GotFocus(object sender, RoutedEventArgs e)
        {
            // Hot keys stay disabled while the box has focus and are enabled again in LostFocus;
            // the MatchFound subscription covers the same span.
            manager.DisableHotKeys();
            manager.MatchFound += new EventHandler<MatchHotKeyEventArgs>(manager_MatchFound);
        }

        /// <summary>
        /// Handles the event that a match was found
        /// </summary>
        private void manager_MatchFound(object sender, MatchHotKeyEventArgs e)
        {
            UpdateMatchText(e);
        }

        /// <summary>
        /// Updates the match found warning text
        /// </summary>
        private void UpdateMatchText(MatchHotKeyEventArgs e)
        {
            if (ListViewHotKeys.SelectedItem != null)
            {
                if (e != null)
                {
                    // Replacing the recorded keys with the matched ones goes through the setter,
                    // which re-shows the text and calls this method with null, clearing the
                    // warning before it is set below.
                    CurrentPressedKey = new HotKey
                    {
                        Modifiers = e.Combination.HotKey.Modifiers,
                        Key = e.Combination.HotKey.Key,
                        IsGlobal = e.Combination.HotKey.IsGlobal,
                        ResourceKey = e.Combination.HotKey.ResourceKey
                    };
                        
                    HotKeysCombination newComb = new HotKeysCombination(currentPressedKey);
                    HotKeysCombination oldComb = (HotKeysCombination)ListViewHotKeys.SelectedItem;

                    // A match is not flagged only when it has the selected item's own keys and the
                    // check box has changed its global flag. Example: selected Ctrl+K is not
                    // global, Ctrl+K is entered and Global is now ticked, so the text is kept and
                    // the warning cleared.
                    if (CheckBoxGlobalHotKey.IsChecked != oldComb.IsGlobal &&
                        newComb.Key == oldComb.Key && newComb.Modifiers == oldComb.Modifiers)
                    {
                        TextBoxPressedKeys.Text = newComb.ToString();
                        viewModel.HotKeyUsedText = string.Empty;
                    }
                    else
                    {
                        // The warning puts the generic used-message resource and the matched hot
                        // key's resource on two lines, and while it is non-empty SetHotKey_Click
                        // does nothing.
                        viewModel.HotKeyUsedText = string.Format("{0}{1}{2}",
                            FindResource("String_CombinationUsed"),
                            Environment.NewLine,
                            FindResource(e.HotKeyResourceString));
                    }
                }
                else
                {
                    viewModel.HotKeyUsedText = string.Empty;
                }
            }
        }

        private void TextBoxPressedKeys_LostFocus(object sender, RoutedEventArgs e)
        {
            manager.EnableHotKeys();
            // A new delegate for the same method and target compares equal, so this removes the
            // handler added in GotFocus.
            manager.MatchFound -= new EventHandler<MatchHotKeyEventArgs>(manager_MatchFound);
        }

        private void TextBoxPressedKeys_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Emptying the box by hand also drops the recorded keys and the warning.
            if (TextBoxPressedKeys.Text == "")
                ClearEnteredCombination();
        }

        private void SetHotKey_Click(object sender, RoutedEventArgs e)
        {
            // Saves the recorded keys and the check box state for the selected item only while no
            // warning shows, then starts a fresh entry.
            if (string.IsNullOrEmpty(viewModel.HotKeyUsedText))
            {
                viewModel.SetHotKey(ListViewHotKeys.SelectedItem as HotKeysCombination, currentPressedKey, CheckBoxGlobalHotKey.IsChecked);
                ClearEnteredCombination();
            }
        }

        #endregion

        #region Remove Hot Key

        private void RemoveHotKey_Click(object sender, RoutedEventArgs e)
        {
            // Remove works in two steps: with keys in the box it clears only the entry, and only
            // with an empty box does it clear the selected item's stored hot key.
            if (!string.IsNullOrEmpty(TextBoxPressedKeys.Text))
            {
                ClearEnteredCombination();
            }
            else if (ListViewHotKeys.SelectedItem != null)
            {
                ClearCurrentHotKey();
            }
        }

        private void ClearCurrentHotKey()
        {
            viewModel.ClearCombination(ListViewHotKeys.SelectedItem as HotKeysCombination);
        }

        #endregion

        /// <summary>
        /// Toggling runs the match check again on the current keys without adding one, so the
        /// own-keys case in UpdateMatchText is checked again with the new flag.
        /// </summary>
        private void CheckBoxGlobalHotKey_Changed(object sender, RoutedEventArgs e)
        {
            AddToCombination(Keys.None, false);
        }
    }
}
