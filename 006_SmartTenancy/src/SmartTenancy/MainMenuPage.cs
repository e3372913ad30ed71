/*
 * Builds the main menu as a grid of coloured tiles with five rows and two columns. Each tile is an
 * image with an optional caption, and its image, caption, hidden flag and position come from one
 * item of SmartTenancy.Configuration.Settings.Configuration. The constructor builds all tiles once
 * and places each visible one through SetGridLocation, while the logout tile always takes the same
 * fixed cell. OnAppearing attaches tap handling and OnDisappearing detaches it, so taps work only
 * while the page is shown. A tap checks the app-wide MainPage.IsBusy flag and the "IsLoggedIn"
 * entry in App.Current.Properties, then sets IsBusy and pushes the matching page; OnAppearing
 * clears IsBusy when the menu shows again.
 */
using System;
using SmartTenancy.Service.CmgrWebService;
using SmartTenancy.Configuration;
using Xamarin.Forms;
using Plugin.Connectivity;
using Ixvirio.Cmgr.Configuration;
using System.Resources;
using System.Collections.Generic;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using System.IO;

namespace SmartTenancy
{
	/// <summary>
	/// The constructor fills every view field below, and only when a configuration exists; the
	/// lifecycle overrides and tap handlers then read those fields.
	/// </summary>
	public class MainMenuPage : ContentPage
	{
        /// <summary>
        /// One recognizer per tile, created in OnAppearing and set back to null in OnDisappearing.
        /// A tile's image and its caption label share the same instance, so tapping either one runs
        /// the same handler.
        /// </summary>
        TapGestureRecognizer profileTapRecognizer;
        TapGestureRecognizer messagesTapRecognizer;
        TapGestureRecognizer rentsTapRecognizer;
        TapGestureRecognizer repairsTapRecognizer;
        TapGestureRecognizer documentsTapRecognizer;
        TapGestureRecognizer newsTapRecognizer;
        TapGestureRecognizer contactusTapRecognizer;
        TapGestureRecognizer usefullinksTapRecognizer;
        TapGestureRecognizer logoutTapRecognizer;

        /// <summary>
        /// Tile images, assigned only when a configuration exists. Each one receives a tap
        /// recognizer, even when the item's hidden flag kept its tile out of the grid.
        /// </summary>
        Image profileImageBox;
        Image messagesImageBox;
        Image rentsImageBox;
        Image repairsImageBox;
        Image documentsImageBox;
        Image newsImageBox;
        Image contactusImageBox;
        Image usefullinksImageBox;
        Image logoutImageBox;

        /// <summary>
        /// A caption label stays null when its item's caption is null or empty, and every later use
        /// tests for null first. The logout tile has no label field.
        /// </summary>
        Label profileLabel;
		Label messagesLabel;
		Label rentsLabel;
		Label repairsLabel;
		Label documentsLabel;
		Label newsLabel;
		Label contactusLabel;
        Label usefullinksLabel;

        /// <summary>
        /// Every tile is added to this grid, and SetGridLocation adds to it directly, so it must
        /// exist before any tile is placed. Its null state is what OnAppearing and OnDisappearing
        /// test.
        /// </summary>
        Grid grid;

		bool usefullinkstapped = false;

