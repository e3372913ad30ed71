/*
 * Drives the login screen: it validates the entered credentials, checks that the server is
 * reachable, authorizes, fetches the user and turns the user's role into a saved session. Each
 * failure is reported as a LoginResult error type instead of being thrown. The steps run in a
 * fixed order and return early on failure, so later HTTP calls happen only after authorization
 * succeeds. All state lives in the shared App.WELVEBEXApp session and HTTP service.
 */
using WELVEBEX.Data;
using WELVEBEX.Data.CustomResults;
using WELVEBEX.Model.Cloud;
using WELVEBEX.Model.Cloud.JobsResponseJsonTypes;
using WELVEBEX.Services.Interfaces;
using WELVEBEX.Utils;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using UserResponseJsonTypes = WELVEBEX.Model.Cloud.UserResponseJsonTypes;

namespace WELVEBEX.ViewModel
{
    public class LoginViewModel : BusyViewModel
    {
        public Command OnRegisterLinkClickedCommand { get; set; }

        /// <summary>
        /// Fields are assigned directly, so no property change is raised here; only the register
        /// command is wired.
        /// </summary>
        public LoginViewModel()
        {
            _isBusy = false;
            _message = string.Empty;
            OnRegisterLinkClickedCommand = new Command(RegisterLinkClicked);
        }

        /// <summary>
        /// Runs as the command's handler, which is why it is async void; when the connection check
        /// returns false, the click does nothing.
        /// </summary>
        internal async void RegisterLinkClicked()
        {
            if (await App.WELVEBEXApp.HttpService.IsServerConnetion())
                DependencyService.Get<IBrowserService>().OpenURI("https://usermanagement.vendor.example/account/Register");
        }

        /// <summary>
        /// IsSuccessful stays false unless a role case creates a session; otherwise ErrorType, and
        /// for HTTP failures also HttpCode and HttpErrorMessage, tell the caller why.
        /// </summary>
        internal async Task<LoginResult> PerformLoginAction(string userName, string accessCode)
        {
            var result = new LoginResult();

            // Null or empty input fails before any network call or session creation.
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(accessCode)) {
                result.ErrorType = LoginError.ValidationError;
                return result;
            }

            try {

                // The session object is created here so CreateSession can fill it in place; it
                // stays in place even if the login then fails.
                if (App.WELVEBEXApp.Session == null) App.WELVEBEXApp.Session = new Model.UserSession();

                if (!await App.WELVEBEXApp.HttpService.IsServerConnetion()) {
                    result.ErrorType = LoginError.ConnectionProblem;
                    return result;
                }

                var authResponse = await App.WELVEBEXApp.HttpService.Authorize(userName, accessCode, false);

                if (!authResponse.IsAuthorized) {
                    result.ErrorType = LoginError.InvalidCredentials;
                    result.HttpCode = authResponse.HttpResponse.StatusCode;
                    result.HttpErrorMessage = authResponse.HttpResponse.ResponseMsg;
                    return result;
                }

                var userResponse = await App.WELVEBEXApp.HttpService.GetUser();

                if (!userResponse.HttpResponse.IsSuccess) {
                    result.ErrorType = LoginError.HttpErrorCode;
                    result.HttpCode = userResponse.HttpResponse.StatusCode;
                    result.HttpErrorMessage = userResponse.HttpResponse.ResponseMsg;
                    return result;
                }

                // A missing user becomes Role.Undefined and lands in the default case; a role
                // string that is not a Role name makes Enum.Parse throw, which ends in
                // LoginError.Exception.
                var userRole = ParseUserRole(userResponse);

                switch (userRole) {
                    case Role.Installer:
                        var getJobsResponse = await App.WELVEBEXApp.HttpService.GetJobs();

                        // Installers need at least one job: a successful reply with an empty list
                        // is reported as NoJobsConnected, while a failed request goes to the else
                        // branch with its status code.
                        if (getJobsResponse.HttpResponse.IsSuccess && getJobsResponse.Jobs.Count == 0) {
                            result.ErrorType = LoginError.NoJobsConnected;
                            return result;
                        }

                        if (getJobsResponse.HttpResponse.IsSuccess) {
                            await CreateSession(Role.Installer, userName);
                            result.IsSuccessful = true;
                        }
                        else {
                            result.ErrorType = LoginError.HttpErrorCode;
                            result.HttpCode = getJobsResponse.HttpResponse.StatusCode;
                            result.HttpErrorMessage = getJobsResponse.HttpResponse.ResponseMsg;
                        }
                        break;
                    case Role.Inspector:
                        await CreateSession(Role.Inspector, userName);
                        result.IsSuccessful = true;
                        break;
                    case Role.Supervisor:
                        await CreateSession(Role.Supervisor, userName);
                        result.IsSuccessful = true;
                        break;
                    case Role.SystemAdmin:
                        await CreateSession(Role.Supervisor, userName);
                        result.IsSuccessful = true;
                        break;
                    case Role.Subscriber:
                        await CreateSession(Role.Subscriber, userName);
                        result.IsSuccessful = true;
                        break;
                    default:
                        result.ErrorType = LoginError.Unknown;
                        break;
                }

                return result;

            }
            catch (Exception ex) {
                // Exceptions from the network calls, role parsing or session save are logged and
                // mapped to LoginError.Exception, so the method returns a result rather than
                // throwing.
                Logger.LogError("LoginViewModel", "PerformLoginAction", Device.RuntimePlatform, ex);
                result.ErrorType = LoginError.Exception;
                return result;

            }

        }

        /// <summary>
        /// Overwrites the shared session in place, marks it online, clears InstallerWorkID left
        /// from any earlier login, then persists it; the session must already exist, which
        /// PerformLoginAction ensures.
        /// </summary>
        private async Task CreateSession(Role role, string username)
        {
            var userSession = App.WELVEBEXApp.Session;
            userSession.Username = username;
            userSession.Role = role;
            userSession.IsOffline = false;
            userSession.InstallerWorkID = null;
            await App.WELVEBEXApp.SaveUserSession();
        }

        private Role ParseUserRole(UserResponseJsonTypes.GetUserResponse userResponse)
        {
            if (userResponse.User == null) return Role.Undefined;
            return (Role)Enum.Parse(typeof(Role), userResponse.User.Role);
        }
    }
}
