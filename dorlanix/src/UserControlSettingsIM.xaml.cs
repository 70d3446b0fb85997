/*
 * Shows and saves instant-messaging settings. UpdateSettings copies stored user values into the
 * controls, then hides or disables controls according to the admin IM setting. SaveSettings first
 * pushes the bound control values to their sources, then compares each control with the stored
 * value to report whether anything changed. If the logging choice changed and the chat-log folder
 * does not exist, it keeps asking for a folder until one can be created and saved, or the user
 * cancels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml.Serialization;
using dorlanix.Config;

using Galdevia.UCA.SparkManager;
using dorlanix.Log;

namespace dorlanix
{
	public partial class UserControlSettingsIM : UserControl
	{
		public UserControlSettingsIM()
		{
			this.InitializeComponent();
		}

		public void UpdateSettings()
		{
			TextBoxIMAddress.Text = UserConfigManager.AppData.UserSip_IM_Address;
			CheckBoxEnableChats.IsChecked = UserConfigManager.AppData.EnableIMChats;
			CheckBoxEnableLogging.IsChecked = UserConfigManager.AppData.EnableIMLogging;
            CheckBoxEnableFileTransfers.IsChecked = UserConfigManager.AppData.FileTransferAllowed;
           

		    // File-transfer controls are hidden for any value other than EnableProperty, so both
		    // the disable and hide settings collapse them, while the check below disables the
		    // other controls only for DisableProperty.
		    if (AdminConfig.UISettings.EnableIMSettings != (int) EnableOrDisableProperty.EnableProperty)
		    {
		        textBlockFTInfo.Visibility = Visibility.Collapsed;
		        CheckBoxEnableFileTransfers.Visibility = Visibility.Collapsed;
		    }

            if (AdminConfig.UISettings.EnableIMSettings == (int)EnableOrDisableProperty.DisableProperty)
            {
                TextBoxIMAddress.IsEnabled = false;
                CheckBoxEnableChats.IsEnabled = false;
                CheckBoxEnableLogging.IsEnabled = false;
            }
		}

		public bool SaveSettings()
		{
            // Moves the control values into their binding sources before the comparisons below
            // read the stored settings.
            TextBoxIMAddress.GetBindingExpression(TextBox.TextProperty).UpdateSource();
		    CheckBoxEnableChats.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
		    CheckBoxEnableLogging.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();
		    CheckBoxEnableFileTransfers.GetBindingExpression(CheckBox.IsCheckedProperty).UpdateSource();

            bool settingsChanged = false;
            if (TextBoxIMAddress.Text != UserConfigManager.AppData.UserSip_IM_Address)
            {
                settingsChanged = true;
            }
            if (CheckBoxEnableChats.IsChecked != UserConfigManager.AppData.EnableIMChats)
            {
                settingsChanged = true;
            }
		    if (CheckBoxEnableFileTransfers.IsChecked != UserConfigManager.AppData.FileTransferAllowed)
		    {
                settingsChanged = true;
		    }
			// The folder prompt runs only when the logging checkbox differs from the stored value
			// and the configured log directory is missing; otherwise the else-if below just flags
			// the change.
			if (CheckBoxEnableLogging.IsChecked != UserConfigManager.AppData.EnableIMLogging && !System.IO.Directory.Exists(DorlaNixPreferences.instance().getChatLogDirectory()))
			{
				bool haveFolder = false;
				string tempPath = string.Empty;
				// A failed attempt shows the error and leaves haveFolder false, so the dialog
				// opens again until a path succeeds or the user cancels.
				while (!haveFolder)
				{
					System.Windows.Forms.FolderBrowserDialog fdlg = new System.Windows.Forms.FolderBrowserDialog();
					fdlg.Description = "Select a folder for storing IM logs";
					System.Windows.Forms.DialogResult result = fdlg.ShowDialog();
					if (result == System.Windows.Forms.DialogResult.OK)
					{
						// A subfolder is always appended, so choosing C:\Data stores
						// C:\Data\IMLogs as the log directory.
						tempPath = fdlg.SelectedPath + "\\IMLogs";
						bool haveValidPath = true;
						try
						{
							fdlg.SelectedPath.IndexOfAny(System.IO.Path.GetInvalidPathChars());
							fdlg.SelectedPath.IndexOfAny(System.IO.Path.GetInvalidFileNameChars());
							// GetFullPath throws on a malformed path, and that exception, like any
							// thrown by directory creation or saving, is caught below and triggers
							// another prompt.
							string tontest = System.IO.Path.GetFullPath(tempPath);
							System.IO.Directory.CreateDirectory(tempPath);
							DorlaNixPreferences.instance().setChatLogDirectory(tempPath);
							DorlaNixPreferences.instance().Save();
						}
						catch (System.Exception ex)
						{
							System.Windows.MessageBox.Show("failed to set the log path, reason: " + ex.Message);
							haveValidPath = false;
						}

						if (haveValidPath)
						{
							if (!System.IO.Directory.Exists(DorlaNixPreferences.instance().getChatLogDirectory()))
							{
								System.IO.Directory.CreateDirectory(DorlaNixPreferences.instance().getChatLogDirectory());
							}
							haveFolder = true;
							settingsChanged = true;
						}
					}
					else
					{
						System.Windows.MessageBox.Show("Need to select path for IM logging");
						// Cancelling returns false even when earlier checks in this call found
						// changes, so the caller is told that nothing changed.
						return false;
					}
				}
			}
			else if (CheckBoxEnableLogging.IsChecked != UserConfigManager.AppData.EnableIMLogging)
			{
				settingsChanged = true;
			}

            return settingsChanged;
		}
	}
}
