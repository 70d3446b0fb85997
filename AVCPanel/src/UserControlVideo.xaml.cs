/*
 * Hosts the local and remote video as Windows Forms panels inside WPF grids and forwards the
 * panels' mouse events to commands on the VideoViewModel found in DataContext. Each handler casts
 * DataContext, checks CanExecute(null) and then executes the command with the event arguments, so
 * a missing or different DataContext turns the call into a no-op. The local panel's down, move, up
 * and leave handlers feed the picture-in-picture drag commands. A double click on the remote panel
 * also shows the local window again.
 */
using System;
using System.Windows.Forms;
using System.Windows.Controls;
using Galdevia.UCA.SparkManager;

namespace AVCPanel
{
    /// <summary>
    /// Interaction logic for UserControlVideo.xaml
    /// </summary>
    public partial class UserControlVideo : System.Windows.Controls.UserControl
    {
        #region Constructor
        public UserControlVideo()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// returns the local video window panel
        /// </summary>
        public System.Windows.Forms.Panel LocalPanel
        {
            get { return localPanel; }
        }

        /// <summary>
        /// returns the remote video window panel
        /// </summary>
        public System.Windows.Forms.Panel RemotePanel
        {
            get { return remotePanel; }
        }

        /// <summary>
        /// returns the Local WPF wrapper window
        /// </summary>
        public Grid LocalWindowGrid
        {
            get { return LocalWindow; }
        }

        /// <summary>
        /// returns the Remote WPF wrapper window
        /// </summary>
        public Grid RemoteWindowGrid
        {
            get { return RemoteWindow; }
        }
        #endregion
        #region Event Handlers


        private void remotePanel_DoubleClick(object sender, EventArgs e)
        {
            // If DataContext is null or not a VideoViewModel, the command is skipped, but the
            // local window is still made visible below.
            VideoViewModel videoViewModel = DataContext as VideoViewModel;

            if (videoViewModel != null && videoViewModel.RemoteWindowDblClickCommand.CanExecute(null))
            {
                videoViewModel.RemoteWindowDblClickCommand.Execute(e);
            }

            // A remote double click unhides a hidden local window and stores startVisible in the
            // shared Configuration.Instance.VideoPIPVisibility, keeping the setting in step with
            // what is shown.
            if (LocalWindow.Visibility != System.Windows.Visibility.Visible)
            {
                Configuration.Instance.VideoPIPVisibility = PIPWindowVisibility.startVisible;
                LocalWindow.Visibility = System.Windows.Visibility.Visible;
            }
            
        }

        private void localPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A double click event must be two click events in a row, so just check for 2 clicks here.
            if ((MouseButtons.Left == e.Button) & (2 == e.Clicks))
            {
                localPanel_MouseDoubleClick(sender, e);
                return;
            }
            VideoViewModel videoViewModel = DataContext as VideoViewModel;
            if (videoViewModel != null && videoViewModel.PIPMouseDownCommand.CanExecute(null))
            {
                videoViewModel.PIPMouseDownCommand.Execute(e);
            }
        }

        private void localPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            VideoViewModel videoViewModel = DataContext as VideoViewModel;
            // This runs on every mouse move over the panel, so the command is executed repeatedly
            // while dragging.
            if (videoViewModel != null && videoViewModel.PIPMouseMoveCommand.CanExecute(null))
            {
                videoViewModel.PIPMouseMoveCommand.Execute(e);
            }
        }
        /// <summary>
        /// Leaving the panel fakes a left-button, single-click mouse up at the local window's
        /// margin, truncated to int. For example, a margin of 120.7, 40.2 gives coordinates 120,
        /// 40, with a wheel delta of 0.
        /// </summary>
        private void localPanel_MouseLeave(object sender, EventArgs e)
        {
            // Sending mouse up message to force the PIP window to relocate.
            MouseEventArgs eData = new MouseEventArgs(MouseButtons.Left, 1, (int)LocalWindow.Margin.Left, (int)LocalWindow.Margin.Top, 0);
            VideoViewModel videoViewModel = DataContext as VideoViewModel;
            if (videoViewModel != null && videoViewModel.PIPMouseUpCommand.CanExecute(null))
            {
                videoViewModel.PIPMouseUpCommand.Execute(eData);
            }


        }

        private void localPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            VideoViewModel videoViewModel = DataContext as VideoViewModel;
            if (videoViewModel != null && videoViewModel.PIPMouseUpCommand.CanExecute(null))
            {
                // This uses the same command as mouse leave, so a real release and leaving the
                // panel both end in PIPMouseUpCommand.
                videoViewModel.PIPMouseUpCommand.Execute(e);
            }
        }

        private void localPanel_MouseDoubleClick(object sender, System.EventArgs e)
        {
            VideoViewModel videoViewModel = DataContext as VideoViewModel;
            if (videoViewModel != null && videoViewModel.PIPMouseDblClickCommand.CanExecute(null))
            {
                // The command receives the MouseEventArgs passed on from localPanel_MouseDown as
                // plain EventArgs.
                videoViewModel.PIPMouseDblClickCommand.Execute(e);
            }
        }
        #endregion
    }
}
