/*
 * Runs the logger options dialog as a single shared window. Create builds it when none is open,
 * and the Closed handler clears the static reference so the next Create makes a fresh one.
 * Building the window asks the engine for the current logger settings, and ProcessLoggerSettings
 * turns a LoggerSettings array into a LogComponent list bound to LayoutRoot. Edits are tracked by
 * change counts: OK sends only changed components through RequestSetLoggerSettings, Export writes
 * all of them to an XML use-case file, and Reset clears three log files. A static list of log
 * level labels is filled on the first Create and kept for the life of the process.
 */
using Galdevia.UCA.SparkManager;
using CommonServiceLocator;
using dorlanix.Info;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
namespace dorlanix
{
    /// <summary>
    /// Interaction logic for WindowSettingsLogOptions.xaml
    /// </summary>
    public partial class WindowSettingsLogOptions : Window
    {
        /// <summary>
        /// Holds the components shown in the dialog; refilled by ProcessLoggerSettings and read by
        /// SaveSettings and the export handler.
        /// </summary>
        private LogComponentList componentList = new LogComponentList();
        /// <summary>
        /// Field initializers run before the constructor body, so the engine is already resolved
        /// when the constructor requests logger settings.
        /// </summary>
        IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        /// <summary>
        /// The open dialog, or null when none is open; set by Create and cleared in Window_Closed.
        /// </summary>
        private static WindowSettingsLogOptions instance = null;
        private static List<string> _logLevelStrings = new List<string>();

        private WindowSettingsLogOptions()
        {
            InitializeComponent();
            this.engine.RequestGetLoggerSettings();
        }

        /// <summary>
        /// Returns the open dialog or null; unlike Create, it never builds one.
        /// </summary>
        public static WindowSettingsLogOptions GetInstance()
        {
            return instance;
        }

        public static List<string> LogLevelStrings
        {
            get { return _logLevelStrings; }
        }

        public static WindowSettingsLogOptions Create(Window owner)
        {
            // An existing dialog is returned as is and keeps its original owner, even if a
            // different owner is passed.
            if (instance == null)
            {
                instance = new WindowSettingsLogOptions();
                instance.Owner = owner;
                instance.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                // Create log level strings
                if (WindowSettingsLogOptions.LogLevelStrings.Count <= 0)
                {
                    // The labels are built only while the static list is empty, so closing and
                    // reopening the window does not add them again. Enum.GetValues returns the
                    // values sorted by their numeric values, and one label is added per value in
                    // that order, not in the order of the cases below. Any value with no case gets
                    // the MINIMUM label.
                    foreach (LogLevel.TYPE level in Enum.GetValues(typeof(LogLevel.TYPE)))
                    {
                        switch (level)
                        {
                            case LogLevel.TYPE.EMERGENCY:
                                WindowSettingsLogOptions.LogLevelStrings.Add("EMERGENCY - 0");
                                break;
                            case LogLevel.TYPE.CRITICAL:
                                WindowSettingsLogOptions.LogLevelStrings.Add("CRITICAL - 2");
                                break;
                            case LogLevel.TYPE.ERROR:
                                WindowSettingsLogOptions.LogLevelStrings.Add("ERROR - 3");
                                break;
                            case LogLevel.TYPE.WARNING:
                                WindowSettingsLogOptions.LogLevelStrings.Add("WARNING - 4");
                                break;
                            case LogLevel.TYPE.NOTICE:
                                WindowSettingsLogOptions.LogLevelStrings.Add("NOTICE - 5");
                                break;
                            case LogLevel.TYPE.DEBUG:
                                WindowSettingsLogOptions.LogLevelStrings.Add("DEBUG - 6 ");
                                break;
                            case LogLevel.TYPE.VERBOSE:
                                WindowSettingsLogOptions.LogLevelStrings.Add("DEBUG HIGH - 7");
                                break;
                            case LogLevel.TYPE.ALERT:
                                WindowSettingsLogOptions.LogLevelStrings.Add("ALERT - 1");
                                break;
                            default:
                                WindowSettingsLogOptions.LogLevelStrings.Add("MINIMUM - 0");
                                break;
                        }
                    }
                }
            }
            return instance;
        }

        public void ProcessLoggerSettings(LoggerSettings[] loggerSettings)
        {
            // A null array leaves the current list and bindings untouched.
            if (loggerSettings == null)
            {
                return;
            }

            if (componentList != null)
            {
                componentList.Clear();
            }
                
            if (componentList == null)
            {
                return;
            }

            // If LayoutRoot is not available, the list stays empty after being cleared and no
            // DataContext is set.
            if (this.LayoutRoot == null)
            {
                return;
            }

            for (int i = 0; i < loggerSettings.Length; ++i)
            {
                // One LogComponent is built per array entry, in array order.
                LogComponent component = new LogComponent(loggerSettings[i]);
                componentList.Add(component);
            }
            // Marks the freshly loaded values as unchanged so that SaveSettings counts only later
            // edits.
            componentList.resetChanged();
            // The DataContext is assigned last, so the UI binds to the fully built list.
            this.LayoutRoot.DataContext = componentList;
        }

