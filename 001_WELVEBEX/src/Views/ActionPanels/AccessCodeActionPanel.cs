/*
 * Runs a sign-in panel that takes a user name and access code, checks them against the cloud
 * service and, depending on the user's role, saves a session and moves on to the next page. Typing
 * in either entry recolors the button and sets the busy flag. The button click and the access code
 * entry's Completed event both start ProcessLogin, which checks that flag and the offline state
 * before calling ProcessAuthentication. Authentication checks the server connection, authorizes,
 * fetches the user, then sends installers through a jobs check and sends other roles straight to a
 * main page reset. The volatile IsBussy flag is shared by all these paths so that a second sign-in
 * cannot start while one is running.
 */
using System;
using System.Threading.Tasks;
using WELVEBEX.Utils;
using Plugin.Localization;
using WELVEBEX.Data;
using Xamarin.Forms;
using WELVEBEX.Controls;
using WELVEBEX.Model;
using WELVEBEX.Model.Cloud;
using WELVEBEX.Model.Cloud.UserResponseJsonTypes;
using WELVEBEX.Model.Cloud.JobsResponseJsonTypes;
using WELVEBEX.Data.CustomResults;
using Xamarin.Forms.Xaml;

namespace WELVEBEX.Views.ActionPanels
{
    public class AccessCodeActionPanel : ActionPanel
    {

        #region Fields
        private int? _workSetID;
        internal MobTextBox accessCodeEntry;
        internal MobTextBox userNameEntry;
        /// <summary>
        /// Both minimums are 1, so any non-empty text passes; for example "a" has length 1, which
        /// is &gt;= 1.
        /// </summary>
        private const uint MinLoginLength = 1;
        private const uint MinPasswdLength = 1;
        /// <summary>
        /// Starts true so no sign-in can run until InitializeAccessCodePanel clears it after the
        /// controls are built.
        /// </summary>
        private volatile bool IsBussy = true;
        internal Button _loginButton;
        /// <summary>
        /// Keeps the enum's default value when the parameterless or Int32 constructor is used;
        /// ProcessInstallerLogin switches on it to pick the page after an installer signs in.
        /// </summary>
        private NextPage _nextPage;

        /// <summary>
        /// Set true by popUpAllert only while the exit alert is showing, so a second back press in
        /// that window is let through.
        /// </summary>
        private bool doubleBackToExitPressedOnce = false;
        #endregion

        #region Ctor
        public AccessCodeActionPanel()
        {
            InitializeAccessCodePanel();
        }

        public AccessCodeActionPanel(NextPage nextPage)
        {
            _nextPage = nextPage;
            InitializeAccessCodePanel();
        }

        public AccessCodeActionPanel(Int32 workSetID)
        {
            _workSetID = workSetID;
            InitializeAccessCodePanel();
        }
        #endregion

        /// <summary>
        /// Every constructor calls this, so the controls and event handlers exist before the page
        /// can appear or take input.
        /// </summary>
        public void InitializeAccessCodePanel()
        {
            this.Title = CrossLocalization.Current["accessCodePageTitle"];

            TitleIconImage.Source = StaticImageManager.ImageLogin;

            HintTitleLabel.Text = CrossLocalization.Current["hintLoginTitle"];
          
            userNameEntry = new MobTextBox()
            {
                AutomationId = "autoUserNameEntry",
                Title = CrossLocalization.Current["entryUserNameTitle"],
                Keyboard = Keyboard.Create(KeyboardFlags.None),
                Padding = new Thickness(12, 12, 12, 0),

            };

            accessCodeEntry = new MobTextBox()
            {
                AutomationId = "autoAccessCodeEntry",
                Title = CrossLocalization.Current["entryAccessCodeTitle"],
                Keyboard = Keyboard.Create(KeyboardFlags.None),
                Padding = new Thickness(12, 0, 12, 0),
                IsPassword = true,
                MaxTextLength = 50
            };

            // On tablets the access code entry gets extra vertical spacing between the user name
            // entry and the button.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                accessCodeEntry.Margin = new Thickness(0, 16, 0, 16);
            }

            _loginButton = new Button()
            {
                Text = CrossLocalization.Current["btnNext"],
                BackgroundColor = Color.FromHex("#A1A1A1"),
                TextColor = Color.FromHex("#F4FAFC"),
                BorderRadius = 1,
                HeightRequest = 50,
                Margin = new Thickness(68, 32, 68, 0),
                AutomationId = "loginModeButton"
            };

