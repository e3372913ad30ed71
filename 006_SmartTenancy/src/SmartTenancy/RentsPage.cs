/*
 * Builds a rent summary screen with a balance line, a tenancy reference line, a table of recent
 * transactions under a fixed heading row, and payment and contact buttons. Each time the page
 * appears, it asks the web service for the participant's transactions and fields. It also asks for
 * the balance, unless the configuration says to work the balance out locally. The three
 * completed-event handlers fill the labels and the table, posting their view changes through
 * Device.BeginInvokeOnMainThread. The transactions handler also clears the main page's busy flag,
 * which both buttons check before acting.
 */
using SmartTenancy.Configuration;
using SmartTenancy.CustomRenderer;
using SmartTenancy.Service.CmgrWebService;


using System;
using Xamarin.Forms;

namespace SmartTenancy { 
	/// <summary>
	/// This page shows the tenant's balance, tenancy reference and recent transactions from the web
	/// service. The handlers are attached in the constructor and again each time the page appears,
	/// when the requests are sent.
	/// </summary>
	public class RentsPage : ContentPage { 
		StackLayout stack;
		DeepLabel tenancyRefLabel = new DeepLabel ();  
		Label balanceLabel;
		TableView table;
		/// <summary>
		/// Holds the heading row at index 0 and one row per transaction after it;
		/// TransactionsReturned relies on this layout when it clears old rows.
		/// </summary>
		TableSection mainsection;
		public RentsPage () { 
			StackLayout extraStack = new StackLayout { Orientation = StackOrientation.Vertical };
			stack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
			StackLayout fillStack = new StackLayout {
				Orientation=StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.FillAndExpand, 
				HorizontalOptions = LayoutOptions.FillAndExpand 
			};
			// Three stacked areas: the two labels at the top, the title and table in the middle,
			// and the buttons in fillStack, which expands to take the remaining height.
			this.Content = new StackLayout{
				Children = {
					extraStack,
					stack,
					fillStack
				},
				BackgroundColor = Color.FromHex ("#333333")

			};


			var balancelabelstack = new StackLayout {
				Orientation= StackOrientation.Horizontal,
				Children = {
					new DeepLabel { Text = "Current Balance: ", FontSize = 26 ,Margin = new Thickness(5,0,0,0)},
				}
			};
			balanceLabel = new DeepLabel { 
				HorizontalOptions = LayoutOptions.EndAndExpand, 
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Text= "£0.00",
				FontSize = 22
			};
			balancelabelstack.Children.Add (balanceLabel);
			extraStack.Children.Add (balancelabelstack);

			WebService.GetBalanceCompleted += GetBalanceCompleted;

			stack.Orientation = StackOrientation.Vertical;

			var refstack = new StackLayout {
				Orientation= StackOrientation.Horizontal,
				Children = {
					new DeepLabel { Text = "Tenancy Reference: ", FontSize = 26 ,Margin = new Thickness(5,0,0,0)},
				}
			};
			tenancyRefLabel = new DeepLabel { 
				HorizontalOptions = LayoutOptions.EndAndExpand, 
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Text= "",
				FontSize = 22
			};
			refstack.Children.Add (tenancyRefLabel);
			extraStack.Children.Add (refstack);

			WebService.GetServiceParticipantCompleted	+= ParticipantReturned;

			//Table
			table = new TableView {
				Intent = TableIntent.Data,
				Margin = new Thickness(5.0,0,5.0,0)
			};

			// The widths set here (150 for type, 60 for amount) match the ones
			// TransactionsReturned gives each row, so heading and values line up in columns.
			StackLayout tableheadingstack = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = Color.FromRgb (200, 200, 200),
				Children = {
					new Label { 
						Text = "Date",
						Margin = new Thickness(10,0,0,0),
						VerticalOptions = LayoutOptions.Center,
						TextColor = Color.Black
					},
					new Label {
						Text = "Type",
						VerticalOptions = LayoutOptions.Center,
						HorizontalOptions=LayoutOptions.EndAndExpand,
						WidthRequest = 150,
						TextColor = Color.Black
					},
					new Label {
						Text = "Amount",
						Margin = new Thickness(0,0,10,0),
						VerticalOptions = LayoutOptions.Center,
						WidthRequest = 60,
						TextColor = Color.Black
					}
				}
			};

			// Android gets a section built with a title string and other platforms get an untitled
			// one; in both, the heading row is the only starting cell.
			if (Device.OS == TargetPlatform.Android) {
				mainsection = new TableSection ("HEADERNEEDSTOBEREMOVED2378934278947") {
					new ViewCell { View = tableheadingstack }

				};
			} else {
				mainsection = new TableSection {
					new ViewCell { View = tableheadingstack }

				};
			}

