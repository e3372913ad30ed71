/*
 * Code-behind for a login page with separate phone and tablet layouts. Idiom-switching properties
 * hand every method the right control for the device. Handlers are attached in OnAppearing and
 * detached before any navigation or login call, so a second tap cannot start the same work twice
 * while the first is still awaited. ProcessLogin passes the two entries to LoginViewModel and
 * either resets the main page or marks the fields as invalid. Back presses at the root need a
 * second press while a toast is showing.
 */
using System;
using System.Threading.Tasks;
using Plugin.Localization;
using WELVEBEX.Data.CustomResults;
using Xamarin.Forms;
using WELVEBEX.Controls;

namespace WELVEBEX.Views
{
    public partial class LoginActionPanel : ContentPage
    {
        /// <summary>
        /// Also set as BindingContext, so setting Message and IsBusy in ProcessLogin updates the
        /// bound XAML.
        /// </summary>
        private WELVEBEX.ViewModel.LoginViewModel _loginViewModel;
        /// <summary>
        /// Compared with &gt;=, so an access code of "ab" (length 2) qualifies and "a" does not.
        /// </summary>
        private readonly int MinPasswdLength = 2;
        private readonly int MinLoginLength = 2;
        /// <summary>
        /// True only while the toast in popUpAllert is running, which is the window in which a
        /// second back press is let through.
        /// </summary>
        private bool doubleBackToExitPressedOnce;

        /// <summary>
        /// Each of these properties returns the phone or tablet instance of a control based on
        /// Device.Idiom, so the other methods never name a layout-specific field directly.
        /// </summary>
        internal Controls.MobTextBox AccessCodeEntry
        {
            get
            {
                if (Device.Idiom == TargetIdiom.Phone)
                    return mtxAccessCodeMob;
                else
                    return mtxAccessCode;
            }

        }
        internal Controls.MobTextBox UserNameEntry
        {
            get
            {
                if (Device.Idiom == TargetIdiom.Phone)
                    return mtxUserNameMob;
                else
                    return mtxUserName;
            }
        }
        internal Button NextButton
        {
            get
            {
                if (Device.Idiom == TargetIdiom.Phone)
                    return btnNextPhone;
                else
                    return btnNextTablet;
            }
        }

        internal Button OfflineButton
        {
            get
            {
                if (Device.Idiom == TargetIdiom.Phone)
                    return btnOfflineMob;
                else
                    return btnOffline;
            }
        }


        public LoginActionPanel()
        {
            // Must run before Initialize, because the idiom properties return fields that
            // InitializeComponent creates.
            InitializeComponent();
            _loginViewModel = new WELVEBEX.ViewModel.LoginViewModel();
            BindingContext = _loginViewModel;
            Initialize();
        }

        private void Initialize()
        {
            // KeyboardFlags.None turns off capitalization, spellcheck and suggestions for both
            // credential fields.
            AccessCodeEntry.Keyboard = Keyboard.Create(KeyboardFlags.None);
            UserNameEntry.Keyboard = Keyboard.Create(KeyboardFlags.None);
            AccessCodeEntry.BackgroundColor = Color.White;
            UserNameEntry.BackgroundColor = Color.White;
            // The extra subheadings are added only on the BigPhone device type; other devices keep
            // the stacks as declared in XAML.
            if (App.WELVEBEXApp.Device.DeviceType == WELVEBEX.Data.DeviceType.BigPhone)
            {
                stackLabelsOffline.Children.Add(new Label
                {
                    Text = CrossLocalization.Current["offlineSubHeading"],
                    FontSize = 13,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 0, 0, 8)
                });

                stackLabelsOnline.Children.Add(new Label
                {
                    Text = CrossLocalization.Current["onlineSubHeading"],
                    FontSize = 13,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center
                });
            }
        }


