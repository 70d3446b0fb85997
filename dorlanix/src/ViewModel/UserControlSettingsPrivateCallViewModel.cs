/*
 * Holds editable private-call feature and account codes for a settings page. The properties are a
 * working copy loaded from WindowLaunchPad.SparkConfig. SaveSettings writes the copy back, and
 * ResetSettings reloads it and drops unsaved edits.
 */
using System.Windows;
using System.Windows.Controls;

namespace dorlanix.ViewModel
{
    class UserControlSettingsPrivateCallViewModel : ViewModelBase
    {
        /// <summary>
        /// Created once at type initialization. GetInstance always returns it, though the public
        /// constructor still allows separate instances.
        /// </summary>
        private static UserControlSettingsPrivateCallViewModel instance = new UserControlSettingsPrivateCallViewModel();
        public static UserControlSettingsPrivateCallViewModel GetInstance()
        {
            return instance;
        }

        public UserControlSettingsPrivateCallViewModel()
        {
            FeatureCode = WindowLaunchPad.SparkConfig.PrivateCallFeatureCode;
            AccountCode = WindowLaunchPad.SparkConfig.PrivateCallAccountCode;
        }

        private string featureCode;
        private string accountCode;

        public string FeatureCode
        {
            get { return featureCode; }
            // Raises change notification on every assignment, even if the value is the same.
            set { featureCode = value; OnPropertyChanged("FeatureCode"); }
        }

        public string AccountCode
        {
            get { return accountCode; }
            set { accountCode = value; OnPropertyChanged("AccountCode"); }
        }

        public void SaveSettings()
        {
            WindowLaunchPad.SparkConfig.PrivateCallFeatureCode = FeatureCode;
            WindowLaunchPad.SparkConfig.PrivateCallAccountCode = AccountCode;
        }

        public void ResetSettings()
        {
            // Goes through the property setters so bound controls refresh with the stored values.
            FeatureCode = WindowLaunchPad.SparkConfig.PrivateCallFeatureCode;
            AccountCode = WindowLaunchPad.SparkConfig.PrivateCallAccountCode;
        }
    }
}
