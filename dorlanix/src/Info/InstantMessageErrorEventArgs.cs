/*
 * Carries an InstantMessageError value and an arbitrary payload object as event arguments. Both
 * are set in the constructor and exposed through getter-only properties.
 */
using System;

namespace dorlanix.Info
{

    public class InstantMessageErrorEventArgs : EventArgs
    {

        private InstantMessageError error;

        public object errorData;



        public InstantMessageErrorEventArgs(InstantMessageError error, object errorData)
        {

            this.error = error;

            this.errorData = errorData;

        }



        public InstantMessageError Error
        {

            get { return error; }

        }



        public object ErrorData
        {

            get { return errorData; }

        }

    }
}
