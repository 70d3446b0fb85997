/*
 * Runs the background noise test from a button and shows a no-input notification while it runs.
 * StartTest sets the testing flag and a wait cursor, disables the button, opens the message box
 * over the WindowAudioTuning instance and asks the engine to start. TestCompleted undoes each of
 * these steps and closes the box, so the control stays busy until it is called.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;

namespace dorlanix
{
    public partial class UserControlAudioTuningTest : UserControl
    {
        private bool testing;
        private WindowMessageBox windowMessageBox;
        IEngine engine = ServiceLocator.Current.GetInstance<IEngine>();

        public UserControlAudioTuningTest()
        {
            InitializeComponent();
        }

        private void ButtonTest_Click(object sender, RoutedEventArgs e)
        {
            StartTest();
        }

        public bool IsTesting()
        {
            return testing;
        }

        public void TestCompleted()
        {
            testing = false;

            Cursor = Cursors.Arrow;

            ButtonTest.IsEnabled = true;

            // The null check lets TestCompleted run when no box is open, for example on a second
            // call after the first one has already closed it.
            if (windowMessageBox != null)
            {
                windowMessageBox.Close();
                windowMessageBox = null;
            }
        }

        public void StartTest()
        {
            // window is required to display
            if (WindowAudioTuning.GetInstance() == null)
            {
                return;
            }

            testing = true;

            Cursor = Cursors.Wait;

            ButtonTest.IsEnabled = false;

            windowMessageBox = WindowMessageBox.Create(WindowAudioTuning.GetInstance(), "", FindResource("String_LabelTestingInProgress").ToString(), WindowMessageBox.MessageType.NOTIFY_NO_INPUT);
            windowMessageBox.Show();

            engine.RequestStartBackgroundNoiseTest();
        }
    }
}
