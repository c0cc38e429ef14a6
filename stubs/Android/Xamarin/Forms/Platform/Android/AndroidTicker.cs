// Stands in for the Android platform's ticker: animation frames every 16 ms on the main thread.
using System;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidTicker : Ticker
    {
        static readonly TimeSpan FrameTime = TimeSpan.FromMilliseconds(16);

        int generation;

        protected override void EnableTimer()
        {
            var current = ++generation;
            MainLooper.PostDelayed(() => Frame(current), FrameTime);
        }

        protected override void DisableTimer() => generation++;

        void Frame(int current)
        {
            if (current == generation)
            {
                SendSignals(-1);
                MainLooper.PostDelayed(() => Frame(current), FrameTime);
            }
        }
    }
}
