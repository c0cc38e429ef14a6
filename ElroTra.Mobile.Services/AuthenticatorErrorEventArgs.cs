using System;

namespace ElroTra.Mobile.Services
{
    public class AuthenticatorErrorEventArgs : EventArgs
    {
        public AuthenticatorErrorEventArgs(string message)
        {
            Message = message;
        }

        /// <summary>
        /// exception must not be null, since its Message is read before this body runs. The
        /// message-only constructor leaves Exception null.
        /// </summary>
        public AuthenticatorErrorEventArgs(Exception exception) : this(exception.Message)
        {
            Exception = exception;
        }

        public string Message { get; }

        public Exception Exception { get; }
    }
}
