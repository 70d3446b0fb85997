/*
 * Event data for a failed login, carrying a title, a message and a confirmLogin flag, all
 * read-only after construction.
 */
using System;

namespace dorlanix.ViewModel {
    public class LoginFailedEventArgs : EventArgs {

        //Fields
        private bool    confirmLogin = false;
        private string  message = string.Empty;
        private string  title = string.Empty;

        public string Title {
            get {
                return this.title;
            }
        }

        public string Message {
            get {
                return this.message;
            }
        }

        public bool ConfirmLogin {
            get {
                return confirmLogin;
            }
        }

        /// <summary>
        /// Stores the arguments as given, so a null title or message replaces the empty-string
        /// field defaults.
        /// </summary>
        public LoginFailedEventArgs(string  title,  string message, bool confirmLogin) {
            this.title = title;
            this.message = message;
            this.confirmLogin = confirmLogin;

        }

    }
}
