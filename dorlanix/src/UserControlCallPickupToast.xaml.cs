/*
 * Shows a toast for a call-pickup feature. The constructor wraps the given ASTFeature in a view
 * model set as the DataContext and gets the engine from the service locator. Update passes a newer
 * feature to that view model, and the Answer and End buttons route to AnswerCall and EndCall.
 */
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
namespace dorlanix
{
    /// <summary>
    /// Interaction logic for UserControlCallPickupToast.xaml
    /// </summary>
    public partial class UserControlCallPickupToast : UserControl
    {
        private readonly ViewModel.UserControlCallPickupToastViewModel viewModel;
        private IEngine engine;
        public UserControlCallPickupToast(ASTFeature feature)
        {
            InitializeComponent();
            this.viewModel = new ViewModel.UserControlCallPickupToastViewModel(feature);
            this.DataContext = this.viewModel;
            this.engine = ServiceLocator.Current.GetInstance<IEngine>();
        }

        public void Update(ASTFeature feature)
        {
            this.viewModel.Update(feature);
        }

        public void AnswerCall()
        {
            // Does nothing if the locator returned no engine or the view model holds no feature.
            if (this.engine != null && this.viewModel.Feature != null)
            {
                ASTFeature ast = this.viewModel.Feature;
                // attributeList is set to null on the feature taken from the view model before
                // that feature is passed to RequestFeatureInvocation.
                ast.attributeList = null;
                this.engine.RequestFeatureInvocation(ast);

                // After the invocation request, the launch pad window, if one exists, is shown,
                // restored to its normal state and brought to the front.
                WindowLaunchPad window = WindowLaunchPad.GetInstance();
                if (window != null)
                {
                    // Idea of this code is to open the LP
                    window.Show();
                    window.WindowState = WindowState.Normal;
                    window.Activate();
                }
            }
        }

        public void EndCall()
        {
            // Removes both the toast notification and the call-pickup appearance on the launch
            // pad.
            WindowLaunchPad.ToastWindowsManager.RemoveCallPickupNotification();
            WindowLaunchPad.GetInstance().RemoveCallPickupAppearance();
        }

        void ButtonAnswer_Click(object sender, RoutedEventArgs args)
        {
            this.AnswerCall();
        }

        void ButtonEnd_Click(object sender, RoutedEventArgs args)
        {
            this.EndCall();
        }
    }
}