        public void SaveSettings()
        {
            // A count of zero means nothing was edited, and then no request is sent to the engine.
            int count = componentList.GetChangedCount();
            if (count > 0)
            {
                // Document has changed, create a new array
                LoggerSettings[] loggerSettings = new LoggerSettings[count];
                int index = 0;
                foreach (LogComponent component in componentList)
                {
                    int catCount = component.AvailableCategories.GetChangedCount();
                    // A component is sent when its own values changed or any of its categories
                    // changed. index advances only for those components, so the array is filled
                    // from the start.
                    if (catCount > 0 || component.IsChanged == true)
                    {
                        LoggerSettings newSettings = (LoggerSettings)component;
                        // availableLogCategories is set to null on the converted settings, so the
                        // list of available categories does not go into the request.
                        newSettings.availableLogCategories = null;
                        loggerSettings[index++] = newSettings;
                    }
                }

                this.engine.RequestSetLoggerSettings(loggerSettings);
            }
        }

        // *********************************************************************
        //              Window Methods
        // *********************************************************************

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Clearing the static reference lets Create build a new dialog next time; without it,
            // Create would return this closed window.
            instance = null;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Gives focus back to the owner window as this dialog closes.
            Utility.ActivateOwner(this);
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // OK saves and then closes; Cancel and Close only close, so edits are not sent.
            this.SaveSettings();
            this.Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ComboBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // need to set the listboxitem selected when combobox is set
            ComboBox combo = sender as ComboBox;
            // Walks up the visual tree from the combo box to its ListBoxItem and selects that
            // item, so ComponentsListBox.SelectedItem is the component being edited and the
            // category buttons act on it.
            DependencyObject parent = VisualTreeHelper.GetParent(combo);

            while (parent is ListBoxItem == false)
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            ListBoxItem item = parent as ListBoxItem;
            item.IsSelected = true;
        }

        private void Category_SelectAll(object sender, RoutedEventArgs e)
        {
            // Acts only on the selected component; if nothing is selected, or the selected item is
            // not a LogComponent, nothing changes.
            object selected = this.ComponentsListBox.SelectedItem;
            if (selected is LogComponent)
            {
                LogComponent component = (LogComponent)selected;
                foreach (LogCategory cat in component.AvailableCategories)
                {
                    cat.IsSelected = true;
                }
            }
        }

        private void Category_ClearAll(object sender, RoutedEventArgs e)
        {
            object selected = this.ComponentsListBox.SelectedItem;
            if (selected is LogComponent)
            {
                LogComponent component = (LogComponent)selected;
                foreach (LogCategory cat in component.AvailableCategories)
                {
                    cat.IsSelected = false;
                }
            }
        }

        #region Help
        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            this.OpenHelp();
        }

        private void OpenHelp()
        {
            // The help button and the F1 key both open this same help topic.
            Help.ID id = Help.ID.Window_LogOptions_Detail;
            Help.Content.Open(id);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                this.OpenHelp();
            }
        }
        #endregion // "Help"

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The size is adjusted before the position is checked, so the position check uses the
            // final size.
            WindowUtility.AdjustContentSize(this);
            WindowUtility.ValidateWindowPosition(this);
        }

        private void ButtonExport_Click(object sender, RoutedEventArgs e)
        {
            using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                saveFileDialog.FileName = dorlanix.Log.DiagnosticsLogManager.CustomUseCaseFileName;
                saveFileDialog.Filter = "XML File (*.xml) |*.xml";

                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Only the folder of the chosen path is kept, and the file is written there
                    // under CustomUseCaseFileName whatever name the user typed.
                    string filePath = string.Format(@"{0}\{1}", Path.GetDirectoryName(saveFileDialog.FileName), dorlanix.Log.DiagnosticsLogManager.CustomUseCaseFileName);

                    Log.LogUseCase logUseCase = new Log.LogUseCase();
                    logUseCase.ComponentSettings = new List<LoggerSettings>();
                    logUseCase.Title = this.FindResource("String_LabelLogCustomIssue").ToString();

                    // Every component is exported, changed or not, as the settings of one
                    // LogUseCase whose title comes from the String_LabelLogCustomIssue resource.
                    foreach (LogComponent component in componentList)
                    {
                        var newSettings = (LoggerSettings)component;
                        newSettings.availableLogCategories = null;
                        logUseCase.ComponentSettings.Add(newSettings);
                    }

                    var log = new List<Log.LogUseCase>() { logUseCase };
                    dorlanix.Log.DiagnosticsLogManager.ExportLogUsesCaseToFile(log, filePath);
                }
            }
        }

        /// <summary>
        /// Clears all log files
        /// </summary>
        private void ButtonReset_Click(object sender, RoutedEventArgs e)
        {
            // Clears the log files of three loggers: the dorlanix, SparkManager and AVCPanel ones.
            MelvaTo.Logger<dorlanix.Log.etDorlaNixLogCat>.LogFileInstance.ClearLogFile();
            Galdevia.UCA.Logger.SparkAPILogger<Galdevia.UCA.SparkManager.etSparkManagerLogCat>.LogFileInstance.ClearLogFile();
            MelvaTo.Logger<AVCPanel.etAVCLogCat>.LogFileInstance.ClearLogFile();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window by pressing the left mouse button anywhere that
            // reaches this handler.
            this.DragMove();
        }
    }
}
