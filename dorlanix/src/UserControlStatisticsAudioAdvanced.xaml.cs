/*
 * Code-behind for an audio statistics panel. It passes each non-null AudioMediaMetrics to the
 * receive and transmit statistics views and sets the heading to the active-call label.
 * ProcessFinalStats reuses that update and then sets the final-statistics label. The order
 * matters, because the update would otherwise put the active label back.
 */
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlStatisticsAudioAdvanced.xaml
    /// </summary>
    public partial class UserControlStatisticsAudioAdvanced : UserControl
    {
        public UserControlStatisticsAudioAdvanced()
        {
            InitializeComponent();
        }

        public void ResetStats()
        {

        }

        public void OnStatisticsUpdate(AudioMediaMetrics metrics)
        {
            // Null metrics leave both views and the heading unchanged.
            if (metrics != null)
            {
                StatsType.SetResourceReference(TextBlock.TextProperty, "String_LabelActiveCallStatistics");
                RxStats.UpdateStatistics(metrics);
                TxStats.UpdateStatistics(metrics);
            }
        }

        private void ProcessFinalStats(AudioMediaMetrics metrics)
        {
            OnStatisticsUpdate(metrics);
            StatsType.SetResourceReference(TextBlock.TextProperty, "String_LabelFinalStatistics");
        }
    }
}