            MainPanelTop.Children.Add(userNameEntry);
            MainPanelTop.Children.Add(accessCodeEntry);
            MainPanelTop.Children.Add(_loginButton);
            // Replaces the btnNext text set in the initializer with btnNextText.
            _loginButton.Text = CrossLocalization.Current["btnNextText"];
            // Removing before adding keeps exactly one subscription even if this method runs again
            // on the same instance.
            _loginButton.Clicked -= NextButton_Clicked;
            _loginButton.Clicked += NextButton_Clicked;
            // The button starts grey and faded to 0.3 so it looks disabled until both entries have
            // text; the fade is not awaited.
            _loginButton.FadeTo(0.3, 300);
            IsBussy = false;

            // Info panel
            InfoDescriptionLabel.Text = CrossLocalization.Current["onlineSubHeading"];
            InfoPanel.IsVisible = true;

            // Add these here, the TextChanged event is used to highlight/unhighlight control borders red, to denote an entry error
            // we need to make sure we unregister the event before re-registering. 
            accessCodeEntry.TextChanged -= LoginEntry_TextChanged;
            userNameEntry.TextChanged -= LoginEntry_TextChanged;
            accessCodeEntry.TextChanged += LoginEntry_TextChanged;
            userNameEntry.TextChanged += LoginEntry_TextChanged;

            accessCodeEntry.Completed -= AccessCodeEntry_Completed; // FIRST
            accessCodeEntry.Completed += AccessCodeEntry_Completed; // THEN
        }
        /// <summary>
        /// Runs as async void on every keystroke in either entry, so each call awaits its own fade
        /// independently.
        /// </summary>
        private async void LoginEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // reset borders to non error colors
            userNameEntry.ValidationText = string.Empty;
            accessCodeEntry.ValidationText = string.Empty;
            userNameEntry.LineColor = Color.Gray;
            accessCodeEntry.LineColor = Color.Gray;