			//Add body
			table.BackgroundColor = Color.FromHex ("#333333");
			table.Root = new TableRoot {mainsection};

			stack.Children.Add (new Label {
				Text = "Recent Transactions: ",
				Margin = new Thickness(10,0,0,0),
				TextColor = Color.FromHex ("#B0B0B0"),
				FontSize = 20
			});

			stack.Children.Add (table);


			StackLayout buttonstack = new StackLayout {
				Margin = new Thickness(5,0,5,0),
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical
			};
			DeepButton paymentButton = new DeepButton {
				Text = "Payment",
				HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill }
			};

			// The later HorizontalOptions assignment replaces the Fill alignment set in the
			// initializer.
			paymentButton.Clicked += PaymentClicked;
			paymentButton.Margin = new Thickness (5,0,5,0);
			paymentButton.VerticalOptions = LayoutOptions.FillAndExpand;
			paymentButton.HorizontalOptions = LayoutOptions.FillAndExpand;

			buttonstack.Children.Add (paymentButton);

			DeepButton contactButton = new DeepButton {
				Text = "Contact Us",
				HorizontalOptions = new LayoutOptions{ Alignment = LayoutAlignment.Fill }
			};
			contactButton.Clicked += ContactClicked;
			contactButton.VerticalOptions = LayoutOptions.FillAndExpand;
			contactButton.HorizontalOptions = LayoutOptions.FillAndExpand;
			contactButton.Margin = new Thickness (5, 0, 5, 5);
			buttonstack.Children.Add (contactButton);

			fillStack.Children.Add (buttonstack);

