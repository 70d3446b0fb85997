/*
 * Binds a settings window to a SettingsModel it creates itself, and lets a left-button press
 * anywhere drag the window. Save persists the model and then closes the window, while Cancel and
 * Close just close it.
 */
using System.Windows;
using System.Windows.Input;
using Galdevia.Collaboration.SettingsView.Models;

namespace Galdevia.Collaboration.SettingsView
{
    /// <summary>
    /// Interaction logic for AppSetting.xaml
    /// </summary>
    public partial class AppSetting : Window
    {
        /// <summary>
        /// Created once in the constructor and shared by the bindings and SaveBtn_Click, so Save
        /// writes exactly what the user edited.
        /// </summary>
        private SettingsModel model;

        public AppSetting()
        {
            InitializeComponent();
            model = new SettingsModel();
            DataContext = model;
            this.MouseLeftButtonDown += AppSetting_MouseLeftButtonDown;
        }

        void AppSetting_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            model.Save();
            this.Close();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
