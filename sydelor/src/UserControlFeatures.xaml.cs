/*
 * WPF control that creates its own view model as data context and pushes every text edit straight
 * into that view model.
 */
using sydelor.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace sydelor
{
  /// <summary>
  /// Interaction logic for UserControlFeatures.xaml
  /// </summary>
  public partial class UserControlFeatures : UserControl
  {
    public UserControlFeatures()
    {
      this.DataContext = new UserControlFeaturesViewModel();
      InitializeComponent();
    }

    private void AttributeName_TextChanged(object sender, TextChangedEventArgs e)
    {
      // Writes the text to the bound source on each change instead of waiting for the binding's
      // own update trigger.
      if (sender is TextBox)
      {
        (sender as TextBox).GetBindingExpression(TextBox.TextProperty).UpdateSource();
      }
    }
  }
}