		public MainMenuPage()
		{
			NavigationPage.SetHasNavigationBar(this, true);
			NavigationPage.SetHasBackButton(this, true);
            // The title is fixed here and is not read from the configuration.
            Title = "Welcome"; 
			
            // If there is no configuration, no grid is built and Content stays unset. The tile
            // images are then null, and OnAppearing and OnDisappearing leave them alone.
            var config = SmartTenancy.Configuration.Settings.Configuration;

			// Below this check, each of the eight menu items is dereferenced with no null test of
			// its own, so every one must be present whenever the configuration is. The
			// configuration is read only in this constructor, so a page instance keeps the layout
			// it was first built with.
			if (config != null)
			{
				grid = new Grid();
				grid.VerticalOptions = LayoutOptions.FillAndExpand;
				grid.HorizontalOptions = LayoutOptions.FillAndExpand;
				// The dark grid background shows through the 10-unit spacing and padding, forming
				// the gaps between the coloured tiles.
				grid.BackgroundColor = Color.FromHex("#333333");
				grid.RowSpacing = 10;
				grid.ColumnSpacing = 10;
				grid.Padding = new Thickness(10);

				// Five equal star rows and two equal star columns make ten cells of the same size.
				// Positions 0 to 8 can fill nine of them, and the logout tile takes the tenth.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				// Every configurable tile follows the same recipe: a RelativeLayout with its own
				// background colour and padding, an image that fills it, an optional caption on
				// top, and placement in the grid only if the item is not hidden.
				var profileMenuImageLayout = new RelativeLayout();
				profileMenuImageLayout.Padding = 5;
				profileMenuImageLayout.BackgroundColor = Color.FromHex("#ff0090ff");
				profileImageBox = new Image
				{
					VerticalOptions = LayoutOptions.StartAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};

				// A non-empty menuImage is taken as Base64 image data. When it is null or empty,
				// the image comes from the bundled file named in the else branch.
				if (!string.IsNullOrEmpty(config.profileMenuItem.menuImage))
				{
					// The factory lambda decodes the string into a new MemoryStream each time the
					// image source opens a stream. Text that is not valid Base64 makes
					// Convert.FromBase64String throw a FormatException at that moment, not here in
					// the constructor.
					profileImageBox.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(config.profileMenuItem.menuImage)));
				}
				else
				{
					profileImageBox.Source = "profile.png";
				}
				// The position constraints are 0,0 and both size constraints follow the parent, so
				// the image covers the whole tile and resizes with it.
				profileMenuImageLayout.Children.Add(profileImageBox, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));

