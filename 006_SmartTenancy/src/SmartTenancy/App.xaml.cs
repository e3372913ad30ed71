/*
 * Starts the app by taking the service URL and configuration name from resources, then either
 * shows a configuration picker or requests the named configuration from the web service. When the
 * configuration arrives, ConfigurationReturned fills Settings and picks the first page from the
 * cached login flag and Settings.IsStaff. Login state lives in Properties["IsLoggedIn"]. It is
 * cleared on start, on logout, on resume after more than five minutes asleep, when offline and on
 * a service error. Page switches go through Device.BeginInvokeOnMainThread.
 */
using System;
using SmartTenancy.Configuration;
using SmartTenancy.Service.CmgrWebService;
using Xamarin.Forms;

using CmgrWcfService;

using SmartTenancy.Pages;

using Plugin.Connectivity;
namespace SmartTenancy
{
    public partial class App : Application, SmartTenancy.ILoginManager
    {

        private static ILoginManager loginManager;
        /// <summary>
        /// Set in the constructor and in DisplayApp, and used by the connectivity, error and
        /// message methods to reach the running instance.
        /// </summary>
        public static App Current;
        /// <summary>
        /// Cached copy of the persisted flag that ConfigurationReturned uses to choose a page; the
        /// constructor, DisplayApp and LoadMessage refresh it.
        /// </summary>
        private bool isLoggedIn;
        /// <summary>
        /// When true, ConfigurationReturned shows LoginPage whatever the login flag says.
        /// </summary>
        private bool IsFromNotification;
        /// <summary>
        /// Holds DateTime.MinValue until OnSleep first runs.
        /// </summary>
        DateTime OnSleepTime;


        public App()
        {
            InitializeComponent();
            Current = this;
            // The cast assumes any stored value under this key is a bool.
            isLoggedIn = Properties.ContainsKey("IsLoggedIn") ? (bool)Properties["IsLoggedIn"] : false;
            

            Settings.ServiceUrl = SmartTenancy.Properties.Resources.ServiceUrl;
            // Subscribed only here; DisplayApp reuses this subscription, so each completed request
            // is handled once.
            WebService.GetConfigurationCompleted += ConfigurationReturned;
            // A non-empty resource name overrides any configuration name already in Settings.
            if (!string.IsNullOrEmpty(SmartTenancy.Properties.Resources.ConfigurationName))
            {
                Settings.ConfigurationName = SmartTenancy.Properties.Resources.ConfigurationName;
            }
            if (string.IsNullOrEmpty(Settings.ConfigurationName))
            {
                MainPage = new ConfigurationSelectorPage();
            }
            else
            {
                // Placeholder page that stays until ConfigurationReturned or DisplayErrorPage
                // replaces it.
                MainPage = new ErrorPage(false, false,true);
                LoadConfiguration();
            }
        }

        /// <summary>
        /// Repeats the constructor's startup without subscribing again; passing true sends the user
        /// to LoginPage once the configuration loads.
        /// </summary>
        public void DisplayApp(bool fromnotification = false)
        {
            this.IsFromNotification = fromnotification;
            Current = this;
            isLoggedIn = Properties.ContainsKey("IsLoggedIn") ? (bool)Properties["IsLoggedIn"] : false;
            if(this.IsFromNotification)
            {
                isLoggedIn = false;
            }

            Settings.ServiceUrl = SmartTenancy.Properties.Resources.ServiceUrl;
            if (!string.IsNullOrEmpty(SmartTenancy.Properties.Resources.ConfigurationName))
            {
                Settings.ConfigurationName = SmartTenancy.Properties.Resources.ConfigurationName;
            }
            if (string.IsNullOrEmpty(Settings.ConfigurationName))
            {
                MainPage = new ConfigurationSelectorPage();
            }
            else
            {
                // No placeholder page is set here, so the current page stays visible until the
                // configuration returns.
                LoadConfiguration();
            }
        }

