// Stand-in, for the tests under Mono only, for WPF's System.Windows.MessageBox (PresentationFramework):
// the add-ins tell the user with it that the collaboration service is not running. There is no
// screen to show it on, so the text goes to standard error and the box answers as if OK were pressed.
namespace System.Windows
{
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            Console.Error.WriteLine(messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}
