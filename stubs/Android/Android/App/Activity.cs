// Stand-in for Mono.Android's Android.App.Activity: one screen of the app. The launcher (Launcher.cs) creates it and
// drives its lifecycle on the main thread.
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        public Window Window { get; } = new Window();

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnRestart()
        {
        }

        protected internal virtual void OnNewIntent(Intent intent)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnStop()
        {
        }

        public virtual bool DispatchTouchEvent(MotionEvent ev)
        {
            return Window.DecorView.DispatchTouchEvent(ev);
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
