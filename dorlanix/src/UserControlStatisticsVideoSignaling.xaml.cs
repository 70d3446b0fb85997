/*
 * Shows a tree of video signal capabilities. Loading the control asks the engine to start signal
 * capability monitoring, and unloading asks it to stop. The public UpdateSignalCapabilities takes
 * a SignalCapabilitiesEvent and rebuilds the tree from scratch. It adds one MediaInfoTreeViewItem
 * per video stream, labelled as transmit, receive or far end.
 */
using System.Windows;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using dorlanix.Log;

namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlStatisticsVideoSignaling.xaml
    /// </summary>
    public partial class UserControlStatisticsVideoSignaling : UserControl
    {
        /// <summary>
        /// The engine is resolved when the control is constructed, so ServiceLocator.Current must
        /// be set up before this control is created.
        /// </summary>
        private IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();
        public UserControlStatisticsVideoSignaling()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // start the signal capability monitoring
            this.StartSignalCapabilitiesMonitor();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // stop the signal capability monitoring
            this.EndSignalCapabilitiesMonitor();
        }

        private void StartSignalCapabilitiesMonitor()
        {
            engine.RequestStartSignalCapabilitiesMonitor(false, true);
        }

        private void EndSignalCapabilitiesMonitor()
        {
            engine.RequestEndSignalCapabilitiesMonitor();
        }

        public void UpdateSignalCapabilities(SignalCapabilitiesEvent evt)
        {
            DorlaNixLogger.LoggerInstance.LogDebug("UpdateSignalCapabilities(SignalCapabilitiesEvent evt)");
            // Clearing first makes each event replace the whole tree instead of adding to the rows
            // from the last event.
            this.SignalCapabilities.Items.Clear();

            MediaInformation[] txList = evt.tx;
            MediaInformation[] rxList = evt.rx;
            MediaInformation[] farEndRxList = evt.farEnd;

            // The three arrays are read for their lengths before any check, so tx, rx and farEnd
            // must all be non-null.
            DorlaNixLogger.LoggerInstance.LogDebug("transmit =" + txList.Length);
            DorlaNixLogger.LoggerInstance.LogDebug("receives =" + rxList.Length);
            DorlaNixLogger.LoggerInstance.LogDebug("farEnd =" + farEndRxList.Length);

            // Only VIDEO entries are shown, and streams of any other type in the three lists are
            // skipped. Rows appear as transmit, then receive, then far end, each in the event's
            // array order. With two transmit entries, one audio and one video, only one transmit
            // row is added.
            foreach (MediaInformation txElement in txList)
            {
                if (txElement.mediaType == MediaType.TYPE.VIDEO)
                {
                    SignalCapabilities.Items.Add(new MediaInfoTreeViewItem(txElement, this.FindResource("String_LabelTxStream").ToString()));
                }
            }

            foreach (MediaInformation rxElement in rxList)
            {
                if (rxElement.mediaType == MediaType.TYPE.VIDEO)
                {
                    SignalCapabilities.Items.Add(new MediaInfoTreeViewItem(rxElement, this.FindResource("String_LabelRxStream").ToString()));
                }
            }

            foreach (MediaInformation farEndRxElement in farEndRxList)
            {
                if (farEndRxElement.mediaType == MediaType.TYPE.VIDEO)
                {
                    SignalCapabilities.Items.Add(new MediaInfoTreeViewItem(farEndRxElement, this.FindResource("String_LabelFarEndStream").ToString()));
                }
            }
            this.SignalCapabilities.Items.Refresh();
        }
    }
}
