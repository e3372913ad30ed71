/*
 * Sets up the single application object that pages reach through the static WELVEBEXApp accessor.
 * The constructor builds device metrics, security, localization, the Bluetooth provider, the local
 * database and the HTTP client, then picks the first page. Bluetooth connect, disconnect, error
 * and progress events are republished as MessagingCenter messages, so pages subscribe to those
 * messages rather than to the provider. OAuth token changes from the HTTP service are copied into
 * the shared Session and persisted. Lifecycle hooks warn about power saving mode and, when
 * allowed, shut down Bluetooth on sleep.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using WELVEBEX.BTCommunication;
using Plugin.BLE.Abstractions.Contracts;
using Xamarin.Forms;
using Plugin.GoogleAnalytics;
using Plugin.Localization;
using WELVEBEX.Messages;
using WELVEBEX.Model;
using WELVEBEX.Model.Cloud;
using WELVEBEX.Services;
using WELVEBEX.Services.Interfaces;
using WELVEBEX.Utils;
using WELVEBEX.Views;
using Plugin.Connectivity;

namespace WELVEBEX
{
    public partial class App : Application
    {
        public const int ShortDelay = 1000;

        public string Version { get; private set; }
        public UserSession Session { get; set; }
        /// <summary>
        /// Defaults to true, so OnSleep terminates all Bluetooth activity unless a caller clears
        /// this flag beforehand.
        /// </summary>
        public bool TerminateBluetoothOnSleep { get; set; } = true;
        public bool IsTestDeviceVisible { get; set; }

        public static bool IsGridRefreshNeeded { get; set; }

        public BTServiceProvider BlueTooth { get; private set; }
        public IO.Sqlite.LocalDB LocalDatabase { get; private set; }
        public IHttpService HttpService { get; private set; }
        private readonly IUserAgentService _userAgentService;
        public DeviceManager Device { get; private set; }
        public ISecurityService SecService { get; private set; }
        /// <summary>
        /// Decides which base URL CloudServiceBaseUrl returns. HttpService reads that URL only when
        /// it is constructed, here and in ResetApplication, so a later change takes effect at the
        /// next rebuild.
        /// </summary>
        public CloudEnvironment CloudEnvironment { get; set; }

        private const string CloudServiceTestUrl = "https://cloud-test-api.example";
        private const string CloudServiceUrl = "https://cloud-api.example/";

        public const string MyPortalRegLink = "https://accounts.example/account/Register";
        public const string PrivacyNoticeLink = "http://privacy.example/privacy/smart-tool.html";

        public const string ServerDiagnostic = "https://cloud-test-api.example/api/Diagnostic";

        public string CloudServiceBaseUrl
        {
            get
            {
                // Prod and Test map to their base URLs. Any other value yields null, and that null
                // is what HttpService receives.
                return CloudEnvironment switch
                {
                    CloudEnvironment.Prod => CloudServiceUrl,
                    CloudEnvironment.Test => CloudServiceTestUrl,
                    _ => null,
                };
            }
        }

        public IBluetoothLE BluetoothLE
        {
            get
            {
                return BlueTooth.BluetoothLE;
            }
        }

        public bool IsOffline
        {
            get
            {
                // Queried on each read, not cached, so it reflects connectivity at the moment of
                // the call.
                return !CrossConnectivity.Current.IsConnected;
            }
        }


        public IAdapter BluetoothAdapter
        {
            get
            {
                return BlueTooth.BluetoothAdapter;
            }
        }

        public static INavigation Navi
        {
            get
            {
                // Null while no MainPage is set, for example inside the constructor before
                // MainPage is assigned.
                return Current.MainPage?.Navigation;
            }
        }

        public static App WELVEBEXApp
        {
            // Casts the running Application to this class, giving handlers here and elsewhere
            // access to the shared services.
            get { return (App)Current; }
        }

        public readonly string AppName = "WELVEBEX";

        public App(int width, int height)
        {
            // Resolved first because InitGoogleAnalytics, at the end of the constructor, reads the
            // user agent from this service.
            _userAgentService = DependencyService.Get<IUserAgentService>();

            InitializeComponent();

            Device = new DeviceManager(width, height);

            IVersionChecker vc = DependencyService.Get<IVersionChecker>();
            Version = vc.GetCurrentVersion();

            SecService = DependencyService.Get<ISecurityService>();
            // Initialized before the Bluetooth provider exists, because Encrypt and Decrypt below
            // delegate to this service.
            SecService.Init();

            // Must be set before HttpService is created further down, since CloudServiceBaseUrl
            // depends on it.
            CloudEnvironment = Data.Properties.CloudEnvironment;

            // Runs before the BLE configuration is built, because UnknownBLEDeviceDefaultName is
            // read from CrossLocalization.
            InitializeLocalization();

            IsTestDeviceVisible = Data.Properties.TestDeviceEnabled;

            // Encryption is enabled, and this class's Encrypt and Decrypt are passed as callbacks,
            // so Bluetooth payloads pass through SecService.
            var bleConfig = new Configuration()
            {
                Services = new Guid[] { LEBT.BTConstants.GenericAccessServiceID, LEBT.BTConstants.DeviceInformationServiceID, LEBT.BTConstants.OpenLinkServiceID },
                GenericAccessServiceID = LEBT.BTConstants.GenericAccessServiceID,
                DeviceInformationServiceID = LEBT.BTConstants.DeviceInformationServiceID,
                OpenLinkServiceID = LEBT.BTConstants.OpenLinkServiceID,
                CustomOpenLinkDataCharactID = LEBT.BTConstants.CustomOpenLinkDataCharactID,
                DeviceNameCharactID = LEBT.BTConstants.DeviceNameCharactID,
                FWRevisionStringCharactID = LEBT.BTConstants.FWRevisionStringCharactID,
                NeedEncryption = true,
                DecryptionFunc = Decrypt,
                EncryptionFunc = Encrypt,
                UnknownBLEDeviceDefaultName = CrossLocalization.Current["unknownBLEDeviceDefaultName"]
            };

            BlueTooth = new BTServiceProvider(bleConfig);

            // Each handler converts a provider event into an app-level message or action.
            BlueTooth.DeviceConnected += BlueTooth_DeviceConnected;
            BlueTooth.DeviceDisconnected += BlueTooth_DeviceDisconnected;
            BlueTooth.LBTCommunicationException += BlueTooth_LBTCommunicationException;
            BlueTooth.LBTTransferProgressChanged += BlueTooth_LBTTransferProgressChanged;
            LocalDatabase = new IO.Sqlite.LocalDB();

            HttpService = new HttpService(CloudServiceBaseUrl);
            // A stored session hands its tokens to the new HTTP client, so requests can
            // authenticate without a new login.
            if (Data.Properties.ContainsUserSession)
            {
                Session = Data.Properties.UserSession;
                HttpService.SetTokenData(Session.AccessToken, Session.RefreshToken, Session.TokenExpiresIn);
            }

            // From here on, each token change reported by the HTTP service is written into Session
            // and saved.
            HttpService.OauthTokenChanged += HttpService_OauthTokenChanged;

            // While the FirstRun property is absent, the privacy page is shown. Once it is
            // present, a stored session leads to the main page and no session leads to the login
            // panel.
            if (!Current.Properties.ContainsKey("FirstRun"))
            {
                MainPage = new PrivacyPage();
            }
            else
            {
                MainPage = Data.Properties.ContainsUserSession
                    ? new WELVEBEXNavigationPage(new MainPage())
                    : new WELVEBEXNavigationPage(new LoginActionPanel());
            }

            // Placed last, after _userAgentService was resolved at the top of the constructor.
            InitGoogleAnalytics();


        }

        /// <summary>
        /// Maps the library's progress type to the app model's enum case by case. Any type not
        /// listed becomes Unknown. Current and Total are copied unchanged.
        /// </summary>
        private void BlueTooth_LBTTransferProgressChanged(BTCommunication.Model.ProgressEventArgs e)
        {
            var progressType = Model.BTProgress.ProgressType.Unknown;
            switch (e.ProgType)
            {
                case BTCommunication.Model.ProgressType.CrimpDatesAnalysis:
                    progressType = Model.BTProgress.ProgressType.CrimpDatesAnalysis;
                    break;
                case BTCommunication.Model.ProgressType.CrimpTransferKnownTotal:
                    progressType = Model.BTProgress.ProgressType.CrimpTransferKnownTotal;
                    break;
                case BTCommunication.Model.ProgressType.CrimpTransferUnknownTotal:
                    progressType = Model.BTProgress.ProgressType.CrimpTransferUnknownTotal;
                    break;
                default:
                    progressType = Model.BTProgress.ProgressType.Unknown;
                    break;
            }

            var prog = new BTProgress()
            {
                Current = e.Current,
                Total = e.Total,
                ProgType = progressType
            };

            MessagingCenter.Send<Application, BluetoothTransferProgressChangedMessage>(Current, "BluetoothTransferProgressChangedMessage", new BluetoothTransferProgressChangedMessage(prog));
        }

        private void BlueTooth_LBTCommunicationException(Exception ex)
        {
            // The exception object is forwarded as is. No handling happens here.
            MessagingCenter.Send<Application, BluetoothCommunicationExceptionOccuredMessage>(Current, "BluetoothCommunicationExceptionOccuredMessage", new BluetoothCommunicationExceptionOccuredMessage(ex));
        }

        /// <summary>
        /// Creates a Session when none exists, such as after ResetApplication set it to null. It
        /// then copies the three token fields and sets ValidUntil from ExpiresIn read as seconds.
        /// For example, ExpiresIn "3600" received at 10:00 UTC gives a ValidUntil of 11:00 UTC.
        /// </summary>
        protected async void HttpService_OauthTokenChanged(Token token)
        {
            Session ??= new UserSession();
            // This is the same object as Session above, because WELVEBEXApp is this instance.
            var session = App.WELVEBEXApp.Session;
            session.AccessToken = token.AccessToken;
            session.TokenExpiresIn = token.ExpiresIn;
            session.RefreshToken = token.RefreshToken;
            session.ValidUntil = DateTime.UtcNow.AddSeconds(int.Parse(token.ExpiresIn));

            await App.WELVEBEXApp.SaveUserSession();
        }

        private void BlueTooth_DeviceDisconnected(BTCommunication.Model.IBTDevice device)
        {
            // The disconnected device is not passed on; the message carries null.
            MessagingCenter.Send<Application, DeviceDisconnectedMessage>(Current, "DeviceConnectedMessage", new DeviceDisconnectedMessage(null));
        }

        /// <summary>
        /// Sends the verification command before anything is announced. It then stores the device
        /// name in app properties, keyed by the device Id string, and saves them so the entry
        /// persists. Only after that is the connected message sent.
        /// </summary>
        private async void BlueTooth_DeviceConnected(BTCommunication.Model.IBTDevice device)
        {
            await BlueTooth.SendVerificationCommandAsync();

            var setupDevice = new BTDevice(device.Device.Id, device.DeviceName, device.CoinCellVoltage, device.DeviceAddr, true);

            var key = device.Device.Id.ToString();
            Current.Properties[key] = device.DeviceName;
            await Current.SavePropertiesAsync();
            MessagingCenter.Send<Application, DeviceConnectedMessage>(Current, "DeviceConnectedMessage", new DeviceConnectedMessage(setupDevice));
        }

        private void InitializeLocalization()
        {
            // Returns early when languages are already loaded, so the CSV is read at most once per
            // process.
            if (CrossLocalization.Current.Languages.Any())
            {
                return;
            }

            // Profile 7 exposes no AppDomain API, so AppDomain.CurrentDomain.GetAssemblies is
            // reached by reflection. If no loaded assembly is named "WELVEBEX", assembly is null and
            // the next line throws.
            var currentDomainMethodInfo =
                typeof(string).GetTypeInfo().Assembly.GetType("System.AppDomain").GetRuntimeProperty("CurrentDomain").GetMethod;
            var currentDomain = currentDomainMethodInfo.Invoke(null, new object[] { });
            var getAssemblies = currentDomain.GetType().GetRuntimeMethod("GetAssemblies", new Type[] { }).Invoke(currentDomain, new object[] { }) as Assembly[];
            var assembly = getAssemblies.FirstOrDefault(x => x.GetName().Name == "WELVEBEX");
            // GetManifestResourceStream returns null when the name does not match an embedded
            // resource, and the StreamReader constructor then throws.
            var stream = assembly.GetManifestResourceStream("WELVEBEX.Localization.Languages.csv");
            string csv = string.Empty;
            using (StreamReader reader = new StreamReader(stream))
            {
                csv = reader.ReadToEnd();
            }
            CrossLocalization.Current.LoadLanguagesFromString(csv);
            // The culture is fixed to en-US whatever the device culture is.
            CrossLocalization.Current.CurrentCulture = new CultureInfo("en-US");
            CrossLocalization.Current.LeaveUnusedLanguages = false;
        }

        private void InitGoogleAnalytics()
        {
            GAServiceManager.Current.PayloadSent += (s, ev) => { };
            GAServiceManager.Current.PayloadFailed += (s, ev) => { };
            GAServiceManager.Current.PayloadMalformed += (s, ev) => { };

            var ga = GoogleAnalytics.Current;

            ga.Config.TrackingId = "YOUR_TRACKING_ID";
            ga.Config.AppId = AppName;
            ga.Config.AppName = AppName;
            ga.Config.ReportUncaughtExceptions = true;
            ga.Config.DispatchPeriod = TimeSpan.FromSeconds(20);
            ga.Config.AnonymizeIp = true;
            // A new GUID is generated on each start, so this id changes every launch.
            ga.Config.AppInstallerId = Guid.NewGuid().ToString();

            ga.InitTracker();

            // The tracker exists only after InitTracker, so the user agent override has to be set
            // after that call.
            ga.Tracker.UserAgentOverride = _userAgentService.GetUserAgent();
            ga.Tracker.SendView("App started");
        }

        /// <summary>
        /// Replaces MainPage with a new navigation page, which discards the old navigation stack.
        /// It disconnects the current device first unless the caller passes false.
        /// </summary>
        public async Task ResetMainPage(bool shouldDisconnectDevice = true)
        {
            if (shouldDisconnectDevice)
            {
                await DisconnectBluetoothDevice();
            }

            MainPage = new WELVEBEXNavigationPage(new MainPage());
        }

        private async Task DisconnectBluetoothDevice()
        {
            // Does nothing when no device is connected.
            if (WELVEBEXApp.BlueTooth.ConnectedDevice != null)
            {
                await WELVEBEXApp.BlueTooth.DisconnectDevice(WELVEBEXApp.BlueTooth.ConnectedDevice);
            }
        }

        public async Task SaveUserSession()
        {
            await Data.Properties.SaveUserSession(Session);
        }

        /// <summary>
        /// Logs out by clearing Session and showing the login panel. The HTTP client is replaced
        /// with one that holds no tokens, and the token handler moves from the old client to the
        /// new one, so the discarded client no longer writes into Session. Bluetooth is
        /// disconnected after the UI switch.
        /// </summary>
        public async Task ResetApplication()
        {
            Session = null;
            MainPage = new WELVEBEXNavigationPage(new LoginActionPanel());
            //Remove event binding
            HttpService.OauthTokenChanged -= HttpService_OauthTokenChanged;
            //Destroy Service
            HttpService = null;
            HttpService = new HttpService(CloudServiceBaseUrl);
            HttpService.OauthTokenChanged += HttpService_OauthTokenChanged;

            await DisconnectBluetoothDevice();
        }

        private byte[] Decrypt(byte[] data, byte[] password)
        {
            // Adapts the BLE configuration's callback signature to SecService.
            return SecService.Dec(data, password);
        }

        private byte[] Encrypt(byte[] data, byte[] password)
        {
            return SecService.Enc(data, password);
        }

        /// <summary>
        /// Both OnStart and OnResume run this check, so the power saving warning can reappear on
        /// every resume.
        /// </summary>
        protected override async void OnStart()
        {
            await NotifyPowerSavingMode();
            
        }

        protected override async void OnSleep()
        {
            // Terminates Bluetooth only when TerminateBluetoothOnSleep is set.
            if (TerminateBluetoothOnSleep)
            {
                await BlueTooth.TerminateAll();
            }
        }

        protected override async void OnResume()
        {
            await NotifyPowerSavingMode();
        }

        private async Task NotifyPowerSavingMode()
        {
            var service = DependencyService.Get<IPowerSavingModeService>();
            // The error message is shown only when the platform service reports power saving as
            // enabled. Otherwise nothing happens.
            if (service.IsPowerSavingModeEnabled())
            {
                await MessageCenter.DispayError("Application might not work correctly in Power Saving mode", "Power Saving mode enabled", false);
            }
        }
    }
}
