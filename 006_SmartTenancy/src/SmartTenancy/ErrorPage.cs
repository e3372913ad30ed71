/*
 * Shows a dark full-page error screen with an optional centred restart message. On appearing, it
 * raises alerts for a missing internet connection and/or an unreachable server, depending on the
 * constructor flags. The flags are stored in fields because the alerts are raised in OnAppearing
 * rather than at construction.
 */
using Xamarin.Forms;
using SmartTenancy.Service.CmgrWebService;
using SmartTenancy.CustomRenderer;
using SmartTenancy.Configuration;

namespace SmartTenancy
{
	public class ErrorPage : ContentPage 
	{
		StackLayout stack;
		bool internetconnection;
		bool reachable;

		public ErrorPage (bool internetconnection = false, bool reachable = false, bool blank =false)
		{
			Title = "Select a Configuration";
			stack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
			var holder = new StackLayout ();
			holder.Children.Add (stack);

			holder.BackgroundColor = Color.FromHex("#333333");
			Content = holder;
			// When blank is true the message label is skipped, leaving only the dark background
			// and any alerts.
			if(!blank){
				stack.Children.Add(new Label() {VerticalOptions=LayoutOptions.CenterAndExpand, Text="There has been an Error. Please restart the App.", FontSize=22, VerticalTextAlignment = TextAlignment.Center,HorizontalTextAlignment = TextAlignment.Center, TextColor =Color.White});
			}
			this.internetconnection = internetconnection;
			this.reachable = reachable;
		}

		protected override void OnAppearing (){
			// Both flags can be true, in which case two alerts are requested back to back without
			// awaiting either.
			if(internetconnection){
				DisplayAlert("Internet Connection Failed", "You need to be connected to the internet to use this application, Please close the App and try again when you have internet.", "Ok");
			}

			if (reachable) {
				DisplayAlert("Cannot Reach Server", "Application cannot access the server, Please close the App and try again. If this error persists please contact support.", "Ok");				
			}
			base.OnAppearing ();
		}
	}
}
