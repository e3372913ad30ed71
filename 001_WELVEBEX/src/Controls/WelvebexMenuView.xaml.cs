/*
 * Handles the four menu buttons, each of which opens a panel or a browser page. All handlers share
 * one busy flag, so a tap is ignored while another handler is still awaiting its work. Each
 * handler claims the flag under a lock, does its awaited navigation or check, and releases the
 * flag in its finally block.
 */
using System;
using WELVEBEX.Utils;
using Plugin.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WELVEBEX.Services.Interfaces;
using WELVEBEX.ViewModel;

namespace WELVEBEX.Controls
{
    public partial class WelvebexMenuView : ContentView
    {
        /// <summary>
        /// True while any handler's awaited work is in progress; shared by all four handlers, so
        /// taps arriving during that time are dropped.
        /// </summary>
        private volatile bool IsBussy = false;
        private object syncObject = new object();

        public WelvebexMenuView()
        {
            InitializeComponent();
            BindingContext = new CrimpViewModel();
        }

        async void OnSelectJobClicked(object sender, EventArgs e)
        {
            // Reading and setting the flag together under the lock keeps two quick taps from both
            // seeing false; the await runs outside the lock, since C# forbids await inside one.
            lock (syncObject)
            {
                if (IsBussy) return;
                IsBussy = true;
            }

            try
            {
                // An offline session is checked first and opens manual job entry, even when the
                // app itself is also offline.
                if (App.WELVEBEXApp.Session.IsOffline)
                {
                    await Navigation.PushAsync(new WELVEBEX.Views.ActionPanels.ManualJobActionPanel());
                    return;
                }

                // With an online session but an offline app, only an error is shown and nothing is
                // opened.
                if (App.WELVEBEXApp.IsOffline)
                {
                    await WELVEBEX.Utils.MessageCenter.DispayError(CrossLocalization.Current["alertBodyOffline"], CrossLocalization.Current["alertTitleOffline"], false);
                    return;
                }

                await Navigation.PushAsync(new WELVEBEX.Views.ActionPanels.JobSelectionActionPanel(false));
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                // Runs on the early returns and on the rethrow too, so later taps are accepted
                // again.
                IsBussy = false;
            }
        }

        async void OnSelectToolClicked(object sender, EventArgs e)
        {
            lock (syncObject)
            {
                if (IsBussy) return;
                IsBussy = true;
            }

            try
            {
                await Navigation.PushAsync(new WELVEBEX.Views.ActionPanels.ToolSelectionActionPanel());
            }
            catch (Exception) { return; }
            finally
            {
                IsBussy = false;
            }
        }

        async void OnPortalButtonClicked(object sender, EventArgs e)
        {
            lock (syncObject)
            {
                if (IsBussy) return;
                IsBussy = true;
            }

            try
            {
                if (App.WELVEBEXApp.IsOffline)
                {
                    await WELVEBEX.Utils.MessageCenter.DispayError(CrossLocalization.Current["alertBodyOffline"], CrossLocalization.Current["alertTitleOffline"], false);
                    return;
                }

                // If the server check returns false, the tap does nothing and shows no message.
                if (await App.WELVEBEXApp.HttpService.IsServerConnetion())
                {
                    DependencyService.Get<IBrowserService>().OpenURI("https://myportal.example/stl");
                }
            }
            catch (Exception) { return; }
            finally
            {
                IsBussy = false;
            }
            
        }

        async void OnChangeUserButtonClicked(object sender, EventArgs e)
        {
            lock (syncObject)
            {
                if (IsBussy) return;
                IsBussy = true;
            }

            try
            {
                await Navigation.PushAsync(new WELVEBEX.Views.LoginActionPanel());
            }
            catch (Exception) { return; }
            finally
            {
                IsBussy = false;
            }
               
        }
    }
}
