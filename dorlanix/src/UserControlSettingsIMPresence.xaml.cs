/*
 * Hosts the IM settings, IM preferences and presence access-control controls as tabs. The
 * constructor collapses tabs according to admin flags, and UpdateSettings and SaveSettings pass
 * the calls on to the child controls.
 */
using System.Windows.Controls;
using dorlanix.Config;

namespace dorlanix
{
	public partial class UserControlSettingsIMPresence : UserControl
	{
		public UserControlSettingsIMPresence()
		{
			this.InitializeComponent();

		    if (!AdminConfig.UISettings.ShowIMSettingsTab)
		    {
		        TabItemSettingsControl.Visibility = System.Windows.Visibility.Collapsed;
                // With the settings tab hidden, selection moves to index 1 if the preferences tab
                // is shown, otherwise to index 2.
                TabControlIMPresence.SelectedIndex = AdminConfig.UISettings.ShowIMPreferencesTab ? 1 : 2;
		    }
		    if (!AdminConfig.UISettings.ShowIMPreferencesTab)
		    {
                TabItemPreferencesControl.Visibility = System.Windows.Visibility.Collapsed;
		    }
		    if(!AdminConfig.UISettings.ShowPresenceACLTab)
		    {
                TabItemAccessControl.Visibility = System.Windows.Visibility.Collapsed;
		    }
		}
		public void UpdateSettings()
		{
            // The preferences control is not refreshed here.
            SettingsControl.UpdateSettings();
            AccessControl.UpdateSettings();
		}

		public bool SaveSettings()
		{
		    // Only the settings control's result is returned; the other two saves still run, but
		    // their results are ignored.
		    bool settingsChanged=SettingsControl.SaveSettings();
            PreferencesControl.SaveSettings();
		    AccessControl.SaveSettings();
		    return settingsChanged;
		}
	}
}
