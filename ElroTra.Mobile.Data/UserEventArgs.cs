using System;
using ElroTra.Mobile.Data.Models;

namespace ElroTra.Mobile.Data
{
    /// <summary>
    /// Carries the user who has just signed in.
    /// </summary>
    public class UserEventArgs : EventArgs
    {
        public UserEventArgs(User user)
        {
            User = user;
        }

        public User User { get; }
    }
}
