/*
 * Code-behind for the feature label list, which owns a UserControlFeatureLabelsViewModel as data
 * context and turns user gestures into calls on it. Adding goes through a modal WindowFeatureLabel
 * dialog and, for a feature that already has a label, a replace prompt; Return or double-click
 * opens the dialog on the item under the pointer or focus. Delete or the remove button removes the
 * selection, and dragging one item onto another calls MoveButton. The language combo is filled
 * from LanguageList on load, and opening a file first offers to save unsaved labels.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using sydelor.ViewModel;

namespace sydelor
{
    /// <summary>
    /// Interaction logic for UserControlFeatureLabels.xaml
    /// </summary>
    public partial class UserControlFeatureLabels: System.Windows.Controls.UserControl
    {
        private UserControlFeatureLabelsViewModel viewModel;
        /// <summary>
        /// DoDragDrop blocks until the drop ends; the flag stops mouse-move events raised meanwhile
        /// from starting a second drag.
        /// </summary>
        private bool isDragDropInProgress = false;

        public UserControlFeatureLabels()
        {
            viewModel = new UserControlFeatureLabelsViewModel();
            DataContext = viewModel;

            InitializeComponent();
        }

        #region Private functions
        /// <summary>
        /// Only the dictionary keys are shown and later passed to SetLanguage; the values are not
        /// used here.
        /// </summary>
        private void FillLanguagesCombo(Dictionary<string, string> languages)
        {
            foreach (KeyValuePair<string, string> pair in languages)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = pair.Key;
                ComboBoxLanguage.Items.Add(item);
            }
        }

        /// <summary>
        /// Walks up the visual tree from the hit element to the nearest ListBoxItem and returns the
        /// data item behind it. A click on empty space or the scroll bar reaches the root and
        /// returns null.
        /// </summary>
        private object GetItemUnderMousePointer(System.Windows.DependencyObject dep)
        {
            while ((dep != null) && !(dep is ListBoxItem))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }
            if (dep == null)
            {
                return null;
            }

            return ListViewButtons.ItemContainerGenerator.ItemFromContainer(dep);
        }

        /// <summary>
        /// Shows the dialog modally, owned by this control's window, and returns true only when it
        /// closes with a true DialogResult. A null view model returns false without showing
        /// anything.
        /// </summary>
        private bool ShowButton(WindowFeatureLabelViewModel buttonViewModel)
        {
            if (buttonViewModel != null)
            {
                WindowFeatureLabel windowFeatureButton = new WindowFeatureLabel(buttonViewModel);
                windowFeatureButton.Owner = Window.GetWindow(this);

                bool? result = windowFeatureButton.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Event handlers
        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // A fresh view model is edited in the dialog; if the dialog is cancelled it is simply
            // dropped.
            WindowFeatureLabelViewModel buttonViewModel = new WindowFeatureLabelViewModel();
            if (ShowButton(buttonViewModel))
            {
                // check if there is already configured feature
                if (viewModel.IsExisting(buttonViewModel))
                {
                    MessageBoxResult result = MessageBox.Show(Window.GetWindow(this), 
                        "The label for this feature is already personalized. Would you like to replace it?", 
                        "Admin Control Tool", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    // Only Yes replaces the existing label through EditButton; No or closing the
                    // box discards the new entry.
                    switch (result)
                    {
                        case MessageBoxResult.Yes:
                            viewModel.EditButton(buttonViewModel);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    viewModel.AddButton(buttonViewModel);
                }
            }
        }

        private void ListViewButtons_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            WindowFeatureLabelViewModel button = (WindowFeatureLabelViewModel)
                GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
            // The dialog's result is ignored here and the item's own view model is handed to it. A
            // double-click off any item passes null, so nothing opens.
            ShowButton(button);
        }

        private void ListViewButtons_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // For a key event the original source is the focused element, so Return opens
                    // the item that holds keyboard focus.
                    WindowFeatureLabelViewModel button = (WindowFeatureLabelViewModel)
                        GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
                    ShowButton(button);
                    break;
                case Key.Delete:
                    // The selected items are copied into a list before removal, so RemoveButtons
                    // does not get the live SelectedItems collection, which changes as items leave
                    // the list.
                    List<WindowFeatureLabelViewModel> selectedButtons = new List<WindowFeatureLabelViewModel>();
                    foreach (object item in ListViewButtons.SelectedItems)
                    {
                        selectedButtons.Add((WindowFeatureLabelViewModel)item);
                    }
                    viewModel.RemoveButtons(selectedButtons);
                    break;
                default:
                    break;
            }
        }

        private void ButtonRemove_Click(object sender, RoutedEventArgs e)
        {
            List<WindowFeatureLabelViewModel> selectedButtons = new List<WindowFeatureLabelViewModel>();
            foreach (object item in ListViewButtons.SelectedItems)
            {
                selectedButtons.Add((WindowFeatureLabelViewModel)item);
            }

            viewModel.RemoveButtons(selectedButtons);
        }

        private void ListViewButtons_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ListBox lb = (ListBox)sender;
            // A drag starts only while the left button is held over an item and no drag is already
            // running.
            if (e.LeftButton == MouseButtonState.Pressed && !isDragDropInProgress)
            {
                WindowFeatureLabelViewModel buttonViewModel = (WindowFeatureLabelViewModel)
                    GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
                if (buttonViewModel != null)
                {
                    // This format name must match the one Drop reads back.
                    DataObject data = new DataObject("WindowFeatureLabelViewModel", buttonViewModel);
                    isDragDropInProgress = true;
                    DragDrop.DoDragDrop(lb, data, DragDropEffects.Move);
                    isDragDropInProgress = false;
                }
            }
        }

        private void ListViewButtons_Drop(object sender, DragEventArgs e)
        {
            WindowFeatureLabelViewModel targetViewModel = (WindowFeatureLabelViewModel)
                GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
            if (targetViewModel != null)
            {
                WindowFeatureLabelViewModel sourceViewModel = e.Data.GetData("WindowFeatureLabelViewModel") as WindowFeatureLabelViewModel;
                // Dropping an item onto itself does nothing.
                if (targetViewModel != sourceViewModel)
                {
                    viewModel.MoveButton(sourceViewModel, targetViewModel);
                }
            }
        }

        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, and nothing is sent then.
            if (ComboBoxLanguage.SelectedIndex >= 0)
            {
                ComboBoxItem item = (ComboBoxItem)ComboBoxLanguage.SelectedItem;
                viewModel.SetLanguage((string)item.Content);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; the HasItems check
            // keeps the languages from being added twice.
            if (!ComboBoxLanguage.HasItems)
            {
                FillLanguagesCombo(viewModel.LanguageList);
            }
        }
        #endregion

        private void ButtonOpen_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Yes saves and then opens, No opens and drops the unsaved labels, and Cancel or
                // closing the box leaves everything as it is. If SaveFile throws, OpenFile is not
                // reached and the error is shown below.
                if (viewModel.IsSavingNeeded())
                {
                    MessageBoxResult result = MessageBox.Show(Window.GetWindow(this),
                        "You have unsaved personalized labels. Would you like to save them?",
                        "Admin Control Tool", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                    switch (result)
                    {
                        case MessageBoxResult.Yes:
                            viewModel.SaveFile();
                            viewModel.OpenFile();
                            break;
                        case MessageBoxResult.No:
                            viewModel.OpenFile();
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    viewModel.OpenFile();
                }
            }
            catch (System.Exception exception)
            {
                MessageBox.Show(Window.GetWindow(this), exception.Message, "Admin Control Tool",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
