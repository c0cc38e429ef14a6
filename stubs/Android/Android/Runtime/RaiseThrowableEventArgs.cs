// Stands in for Xamarin.Android's RaiseThrowableEventArgs (an exception left unhandled on the main thread).
using System;

namespace Android.Runtime
{
    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}
