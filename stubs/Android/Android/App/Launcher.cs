// Stand-in for the Android system starting an app. It creates the head's [Activity(MainLauncher = true)] class on the
// main thread and runs OnCreate, OnStart and OnResume. As the head's program (Main, which AndroidHead.targets compiles
// in) it prints the page the activity shows and each page it changes to (type, title, the texts of its labels, entries
// and buttons), and on Enter or end of input pauses and stops the activity, so the app gets OnSleep, and exits.
// A test starts a head the same way (Start), runs its steps on the main thread (RunOnMainThread) and answers the
// dialogs the app shows (WaitForDialog); Stop and Restart send it to the background and bring it back.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Android.App
{
    public sealed class Launcher
    {
        readonly Handler main = new Handler(Looper.MainLooper);
        readonly BlockingCollection<Dialog> dialogs = new BlockingCollection<Dialog>();
        Action<Page> pageShown;
        Exception crash;

        Launcher()
        {
        }

        public Activity Activity { get; private set; }

        // How long a step, or a wait for a page, may take before it fails.
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

        // The page the activity shows now: the top modal page or the main page, and in it the current page of a
        // NavigationPage.
        public Page CurrentPage
        {
            get { return (Activity as FormsAppCompatActivity)?.CurrentPage; }
        }

        public static int Main(Assembly head)
        {
            Looper.MainLooper.Crashed += e => Environment.Exit(1);
            var launcher = new Launcher();
            launcher.pageShown = page => launcher.main.Post(() => Console.WriteLine(Describe(page)));
            PopupManager.DialogShown += dialog => launcher.main.Post(() =>
            {
                Console.WriteLine(dialog);
                dialog.Answer(dialog.Cancel ?? dialog.Buttons.Last());
            });
            launcher.Launch(MainLauncherActivity(head));
            Console.In.ReadLine();
            launcher.Stop();
            return 0;
        }

        public static Launcher Start<TActivity>() where TActivity : Activity
        {
            return new Launcher().Watch().Launch(typeof(TActivity));
        }

        Launcher Watch()
        {
            PopupManager.DialogShown += dialogs.Add;
            return this;
        }

        // Waits for the next dialog the app shows (alert or action sheet); the test answers it.
        public Dialog WaitForDialog()
        {
            if (!dialogs.TryTake(out Dialog dialog, Timeout))
                throw new TimeoutException("No dialog shows; the activity shows " + Describe(RunOnMainThread(() => CurrentPage)));
            return dialog;
        }

        static Type MainLauncherActivity(Assembly head)
        {
            foreach (var type in head.GetTypes())
                if (typeof(Activity).IsAssignableFrom(type) && type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                    return type;
            throw new InvalidOperationException(head.GetName().Name + " has no [Activity(MainLauncher = true)] class.");
        }

        Launcher Launch(Type activityType)
        {
            Looper.MainLooper.Crashed += OnCrashed;
            RunOnMainThread(() =>
            {
                Activity = (Activity)Activator.CreateInstance(activityType, true);
                if (Activity is FormsAppCompatActivity forms)
                    forms.PageShown += page => pageShown?.Invoke(page);
                Activity.OnCreate(null);
                Activity.OnStart();
                Activity.OnResume();
            });
            return this;
        }

        void OnCrashed(Exception e)
        {
            crash = crash ?? e;
        }

        // Pauses and stops the activity (the app gets OnSleep) and lets the work that posted run.
        public void Stop()
        {
            try
            {
                RunOnMainThread(() =>
                {
                    Activity.OnPause();
                    Activity.OnStop();
                });
                RunOnMainThread(() => { });
            }
            finally
            {
                Looper.MainLooper.Crashed -= OnCrashed;
                PopupManager.DialogShown -= dialogs.Add;
            }
        }

        // Brings the stopped activity back, as Android does when the user returns to the app (OnRestart, OnStart, OnResume;
        // the app resumes). An intent (a tapped notification's) reaches a singleTop activity in OnNewIntent first; for
        // any other launch mode Android would start a new activity.
        public void Restart(Intent intent = null)
        {
            if (intent != null && Activity.GetType().GetCustomAttribute<ActivityAttribute>()?.LaunchMode != LaunchMode.SingleTop)
                throw new InvalidOperationException("Android starts a new " + Activity.GetType().Name + " for " + intent + ".");
            Looper.MainLooper.Crashed += OnCrashed;
            Watch().RunOnMainThread(() =>
            {
                if (intent != null)
                    Activity.OnNewIntent(intent);
                Activity.OnRestart();
                Activity.OnStart();
                Activity.OnResume();
            });
        }

        public void RunOnMainThread(Action step)
        {
            Run<object>(() =>
            {
                step();
                return Task.FromResult<object>(null);
            });
        }

        public T RunOnMainThread<T>(Func<T> step)
        {
            return Run(() => Task.FromResult(step()));
        }

        public void RunOnMainThread(Func<Task> step)
        {
            Run<object>(async () =>
            {
                await step();
                return null;
            });
        }

        public T RunOnMainThread<T>(Func<Task<T>> step)
        {
            return Run(step);
        }

        // Runs the step on the main thread and waits until the task it returns is done (its awaits continue on the main
        // thread). The step's exception is thrown here; so is (once) a crash of the app's other main-thread work meanwhile.
        T Run<T>(Func<Task<T>> step)
        {
            if (Looper.MyLooper() == Looper.MainLooper)
                throw new InvalidOperationException("RunOnMainThread is called from the main thread.");
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            main.Post(async () =>
            {
                try
                {
                    done.SetResult(await step());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            bool finished = ((IAsyncResult)done.Task).AsyncWaitHandle.WaitOne(Timeout);
            var crashed = crash;
            crash = null;
            if (crashed != null)
                throw new InvalidOperationException("The app crashed on the main thread.", crashed);
            if (!finished)
                throw new TimeoutException("A step on the main thread took longer than " + Timeout + ".");
            return done.Task.GetAwaiter().GetResult();
        }

        public TPage WaitForPage<TPage>() where TPage : Page
        {
            return (TPage)WaitForPage(page => page is TPage);
        }

        // Waits until the page the activity shows is one the test expects.
        public Page WaitForPage(Func<Page, bool> match)
        {
            var deadline = DateTime.UtcNow + Timeout;
            while (true)
            {
                var page = RunOnMainThread(() => CurrentPage);
                if (page != null && match(page))
                    return page;
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("The activity shows " + (page == null ? "no page" : Describe(page)));
                Thread.Sleep(20);
            }
        }

        // The page as the user sees it: its type and title, then the texts of its visible labels, entries and buttons.
        public static string Describe(Page page)
        {
            var text = new StringBuilder("page: " + page.GetType().FullName);
            if (!string.IsNullOrEmpty(page.Title))
                text.Append(" \"" + page.Title + "\"");
            Describe(page, text);
            return text.ToString();
        }

        static void Describe(Element element, StringBuilder text)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is Page || child is VisualElement view && !view.IsVisible)
                    continue;
                if (child is Label label && !string.IsNullOrEmpty(label.FormattedText?.ToString() ?? label.Text))
                    text.Append(Environment.NewLine + "  label: " + (label.FormattedText?.ToString() ?? label.Text));
                else if (child is Entry entry)
                    text.Append(Environment.NewLine + "  entry: " + (entry.IsPassword ? new string('•', entry.Text?.Length ?? 0) : entry.Text)
                        + (string.IsNullOrEmpty(entry.Placeholder) ? "" : " [" + entry.Placeholder + "]"));
                else if (child is Button button && !string.IsNullOrEmpty(button.Text))
                    text.Append(Environment.NewLine + "  button: " + button.Text);
                Describe(child, text);
            }
        }
    }
}
