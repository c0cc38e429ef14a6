using System;

namespace ElroTra.Mobile.Services
{
    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Account may be null, so handlers check IsAuthenticated before using it.
        /// </summary>
        public AuthenticatorCompletedEventArgs(Account account)
        {
            Account = account;
        }

        public Account Account { get; }

        public bool IsAuthenticated => Account != null;
    }
}
