/*
 * Shows the video media formats that the engine reports. Loading asks the engine for video
 * capabilities. The result arrives later through UpdateVideoCapabilities, which replaces the
 * list's items, and unloading empties the list.
 */
using System.Windows;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;

namespace dorlanix
{
    public partial class UserControlStatisticsVideoCapabilities
    {
        public UserControlStatisticsVideoCapabilities()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ServiceLocator.Current.GetInstance<IEngine>().RequestMediaCapabilities(MediaType.TYPE.VIDEO);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clearing on unload means a reload shows only the answer to its own new request.
            this.VideoCapabilities.Items.Clear();
            this.VideoCapabilities.Items.Refresh();
        }

        // Trace the content of the currently supported video capabilities received within the event data

        public void UpdateVideoCapabilities(MediaFormat[] formats)
        {
            this.VideoCapabilities.Items.Clear();
            if (formats == null || formats.Length == 0)
            {
                // A null or empty format array shows a localized placeholder string instead of an
                // empty list.
                this.VideoCapabilities.Items.Add(this.FindResource("String_LabelVideoNoCapabilities").ToString());
            }
            else
            {
                foreach (MediaFormat format in formats)
                {
                    this.VideoCapabilities.Items.Add(new MediaFormatTreeViewItem(format));
                }
            }
            this.VideoCapabilities.Items.Refresh();
        }
    }
}
