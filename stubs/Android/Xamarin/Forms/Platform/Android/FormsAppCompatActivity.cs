// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity: the activity that shows a Xamarin.Forms app.
// LoadApplication shows the app's MainPage (and the next one whenever MainPage is replaced); the lifecycle reaches the
// app as Android's does: OnStart after OnCreate starts it, OnStop after OnPause puts it to sleep, OnStart after OnRestart
// resumes it.
using System;
using System.ComponentModel;
using Android.App;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// This derives from Activity, unlike Xamarin.Forms' FormsAppCompatActivity, which derives from
    /// AppCompatActivity.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        enum State
        {
            None,
            OnCreate,
            OnRestart,
            OnStart,
            OnResume,
            OnPause,
            OnStop
        }

        Application application;
        Platform platform;
        State previousState, currentState;
        bool resumed;

        internal event Action<Page> PageShown;

        internal Page CurrentPage
        {
            get { return platform?.CurrentPage; }
        }

        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            application.PropertyChanged += AppOnPropertyChanged;
            SetMainPage();
        }

        void AppOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(Application.MainPage))
                SetMainPage();
        }

        void SetMainPage()
        {
            platform?.Dispose();
            platform = new Platform(this);
            platform.PageChanged += page => PageShown?.Invoke(page);
            if (application.MainPage != null)
                platform.SetPage(application.MainPage);
            if (resumed)
                platform.Attach();
        }

        protected internal override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            PopupManager.Subscribe(this);
            SetState(State.OnCreate);
        }

        protected internal override void OnRestart()
        {
            base.OnRestart();
            PopupManager.Subscribe(this);
            SetState(State.OnRestart);
        }

        protected internal override void OnStart()
        {
            base.OnStart();
            SetState(State.OnStart);
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            SetState(State.OnResume);
            resumed = true;
            platform?.Attach();
        }

        protected internal override void OnPause()
        {
            base.OnPause();
            SetState(State.OnPause);
        }

        protected internal override void OnStop()
        {
            base.OnStop();
            PopupManager.Unsubscribe(this);
            SetState(State.OnStop);
        }

        void SetState(State state)
        {
            previousState = currentState;
            currentState = state;
            if (application == null)
                return;
            if (previousState == State.OnCreate && currentState == State.OnStart)
                application.SendStart();
            else if (previousState == State.OnRestart && currentState == State.OnStart)
                application.SendResume();
            else if (previousState == State.OnPause && currentState == State.OnStop)
                application.SendSleep();
        }
    }
}
