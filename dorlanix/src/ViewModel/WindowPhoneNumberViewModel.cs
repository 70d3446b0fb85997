/*
 * Holds the phone number a dialog edits and a bindable flag saying whether its OK action may be
 * enabled. Each set of the flag raises a change notification. The verify methods update the flag
 * only after the given window has loaded, so calls made while it is still loading leave the flag
 * unchanged.
 */
using System;
using System.Windows;
using dorlanix.ViewModel;

namespace dorlanix.ViewModel
{
    public class WindowPhoneNumberViewModel : ViewModelBase
    {
        private Info.PhoneNumber phoneNumber;
        private bool allowOk;

        public Info.PhoneNumber PhoneNumber { get { return phoneNumber; } }

        public bool AllowOk
        {
            get { return allowOk; }
            private set
            {
                allowOk = value;
                OnPropertyChanged("AllowOk");
            }
        }

        /// <summary>
        /// A null number is rejected here, so PhoneNumber is never null afterwards.
        /// </summary>
        public WindowPhoneNumberViewModel(Info.PhoneNumber phoneNumber)
        {
            if (phoneNumber == null)
            {
                throw new ArgumentNullException("phoneNumber");
            }

            this.phoneNumber = phoneNumber;
        }

        public void VerifyOkAllowed(Window window, string number)
        {
            if (window.IsLoaded)
            {
                AllowOk = Utility.IsNumber(number);
            }
        }

        /// <summary>
        /// Checks only the name; an empty or null name disables OK.
        /// </summary>
        public void IsNameModifyAllowed(Window window, string name)
        {
            if (window.IsLoaded)
            {
                if (!String.IsNullOrEmpty(name))
                { 
                AllowOk = true;
                }
                else 
                { AllowOk = false; }

            }    
        
        }

        /// <summary>
        /// Both checks must pass: the number as Utility.IsNumber judges it, and a name that is not
        /// null or empty.
        /// </summary>
        public void VerifyOkAllowed(Window window, string number, string name)
        {
            if (window.IsLoaded)
            {
                AllowOk = Utility.IsNumber(number) && !String.IsNullOrEmpty(name);
            }
        }
    }
}
