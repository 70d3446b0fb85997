using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;
using dorlanix.Info;

namespace dorlanix
{
	/// <summary>
	/// Interaction logic for, UserControlStatisticsAudio
	/// </summary>
	public partial class UserControlStatisticsAudio : UserControl
	{
        /// <summary>
        /// The statistics object stays the data context for the whole life of the control; updates
        /// change its data rather than replacing it.
        /// </summary>
        private AudioStatistics audioStat = new AudioStatistics();

        public UserControlStatisticsAudio()
        {
            this.InitializeComponent();
            this.DataContext = audioStat;
        }

        public void OnStatisticsUpdate(AudioMediaMetrics metric)
        {
            // A null metric is ignored and the last shown values are kept.
            if (metric != null)
                audioStat.UpdateData(metric);
        }

        //Reset out of range for transport moving out of the range
        public void ResetStats()
        {
            audioStat.Reset();
        }
	}
}
