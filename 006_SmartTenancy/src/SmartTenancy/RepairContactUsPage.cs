/*
 * Builds a repair-request form whose location, category and sub-category choices come from the
 * repair section of the app configuration, each picker filling the next one down. Up to three
 * photos from the camera or gallery are kept as a list of media files beside a row of tappable
 * thumbnails, and availability times come back from a modal chooser page through the
 * AvailabilityText property. CheckFields enables the availability and send buttons only once a
 * sub-category and a message are present. SendContactUs shows a summary, then packs every value
 * into named pairs and starts the workflow call, whose completion event is handled while the page
 * is on screen, where it disposes the photos and pops the page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Ixvirio.Cmgr.Configuration;
using SmartTenancy.CustomRenderer;
using SmartTenancy.Configuration;
using SmartTenancy.Service;
using CmgrWcfService;
using System.IO;
using Plugin.Media.Abstractions;
using Plugin.Media;
using SmartTenancy.Interfaces;
using System.Text;
using System.Linq;
using Plugin.Geolocator;
using FFImageLoading.Forms;

namespace SmartTenancy
{
    /// <summary>
    /// Page with one scrolling column of rows; its fields carry the form's state between the picker
    /// handlers, the image handlers and the send handler.
    /// </summary>
    public class RepairContactUsPage : ContentPage
    {
        /// <summary>
        /// The first three pickers form a cascade: a location fills categoryDeepPicker, and a
        /// category fills subcategoryDeepPicker.
        /// </summary>
        private DeepPicker locationDeepPicker;
        private DeepPicker categoryDeepPicker;
        private DeepPicker subcategoryDeepPicker;
        private DeepPicker contactmethodDeepPicker;

        /// <summary>
        /// images and files are kept in step: each added photo puts one thumbnail here and one
        /// media file in files, and OnTapImage removes both, matching them through the file path
        /// stored in the thumbnail's StyleId.
        /// </summary>
        List<CachedImage> images = new List<CachedImage>();
        private StackLayout imageslayout;

        List<MediaFile> files = new List<MediaFile>();

        private DeepEditor messageDeepEntry;
        private DeepButton sendDeepButton;
        private DeepButton availableTimeBtn;

        /// <summary>
        /// Replaced as a whole through the AvailabilityText setter; its count goes into the
        /// summary, and its lines are joined into the Availability value on send.
        /// </summary>
        List<String> availabilitytext = new List<string>();

        /// <summary>
        /// Written only when a position is read successfully, so a failed attempt keeps whatever an
        /// earlier attempt set.
        /// </summary>
        private double longitude;
        private double latitude;

        /// <summary>
        /// Holds the sub-category records in the same order as subcategoryDeepPicker's items; the
        /// send and availability handlers find the record for the chosen text here to get its
        /// jobtype.
        /// </summary>
        List<RepairsSubCategoryField> subcats = new List<RepairsSubCategoryField>();

        /// <summary>
        /// Builds every control up front; the rows appear in the order they are added to
        /// stackLayout at the end, below the header.
        /// </summary>
        public RepairContactUsPage()
        {
            var stackLayout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = stackLayout
            };

            var globalStack = new StackLayout();
            globalStack.Children.Add(scrollView);
            globalStack.BackgroundColor = Color.FromHex("#333333");

            this.Content = globalStack;

            var config = Settings.Configuration;

            DeepLabel headerLabel = new DeepLabel()
            {
                TextColor = Color.White
            };
            headerLabel.Margin = new Thickness(5, 0, 0, 0);
            // Custom header text is used only when it is set and the device is not a tablet; in
            // every other case the header is "Repair" at the larger size.
            if (!string.IsNullOrEmpty(config.repairMenuItem.customText) && Device.Idiom != TargetIdiom.Tablet)
            {
                headerLabel.HorizontalTextAlignment = TextAlignment.Center;
                headerLabel.Text = config.repairMenuItem.customText;
                headerLabel.FontSize = 18;
            }
            else
            {
                headerLabel.FontSize = 24;
                headerLabel.Text = "Repair";
            }
            stackLayout.Children.Add(headerLabel);

            var locationHorizontalLayout = new StackLayout();
            locationHorizontalLayout.Orientation = StackOrientation.Vertical;
            var locationLayout = new StackLayout();
            locationLayout.Orientation = StackOrientation.Horizontal;
            // Each row's label has a width of 150, so the controls beside the labels line up in
            // one column.
            locationLayout.Children.Add(new DeepLabel() { Text = "Location: ", FontSize = 18, TextColor = Color.White, Margin = new Thickness(5, 0, 0, 0), WidthRequest = 150 });
            locationDeepPicker = new DeepPicker() { HorizontalOptions = LayoutOptions.FillAndExpand };
            locationDeepPicker.Title = "Select a Location";
            // Locations appear in configuration order, and LocationChanged looks a location up
            // again by this same text.
            foreach (RepairsLocation location in config.repairMenuItem.repairLocations)
            {
                locationDeepPicker.Items.Add(location.location);
            }
            locationDeepPicker.SelectedIndexChanged += LocationChanged;
            locationLayout.Children.Add(locationDeepPicker);
            locationHorizontalLayout.Children.Add(locationLayout);

            var categoryLayout = new StackLayout();
            categoryLayout.Orientation = StackOrientation.Horizontal;
            categoryLayout.Children.Add(new DeepLabel() { Text = "Category: ", FontSize = 18, TextColor = Color.White, Margin = new Thickness(5, 0, 0, 0), WidthRequest = 150 });
            categoryDeepPicker = new DeepPicker() { HorizontalOptions = LayoutOptions.FillAndExpand };
            categoryDeepPicker.SelectedIndexChanged += CategoryChanged;
            // Category and sub-category start disabled, and the handler for the picker above each
            // one enables it.
            categoryDeepPicker.IsEnabled = false;
            categoryLayout.Children.Add(categoryDeepPicker);
            locationHorizontalLayout.Children.Add(categoryLayout);

            var subcategoryLayout = new StackLayout();
            subcategoryLayout.Orientation = StackOrientation.Horizontal;
            subcategoryLayout.Children.Add(new DeepLabel() { Text = "Sub-Category: ", FontSize = 18, TextColor = Color.White, Margin = new Thickness(5, 0, 0, 0), WidthRequest = 150 });
            subcategoryDeepPicker = new DeepPicker() { HorizontalOptions = LayoutOptions.FillAndExpand };
            subcategoryDeepPicker.IsEnabled = false;
            // A sub-category change and a message edit both run CheckFields, so the button state
            // follows both inputs.
            subcategoryDeepPicker.SelectedIndexChanged += CheckFields;
            subcategoryLayout.Children.Add(subcategoryDeepPicker);
            locationHorizontalLayout.Children.Add(subcategoryLayout);

            var imageLayout = new StackLayout();
            imageLayout.Orientation = StackOrientation.Horizontal;
            imageLayout.BackgroundColor = Color.FromRgb(60, 60, 60);
            // The button opens the camera/gallery choice, and thumbnails go into imageslayout in
            // the same row, to its right.
            DeepButton gallerybutton = new DeepButton();
            gallerybutton.WidthRequest = 120;
            gallerybutton.Margin = new Thickness(5, 0, 0, 0);
            gallerybutton.MinimumWidthRequest = 120;
            gallerybutton.Clicked += ImageDeepButtonClicked;
            gallerybutton.Text = "Add Image";
            imageLayout.Children.Add(gallerybutton);
            imageslayout = new StackLayout();
            imageslayout.Orientation = StackOrientation.Horizontal;
            imageLayout.Children.Add(imageslayout);

            var contactTypeLayout = new StackLayout();
            contactTypeLayout.Orientation = StackOrientation.Horizontal;
            contactTypeLayout.Children.Add(new DeepLabel() { Text = "Contact type: ", FontSize = 18, TextColor = Color.White, Margin = new Thickness(5, 0, 0, 0), WidthRequest = 150 });
            contactmethodDeepPicker = new DeepPicker() { HorizontalOptions = LayoutOptions.FillAndExpand };
            contactmethodDeepPicker.Items.Add("No Preference");
            contactmethodDeepPicker.Items.Add("Phone Call");
            contactmethodDeepPicker.Items.Add("SMS Message");
            contactmethodDeepPicker.Items.Add("E-Mail");
            contactmethodDeepPicker.Items.Add("App Message");
            // Selecting the first option up front means SendContactUs can always read a contact
            // type by SelectedIndex.
            contactmethodDeepPicker.SelectedIndex = 0;
            contactTypeLayout.Children.Add(contactmethodDeepPicker);

            var locationLabelLayout = new StackLayout();
            locationLabelLayout.Orientation = StackOrientation.Horizontal;
            locationLabelLayout.Children.Add(new DeepLabel() { Text = "GeoLocation:", Margin = new Thickness(5, 0, 0, 0), WidthRequest = 150, VerticalTextAlignment = TextAlignment.Center });
            // Setting a geolocation is optional; CheckFields does not look at it, so a request can
            // go out with unset coordinates.
            var geoLocationBtn = new DeepButton();
            geoLocationBtn.Clicked += GeoLocationBtnClicked;
            geoLocationBtn.Margin = new Thickness(5, 0, 5, 0);
            geoLocationBtn.Text = "Select a GeoLocation";
            geoLocationBtn.HorizontalOptions = LayoutOptions.FillAndExpand;
            locationLabelLayout.Children.Add(geoLocationBtn);


            var messagelayout = new StackLayout();
            messagelayout.Orientation = StackOrientation.Vertical;
            messagelayout.Children.Add(new DeepLabel() { Text = "Message:", Margin = new Thickness(5, 0, 0, 0), WidthRequest = 150 });
            messageDeepEntry = new DeepEditor();
            messageDeepEntry.TextChanged += CheckFields;
            messageDeepEntry.HeightRequest = 200;
            messageDeepEntry.MinimumHeightRequest = 200;
            messagelayout.Children.Add(messageDeepEntry);

            var availabilitylayout = new StackLayout();
            availabilitylayout.Orientation = StackOrientation.Horizontal;
            availabilitylayout.Children.Add(new DeepLabel() { Text = "Availability:", Margin = new Thickness(5, 0, 0, 0), WidthRequest = 150, VerticalTextAlignment = TextAlignment.Center });
            availableTimeBtn = new DeepButton();
            availableTimeBtn.Clicked += AvailableTimeClicked;
            availableTimeBtn.Margin = new Thickness(5, 0, 5, 0);
            availableTimeBtn.Text = "Select a Time";
            availableTimeBtn.HorizontalOptions = LayoutOptions.FillAndExpand;
            // Both buttons stay disabled until CheckFields sees a sub-category and a message.
            availableTimeBtn.IsEnabled = false;
            availabilitylayout.Children.Add(availableTimeBtn);

            sendDeepButton = new DeepButton();
            sendDeepButton.Clicked += SendContactUs;
            sendDeepButton.IsEnabled = false;
            sendDeepButton.Margin = new Thickness(5, 0, 5, 0);
            // The button first shows a summary and sends only after the user confirms it.
            sendDeepButton.Text = "See Summary";
            sendDeepButton.HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill };

            stackLayout.Children.Add(locationHorizontalLayout);
            stackLayout.Children.Add(imageLayout);
            stackLayout.Children.Add(contactTypeLayout);
            stackLayout.Children.Add(locationLabelLayout);
            stackLayout.Children.Add(messagelayout);
            stackLayout.Children.Add(availabilitylayout);
            stackLayout.Children.Add(sendDeepButton);

        }

        /// <summary>
        /// Paired with OnDisappearing, so each appearance adds exactly one handler and each
        /// disappearance removes it.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This subscribes to the shared static web service, so the handler runs for every
            // TriggerWorkflow completion raised there while this page shows.
            Service.CmgrWebService.WebService.TriggerWorkflowCompleted += TriggerWorkflowReturned;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removing the handler stops a later workflow completion from showing alerts,
            // disposing files or popping pages through a page that is no longer shown.
            Service.CmgrWebService.WebService.TriggerWorkflowCompleted -= TriggerWorkflowReturned;
        }

        /// <summary>
        /// Reads one position from the Geolocator plugin; any exception, such as a timeout or a
        /// denied permission, lands in the catch block, which only shows an error and leaves the
        /// stored coordinates as they were.
        /// </summary>
        private async void GeoLocationBtnClicked(object sender, EventArgs e)
        {
            try
            {
                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 50;
                var location = await locator.GetPositionAsync(10000);
                longitude = location.Longitude;
                latitude = location.Latitude;
                ((DeepButton)sender).Text = "Re-Set GeoLocation";
                // The alert is not awaited, so the handler ends while the alert is still showing.
                this.DisplayAlert("Success", "GeoLocation has been set", "OK");
            }
            catch (Exception)
            {
                this.DisplayAlert("Error", "Unable to get GeoLocation", "OK");
            }
        }

        /// <summary>
        /// The setter replaces the whole list and shows its size on the availability button; for
        /// example, a list of two entries gives the caption "2 Times Selected".
        /// </summary>
        public List<string> AvailabilityText
        {
            set
            {
                availabilitytext = value;
                availableTimeBtn.Text = availabilitytext.Count + " Times Selected";
            }
            get
            {
                return availabilitytext;
            }
        }

        /// <summary>
        /// Finds the record for the chosen sub-category text and opens the time chooser modally
        /// inside its own NavigationPage, passing this page and the record's jobtype. The button is
        /// enabled only after CheckFields has seen a valid selection, so SelectedIndex is not
        /// negative here, and Single throws if the text matches no record or more than one.
        /// </summary>
        private void AvailableTimeClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
                {
                    var config = Settings.Configuration;
                    RepairsSubCategoryField field = subcats.Single((s) => s.subcategory == subcategoryDeepPicker.Items[subcategoryDeepPicker.SelectedIndex]);
                    Navigation.PushModalAsync(new NavigationPage(new RepairTimeChooserPage(this, field.jobtype)));
                });
        }

        /// <summary>
        /// Both buttons are enabled only when a sub-category is selected, the list is not empty,
        /// the chosen item is not "Select a Type" and the message is not empty; for example, a
        /// chosen sub-category with a blank message keeps both buttons disabled.
        /// </summary>
        private void CheckFields(object sender, EventArgs e)
        {
            // Clearing the message, or a new location or category emptying the subcategory list,
            // disables the buttons again.
            if (subcategoryDeepPicker.SelectedIndex >= 0 && subcategoryDeepPicker.Items.Count > 0 && subcategoryDeepPicker.Items[subcategoryDeepPicker.SelectedIndex] != "Select a Type" && !string.IsNullOrEmpty(messageDeepEntry.Text))
            {
                availableTimeBtn.IsEnabled = true;
                sendDeepButton.IsEnabled = true;
            }
            else
            {
                availableTimeBtn.IsEnabled = false;
                sendDeepButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Rebuilds the sub-category picker and subcats for the chosen category. The early return
        /// covers change events raised while the location or category list is empty.
        /// </summary>
        private void CategoryChanged(object sender, EventArgs e)
        {
            if (locationDeepPicker.Items.Count <= 0 || categoryDeepPicker.Items.Count <= 0)
            {
                return;
            }
            string locationItem = locationDeepPicker.Items[locationDeepPicker.SelectedIndex];
            string item = categoryDeepPicker.Items[categoryDeepPicker.SelectedIndex];
            if (item != "Select a Category")
            {
                var config = Settings.Configuration;
                RepairsLocation location = null;
                // Finds the location by its text; if several have the same text, the last one
                // wins.
                foreach (RepairsLocation repairlocation in config.repairMenuItem.repairLocations)
                {
                    if (repairlocation.location == locationItem)
                    {
                        location = repairlocation;
                    }
                }
                // The picker and subcats are cleared together and refilled in the same loop, which
                // keeps their positions aligned for the Single lookups.
                subcategoryDeepPicker.Items.Clear();
                subcats.Clear();
                subcategoryDeepPicker.Title = "Select a Sub-Category";
                if (location != null)
                {
                    foreach (RepairsCategoryField category in location.categories)
                    {
                        // Every category with the chosen name adds its sub-categories, so repeated
                        // category names are merged into one list; a category whose list is null
                        // adds nothing.
                        if (category.category == item && category.subcategorys != null)
                        {
                            foreach (RepairsSubCategoryField subcategory in category.subcategorys)
                            {
                                subcats.Add(subcategory);
                                subcategoryDeepPicker.Items.Add(subcategory.subcategory);
                            }
                        }
                    }
                }
                // The picker is enabled even when nothing was added; CheckFields then keeps the
                // buttons off, because it requires at least one item.
                subcategoryDeepPicker.IsEnabled = true;
            }
        }

        /// <summary>
        /// Refills the category picker from the location whose text matches the selection, copying
        /// that location's categories; with duplicate texts the last match is used.
        /// </summary>
        private void LocationChanged(object sender, EventArgs e)
        {
            string item = ((DeepPicker)sender).Items[((DeepPicker)sender).SelectedIndex];
            if (item != "Select a Location")
            {
                var config = Settings.Configuration;
                var locations = config.repairMenuItem.repairLocations;
                List<RepairsCategoryField> categories = new List<RepairsCategoryField>();
                foreach (RepairsLocation location in config.repairMenuItem.repairLocations)
                {
                    if (location.location == item)
                    {
                        categories = new List<RepairsCategoryField>(location.categories);
                    }
                }
                // The sub-category picker is also disabled and emptied, so a sub-category from the
                // earlier location cannot stay selected under a new one.
                categoryDeepPicker.Items.Clear();
                categoryDeepPicker.Title = "Select a Category";
                foreach (RepairsCategoryField category in categories)
                {
                    categoryDeepPicker.Items.Add(category.category);
                }
                categoryDeepPicker.IsEnabled = true;
                subcategoryDeepPicker.IsEnabled = false;
                subcategoryDeepPicker.Items.Clear();
            }
        }

        /// <summary>
        /// When e.Error is set, the handler only calls the app's web service error routine; the
        /// page stays open and the files are kept.
        /// </summary>
        private void TriggerWorkflowReturned(object sender, TriggerWorkflowCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                App.Current.WebServiceError();
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A false result still goes on to dispose the files and pop the page after the
                    // alert is shown, so the user leaves the form either way.
                    if (!e.Result)
                    {
                        DisplayAlert("Contact Us Unsuccessful", "Unable to submit your query, could you please contact support to report this issue", "OK");
                    }
                    // The photos are done with once the page closes; until then a new send and
                    // the thumbnails read them again.
                    foreach (MediaFile file in files)
                    {
                        file.Dispose();
                    }
                    ((NavigationPage)App.Current.MainPage).PopAsync();
                });
            }
        }

        /// <summary>
        /// Ignored while the main page is busy. The button can only be enabled after a location,
        /// category and sub-category are chosen, so each SelectedIndex read here points at a real
        /// item.
        /// </summary>
        private async void SendContactUs(object sender, EventArgs e)
        {
            if (!App.Current.MainPage.IsBusy)
            {
                string location = locationDeepPicker.Items[locationDeepPicker.SelectedIndex];
                string category = categoryDeepPicker.Items[categoryDeepPicker.SelectedIndex];
                string subcategory = subcategoryDeepPicker.Items[subcategoryDeepPicker.SelectedIndex];
                string contacttype = contactmethodDeepPicker.Items[contactmethodDeepPicker.SelectedIndex];
                string jobtype = subcats.Single((s) => s.subcategory == subcategory).jobtype;
                string message = messageDeepEntry.Text;
                int imagecount = files.Count;
                // The summary shows only how many availability times there are, not the times
                // themselves; the request goes ahead only if the user answers "Yes".
                bool send = await DisplayAlert("Summary", "Location: " + location
                + "\nCategory: " + category
                + "\nSub-Category: " + subcategory
                + "\nMessage: " + message
                + "\nImages Count: " + imagecount
                + "\nContact Type: " + contacttype
                + "\n\nAvailable Times: " + availabilitytext.Count
                + "\n\nWould you like to send this Repair?", "Yes", "No");

                if (send)
                {
                    var fieldValues = new List<DictionaryValue>();

                    // Images are numbered from 1 in the order they were added, and each value sits
                    // between two numbered markers; for example, the second file becomes
                    // "%!Image2!%" followed by its Base64 data and then "%!egamI2!%", under the
                    // name "Image2".
                    int x = 1;
                    foreach (MediaFile file in files)
                    {
                        // Each file is read whole into memory and passed through the platform
                        // IImageHelper resize before Base64 encoding; the thumbnails can read the
                        // same file again later because each read opens a new stream.
                        using (var memoryStream = new MemoryStream())
                        {
                            using (var stream = file.GetStream())
                            {
                                stream.CopyTo(memoryStream);
                            }
                            var byteArray = memoryStream.ToArray();
                            string base64String = Convert.ToBase64String(DependencyService.Get<IImageHelper>().ResizeImage(byteArray));
                            string start = "%!Image" + x + "!%";
                            string end = "%!egamI" + x + "!%";
                            var value = start + base64String + end;
                            fieldValues.Add(new DictionaryValue() { Name = "Image" + x, Value = value });
                            x++;
                        }
                    }

                    var type = CmgrWcfService.WorkflowType.Repairs;

                    // Every time, including the last one, is followed by CRLF; for example, the
                    // entries "Mon" and "Tue" give "Mon\r\nTue\r\n", and an empty list gives an
                    // empty string.
                    string availability = "";
                    foreach (string s in availabilitytext)
                    {
                        availability += s + "\r\n";
                    }

                    fieldValues.Add(new DictionaryValue() { Name = "Location", Value = location });
                    fieldValues.Add(new DictionaryValue() { Name = "Category", Value = category });
                    fieldValues.Add(new DictionaryValue() { Name = "SubCategory", Value = subcategory });
                    fieldValues.Add(new DictionaryValue() { Name = "ContactType", Value = contacttype });
                    fieldValues.Add(new DictionaryValue() { Name = "JobType", Value = jobtype });
                    fieldValues.Add(new DictionaryValue() { Name = "Availability", Value = availability });
                    fieldValues.Add(new DictionaryValue() { Name = "Message", Value = message });
                    // These use the invariant number format (a decimal point). They stay 0 when no
                    // geolocation was set, because the fields start at their default value.
                    fieldValues.Add(new DictionaryValue() { Name = "LocationLongitude", Value = longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) });
                    fieldValues.Add(new DictionaryValue() { Name = "LocationLatitude", Value = latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) });

                    int size = 0;
                    foreach (DictionaryValue content in fieldValues)
                    {
                        size += Encoding.Unicode.GetByteCount(content.Value);
                    }

                    // When CheckForInternet returns false, the method ends without calling the
                    // service; when it returns true, the result comes back later through
                    // TriggerWorkflowCompleted to TriggerWorkflowReturned.
                    if (App.Current.CheckForInternet())
                    {
                        Service.CmgrWebService.WebService.TriggerWorkflowAsync(Settings.ParticipantId, type, fieldValues.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// The limit is checked against the thumbnail list before the choice sheet opens, and each
        /// pick adds at most one image, so the form holds at most three.
        /// </summary>
        private async void ImageDeepButtonClicked(object sender, EventArgs e)
        {
            if (!App.Current.MainPage.IsBusy)
            {
                if (images.Count < 3)
                {
                    // Cancel, or closing the sheet, matches neither case, so nothing is added.
                    string action = await DisplayActionSheet("Select Image", "Cancel", null, "Camera", "Gallery");
                    switch (action)
                    {
                        case "Camera":
                            await TakePicture();
                            break;
                        case "Gallery":
                            await SelectPicture();
                            break;
                    }
                }
                else {
                    DisplayAlert("Image Count Limit Reached", "You can only use 3 images in your contact form, select and remove one if you have any issues", "OK");
                }
            }

        }

        /// <summary>
        /// Lets the user pick a gallery photo; the media plugin is initialised before its support
        /// flag is read, and a null result (the user backed out) adds nothing.
        /// </summary>
        private async System.Threading.Tasks.Task SelectPicture()
        {
            await CrossMedia.Current.Initialize();

            MediaFile file;
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayAlert("No Gallery", "Cannot Select an image", "OK");
                return;
            }

            file = await CrossMedia.Current.PickPhotoAsync();

            if (file == null)
            {
                return;
            }

            // The thumbnail is 70 by 70 and decoded at view size. Its source is a stream factory
            // that calls file.GetStream on each load, so the media file must stay open while the
            // thumbnail is shown.
            CachedImage image = new CachedImage()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                StyleId = file.Path,
                WidthRequest = 70,
                HeightRequest = 70,
                CacheDuration = TimeSpan.FromHours(1),
                DownsampleToViewSize = true,
                RetryCount = 0,
                RetryDelay = 250,
                TransparencyEnabled = false,
                LoadingPlaceholder = "loading.png",
                ErrorPlaceholder = "error.png",
                Source = ImageSource.FromStream(() => { return file.GetStream(); })
            };

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += OnTapImage;
            image.GestureRecognizers.Add(tapGestureRecognizer);
            imageslayout.Children.Add(image);
            images.Add(image);
            files.Add(file);
        }

        /// <summary>
        /// After confirmation, removes the tapped thumbnail and the one media file whose Path
        /// equals the thumbnail's StyleId; if several files share that path, only the last match is
        /// removed.
        /// </summary>
        private async void OnTapImage(object sender, EventArgs e)
        {
            bool answer = await DisplayAlert("Remove Image", "Would you like to remove this image?", "Yes", "No");
            if (answer)
            {
                var image = (CachedImage)sender;
                imageslayout.Children.Remove(image);
                images.Remove(image);

                MediaFile removefile = null;
                foreach (MediaFile file in files)
                {
                    if (file.Path == image.StyleId)
                    {
                        removefile = file;
                    }
                }
                if (removefile != null)
                {
                    files.Remove(removefile);
                }
            }
        }

        /// <summary>
        /// Takes a photo only when a camera exists and photo capture is supported. Each photo gets
        /// a new GUID file name, so its path is unique, and OnTapImage can remove the right file by
        /// path.
        /// </summary>
        private async System.Threading.Tasks.Task TakePicture()
        {
            await CrossMedia.Current.Initialize();

            MediaFile file;
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("No Camera", "Camera is unavailable.", "OK");
                return;
            }

            // The plugin stores the photo under the "Ixvirio" directory with that name, and
            // file.Path later identifies it in both lists.
            file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Directory = "Ixvirio", Name = Guid.NewGuid().ToString() + ".jpg" });

            if (file == null)
            {
                return;
            }

            CachedImage image = new CachedImage()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                StyleId = file.Path,
                WidthRequest = 70,
                HeightRequest = 70,
                CacheDuration = TimeSpan.FromHours(1),
                DownsampleToViewSize = true,
                RetryCount = 0,
                RetryDelay = 250,
                TransparencyEnabled = false,
                LoadingPlaceholder = "loading.png",
                ErrorPlaceholder = "error.png",
                Source = ImageSource.FromStream(() => { return file.GetStream(); })
            };

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += OnTapImage;
            image.GestureRecognizers.Add(tapGestureRecognizer);
            imageslayout.Children.Add(image);
            images.Add(image);
            files.Add(file);
        }
    }
}