            // Both Text values are read without a null check, so each entry must hold a string
            // here. For example, user "bob" with an empty code fails the test and the button stays
            // grey.
            if (accessCodeEntry.Text.Length >= MinPasswdLength && userNameEntry.Text.Length >= MinLoginLength)
            {
                _loginButton.BackgroundColor = Color.FromHex("#1277B6");
                await _loginButton.FadeTo(1, 300);
                IsBussy = false;
            }
            else
            {
                _loginButton.BackgroundColor = Color.FromHex("#A1A1A1");
                await _loginButton.FadeTo(0.3, 300);
                // Setting busy while either entry is too short makes ProcessLogin return at once,
                // even though the button can still be tapped.
                IsBussy = true;
            }
        }

        /// <summary>
        /// The task from Task.WhenAll is not awaited, so the handler returns at once and
        /// ProcessLogin carries on by itself.
        /// </summary>
        void NextButton_Clicked(object sender, EventArgs e)
        {
            
            var task = ProcessLogin();
            Task.WhenAll(new Task[] { task });
        }

        /// <summary>
        /// Pressing the return key on the access code entry takes the same path as tapping the
        /// button.
        /// </summary>
        void AccessCodeEntry_Completed(object sender, EventArgs e)
        {
            
            var task = ProcessLogin();
            Task.WhenAll(new Task[] { task });
        }

        private async Task ProcessLogin()
        {
            // Claims the flag before any await so a second click or Completed event during sign-in
            // is ignored.
            if (IsBussy) { return; }
            IsBussy = true;

            // No cloud connection
            if (App.WELVEBEXApp.IsOffline)
            {
                await MessageCenter.DispayError(CrossLocalization.Current["alertBodyOffline"], CrossLocalization.Current["alertTitleOffline"]);
                IsBussy = false;
                return;
            }

            // When the access code is empty the flag is released here; on the other path it is
            // released only by ResetControlsState after a failed sign-in, so a successful sign-in
            // leaves the panel busy.
            if (!String.IsNullOrEmpty(accessCodeEntry.Text) && accessCodeEntry.Text.Length > 0)
            {
                try
                {
                    // The finally block re-enables the button even when authentication throws.
                    _loginButton.IsEnabled = false;
                    if (!String.IsNullOrEmpty(accessCodeEntry.Text) && accessCodeEntry.Text.Length >= MinPasswdLength)
                        await ProcessAuthentication(userNameEntry.Text, accessCodeEntry.Text);
                }
                finally
                { _loginButton.IsEnabled = true; }
            }
            else
                IsBussy = false;
        }

        private async Task ProcessAuthentication(string userName, string accessCode)
        {
            var response = new HttpResponseMetadata();
            try
            {
                await _loginButton.FadeTo(0.3, 300);

                ShowProgress();
			
				// Creates the session on first use so the role handlers below can write to it.
				if (App.WELVEBEXApp.Session == null)
					App.WELVEBEXApp.Session = new UserSession();

				// The connection result is stored in the local metadata so ShowAuthError can
				// report it when the server cannot be reached.
				response.IsServerConnection = await App.WELVEBEXApp.HttpService.IsServerConnetion();
				
				if (!response.IsServerConnection)
					await ShowAuthError(response);
				else
				{
					AuthorizeResponse authResponse = await App.WELVEBEXApp.HttpService.Authorize(userName, accessCode);

					if (!authResponse.IsAuthorized)
					{
						await ShowAuthError(authResponse.HttpResponse);
					}
					else
					{
						GetUserResponse userResponse = await App.WELVEBEXApp.HttpService.GetUser();

						if (!userResponse.HttpResponse.IsSuccess)
						{
							await ShowAuthError(userResponse.HttpResponse);
						}
						else
						{
							// Enum.Parse matches the role string to an enum name case-sensitively,
							// so "Inspector" becomes Role.Inspector, and an unknown name throws
							// into the catch block below. A null User is treated as Installer.
							var role = userResponse.User != null ? (Role)Enum.Parse(typeof(Role), userResponse.User.Role) : Role.Installer;

							switch (role)
							{
								case Role.Installer:
									await ProcessInstallerLogin(userName);
									break;
								case Role.Inspector:
									await CreateNonInstallerSession(Role.Inspector, userName);
									break;
								case Role.Supervisor:
									await CreateNonInstallerSession(Role.Supervisor, userName);
									break;
								// SystemAdmin users are stored with the Supervisor role.
								case Role.SystemAdmin:
									await CreateNonInstallerSession(Role.Supervisor, userName);
									break;
								case Role.Subscriber:
									await CreateNonInstallerSession(Role.Subscriber, userName);
									break;
							    // Any other parsed role is reported with the user response's
							    // metadata.
							    default:
							        await ShowAuthError(userResponse.HttpResponse);
							        break;
							}
						}
					}
				}
            }
            catch (Exception ex)
            {
                // An exception here shows the message, then hides the progress indicator and
                // clears IsBussy so the user can sign in again.
                await MessageCenter.DispayError(ex.Message, CrossLocalization.Current["errorTitle"]);
                HideProgress();
                await ResetControlsState();
            }
        }

        /// <summary>
        /// A non-empty message that contains "error" shows the user name validation text; any other
        /// message, or an empty one, shows the server connection text. For example, "error:
        /// invalid" gives the user name text.
        /// </summary>
        private async Task ShowAuthError(HttpResponseMetadata response)
        {
            if (!String.IsNullOrEmpty(response.ResponseMsg))
            {
                userNameEntry.ValidationText = response.ResponseMsg.Contains("error")
                    ? CrossLocalization.Current["userNameValidationText"]
                    : CrossLocalization.Current["serverConnectionValidation"];

                HideProgress();
            }
            else
                userNameEntry.ValidationText = CrossLocalization.Current["serverConnectionValidation"];

            userNameEntry.LineColor = Color.Red;
            accessCodeEntry.LineColor = Color.Red;


            HideProgress();

            // Restores the page's opacity and clears IsBussy before the button fades back in.
            await ResetControlsState();

            await _loginButton.FadeTo(1, 200);


        }

        /// <summary>
        /// Clears InstallerWorkID and saves the session before resetting the main page, so the
        /// reset page reads the new role.
        /// </summary>
        private async Task CreateNonInstallerSession(Role role, string userName)
        {
            var session = App.WELVEBEXApp.Session;
            session.Username = userName;
            session.Role = role;
            session.IsOffline = false;
            session.InstallerWorkID = null;
            await App.WELVEBEXApp.SaveUserSession();

            await App.WELVEBEXApp.ResetMainPage(false);
        }

        /// <summary>
        /// An installer sign-in counts as valid only if the jobs request returns at least one job.
        /// </summary>
        private async Task ProcessInstallerLogin(string userName)
        {
            var response = await App.WELVEBEXApp.HttpService.GetJobs();
            if (!response.HttpResponse.IsSuccess)
            {
                accessCodeEntry.ValidationText = CrossLocalization.Current["accessCodeValidationText"];
                accessCodeEntry.LineColor = Color.Red;
                userNameEntry.LineColor = Color.Red;
            }

			// With zero jobs, the error styling is kept and the controls are reset so the user can
			// try again.
			if (response.Jobs.Count == 0)
            {
                accessCodeEntry.ValidationText = CrossLocalization.Current["accessCodeValidationText"];
                accessCodeEntry.LineColor = Color.Red;
                userNameEntry.LineColor = Color.Red;
                HideProgress();
                await ResetControlsState();
                await _loginButton.FadeTo(1, 200);
			}
			else
            {
            	
            	// Clears any error styling left over from earlier attempts before moving on.
            	userNameEntry.ValidationText = String.Empty;
                accessCodeEntry.ValidationText = String.Empty;
                userNameEntry.LineColor = Color.Gray;
                accessCodeEntry.LineColor = Color.Gray;

                var session = App.WELVEBEXApp.Session;
                session.Username = userName;
                session.Role = Role.Installer;
                session.IsOffline = false;
                session.InstallerWorkID = null;
                await App.WELVEBEXApp.SaveUserSession();

                // The page stays faded at 0.4 while it navigates; ResetControlsState restores it
                // the next time the page appears.
                await this.FadeTo(0.4, 200);

                // Upload opens the upload panel, Download opens job selection with the jobs just
                // fetched, and any other value resets the main page.
                switch (_nextPage)
                {
                    case NextPage.Upload:
                        await this.Navigation.PushModalAsync(new WELVEBEX.WELVEBEXNavigationPage(new UploadActionPanel()));
                        break;
                    case NextPage.Download:
                        await this.Navigation.PushModalAsync(new WELVEBEX.WELVEBEXNavigationPage(new JobSelectionActionPanel(response.Jobs, true)));
                        break;
                    default:
                        await App.WELVEBEXApp.ResetMainPage(false);
                        break;
                }
            }
        }

		/// <summary>
		/// Returning true keeps the app open; when other pages are on the stack, or the alert is
		/// already showing, the base handler runs and false is returned.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{

			if (this.Navigation.NavigationStack.Count > 1)
			{
				base.OnBackButtonPressed();
				return false;
			}

			if (doubleBackToExitPressedOnce)
			{
				base.OnBackButtonPressed();
				return false;
			}
			// On the first back press with only this page on the stack, the alert is shown and the
			// press is consumed.
			this.popUpAllert();
			


			return true;
		}


		/// <summary>
		/// The flag stays true for about 2.7 seconds (a 350 ms fade in, a 2000 ms delay and a 350
		/// ms fade out), which is the window for the second press.
		/// </summary>
		public async void popUpAllert()
		{
			this.PopUpAlert.Opacity = 0;
				PopUpAlert.IsVisible = true;


		doubleBackToExitPressedOnce = true;
			await PopUpAlert.FadeTo(1, 350);

		await Task.Delay(2000);
		await this.PopUpAlert.FadeTo(0, 350);
		this.PopUpAlert.IsVisible = false;
		doubleBackToExitPressedOnce = false;
		}

        /// <summary>
        /// Re-subscribes the click handler once, brings the page back to full opacity, then clears
        /// IsBussy so the next sign-in can start.
        /// </summary>
        private async Task ResetControlsState()
        {
            _loginButton.Clicked -= NextButton_Clicked;
            _loginButton.Clicked += NextButton_Clicked;
            await this.FadeTo(1, 200);
            IsBussy = false;
        }

        /// <summary>
        /// Runs as async void, so the awaited reset or pop finishes after the base appearing logic
        /// has already run.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Session must be set before this page appears, since it is read without a null check;
            // an online session that holds a token pops this page off the navigation stack instead of
            // showing it.
            if (App.WELVEBEXApp.Session.IsOffline || string.IsNullOrWhiteSpace(App.WELVEBEXApp.Session.AccessToken))
            {
                HideProgress();
                await ResetControlsState();
            }
            else
            {
                await this.Navigation.PopAsync();
            }
            
        }

    }
}
