using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using dorlanix.Log;

namespace dorlanix
{
    /// <summary>
    /// Turns diagnostic logging on and off and collects the log folders into one archive for
    /// support. One window at a time.
    /// </summary>
    public partial class WindowDiagnosticLogging : Window
    {
        private static WindowDiagnosticLogging instance;

        private readonly DiagnosticsLogManager logManager = new DiagnosticsLogManager();

        private bool loading;

        private WindowDiagnosticLogging()
        {
            InitializeComponent();
        }

        public static WindowDiagnosticLogging Create(Window owner)
        {
            instance = new WindowDiagnosticLogging();
            instance.Owner = owner;
            instance.WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            return instance;
        }

        public static WindowDiagnosticLogging GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// True while the log archive is being written; the program waits for it before it
        /// shuts down.
        /// </summary>
        public bool IsWaitingOnLogEmailToSend { get; private set; }

        /// <summary>
        /// The folders collected and their names inside the archive.
        /// </summary>
        private static Dictionary<string, string> GetLogFolders()
        {
            return new Dictionary<string, string>
            {
                { Utility.GetLogPath(), "Logs" },
                { Utility.GetHeadsetLogPath(), "Headset" }
            };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            loading = true;
            CheckBoxEnableLogging.IsChecked = logManager.EnableDiagnosticLogging;
            loading = false;
        }

        private void CheckBoxEnableLogging_Changed(object sender, RoutedEventArgs e)
        {
            if (!loading)
            {
                logManager.EnableDiagnosticLogging = CheckBoxEnableLogging.IsChecked == true;
            }
        }

        /// <summary>
        /// Writes the archive on a worker thread; the window reports the result.
        /// </summary>
        private void ButtonCollect_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Zip Files (*.zip)|*.zip";
            dialog.FileName = "logs.zip";
            if (dialog.ShowDialog(this) != true)
            {
                return;
            }

            string fileName = dialog.FileName;
            IsWaitingOnLogEmailToSend = true;
            ButtonCollect.IsEnabled = false;
            TextBlockStatus.Text = "Collecting logs...";

            ThreadPool.QueueUserWorkItem(state =>
            {
                bool result = Utility.ZipDirectory(GetLogFolders(), fileName);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsWaitingOnLogEmailToSend = false;
                    ButtonCollect.IsEnabled = true;
                    TextBlockStatus.Text = result ? "Logs saved to " + fileName : "The logs could not be saved.";
                }));
            });
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The window stays open while the archive is written.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = IsWaitingOnLogEmailToSend;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            instance = null;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            WindowUtility.AdjustContentSize(this);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
