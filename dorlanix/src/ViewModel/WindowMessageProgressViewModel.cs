/*
 * View model for a small message window with a title, a message and an optional button. Title,
 * message and button visibility are fixed at construction and exposed read-only. The button
 * command raises Close, which the window uses to shut itself, and then calls the optional
 * ButtonClickHandler. A separate method asks the engine to abort a running contacts import.
 */
using System;
using System.Windows.Input;
using CommonServiceLocator;
using Galdevia.UCA.SparkManager;
using dorlanix.Info;
using dorlanix.Log;

namespace dorlanix.ViewModel
{
    public class WindowMessageProgressViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised first when the button is clicked; the owning window subscribes so it can close.
        /// </summary>
        public event EventHandler Close;
        /// <summary>
        /// Optional callback, run after Close has been raised.
        /// </summary>
        public event Action ButtonClickHandler;

        private RelayCommand button_Click;
        private bool isButtonVisible;
        public bool IsButtonVisible
        {
            get { return isButtonVisible; }
        }

        private string title;
        public string Title
        {
            get
            {
                return title;
            }
        }

        private string message;
        public string Message
        {
            get { return message; }
        }

        public WindowMessageProgressViewModel(string sTitle, string sMessage, bool btnVisibility = false)
        {
            title = sTitle;
            message = sMessage;
            isButtonVisible = btnVisibility;
        }

        /// <summary>
        /// Requests cancellation of the running contacts import.
        /// </summary>
        public void RequestAbortImportContacts()
        {
            DorlaNixLogger.LoggerInstance.LogDebug("Request to cancel and abort the import process");
            // The engine is resolved through the service locator on each call.
            IEngine engine = ServiceLocator.Current.GetInstance<Galdevia.UCA.SparkManager.IEngine>();
            engine.RequestAbortContactsImport(true, ImportExportType.TYPE.NONE);
        }

        /// <summary>
        /// Defines the method to be called when the button is clicked.
        /// </summary>
        public ICommand Button_Click
        {
            get
            {
                // The command is created on first access and reused after that. It can always
                // execute, and any exception from the Close or ButtonClickHandler subscribers is
                // logged instead of being thrown.
                if (button_Click == null)
                {
                    button_Click = new RelayCommand(param => true, param =>
                    {
                        try
                        {
                            if (Close != null)
                            {
                                Close(this, new EventArgs());
                            }
                            if (ButtonClickHandler != null)
                            {
                                ButtonClickHandler();
                            }
                        }
                        catch (Exception ex)
                        {
                            DorlaNixLogger.LoggerInstance.LogException(ex);
                        }
                    });
                }
                return button_Click;
            }
        }
    }
}