				// The label is added after the image and gets the same full-tile bounds, so it is
				// drawn over the image, with its text centred horizontally.
				if (!string.IsNullOrEmpty(config.profileMenuItem.caption))
				{
					profileLabel = new Label
					{
						VerticalOptions = LayoutOptions.EndAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						TextColor = Color.White,
						Text = config.profileMenuItem.caption,
						HorizontalTextAlignment = TextAlignment.Center
					};
					profileMenuImageLayout.Children.Add(profileLabel, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));
				}

				// A hidden item is still built in full, but its layout is never added to the grid,
				// so it is not shown.
				if (!config.profileMenuItem.hidden)
				{
					// The position picks the cell, as mapped in SetGridLocation. Two items with
					// the same position are both added to that cell, and the one added later
					// covers the other.
					SetGridLocation(profileMenuImageLayout, config.profileMenuItem.position);
				}


				// Same steps as the profile tile, reading messagesMenuItem and falling back to
				// messages.png.
				var messagesMenuImageLayout = new RelativeLayout();
				messagesMenuImageLayout.Padding = 5;
				messagesMenuImageLayout.BackgroundColor = Color.FromHex("#ffd43132");
				messagesImageBox = new Image
				{
					VerticalOptions = LayoutOptions.StartAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};

				if (!string.IsNullOrEmpty(config.messagesMenuItem.menuImage))
				{
					messagesImageBox.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(config.messagesMenuItem.menuImage)));
				}
				else
				{
					messagesImageBox.Source = "messages.png";
				}
				messagesMenuImageLayout.Children.Add(messagesImageBox, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));

				if (!string.IsNullOrEmpty(config.messagesMenuItem.caption))
				{
					messagesLabel = new Label
					{
						VerticalOptions = LayoutOptions.EndAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						TextColor = Color.White,
						HorizontalTextAlignment = TextAlignment.Center,
						Text = config.messagesMenuItem.caption
					};
					messagesMenuImageLayout.Children.Add(messagesLabel, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));
				}

				if (!config.messagesMenuItem.hidden)
				{
					SetGridLocation(messagesMenuImageLayout, config.messagesMenuItem.position);
				}

				// Same steps as the profile tile, reading rentsMenuItem and falling back to
				// rents.png.
				var rentsMenuImageLayout = new RelativeLayout();
				rentsMenuImageLayout.Padding = 5;
				rentsMenuImageLayout.BackgroundColor = Color.FromHex("#ff168913");
				rentsImageBox = new Image
				{
					VerticalOptions = LayoutOptions.StartAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};
				if (!string.IsNullOrEmpty(config.rentsMenuItem.menuImage))
				{
					rentsImageBox.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(config.rentsMenuItem.menuImage)));
				}
				else
				{
					rentsImageBox.Source = "rents.png";
				}
				rentsMenuImageLayout.Children.Add(rentsImageBox, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));

				if (!string.IsNullOrEmpty(config.rentsMenuItem.caption))
				{
					rentsLabel = new Label
					{
						VerticalOptions = LayoutOptions.EndAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						TextColor = Color.White,
						HorizontalTextAlignment = TextAlignment.Center,
						Text = config.rentsMenuItem.caption
					};
					rentsMenuImageLayout.Children.Add(rentsLabel, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));
				}

				if (!config.rentsMenuItem.hidden)
				{
					SetGridLocation(rentsMenuImageLayout, config.rentsMenuItem.position);
				}

				// Same steps, reading repairMenuItem into the repairs fields and falling back to
				// repairs.png.
				var repairsMenuImageLayout = new RelativeLayout();
				repairsMenuImageLayout.Padding = 5;
				repairsMenuImageLayout.BackgroundColor = Color.FromHex("#ff2f3bcf");
				repairsImageBox = new Image
				{
					VerticalOptions = LayoutOptions.StartAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};
				if (!string.IsNullOrEmpty(config.repairMenuItem.menuImage))
				{
					repairsImageBox.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(config.repairMenuItem.menuImage)));
				}
				else
				{
					repairsImageBox.Source = "repairs.png";
				}
				repairsMenuImageLayout.Children.Add(repairsImageBox, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));

				if (!string.IsNullOrEmpty(config.repairMenuItem.caption))
				{
					repairsLabel = new Label
					{
						VerticalOptions = LayoutOptions.EndAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						TextColor = Color.White,
						HorizontalTextAlignment = TextAlignment.Center,
						Text = config.repairMenuItem.caption
					};
					repairsMenuImageLayout.Children.Add(repairsLabel, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));
				}

				if (!config.repairMenuItem.hidden)
				{
					SetGridLocation(repairsMenuImageLayout, config.repairMenuItem.position);
				}

				// Same steps, reading documentsMenuItem and falling back to documents.png.
				var documentsMenuImageLayout = new RelativeLayout();
				documentsMenuImageLayout.Padding = 5;
				documentsMenuImageLayout.BackgroundColor = Color.FromHex("#ff3f819b");
				documentsImageBox = new Image
				{
					VerticalOptions = LayoutOptions.StartAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};
				if (!string.IsNullOrEmpty(config.documentsMenuItem.menuImage))
				{
					documentsImageBox.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(config.documentsMenuItem.menuImage)));
				}
				else
				{
					documentsImageBox.Source = "documents.png";
				}
				documentsMenuImageLayout.Children.Add(documentsImageBox, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));

				if (!string.IsNullOrEmpty(config.documentsMenuItem.caption))
				{
					documentsLabel = new Label
					{
						VerticalOptions = LayoutOptions.EndAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						TextColor = Color.White,
						HorizontalTextAlignment = TextAlignment.Center,
						Text = config.documentsMenuItem.caption
					};
					documentsMenuImageLayout.Children.Add(documentsLabel, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));
				}

				if (!config.documentsMenuItem.hidden)
				{
					SetGridLocation(documentsMenuImageLayout, config.documentsMenuItem.position);
				}

				// Same steps, reading newsMenuItem and falling back to news.png.
				var newsMenuImageLayout = new RelativeLayout();
				newsMenuImageLayout.Padding = 5;
				newsMenuImageLayout.BackgroundColor = Color.FromHex("#ff8e2488");
				newsImageBox = new Image
				{
					VerticalOptions = LayoutOptions.StartAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};
				if (!string.IsNullOrEmpty(config.newsMenuItem.menuImage))
				{
					newsImageBox.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(config.newsMenuItem.menuImage)));
				}
				else
				{
					newsImageBox.Source = "news.png";
				}
				newsMenuImageLayout.Children.Add(newsImageBox, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));

				if (!string.IsNullOrEmpty(config.newsMenuItem.caption))
				{
					newsLabel = new Label
					{
						VerticalOptions = LayoutOptions.EndAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						TextColor = Color.White,
						HorizontalTextAlignment = TextAlignment.Center,
						Text = config.newsMenuItem.caption
					};
					newsMenuImageLayout.Children.Add(newsLabel, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));
				}

				if (!config.newsMenuItem.hidden)
				{
					SetGridLocation(newsMenuImageLayout, config.newsMenuItem.position);
				}

				// Same steps, with contactMenuItem feeding the contactus fields and contactus.png
				// as the fallback.
				var contactusMenuImageLayout = new RelativeLayout();
				contactusMenuImageLayout.Padding = 5;
				contactusMenuImageLayout.BackgroundColor = Color.FromHex("#ffd58016");
				contactusImageBox = new Image
				{
					VerticalOptions = LayoutOptions.StartAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};
				if (!string.IsNullOrEmpty(config.contactMenuItem.menuImage))
				{
					contactusImageBox.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(config.contactMenuItem.menuImage)));
				}
				else
				{
					contactusImageBox.Source = "contactus.png";
				}
				contactusMenuImageLayout.Children.Add(contactusImageBox, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));

				if (!string.IsNullOrEmpty(config.contactMenuItem.caption))
				{
					contactusLabel = new Label
					{
						VerticalOptions = LayoutOptions.EndAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						TextColor = Color.White,
						HorizontalTextAlignment = TextAlignment.Center,
						Text = config.contactMenuItem.caption
					};
					contactusMenuImageLayout.Children.Add(contactusLabel, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));
				}

				if (!config.contactMenuItem.hidden)
				{
					SetGridLocation(contactusMenuImageLayout, config.contactMenuItem.position);
				}

				// Same steps, with usefulMenuItem feeding the usefullinks fields and
				// usefullinks.png as the fallback.
				var usefullinksMenuImageLayout = new RelativeLayout();
				usefullinksMenuImageLayout.Padding = 5;
				usefullinksMenuImageLayout.BackgroundColor = Color.FromHex("#ff348d16");
				usefullinksImageBox = new Image
				{
					VerticalOptions = LayoutOptions.StartAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};
				if (!string.IsNullOrEmpty(config.usefulMenuItem.menuImage))
				{
					usefullinksImageBox.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(config.usefulMenuItem.menuImage)));
				}
				else
				{
					usefullinksImageBox.Source = "usefullinks.png";
				}
				usefullinksMenuImageLayout.Children.Add(usefullinksImageBox, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));

				if (!string.IsNullOrEmpty(config.usefulMenuItem.caption))
				{
					usefullinksLabel = new Label
					{
						VerticalOptions = LayoutOptions.EndAndExpand,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						TextColor = Color.White,
						HorizontalTextAlignment = TextAlignment.Center,
						Text = config.usefulMenuItem.caption
					};
					usefullinksMenuImageLayout.Children.Add(usefullinksLabel, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));
				}

				if (!config.usefulMenuItem.hidden)
				{
					SetGridLocation(usefullinksMenuImageLayout, config.usefulMenuItem.position);
				}

				var logoutMenuImageLayout = new RelativeLayout();
				logoutMenuImageLayout.Padding = 5;
				logoutMenuImageLayout.BackgroundColor = Color.FromHex("#ff239e9d");
				// The logout tile reads nothing from the configuration: its image is always
				// logout.png, it has no caption, and it cannot be hidden.
				logoutImageBox = new Image
				{
					VerticalOptions = LayoutOptions.StartAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Source = "logout.png"
				};
				logoutMenuImageLayout.Children.Add(logoutImageBox, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));
				// Grid.Children.Add takes the column before the row, so this is column 1, row 4,
				// the bottom-right cell. Position 8 in SetGridLocation fills the bottom-left cell
				// beside it.
				grid.Children.Add(logoutMenuImageLayout, 1, 4);

				// Content is assigned only after every tile is built and placed.
				Content = grid;
			}
        }

        /// <summary>
        /// Maps a position to a cell in row-major order over two columns: the column is position %
        /// 2 and the row is position / 2. For example, position 5 gives column 1, row 2, and
        /// position 8 gives column 0, row 4. A value outside 0 to 8 matches no case, and the layout
        /// is not added at all.
        /// </summary>
        void SetGridLocation(RelativeLayout layout, int positiion)
        {
            switch (positiion)
            {
                case 0:
                    grid.Children.Add(layout, 0, 0);
                    break;
                case 1:
                    grid.Children.Add(layout, 1, 0);
                    break;
                case 2:
                    grid.Children.Add(layout, 0, 1);
                    break;
                case 3:
                    grid.Children.Add(layout, 1, 1);
                    break;
                case 4:
                    grid.Children.Add(layout, 0, 2);
                    break;
                case 5:
                    grid.Children.Add(layout, 1, 2);
                    break;
                case 6:
                    grid.Children.Add(layout, 0, 3);
                    break;
                case 7:
                    grid.Children.Add(layout, 1, 3);
                    break;
                case 8:
                    grid.Children.Add(layout, 0, 4);
                    break;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Without this return, the image lines below would throw NullReferenceException on a
            // page built with no configuration.
            if (grid == null) { return; }

            // A fresh set of recognizers is made on each appearance. OnDisappearing removes and
            // drops the previous set, so a page that is shown many times keeps one recognizer per
            // view instead of piling them up.
            profileTapRecognizer = new TapGestureRecognizer{ Command = new Command(() => OnTapProfile())};
            messagesTapRecognizer = new TapGestureRecognizer { Command = new Command(() => OnTapMessages()) };
            rentsTapRecognizer = new TapGestureRecognizer { Command = new Command(() => OnTapRents()) };
            repairsTapRecognizer = new TapGestureRecognizer { Command = new Command(() => OnTapRepairs()) };
            documentsTapRecognizer = new TapGestureRecognizer { Command = new Command(() => OnTapDocuments()) };
            newsTapRecognizer = new TapGestureRecognizer { Command = new Command(() => OnTapNews()) };
            contactusTapRecognizer = new TapGestureRecognizer { Command = new Command(() => OnTapContactUs()) };
            usefullinksTapRecognizer = new TapGestureRecognizer { Command = new Command(() => OnTapUsefulLinks()) };
            logoutTapRecognizer = new TapGestureRecognizer { Command = new Command(() => OnTapLogout()) };

            // Every image gets its tile's recognizer, including the images of hidden tiles that
            // are not in the grid.
            profileImageBox.GestureRecognizers.Add(profileTapRecognizer);
            messagesImageBox.GestureRecognizers.Add(messagesTapRecognizer);
            rentsImageBox.GestureRecognizers.Add(rentsTapRecognizer);
            repairsImageBox.GestureRecognizers.Add(repairsTapRecognizer);
            documentsImageBox.GestureRecognizers.Add(documentsTapRecognizer);
            newsImageBox.GestureRecognizers.Add(newsTapRecognizer);
            contactusImageBox.GestureRecognizers.Add(contactusTapRecognizer);
            usefullinksImageBox.GestureRecognizers.Add(usefullinksTapRecognizer);
            logoutImageBox.GestureRecognizers.Add(logoutTapRecognizer);

            // The same recognizer goes on the caption label, so a tap on the caption acts like a
            // tap on the image beneath it.
            if (profileLabel != null) { profileLabel.GestureRecognizers.Add(profileTapRecognizer); }
            if (messagesLabel != null) { messagesLabel.GestureRecognizers.Add(messagesTapRecognizer); }
            if (rentsLabel != null) { rentsLabel.GestureRecognizers.Add(rentsTapRecognizer); }
            if (repairsLabel != null) { repairsLabel.GestureRecognizers.Add(repairsTapRecognizer); }
            if (documentsLabel != null) { documentsLabel.GestureRecognizers.Add(documentsTapRecognizer); }
            if (newsLabel != null) { newsLabel.GestureRecognizers.Add(newsTapRecognizer); }
            if (contactusLabel != null) { contactusLabel.GestureRecognizers.Add(contactusTapRecognizer); }
            if (usefullinksLabel != null) { usefullinksLabel.GestureRecognizers.Add(usefullinksTapRecognizer); }

			// Clears the busy flag that a tap handler set before pushing a page, so taps are
			// accepted again once this menu is back in view. The flag is written only when it is
			// set, and the work is queued to the main thread rather than run inline.
			Device.BeginInvokeOnMainThread(() =>
			{
				if (App.Current.MainPage.IsBusy) { App.Current.MainPage.IsBusy = false; }
			});
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (grid == null) { return; }

            // Removal needs the same instances that OnAppearing stored, so it must run before the
            // fields are set to null below.
            profileImageBox.GestureRecognizers.Remove(profileTapRecognizer);
            messagesImageBox.GestureRecognizers.Remove(messagesTapRecognizer);
            rentsImageBox.GestureRecognizers.Remove(rentsTapRecognizer);
            repairsImageBox.GestureRecognizers.Remove(repairsTapRecognizer);
            documentsImageBox.GestureRecognizers.Remove(documentsTapRecognizer);
            newsImageBox.GestureRecognizers.Remove(newsTapRecognizer);
            contactusImageBox.GestureRecognizers.Remove(contactusTapRecognizer);
            usefullinksImageBox.GestureRecognizers.Remove(usefullinksTapRecognizer);
            logoutImageBox.GestureRecognizers.Remove(logoutTapRecognizer);

            if (profileLabel != null) { profileLabel.GestureRecognizers.Remove(profileTapRecognizer); }
            if (messagesLabel != null) { messagesLabel.GestureRecognizers.Remove(messagesTapRecognizer); }
            if (rentsLabel != null) { rentsLabel.GestureRecognizers.Remove(rentsTapRecognizer); }
            if (repairsLabel != null) { repairsLabel.GestureRecognizers.Remove(repairsTapRecognizer); }
            if (documentsLabel != null) { documentsLabel.GestureRecognizers.Remove(documentsTapRecognizer); }
            if (newsLabel != null) { newsLabel.GestureRecognizers.Remove(newsTapRecognizer); }
            if (contactusLabel != null) { contactusLabel.GestureRecognizers.Remove(contactusTapRecognizer); }
            if (usefullinksLabel != null) { usefullinksLabel.GestureRecognizers.Remove(usefullinksTapRecognizer); }

            // With the fields set to null, the next OnAppearing builds a new set instead of
            // reusing these.
            profileTapRecognizer = null;
            messagesTapRecognizer = null;
            rentsTapRecognizer = null;
            repairsTapRecognizer = null;
            documentsTapRecognizer = null;
            newsTapRecognizer = null;
            contactusTapRecognizer = null;
            usefullinksTapRecognizer = null;
            logoutTapRecognizer = null;

        }
        /// <summary>
        /// Profile tile handler. The IsBusy check runs at tap time, but the push runs later in a
        /// queued main-thread action, so two quick taps can both pass it. The NavigationStack check
        /// inside the action is what stops the second push.
        /// </summary>
        void OnTapProfile()
        {
            if (App.Current.MainPage.IsBusy) { return; }

            // A missing IsLoggedIn key counts as logged out. When the key is present, its value is
            // cast to bool, so a stored value of another type makes the cast throw
            // InvalidCastException.
            bool islogged = App.Current.Properties.ContainsKey("IsLoggedIn") ? (bool)App.Current.Properties["IsLoggedIn"] : false;
            if (islogged)
            {
				Device.BeginInvokeOnMainThread(() =>
				{
					// If this menu is alone on the stack, the count is 1 and the push goes ahead.
					// Once a page has been pushed, the count is at least 2, and any other queued
					// tap returns here.
					if (Navigation.NavigationStack.Count >= 2) { return; }

					// Set before the push so that taps arriving meanwhile are turned away by the
					// IsBusy check at the top. It stays set until OnAppearing clears it.
					App.Current.MainPage.IsBusy = true;

					// A caption with text becomes the pushed page's title; when there is no
					// caption, Title is not set here.
					if (profileLabel == null || string.IsNullOrEmpty(profileLabel.Text))
					{
						Navigation.PushAsync(new ProfilePage());
					}
					else
					{
						Navigation.PushAsync(new ProfilePage { Title = profileLabel.Text });
					}
				});
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A tap while logged out pushes nothing and calls
                    // App.Current.DisplayApp(false) instead.
                    App.Current.DisplayApp(false);
                });
            }
        }
        /// <summary>
        /// Messages tile handler, with the same checks in the same order as OnTapProfile, pushing
        /// MessagesPage titled from messagesLabel.
        /// </summary>
        void OnTapMessages()
        {
            if (App.Current.MainPage.IsBusy) { return; }

            bool islogged = App.Current.Properties.ContainsKey("IsLoggedIn") ? (bool)App.Current.Properties["IsLoggedIn"] : false;
            if (islogged)
            {
				Device.BeginInvokeOnMainThread(() =>
				{
					if (Navigation.NavigationStack.Count >= 2) { return; }

					App.Current.MainPage.IsBusy = true;

					if (messagesLabel == null || string.IsNullOrEmpty(messagesLabel.Text))
					{
						Navigation.PushAsync(new MessagesPage());
					}
					else
					{
						Navigation.PushAsync(new MessagesPage { Title = messagesLabel.Text });
					}
				});
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.Current.DisplayApp(false);
                });
            }
        }
        /// <summary>
        /// Rents tile handler, following the OnTapProfile steps and pushing RentsPage titled from
        /// rentsLabel.
        /// </summary>
        void OnTapRents()
        {
            if (App.Current.MainPage.IsBusy) { return; }

            bool islogged = App.Current.Properties.ContainsKey("IsLoggedIn") ? (bool)App.Current.Properties["IsLoggedIn"] : false;
            if (islogged)
            {
				Device.BeginInvokeOnMainThread(() =>
				{
					if (Navigation.NavigationStack.Count >= 2) { return; }

					App.Current.MainPage.IsBusy = true;

					if (rentsLabel == null || string.IsNullOrEmpty(rentsLabel.Text))
					{
						Navigation.PushAsync(new RentsPage());
					}
					else
					{
						Navigation.PushAsync(new RentsPage { Title = rentsLabel.Text });
					}
				});
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.Current.DisplayApp(false);
                });
            }
        }
        /// <summary>
        /// Repairs tile handler, following the OnTapProfile steps and pushing RepairsPage titled
        /// from repairsLabel.
        /// </summary>
        void OnTapRepairs()
        {
            if (App.Current.MainPage.IsBusy) { return; }

            bool islogged = App.Current.Properties.ContainsKey("IsLoggedIn") ? (bool)App.Current.Properties["IsLoggedIn"] : false;
            if (islogged)
            {
				Device.BeginInvokeOnMainThread(() =>
				{
					if (Navigation.NavigationStack.Count >= 2) { return; }

					App.Current.MainPage.IsBusy = true;

					if (repairsLabel == null || string.IsNullOrEmpty(repairsLabel.Text))
					{
						Navigation.PushAsync(new RepairsPage());
					}
					else
					{
						Navigation.PushAsync(new RepairsPage { Title = repairsLabel.Text });
					}
				});
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.Current.DisplayApp(false);
                });
            }
        }
        /// <summary>
        /// Documents tile handler, following the OnTapProfile steps and pushing DocumentsPage
        /// titled from documentsLabel.
        /// </summary>
        void OnTapDocuments()
        {
            if (App.Current.MainPage.IsBusy) { return; }

            bool islogged = App.Current.Properties.ContainsKey("IsLoggedIn") ? (bool)App.Current.Properties["IsLoggedIn"] : false;
            if (islogged)
            {
				Device.BeginInvokeOnMainThread(() =>
				{
					if (Navigation.NavigationStack.Count >= 2) { return; }

					App.Current.MainPage.IsBusy = true;

					if (documentsLabel == null || string.IsNullOrEmpty(documentsLabel.Text))
					{
						Navigation.PushAsync(new DocumentsPage());
					}
					else
					{
						Navigation.PushAsync(new DocumentsPage { Title = documentsLabel.Text });
					}
				});
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.Current.DisplayApp(false);
                });
            }
        }

        /// <summary>
        /// News tile handler, following the OnTapProfile steps and pushing NewsPage titled from
        /// newsLabel.
        /// </summary>
        void OnTapNews()
        {
            if (App.Current.MainPage.IsBusy) { return; }

            bool islogged = App.Current.Properties.ContainsKey("IsLoggedIn") ? (bool)App.Current.Properties["IsLoggedIn"] : false;
            if (islogged)
            {
				Device.BeginInvokeOnMainThread(() =>
				{
					if (Navigation.NavigationStack.Count >= 2) { return; }

					App.Current.MainPage.IsBusy = true;

					if (newsLabel == null || string.IsNullOrEmpty(newsLabel.Text))
					{
						Navigation.PushAsync(new NewsPage());
					}
					else
					{
						Navigation.PushAsync(new NewsPage { Title = newsLabel.Text });
					}
				});
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.Current.DisplayApp(false);
                });
            }
        }
        /// <summary>
        /// Contact tile handler, following the OnTapProfile steps and pushing ContactUsPage titled
        /// from contactusLabel.
        /// </summary>
        void OnTapContactUs()
        {
            if (App.Current.MainPage.IsBusy) { return; }

            bool islogged = App.Current.Properties.ContainsKey("IsLoggedIn") ? (bool)App.Current.Properties["IsLoggedIn"] : false;
            if (islogged)
            {
				Device.BeginInvokeOnMainThread(() =>
				{
					if (Navigation.NavigationStack.Count >= 2) { return; }

					App.Current.MainPage.IsBusy = true;

					if (contactusLabel == null || string.IsNullOrEmpty(contactusLabel.Text))
					{
						Navigation.PushAsync(new ContactUsPage());
					}
					else
					{
						Navigation.PushAsync(new ContactUsPage { Title = contactusLabel.Text });
					}
				});
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.Current.DisplayApp(false);
                });
            }
        }
        /// <summary>
        /// The useful-links tile pushes OurServicesPage, titled from usefullinksLabel when that
        /// label has text, after the same checks as OnTapProfile.
        /// </summary>
        void OnTapUsefulLinks()
        {
            if (App.Current.MainPage.IsBusy) { return; }

            bool islogged = App.Current.Properties.ContainsKey("IsLoggedIn") ? (bool)App.Current.Properties["IsLoggedIn"] : false;
            if (islogged)
            {
				Device.BeginInvokeOnMainThread(() =>
				{
					if (Navigation.NavigationStack.Count >= 2) { return; }

					App.Current.MainPage.IsBusy = true;
					if (usefullinksLabel == null || string.IsNullOrEmpty(usefullinksLabel.Text))
					{
						Navigation.PushAsync(new OurServicesPage());
					}
					else
					{
						Navigation.PushAsync(new OurServicesPage { Title = usefullinksLabel.Text });
					}
				});
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.Current.DisplayApp(false);
                });
            }
        }

        /// <summary>
        /// Unlike the other tile handlers, logout skips the IsBusy, login and navigation-stack
        /// checks, so it acts on every tap.
        /// </summary>
        void OnTapLogout()
        {
            // The result of this call is not awaited, so Logout runs straight away without waiting
            // for the web service reply. Staff acting for a tenant log out their own id, as the
            // staff page does.
            WebService.LogoutParticipantAsync(SmartTenancy.Configuration.Settings.IsStaff ? SmartTenancy.Configuration.Settings.StaffId : SmartTenancy.Configuration.Settings.ParticipantId);
            App.Current.Logout();
        }
    }
}