        public void DisplayErrorPage(bool internetconnection = false, bool reachable = false)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                MainPage = new ErrorPage(internetconnection, reachable, false);
            });
        }

        /// <summary>
        /// Reads Properties directly, so it can differ from the cached isLoggedIn field between
        /// refreshes.
        /// </summary>
        public bool IsLoggedIn
        {
            get
            {
                if (!Properties.ContainsKey("IsLoggedIn"))
                {
                    return false;
                }
                return (bool)Properties["IsLoggedIn"];
            }
        }

        /// <summary>
        /// When offline, CheckForInternet has already shown the error page and no request is sent.
        /// </summary>
        public void LoadConfiguration()
        {
            if (CheckForInternet())
                WebService.GetConfigurationAsync(Settings.ConfigurationName);
        }

        public bool CheckForInternet()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // Clearing the flag makes the next configuration load end on LoginPage.
                Properties["IsLoggedIn"] = false;
                Current.DisplayErrorPage(true);
                return false;
            }
            return true;
        }

        public void WebServiceError()
        {
            Properties["IsLoggedIn"] = false;
            Current.DisplayErrorPage(false, true);
        }

        private void ConfigurationReturned(object sender, GetConfigurationCompletedEventArgs e)
        {
            // Any service error clears login and shows the error page with reachable set to true.
            if (e.Error != null)
            {
                Current.WebServiceError();
                return;
            }
            // A cancelled call changes nothing, so the previous page stays on screen.
            if (e.Cancelled == false && e.Error == null)
            {
                var result = e.Result;

                Settings.Configuration = result.Configuration;

                Settings.Dissabilities = new System.Collections.Generic.List<string>(result.Disabilities);
                Settings.Ethnicities = new System.Collections.Generic.List<string>(result.Ethnicities);
                Settings.Languages = new System.Collections.Generic.List<string>(result.Languages);
                Settings.ParticipantTypes = new System.Collections.Generic.List<string>(result.ParticipantTypes);
                Settings.UserDefinedFields = new System.Collections.Generic.List<PropertyField>(result.UserDefinedFields);

                Device.BeginInvokeOnMainThread(() =>
                {
                    // The checks run in order: notification first, then staff, then non-staff. Any
                    // other case, including not logged in, falls to LoginPage.
                    if(IsFromNotification)
                    {
                        MainPage = new LoginPage(this);
                    }
                    else if (isLoggedIn && Settings.IsStaff)
                    {
                        MainPage = new NavigationPage(new StaffPage());
                    }
                    else if (isLoggedIn && !Settings.IsStaff)
                    {
                        MainPage = new NavigationPage(new MainMenuPage());
                    }
                    else
                    {
                        MainPage = new LoginPage(this);
                    }
                });
            }
        }

        public void ShowMessage(string id)
        {
            // Guid.Parse throws FormatException on a malformed id.
            Guid messageid = Guid.Parse(id);
            App.Current.LoadMessage(messageid);
        }

        public void LoadMessage(Guid id)
        {
            // Refreshed from Properties so that a logout or timeout since the last load is seen.
            isLoggedIn = Properties.ContainsKey("IsLoggedIn") ? (bool)Properties["IsLoggedIn"] : false;
            if (isLoggedIn)
            {
                // Guid.Empty opens the full message list instead of a single message.
                if(id != Guid.Empty)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        App.Current.MainPage.Navigation.PushAsync(new MessagePage(id, false));
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        App.Current.MainPage.Navigation.PushAsync(new MessagesPage());
                    });
                }
            }
            else
            {
                // When not logged in, the startup flow is re-run, which ends on LoginPage.
                this.DisplayApp();
            }
        }

        public void ShowMainPage(bool showmain = false)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Clears the busy indicator of the page being replaced.
                if (App.Current.MainPage.IsBusy)
                {
                    App.Current.MainPage.IsBusy = false;
                }
                // When true, staff users also get MainMenuPage instead of StaffPage.
                if(showmain)
                {
                    MainPage = new NavigationPage(new MainMenuPage());
                }
                else if (Settings.IsStaff)
                {
                    MainPage = new NavigationPage(new StaffPage());
                }
                else
                {
                    MainPage = new NavigationPage(new MainMenuPage());
                }
            });
        }

        public void Logout()
        {
            // Written before DisplayApp runs, so DisplayApp reads false and the flow ends on
            // LoginPage.
            this.Properties["IsLoggedIn"] = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                this.DisplayApp();
            });
        }

        /// <summary>
        /// Each launch starts logged out, so a stored flag from a previous run is ignored.
        /// </summary>
        protected override void OnStart()
        {
            // Handle when your app starts
            Properties["IsLoggedIn"] = false;
            isLoggedIn = false;
        }

        /// <summary>
        /// Records the sleep time that OnResume compares against.
        /// </summary>
        protected override void OnSleep()
        {
            // Handle when your app sleeps
            OnSleepTime = System.DateTime.Now;
        }

        /// <summary>
        /// Sleeping from 10:00 and resuming at 10:06 gives 10:05 &lt; 10:06, so login is cleared
        /// and the app reloads. Resuming at 10:04 keeps the current page.
        /// </summary>
        protected override void OnResume()
        {
            // Handle when your app resumes
            if(OnSleepTime.AddMinutes(5) < System.DateTime.Now)
            {
                Properties["IsLoggedIn"] = false;
                // Re-requests the configuration, and the flag cleared just above leads to
                // LoginPage.
                this.DisplayApp();
            }
        }
    }
}
