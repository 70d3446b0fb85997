/*
 * Shows localized message boxes on a window's UI thread. Callers pass resource keys rather than
 * text. The public overloads pick an owner window and queue the work on that window's dispatcher.
 * The private method then resolves the keys, maps the message type, shows the box and reports the
 * user's answer through an optional callback. Because the work is queued, the call returns before
 * the box appears.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace dorlanix.Info.Services
{
    public class InteractionService : IInteractionService
    {
        #region IInteractionService implementation

        /// <summary>
        /// Uses DefaultOwner, so that property must hold a Window before this overload can show
        /// anything.
        /// </summary>
        public void ShowMessageBox(string titleKey, string messageKey, MessageType type,
                                        Action<bool> callback)
        {
            this.ShowMessageBox(this.DefaultOwner, titleKey, messageKey, type, callback);
        }

        public void ShowMessageBox(object owner, string titleKey, string messageKey, MessageType type,
                                        Action<bool> callback)
        {
            // An owner that is not a Window, including null, is ignored: no box is shown and the
            // callback is never called.
            Window window = owner as Window;
            if (window != null)
            {
                window.Dispatcher.BeginInvoke(
                                                new Action<Window, string, string, MessageType, Action<bool>>(this.ShowMessageBoxInternal),
                                                window, titleKey, messageKey, type, callback);
            }
        }

        #endregion

        #region Properties

        public object DefaultOwner { get; set; }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs on the owner's dispatcher thread, so the callback also receives the box's boolean
        /// result on that thread.
        /// </summary>
        private void ShowMessageBoxInternal(Window owner, string titleKey, string messageKey, MessageType type,
                                        Action<bool> callback)
        {
            string title = Utility.GetResourceString(titleKey);
            string message = Utility.GetResourceString(messageKey);
            bool res = WindowMessageBox.Show(owner, title, message, this.ConvertType(type));
            if (callback != null)
            {
                callback(res);
            }
        }

        private WindowMessageBox.MessageType ConvertType(MessageType type)
        {
            switch (type)
            {
                case MessageType.Alert:
                    return WindowMessageBox.MessageType.ALERT;

                case MessageType.Confirmation:
                    return WindowMessageBox.MessageType.CONFIRMATION;

                case MessageType.Notify:
                    return WindowMessageBox.MessageType.NOTIFY;

                case MessageType.NotifyNoInput:
                    return WindowMessageBox.MessageType.NOTIFY_NO_INPUT;

                // Any type not matched above is shown as STOP.
                default:
                    return WindowMessageBox.MessageType.STOP;
            }
        }

        #endregion
    }
}
