/*
 * Lists dialing rules, opens a rule in a modal pattern window to add or edit it, and reorders
 * rules when one is dragged onto another. The control builds its own view model and uses it as the
 * DataContext. Mouse and key handlers find the rule under the event source by walking up the
 * visual tree to its ListBoxItem. A new rule reaches the view model only when its dialog is
 * confirmed, while for an existing rule the dialog result is not used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using sydelor.ViewModel;

namespace sydelor
{
    /// <summary>
    /// Interaction logic for UserControlDialingRules.xaml
    /// </summary>
    public partial class UserControlDialingRules : UserControl
    {
        private UserControlDialingRulesViewModel viewModel;
        /// <summary>
        /// Set only while the blocking DoDragDrop call runs, so a mouse move during that drag
        /// cannot start a second drag.
        /// </summary>
        private bool isDragDropInProgress;

        public UserControlDialingRules()
        {
            // Assigned before InitializeComponent so that bindings made while the XAML loads find
            // the view model at once.
            viewModel = new UserControlDialingRulesViewModel();
            this.DataContext = viewModel;
            InitializeComponent();
        }

        /// <summary>
        /// Returns the data item shown by the ListBoxItem that contains the element, or null when
        /// the element lies outside any item, such as empty list space.
        /// </summary>
        private object GetItemUnderMousePointer(DependencyObject dep)
        {            
            while (dep != null && !(dep is ListBoxItem))
                dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);

            if (dep == null)
                return null;

            return ListBoxRules.ItemContainerGenerator.ItemFromContainer(dep);
        }

        /// <summary>
        /// Returns true only when the dialog closes with a DialogResult of true. A null rule shows
        /// nothing and returns false.
        /// </summary>
        private bool ShowRule(WindowDialingRulesPatternViewModel ruleViewModel)
        {
            if (ruleViewModel != null)
            {
                var dialingRulesPattern = new WindowDialingRulesPattern(ruleViewModel);
                dialingRulesPattern.Owner = Window.GetWindow(this);
                var result = dialingRulesPattern.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    return true;
                }
            }
            return false;
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            var ruleViewModel = new WindowDialingRulesPatternViewModel();
            if (ShowRule(ruleViewModel))
            {
                viewModel.AddRule(ruleViewModel);
            }
        }

        private void ListBoxRules_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Casting null succeeds, so a double-click outside any item passes null to ShowRule,
            // which then does nothing.
            WindowDialingRulesPatternViewModel ruleViewModel = (WindowDialingRulesPatternViewModel)GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
            ShowRule(ruleViewModel);
        }

        private void ListBoxRules_KeyDown(object sender, KeyEventArgs e)
        {
            // Key events start at the focused element, so the rule opened here is the one whose
            // item holds keyboard focus.
            if (e.Key == Key.Return)
            {
                WindowDialingRulesPatternViewModel ruleViewModel = (WindowDialingRulesPatternViewModel)GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
                ShowRule(ruleViewModel);
            }
        }

        private void ButtonRemove_Click(object sender, RoutedEventArgs e)
        {            
            WindowDialingRulesPatternViewModel ruleViewModel = (WindowDialingRulesPatternViewModel)ListBoxRules.SelectedItem;            
            viewModel.RemoveRule(ruleViewModel);
        }

        private void ListBoxRules_PreviewMouseMove(object sender, MouseEventArgs e)
        {            
            if (e.LeftButton == MouseButtonState.Pressed && !isDragDropInProgress)
            {
                ListBox box = (ListBox)sender;
                // This local shadows the viewModel field, so here the name means the rule being
                // dragged.
                WindowDialingRulesPatternViewModel viewModel = (WindowDialingRulesPatternViewModel)GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
                if (viewModel != null)
                {
                    // The format name must match the one that the Drop handler reads back.
                    DataObject data = new DataObject("WindowDialingRulesPatternViewModel", viewModel);
                    isDragDropInProgress = true;
                    DragDrop.DoDragDrop(box, data, DragDropEffects.Move);
                    isDragDropInProgress = false;
                }
            }
        }

        private void ListBoxRules_Drop(object sender, DragEventArgs e)
        {
            WindowDialingRulesPatternViewModel viewModelTarget = (WindowDialingRulesPatternViewModel)GetItemUnderMousePointer(e.OriginalSource as DependencyObject);
            if (viewModelTarget != null)
            {
                WindowDialingRulesPatternViewModel viewModelSource = e.Data.GetData("WindowDialingRulesPatternViewModel") as WindowDialingRulesPatternViewModel;
                // Dropping a rule onto itself is ignored. Otherwise the dragged rule moves to the
                // target's position.
                if (viewModelTarget != viewModelSource)
                {
                    viewModel.MoveRule(viewModelSource, viewModelTarget);
                }
            }
        }       
    }
}
