// Stands in for Android's Activity: a screen the system creates and drives through its lifecycle callbacks.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms.Platform.Android;

namespace Android.App
{
    public class Activity : Context
    {
        public virtual ScreenOrientation RequestedOrientation { get; set; }

        public bool IsFinishing { get; private set; }

        /// <summary>
        /// The system's calls into the activity; like Android, they run on the main thread.
        /// </summary>
        public void PerformCreate(Bundle savedInstanceState) => MainLooper.Run(() => OnCreate(savedInstanceState));

        public void PerformPause() => MainLooper.Run(OnPause);

        public void PerformResume() => MainLooper.Run(OnResume);

        public void PerformDestroy() => MainLooper.Run(OnDestroy);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// As on Android, the finishing activity is paused next and the phone shows its home screen: the app is in the
        /// background.
        /// </summary>
        public void Finish()
        {
            IsFinishing = true;
            Console.WriteLine("[home] the app went to the background");
            MainLooper.Post(OnPause);
        }
    }
}