			WebService.GetTransactionsCompleted += TransactionsReturned;

		}

		/// <summary>
		/// Shows the tenancy reference from the participant field named by the rentsMenuItem
		/// configuration. The field's Type string picks the type passed to
		/// XmlDeserializeFromString. For example, "Int32" deserialises to an int that is shown
		/// through ToString, while any unlisted type is read as a string. If several fields match,
		/// the last one's text stays; if none match, the label keeps its earlier text.
		/// </summary>
		void ParticipantReturned(object sender, GetServiceParticipantCompletedEventArgs e) {
			// On a service error the shared error handler runs and this page's views are left
			// unchanged; the other two handlers do the same.
			if (e.Error != null) {
				App.Current.WebServiceError ();
				return;
			}
			Device.BeginInvokeOnMainThread (() => {
				foreach (CmgrWcfService.ParticipantField field in e.Result) {
					if (Settings.Configuration.rentsMenuItem.tenancyreferencefield.ToString () == field.Name) {
						if (field.Type == "Decimal") {
							tenancyRefLabel.Text = ((decimal)CmgrWcfService.SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(decimal))).ToString();
						} else if (field.Type == "Int32") {
							tenancyRefLabel.Text = ((int)CmgrWcfService.SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(int))).ToString();
						} else if (field.Type == "Boolean") {
							tenancyRefLabel.Text = ((bool)CmgrWcfService.SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(bool))).ToString();
						} else {
							tenancyRefLabel.Text = (string)CmgrWcfService.SerialisationHelper.XmlDeserializeFromString(field.Value, typeof(string));
						}
					}
				}
			}
			);
			

		}

		/// <summary>
		/// Opens the configured payment link only when it is non-empty and parses as an absolute
		/// URI; otherwise, or while the main page is busy, the click does nothing.
		/// </summary>
		void PaymentClicked(object sender, EventArgs e) {
			if (!App.Current.MainPage.IsBusy) {
				Uri uri = null;
				if (!string.IsNullOrEmpty (Settings.Configuration.rentsMenuItem.paymenturl)
				    && Uri.TryCreate (Settings.Configuration.rentsMenuItem.paymenturl, UriKind.Absolute, out uri)) {
					Device.OpenUri (new Uri (Settings.Configuration.rentsMenuItem.paymenturl));
				}
			}
		}

		void GetBalanceCompleted(object sender, GetBalanceCompletedEventArgs e) {
			if (e.Error != null) {
				App.Current.WebServiceError ();
				return;
			}
			// e.Result is read before dispatching, so the lambda captures a plain decimal. The
			// label uses decimal's own formatting, so 12.50m shows as £12.50.
			decimal balance = e.Result;
			Device.BeginInvokeOnMainThread (() => {
				balanceLabel.Text = "£" + balance;
			});
		}

		void ContactClicked(object sender,EventArgs e) {
			// Ignored while the main page is busy; otherwise the push is posted to the main
			// thread.
			if (!App.Current.MainPage.IsBusy) {
				Device.BeginInvokeOnMainThread (() => {
					Navigation.PushAsync (new ContactUsPage ());
				});
			}
		}

        

		void TransactionsReturned(object sender, GetTransactionsCompletedEventArgs e) {
			if (e.Error != null) {
				App.Current.WebServiceError ();
				return;
			}
			CmgrWcfService.Transaction[] transactionsarray = e.Result;
			// A running sum of every transaction amount, shown only when calculateBalance is set.
			decimal totalbalance = 0;
			// The rows of an earlier load go first (the heading row stays), so a page shown again
			// lists each transaction once.
			Device.BeginInvokeOnMainThread (() => {
				while (mainsection.Count > 1) {
					mainsection.RemoveAt (1);
				}
			});
			// Each row repeats the heading's widths. The date is built as day/month/year with no
			// zero padding, and the amount uses decimal's ToString. An empty result leaves only
			// the heading row.
			foreach (CmgrWcfService.Transaction transaction in transactionsarray) {
				StackLayout tablerow = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					Children = {
						new Label {  TextColor = Color.FromHex ("#DDDDDD"), Text = transaction.Transaction_Date.Day.ToString() + "/" + transaction.Transaction_Date.Month.ToString() + "/" + transaction.Transaction_Date.Year.ToString(),VerticalOptions = LayoutOptions.Center },
						new Label {TextColor = Color.FromHex ("#DDDDDD"),  Text = transaction.Transaction_Type,VerticalOptions = LayoutOptions.Center,HorizontalOptions=LayoutOptions.EndAndExpand,WidthRequest = 150 },
						new Label {TextColor = Color.FromHex ("#DDDDDD"),  Text = transaction.Transaction_Amount.ToString(),Margin = new Thickness(10,0,0,0),VerticalOptions = LayoutOptions.Center,WidthRequest = 60 }
					}
				};
				// Each Add is queued after the clearing lambda above, not run at once.
				Device.BeginInvokeOnMainThread (() => {
					mainsection.Add (new ViewCell { View = tablerow });
				});
				totalbalance += transaction.Transaction_Amount;

			}
			// With calculateBalance set, OnAppearing sends no balance request, so this sum fills
			// the label; for amounts 100.00 and -25.50 it reads £74.50.
			if (Settings.Configuration.rentsMenuItem.calculateBalance) {
				Device.BeginInvokeOnMainThread (() => {
					balanceLabel.Text = "£" + totalbalance;
				});
			}
			// Cleared after all row and balance updates have been queued.
			Device.BeginInvokeOnMainThread (() => {
				App.Current.MainPage.IsBusy = false; 
			});
		}

		/// <summary>
		/// The service handlers are detached so that a hidden page no longer reacts to service
		/// results; OnAppearing attaches them again.
		/// </summary>
		protected override void OnDisappearing () {
			base.OnDisappearing ();
			WebService.GetTransactionsCompleted -= TransactionsReturned;
			WebService.GetBalanceCompleted -= GetBalanceCompleted;
			WebService.GetServiceParticipantCompleted -= ParticipantReturned;
		}

		protected override void OnAppearing () {
			base.OnAppearing ();
			// Removed first, so that the constructor's subscriptions are not doubled.
			WebService.GetTransactionsCompleted -= TransactionsReturned;
			WebService.GetBalanceCompleted -= GetBalanceCompleted;
			WebService.GetServiceParticipantCompleted -= ParticipantReturned;
			WebService.GetTransactionsCompleted += TransactionsReturned;
			WebService.GetBalanceCompleted += GetBalanceCompleted;
			WebService.GetServiceParticipantCompleted += ParticipantReturned;
			// Nothing is requested without a participant id or a connection, so the labels and
			// table keep their last values. Results come back through the completed events
			// attached just above.
			if (Settings.ParticipantId != Guid.Empty && App.Current.CheckForInternet()) {
				WebService.GetTransactionsAsync (Settings.ParticipantId);
				// The balance request is skipped when the balance is summed from transactions, so
				// within this page's own requests only one source writes the balance label.
				if (!Settings.Configuration.rentsMenuItem.calculateBalance) {
					WebService.GetBalanceAsync (Settings.ParticipantId, Settings.Configuration.rentsMenuItem.balanceField);
				}
				WebService.GetServiceParticipantAsync (Settings.ParticipantId);
			}
		}
	}
}
