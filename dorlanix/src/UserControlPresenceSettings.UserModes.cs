using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;
using dorlanix.Controls;
using dorlanix.Info.Presence;
using dorlanix.ViewModel;

namespace dorlanix
{
    /// <summary>
    /// The user modes of the server (office, home, mobile, traveling), offered in the presence
    /// button's menu by the window that chooses the mode before login.
    /// </summary>
    public partial class UserControlPresenceSettings
    {
        public class ModeChangeEventArgs : EventArgs
        {
            public object mode;

            public ModeChangeEventArgs(object mode)
            {
                this.mode = mode;
            }
        }

        public delegate void ModeChangeEventManager(object sender, ModeChangeEventArgs e);

        /// <summary>
        /// Raised when the user picks one of the loaded modes.
        /// </summary>
        public event ModeChangeEventManager ModeChangeEvent;

        private readonly List<MenuItem> modeItems = new List<MenuItem>();
        private PresenceInfo presence;

        /// <summary>
        /// The modes replace those loaded before, below the availability entries of the menu.
        /// </summary>
        public void LoadModes(ref List<UserMode> userModes)
        {
            ContextMenu menu = ButtonPresence.ContextMenu;
            foreach (MenuItem item in modeItems)
            {
                menu.Items.Remove(item);
            }
            modeItems.Clear();

            foreach (UserMode mode in userModes)
            {
                if (mode == null)
                {
                    continue;
                }
                MenuItem item = new MenuItem { Tag = mode };
                item.SetResourceReference(HeaderedItemsControl.HeaderProperty, "String_LabelMode" + GetLocationName(mode.modeType));
                item.Click += (sender, e) => ModeChangeEvent?.Invoke(this, new ModeChangeEventArgs(((MenuItem)sender).Tag));
                modeItems.Add(item);
                menu.Items.Add(item);
            }
        }

        /// <summary>
        /// The user's own presence, whose note goes with the mode saved.
        /// </summary>
        public void UpdatePresence(PresenceInfo personPresence, DevicePresence devicePresence)
        {
            presence = personPresence;
        }

        public string GetNote()
        {
            return presence != null && presence.Note != null ? presence.Note : string.Empty;
        }

        public AvailabilityState GetStatus()
        {
            UserControlPresenceSettingsViewModel viewModel = DataContext as UserControlPresenceSettingsViewModel;
            return viewModel != null ? viewModel.Availability : AvailabilityState.Unknown;
        }

        public bool IsCalculated()
        {
            UserControlPresenceSettingsViewModel viewModel = DataContext as UserControlPresenceSettingsViewModel;
            return viewModel != null && viewModel.IsCalculated;
        }

        /// <summary>
        /// The button shows the mode's icon, as the location button does.
        /// </summary>
        public static void SetModeImageFromType(string modeType, ref ImageButton button)
        {
            button.SetResourceReference(FrameworkElement.StyleProperty, "ButtonModeIcon" + GetLocationName(modeType) + "Style");
        }

        public static UserMode GetModeFromId(int id, ref List<UserMode> userModes)
        {
            return userModes.Find(mode => mode != null && mode.id == id);
        }

        /// <summary>
        /// The location a mode type stands for: "h" home, "m" mobile, "t" traveling, else office.
        /// </summary>
        public static LocationMode.TYPE GetLocation(string modeType)
        {
            switch (modeType)
            {
                case "h": return LocationMode.TYPE.CURRENT_LOCATION_HOME;
                case "m": return LocationMode.TYPE.CURRENT_LOCATION_MOBILE;
                case "t": return LocationMode.TYPE.CURRENT_LOCATION_TRAVELING;
                default: return LocationMode.TYPE.CURRENT_LOCATION_OFFICE;
            }
        }

        private static string GetLocationName(string modeType)
        {
            switch (GetLocation(modeType))
            {
                case LocationMode.TYPE.CURRENT_LOCATION_HOME: return "Home";
                case LocationMode.TYPE.CURRENT_LOCATION_MOBILE: return "Mobile";
                case LocationMode.TYPE.CURRENT_LOCATION_TRAVELING: return "Traveling";
                default: return "Office";
            }
        }
    }
}
