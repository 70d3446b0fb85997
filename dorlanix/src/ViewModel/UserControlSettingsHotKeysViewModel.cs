using System.Collections.Generic;
using System.Collections.ObjectModel;
using dorlanix.Config;
using dorlanix.HotKeys;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Hot keys page of the settings window. The page edits copies of the hot keys in effect; the
    /// changed ones are applied and stored by SaveSettings.
    /// </summary>
    public class UserControlSettingsHotKeysViewModel : ViewModelBase
    {
        private readonly ObservableCollection<HotKeysCombination> hotKeys = new ObservableCollection<HotKeysCombination>();
        private readonly HashSet<HotKeysEnum> changed = new HashSet<HotKeysEnum>();
        private string hotKeyUsedText = string.Empty;

        public UserControlSettingsHotKeysViewModel()
        {
            foreach (HotKey key in HotKeysManager.GetInstance().GetHotKeys())
            {
                hotKeys.Add(new HotKeysCombination(key));
            }
        }

        public ObservableCollection<HotKeysCombination> HotKeys
        {
            get { return hotKeys; }
        }

        /// <summary>
        /// The warning that the entered combination belongs to another action; empty when there
        /// is none.
        /// </summary>
        public string HotKeyUsedText
        {
            get { return hotKeyUsedText; }
            set { hotKeyUsedText = value; OnPropertyChanged("HotKeyUsedText"); }
        }

        /// <summary>
        /// Gives the action of the selected entry the entered keys; no selection changes nothing.
        /// </summary>
        public void SetHotKey(HotKeysCombination selected, HotKey pressedKey, bool? isGlobal)
        {
            if (selected == null || pressedKey == null)
            {
                return;
            }

            Replace(selected, new HotKey
            {
                Type = selected.HotKey.Type,
                Key = pressedKey.Key,
                Modifiers = pressedKey.Modifiers,
                IsGlobal = isGlobal == true,
                ResourceKey = selected.ResourceKey
            });
        }

        /// <summary>
        /// Leaves the action of the selected entry without a hot key.
        /// </summary>
        public void ClearCombination(HotKeysCombination selected)
        {
            if (selected == null)
            {
                return;
            }

            Replace(selected, new HotKey
            {
                Type = selected.HotKey.Type,
                IsGlobal = selected.IsGlobal,
                ResourceKey = selected.ResourceKey
            });
        }

        /// <summary>
        /// Applies the changed hot keys and stores every hot key in the user's settings.
        /// </summary>
        public void SaveSettings()
        {
            HotKeysManager manager = HotKeysManager.GetInstance();
            foreach (HotKeysCombination combination in hotKeys)
            {
                if (changed.Contains(combination.HotKey.Type))
                {
                    manager.SetCombination(combination.HotKey);
                }
            }
            changed.Clear();

            UserConfigManager.HotKeysList.KeySet = manager.GetHotKeys(true);
        }

        private void Replace(HotKeysCombination selected, HotKey key)
        {
            int index = hotKeys.IndexOf(selected);
            if (index < 0)
            {
                return;
            }

            hotKeys[index] = new HotKeysCombination(key);
            changed.Add(key.Type);
        }
    }
}
