/*
 * Shows call-handling settings through a view model that the constructor obtains from a factory
 * and sets as the data context. If creating it fails, the exception is logged rather than thrown,
 * so the control still appears. SaveSettings and LoadRingPhoneNumbers forward straight to that
 * view model.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


using Galdevia.UCA.SparkManager;
using dorlanix.ViewModel;
using dorlanix.Log;

namespace dorlanix
{
	/// <summary>
	/// Interaction logic for UserControlSettingsCallHandling.xaml
	/// </summary>
	public partial class UserControlSettingsCallHandling : UserControl
	{
        private UserControlSettingsCallHandlingViewModel viewModel;

        public UserControlSettingsCallHandling()
		{            
			this.InitializeComponent();

            try
            {
                // Create's result is cast, so a returned object of another type throws
                // InvalidCastException, which the catch below logs along with any failure inside
                // Create.
                viewModel = (UserControlSettingsCallHandlingViewModel)UserControlSettingsCallHandlingViewModel.Create();
                DataContext = viewModel;
            }
            catch (Exception in_e)
            {
                DorlaNixLogger.LoggerInstance.LogException(in_e);
            }
        }

	    public bool SaveSettings()
        {
            return viewModel.Save();
        }

        public void LoadRingPhoneNumbers()
        {
            viewModel.LoadRingPhoneNumbers();
        }
    }
}