        private async void OfflineModeButton_Clicked(object sender, EventArgs e)
        {
            // Detaching first keeps a second tap from pushing the page twice; OnAppearing
            // reattaches the handlers when the user comes back.
            DetachEvents();
            await Navigation.PushAsync(new Views.ActionPanels.ManualJobActionPanel());
        }

        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            await ProcessLogin();
        }

        private async void AccessCodeEntry_Completed(object sender, EventArgs e)
        {
            await ProcessLogin();
        }

        private async Task ProcessLogin()
        {
            // When offline, the method returns without detaching, so the fields and buttons stay
            // active.
            if (App.WELVEBEXApp.IsOffline)
            {
                await WELVEBEX.Utils.MessageCenter.DispayError(
                    CrossLocalization.Current["alertBodyOffline"],
                    CrossLocalization.Current["alertTitleOffline"], false);
                return;
            }
            // Stops another Next tap or Completed event from starting a parallel login while
            // PerformLoginAction is awaited.
            DetachEvents();

            _loginViewModel.Message = CrossLocalization.Current["contactingCloudServerText"];
            _loginViewModel.IsBusy = true;

            try
            {
                LoginResult result = await _loginViewModel.PerformLoginAction(
                    UserNameEntry?.Text, AccessCodeEntry?.Text);

                if (result.IsSuccessful)
                {
                    await App.WELVEBEXApp.ResetMainPage(true);
                }
                else
                {
                    await PresentLoginError(result);
                    // Handlers are reattached only on failure so the user can retry; on success
                    // the main page is reset instead.
                    AttachEvents();
                }
            }
            finally
            {
                // Runs on both success and failure, and also if an exception propagates. The short
                // delay keeps the status visible briefly before ClearStatus hides it.
                await Task.Delay(App.ShortDelay);
                _loginViewModel.ClearStatus();
            }
        }

        private async Task PresentLoginError(LoginResult loginResult)
        {
            // Only the user name field gets the message text, but both fields turn red.
            if (loginResult.ErrorType == LoginError.ConnectionProblem)
            {
                UserNameEntry.ValidationText = CrossLocalization.Current["serverConnectionValidation"];
            }
            else
            {
                UserNameEntry.ValidationText = CrossLocalization.Current["userNameValidationText"];
            }

            UserNameEntry.LineColor = Xamarin.Forms.Color.Red;
            AccessCodeEntry.LineColor = Xamarin.Forms.Color.Red;
        }
        /// <summary>
        /// Clears any error left by PresentLoginError on every keystroke, then enables Next only
        /// when both fields meet their minimum lengths. For example, user "jo" with code "x" keeps
        /// the button grey and disabled.
        /// </summary>
        private void LoginEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            UserNameEntry.ValidationText = string.Empty;
            AccessCodeEntry.ValidationText = string.Empty;
            UserNameEntry.LineColor = Xamarin.Forms.Color.Gray;
            AccessCodeEntry.LineColor = Xamarin.Forms.Color.Gray;

            if (AccessCodeEntry.Text.Length >= MinPasswdLength && UserNameEntry.Text.Length >= MinLoginLength)
            {
                NextButton.BackgroundColor = (Color)App.WELVEBEXApp.Resources["Blue_12"];
                NextButton.TextColor = (Color)App.WELVEBEXApp.Resources["Grey_250"];
                NextButton.BorderWidth = 1;

                NextButton.IsEnabled = true;
            }
            else
            {
                NextButton.BackgroundColor = (Color)Application.Current.Resources["Grey_240"];
                NextButton.TextColor = (Color)App.WELVEBEXApp.Resources["Grey_210"];
                NextButton.BorderWidth = 0;

                NextButton.IsEnabled = false;
            }
        }

        protected Xamarin.Forms.ContentView PopUpAlert
        {
            get
            {
                if (Device.Idiom == TargetIdiom.Phone)
                    return toastPhonePopupView;
                else
                    return toastTabletPopupView;
            }
        }

        /// <summary>
        /// Returning true consumes the back press. With pages stacked, the default handling runs.
        /// At the root, the first press only shows the toast, and a second press within its display
        /// window falls through to the default handling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (Navigation.NavigationStack.Count > 1)
            {
                base.OnBackButtonPressed();
                return false;
            }

            if (doubleBackToExitPressedOnce)
            {
                base.OnBackButtonPressed();
                return false;
            }
            popUpAllert();      
            return true;
        }

        /// <summary>
        /// Sets the flag and then fades the toast in over 350 ms, holds it for 2000 ms and fades it
        /// out over 350 ms. This gives about 2.7 s for a second back press.
        /// </summary>
        public async void popUpAllert()
        {
            PopUpAlert.Opacity = 0;
            PopUpAlert.IsVisible = true;
            doubleBackToExitPressedOnce = true;
            await PopUpAlert.FadeTo(1, 350);
            await Task.Delay(2000);
            await PopUpAlert.FadeTo(0, 350);
            PopUpAlert.IsVisible= false;
            doubleBackToExitPressedOnce = false;
        }

        private void DetachEvents()
        {
            // Removing a handler that was never added does nothing, so this can be called in any
            // state.
            AccessCodeEntry.Completed -= AccessCodeEntry_Completed;
            AccessCodeEntry.TextChanged -= LoginEntry_TextChanged;
            UserNameEntry.TextChanged -= LoginEntry_TextChanged;
            NextButton.Clicked -= NextButton_Clicked;
            OfflineButton.Clicked -= OfflineModeButton_Clicked;
        }

        private void AttachEvents()
        {
            // Detaching first prevents duplicate subscriptions when this runs again after a failed
            // login or a repeated OnAppearing. A duplicate would make one tap run ProcessLogin
            // twice.
            DetachEvents();
            AccessCodeEntry.Completed += AccessCodeEntry_Completed;
            AccessCodeEntry.TextChanged += LoginEntry_TextChanged;
            UserNameEntry.TextChanged += LoginEntry_TextChanged;
            NextButton.Clicked += NextButton_Clicked;
            OfflineButton.Clicked += OfflineModeButton_Clicked;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AttachEvents();
        }
    }
}
