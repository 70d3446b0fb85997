/*
 * Carries the PhoneNumber passed at construction to completed-event handlers, exposing it
 * read-only through PhoneNumber.
 */
using System;

namespace dorlanix.Info
{
    public class AddPhoneNumberCompletedEventArgs : EventArgs
    {
        protected PhoneNumber phoneNumber;

        public PhoneNumber PhoneNumber
        {
            get { return phoneNumber; }
        }

        public AddPhoneNumberCompletedEventArgs(PhoneNumber phoneNumber)
        {
            this.phoneNumber = phoneNumber;
        }
    }
}
