/*
 * Signs a user in against the web service and moves them to the main page on success. The login
 * button is enabled only when both the user name and the password fields are filled. A tap stores
 * the user name, sets the main page busy and, when the connection check passes, sends the
 * credentials with Settings.ConfigurationName. IsValidResult is attached only while the page is
 * visible; it stores the participant and staff values, marks the app logged in and calls the login
 * manager, or else shows an error message. Tappable labels open the registration and password
 * reset links from the current configuration.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SmartTenancy.Configuration;
using SmartTenancy.Service.CmgrWebService;

namespace SmartTenancy
{
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Receives ShowMainPage(false) after a valid login; it is supplied by whoever creates the
        /// page.
        /// </summary>
        private ILoginManager ilm;
        private TapGestureRecognizer forgotPasswordTapRecognizer;
        private TapGestureRecognizer registerTapRecognizer;

        public LoginPage(ILoginManager ilm)
        {
            InitializeComponent();
            this.ilm = ilm;
            // The logo is set through the main-thread queue; an empty image string, or one equal
            // to the fixed literal below, leaves imageBox unchanged.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!String.IsNullOrEmpty(Settings.Configuration.image) && Settings.Configuration.image != "R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7")
                {
                    imageBox.ImageBase64 = Settings.Configuration.image;
                }
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Prefills the user name saved by the last login attempt, since OnLoginClicked stores
            // it before the service is asked.
            if (!string.IsNullOrEmpty(Settings.Username))
            {
                usernameText.Text = Settings.Username;
            }
            // New recognizers are created and added on every appearance and removed when the page
            // disappears, so each label holds one.
            forgotPasswordTapRecognizer = new TapGestureRecognizer()
            {
                Command = new Command(() => OnTapForgotPassword())
            };
            registerTapRecognizer = new TapGestureRecognizer()
            {
                Command = new Command(() => OnTapRegister())
            };
            forgotPasswordLabel.GestureRecognizers.Add(forgotPasswordTapRecognizer);
            registerLabel.GestureRecognizers.Add(registerTapRecognizer);
            // Added on each appearance and removed when the page disappears, so only the page
            // shown answers a login.
            Service.CmgrWebService.WebService.IsValidUserCompleted += IsValidResult;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            forgotPasswordLabel.GestureRecognizers.Remove(forgotPasswordTapRecognizer);
            registerLabel.GestureRecognizers.Remove(registerTapRecognizer);
            Service.CmgrWebService.WebService.IsValidUserCompleted -= IsValidResult;
        }

        private async void OnLoginClicked(object sender, EventArgs e)
        {
            {
                // Busy is set before the connection check and cleared by the service's answer; a
                // failed check or call shows the error page instead.
                Device.BeginInvokeOnMainThread(() =>
                    {
                        App.Current.MainPage.IsBusy = true;
                    });
                Settings.Username = usernameText.Text;
                if (App.Current.CheckForInternet())
                {
                    WebService.IsValidUserAsync(usernameText.Text, passwordText.Text, Settings.ConfigurationName);
                }
            }
        }

        private void IsValidResult(object sender, IsValidUserCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                App.Current.WebServiceError();
                return;
            }
            else if (e.Error == null && !e.Cancelled)
            {
                CmgrWcfService.ParticipantValidation result = e.Result;
                if (result != null)
                {
                    // A login needs both a non-empty Id and IsValidParticipant true; for staff the
                    // same Id is also kept as StaffId.
                    if (result.Id != Guid.Empty && result.IsValidParticipant == true)
                    {
                        Settings.ParticipantId = result.Id;
                        Settings.IsStaff = result.IsStaff;
                        if (result.IsStaff)
                        {
                            Settings.StaffId = result.Id;
                        }
                        try
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                App.Current.MainPage.IsBusy = false;
                            });
                            // IsLoggedIn is written to App.Current.Properties before navigation,
                            // so it is set even if ShowMainPage throws, and the catch rethrows
                            // that exception unchanged.
                            App.Current.Properties["IsLoggedIn"] = true;
                            ilm.ShowMainPage(false);
                        }
                        catch(Exception)
                        {
                            throw;
                        }
                    }
                    else
                    {
                        // IsValidParticipant false gives the permissions message; any other failed
                        // case, such as an empty Id with the flag true, gives the credentials
                        // message.
                        if (result.IsValidParticipant == false)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                App.Current.MainPage.IsBusy = false;
                                DisplayAlert("Error", "You do not have the required permissions to login to this type", "OK");
                            });
                        }
                        else {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                App.Current.MainPage.IsBusy = false;
                                DisplayAlert("Error", "Incorrect Username or Password", "OK");
                            });
                        }
                    }
                }
                else
                {
                    // A null result is handled the same way as wrong credentials.
                    App.Current.MainPage.IsBusy = false;
                    DisplayAlert("Error", "Incorrect Username or Password", "OK");
                }
            }
        }

        /// <summary>
        /// Runs on text changes of both fields; a blank in either turns the button off and grey,
        /// e.g. a filled user name with an empty password keeps it disabled.
        /// </summary>
        private async void OnTextChanged(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(passwordText.Text) || String.IsNullOrEmpty(usernameText.Text))
            {
                loginBtn.IsEnabled = false;
                loginBtn.TextColor = Color.Gray;
            }
            else
            {
                loginBtn.IsEnabled = true;
                loginBtn.TextColor = Color.White;
            }
        }

        public void OnTapRegister()
        {
            Uri ValidatedUri = null;
            string url = Settings.Configuration.registerurl;
            // Only a value that is non-empty and parses as a Uri, relative or absolute, is opened;
            // anything else shows the alert.
            if (!string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out ValidatedUri))
            {
                Device.OpenUri(ValidatedUri);
            }
            else
            {
                DisplayAlert("Error", "Unable to open Registration Url", "OK");
            }
        }

        public void OnTapForgotPassword()
        {
            // Same checks as OnTapRegister, applied to the forgot password URL from the
            // configuration.
            Uri ValidatedUri = null;
            if (!String.IsNullOrEmpty(Settings.Configuration.forgotpasswordurl) && Uri.TryCreate(Settings.Configuration.forgotpasswordurl, UriKind.RelativeOrAbsolute, out ValidatedUri))
            {
                Device.OpenUri(ValidatedUri);
            }
            else
            {
                DisplayAlert("Error", "Unable to open Password Reset Url", "OK");
            }
        }
    }
}
