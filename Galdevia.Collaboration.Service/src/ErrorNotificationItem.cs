namespace Galdevia.Collaboration.Service
{
    using System.ComponentModel;
    using Galdevia.Collaboration.Framework;

    /// <summary>
    /// Share data for balloon window context menu
    /// </summary>
    public class ErrorNotificationItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// These start empty rather than null, but the constructor can still store null if it is
        /// passed null.
        /// </summary>
        private string errorMessage = string.Empty;
        private string errorTitle = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorNotificationItem" /> class.
        /// </summary>
        /// <param name="title">Title for the message</param>
        /// <param name="message">Mesage content</param>
        public ErrorNotificationItem(string title, string message)
        {
            // The values go through the setters, but no handler can be attached yet, so no
            // listener sees these changes.
            Title = title;
            Message = message;
        }

        #region Notification Parameters

        /// <summary>
        /// Message to display
        /// </summary>
        public string Message
        {
            get
            {
                return errorMessage;
            }

            set
            {
                // The lambda refers to the property itself, so renaming it leaves no separate
                // string to update.
                Galdevia.Collaboration.Framework.Extensions.ChangeAndNotify<string>(PropertyChanged, ref errorMessage, value, () => Message);
            }
        }

        /// <summary>
        /// Title to display
        /// </summary>
        public string Title
        {
            get
            {
                return errorTitle;
            }

            set
            {
                Galdevia.Collaboration.Framework.Extensions.ChangeAndNotify<string>(PropertyChanged, ref errorTitle, value, () => Title);
            }
        }
        #endregion Notification Parameters
    }
}
