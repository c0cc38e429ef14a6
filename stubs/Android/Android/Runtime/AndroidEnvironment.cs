// Stands in for Xamarin.Android's AndroidEnvironment (where exceptions left unhandled on the main thread are reported).
using System;

namespace Android.Runtime
{
    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>
        /// Called by the main loop; unlike Android the app goes on running, and the exception is also written to stderr.
        /// </summary>
        internal static void RaiseThrowable(Exception exception)
        {
            Console.Error.WriteLine(exception);
            UnhandledExceptionRaiser?.Invoke(null, new RaiseThrowableEventArgs(exception));
        }
    }
}
