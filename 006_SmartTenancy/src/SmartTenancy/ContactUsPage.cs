/*
 * Builds a contact form page where the user picks a message category from the configured contact
 * types and a preferred contact method, adds up to three photos and an optional position, and
 * types a message. Picking a category and typing the message both run CheckFields, which enables
 * the send button only once both are filled. Pressing it shows a summary and, on confirmation,
 * packs the message, choices, coordinates and Base64 photos into name/value pairs for a workflow
 * call on the shared web service. The page listens for that call's completion only while it is on
 * screen, and the handler reports the outcome, disposes the photo files and pops the page. The
 * files and images lists hold each photo and its thumbnail side by side, linked by the file path
 * kept in the thumbnail's StyleId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using SmartTenancy.CustomRenderer;
using SmartTenancy.Service;
using CmgrWcfService;
using Ixvirio.Cmgr.Configuration;
using Plugin.Geolocator;
namespace SmartTenancy
{
    public class ContactUsPage : ContentPage
    {
        /// <summary>
        /// Photos in the order they were added. SendContactUs numbers them from 1 in this order,
        /// and OnTapImage removes an entry by matching its Path against a thumbnail's StyleId.
        /// </summary>
        List<Plugin.Media.Abstractions.MediaFile> files = new List<Plugin.Media.Abstractions.MediaFile>();
        DeepPicker typeDeepPicker;
        DeepPicker contactmethodDeepPicker;
        StackLayout imageslayout;
        DeepEditor messageDeepEntry;
        DeepButton sendDeepButton;
        /// <summary>
        /// Assigned only after a successful position fix in LocationBtnClicked. A later failed
        /// attempt leaves the earlier values in place.
        /// </summary>
        double longitude;
        double latitude;
        /// <summary>
        /// Thumbnails shown in imageslayout, one per entry in files. Its count is what
        /// ImageDeepButtonClicked checks against the limit of three.
        /// </summary>
        List<FFImageLoading.Forms.CachedImage> images = new List<FFImageLoading.Forms.CachedImage>();
        public ContactUsPage()
        {
            Title = "Contact Us";
            StackLayout root = new StackLayout() { VerticalOptions = LayoutOptions.FillAndExpand };
            ScrollView scrollView = new ScrollView() { VerticalOptions = LayoutOptions.FillAndExpand, Content = root };
            Content = new StackLayout
            {
                Children =
                {
                    scrollView
                },
                BackgroundColor = Color.FromHex("#333333"),
                
            };

            var config = SmartTenancy.Configuration.Settings.Configuration;
            var contactUsLabel = new DeepLabel()
            {
                TextColor = Color.White
                
            };
            contactUsLabel.Margin = new Thickness(5, 0, 0, 0);
            // The configured custom contact text replaces the heading only on non-tablet idioms.
            // Tablets, or an empty setting, get the larger fixed "Contact Us" title.
            if (!string.IsNullOrEmpty(config.contactMenuItem.customContactInformation) && Device.Idiom != TargetIdiom.Tablet)
            {
                contactUsLabel.HorizontalTextAlignment = TextAlignment.Center;
                contactUsLabel.Text = config.contactMenuItem.customContactInformation;
                contactUsLabel.FontSize = 18;
            }
            else
            {
                contactUsLabel.FontSize = 24;
                contactUsLabel.Text = "Contact Us";
            }

            root.Children.Add(contactUsLabel);



            StackLayout contactType = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
                
            };
            contactType.Children.Add(new DeepLabel()
            {
                Text = "Type: ",
                FontSize = 18,
                TextColor = Color.White,
                Margin = new Thickness(5, 0, 0, 0),
                WidthRequest = 150,
            });

            typeDeepPicker = new DeepPicker()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
                
            };
            
            typeDeepPicker.Title = "Select a Type";
            // Items hold each link's displayName in configuration order. SendContactUs reads the
            // chosen category back as this text and compares it with the rents caption.
            foreach (ContactUsLink cu in SmartTenancy.Configuration.Settings.Configuration.contactMenuItem.contactEmailTypes)
            {
                
                typeDeepPicker.Items.Add(cu.displayName);
            }
            // Changing the category re-checks whether the send button may be enabled.
            typeDeepPicker.SelectedIndexChanged += CheckFields;
            contactType.Children.Add(typeDeepPicker);


            var imageContainer = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.FromRgb(60, 60, 60),

            };
            var cameraBtn = new DeepButton()
            {
                WidthRequest = 120,
                Margin = new Thickness(5, 0, 0, 0),
                MinimumWidthRequest = 120

            };
            cameraBtn.Clicked += ImageDeepButtonClicked;
            cameraBtn.Text = "Add Image";
            imageContainer.Children.Add(cameraBtn);

            // SelectPicture and TakePicture append thumbnails here, and OnTapImage removes them.
            imageslayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
            };
            imageContainer.Children.Add(imageslayout);

            var locationlayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
                
            };
            locationlayout.Children.Add(new DeepLabel()
            {
                Text = "GeoLocation:",
                
                Margin = new Thickness(5, 0, 0, 0),
                WidthRequest = 150,
                VerticalTextAlignment = TextAlignment.Center
            });
            var locationBtn = new DeepButton()
            {
                
            };
            locationBtn.Clicked += LocationBtnClicked;
            locationBtn.Margin = new Thickness(5, 0, 5, 0);
            locationBtn.Text = "Select a GeoLocation";
            locationBtn.HorizontalOptions = LayoutOptions.FillAndExpand;
            locationlayout.Children.Add(locationBtn);

            var contactMessage = new StackLayout()
            {
                Orientation = StackOrientation.Vertical
            };

            contactMessage.Children.Add(new DeepLabel()
            {
                Text = "Message:",
                Margin = new Thickness(5, 0, 0, 0),
                WidthRequest = 150
            });
            messageDeepEntry = new DeepEditor()
            {
                
            };
            // Every edit re-runs CheckFields, so the button follows the message text as it
            // changes.
            messageDeepEntry.TextChanged += CheckFields;
            messageDeepEntry.HeightRequest = 200;
            messageDeepEntry.MinimumHeightRequest = 200;


            
            
                contactMessage.Children.Add(messageDeepEntry);


            var contactCommType = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                
            };
            contactCommType.Children.Add(new DeepLabel()
            {
                Text = "Contact type: ",
                FontSize = 18,
                TextColor = Color.White,
                Margin = new Thickness(5, 0, 0, 0),
                WidthRequest = 150,
            });
            contactmethodDeepPicker = new DeepPicker()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
                
            };
            contactmethodDeepPicker.Items.Add("No Preference");
            contactmethodDeepPicker.Items.Add("Phone Call");
            contactmethodDeepPicker.Items.Add("SMS Message");
            contactmethodDeepPicker.Items.Add("E-Mail");
            contactmethodDeepPicker.Items.Add("App Message");
            // Starting on index 0 means SendContactUs can always index Items with this picker's
            // SelectedIndex.
            contactmethodDeepPicker.SelectedIndex = 0;
            contactCommType.Children.Add(contactmethodDeepPicker);

            // Disabled until CheckFields sees both a category and a message, so SendContactUs can
            // rely on typeDeepPicker having a selection when it runs.
            sendDeepButton = new DeepButton
            {
                
                Margin = new Thickness(5, 0, 5, 0),
                IsEnabled = false,
                
            };
            sendDeepButton.Clicked += SendContactUs;
            sendDeepButton.Text = "See Summary";
            sendDeepButton.HorizontalOptions = new LayoutOptions()
            {
                Alignment = LayoutAlignment.Fill,
                
            };

            // The order added here is the on-screen order, so the contact method row appears above
            // the location row even though it is built later.
            root.Children.Add(contactType);
            root.Children.Add(imageContainer);
            root.Children.Add(contactCommType);
            root.Children.Add(locationlayout);
            root.Children.Add(contactMessage);
            
            root.Children.Add(sendDeepButton);
        }
        /// <summary>
        /// Requests one position fix and stores it for the next send. Any exception, including a
        /// timeout, shows an error alert and keeps the previous coordinates and button text.
        /// </summary>
        async void LocationBtnClicked(object sender, EventArgs e)
        {

            try
            {
                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 50;

                // Waits up to the 10000 timeout for a fix. Both coordinates are assigned only
                // after it returns, so they never hold a half-updated position.
                var location = await locator.GetPositionAsync(10000);

                longitude = location.Longitude;
                latitude = location.Latitude;
            
                    ((DeepButton)sender).Text = "Re-Set GeoLocation";

                this.DisplayAlert("Success", "GeoLocation has been set", "OK");
                
            }
            catch (Exception)
            {
                this.DisplayAlert("Error", "Unable to get GeoLocation", "OK");
            }
        }
        /// <summary>
        /// Enables the send button only when a category is selected and the message is non-empty.
        /// The "Select a Type" text is the picker's Title, not an item, so that test only matters
        /// if a configured displayName has that same text.
        /// </summary>
        void CheckFields(object sender, EventArgs e)
        {
            
            // Clearing the message afterwards disables the button again.
            if(typeDeepPicker.Items.Count != 0 && typeDeepPicker.SelectedIndex >= 0 && typeDeepPicker.Items[typeDeepPicker.SelectedIndex] != "Select a Type" && 
                !string.IsNullOrEmpty(messageDeepEntry.Text))
            {
                sendDeepButton.IsEnabled = true;
            }
            else
            {
                sendDeepButton.IsEnabled = false;
            }
        }
        /// <summary>
        /// Completion handler for TriggerWorkflowAsync, attached in OnAppearing. A transport error
        /// goes to the app's WebServiceError, and any other outcome ends with the page popped.
        /// </summary>
        void TriggerWorkflowReturned(object sender, TriggerWorkflowCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                App.Current.WebServiceError();
            }
            else
            {
                // The alert, disposal and navigation touch the UI, so they run on the main thread.
                // The error branch calls WebServiceError without this step.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A false result shows the alert without awaiting it, so the files are still
                    // disposed and the page is still popped right after.
                    if (e.Result == false)
                    {

                        DisplayAlert("Contact Is Unsuccessful", "Unable to submit your query, could you please contact support to report this issue", "OK");

                    }
                    // The photos are done with once the page closes; until then a new send and
                    // the thumbnails read them again.
                    foreach (Plugin.Media.Abstractions.MediaFile file in files)
                    {
                        file.Dispose();
                    }

                    ((NavigationPage)App.Current.MainPage).PopAsync();
                });
            }
        }
        /// <summary>
        /// Shows a summary and, if the user agrees, builds the workflow payload and starts the
        /// call. The reply arrives later in TriggerWorkflowReturned.
        /// </summary>
        async void SendContactUs(object sender, EventArgs e)
        {
            if (!App.Current.MainPage.IsBusy)
            {
                string message = messageDeepEntry.Text;
                // Both pickers are indexed directly. The contact method picker starts at 0, and
                // the send button is only enabled once the type picker has a selection.
                string commtype = contactmethodDeepPicker.Items[contactmethodDeepPicker.SelectedIndex];
                string contacttype = typeDeepPicker.Items[typeDeepPicker.SelectedIndex];
                bool results = await DisplayAlert("Summary", "Message: " + message + "\nContact Type: " + contacttype + "\nCommunication Preference: " + commtype + "\nImages Count: " + files.Count + "\n\nWould you like to send this?", "Yes", "No");
                    if (results)
                    {
                        List<DictionaryValue> values = new List<DictionaryValue>();
                        // Image numbering starts at 1 and follows the order of files.
                        var i = 1;
                        foreach (Plugin.Media.Abstractions.MediaFile file in files)
                        {

                            // Each photo is read fully into memory before being encoded, so large
                            // photos make the payload grow by about a third over their byte size.
                            using(System.IO.MemoryStream ms = new System.IO.MemoryStream())
                            {
                                using (var stream = file.GetStream())
                                {
                                    stream.CopyTo(ms);
                                }

                                // Convert byte[] to Base64 String
                                string base64String = Convert.ToBase64String(ms.ToArray());


                                // For the second photo the pair is Name "Image2" with the value
                                // "%!Image2!%" + Base64 + "%!egamI2!%". The end tag is "Image"
                                // reversed followed by the same number.
                                var startTag = "%!Image" + i + "!%";
                                var endTag = "%!egamI" + i + "!%";
                                string value = startTag + base64String + endTag;

                                values.Add(new DictionaryValue { Name = "Image" + i, Value = value });
                                i++;

                            }
                        }
                        values.Add(new DictionaryValue { Name = "Message", Value = message });
                        values.Add(new DictionaryValue { Name = "ContactType", Value = contacttype });
                        values.Add(new DictionaryValue { Name = "CommunicationType", Value = commtype });
                        // If no location was fetched, both coordinates are sent as 0. They use the
                        // invariant number format, a decimal point on every device.
                        values.Add(new DictionaryValue { Name = "LocationLongitude", Value = longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) });
                        values.Add(new DictionaryValue { Name = "LocationLatitude", Value = latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) });

                        // Falls back to "Rents" when the configured rents caption is empty. A
                        // category whose displayName equals the caption selects the Rents
                        // workflow, and every other category selects Generic.
                        string rentsCaption = "Rents";
                        if (!string.IsNullOrEmpty(SmartTenancy.Configuration.Settings.Configuration.rentsMenuItem.caption))
                        {
                            rentsCaption = SmartTenancy.Configuration.Settings.Configuration.rentsMenuItem.caption;
                        }
                        WorkflowType workflowType;
                        if (typeDeepPicker.Items[typeDeepPicker.SelectedIndex] == rentsCaption)
                        {
                            workflowType = WorkflowType.Rents;
                        }
                        else
                        {
                            workflowType = WorkflowType.Generic;
                        }
                        
                        // When CheckForInternet returns false, no request is made here, so no
                        // completion arrives and the page stays open.
                        if (App.Current.CheckForInternet())
                        {
                            Service.CmgrWebService.WebService.TriggerWorkflowAsync(SmartTenancy.Configuration.Settings.ParticipantId, workflowType, values.ToArray());

                        }
                }
            }
        }
        /// <summary>
        /// Offers camera or gallery while fewer than three thumbnails exist. The IsBusy check on
        /// the main page, reset in OnAppearing, gates this handler as it does the send.
        /// </summary>
        async void ImageDeepButtonClicked(object sender, EventArgs e)
        {
            if (!App.Current.MainPage.IsBusy)
            {
                if (images.Count < 3)
                {
                    // Any result that matches no case does nothing.
                    string action = await DisplayActionSheet("Select Image", "Cancel", null, "Camera", "Gallery");

                    switch (action)
                    {
                        case "Camera":
                            await TakePicture();
                            break;
                        case "Gallery":
                            await SelectPicture();
                            break;
                        case "Cancel":

                            break;
                    }
                }
                else
                {
                    this.DisplayAlert("Image Count Limit Reached", "You can only use 3 images in your contact form, select and remove one if you have any issues", "OK");
                }
            }
        }

        /// <summary>
        /// Lets the user pick an existing photo and adds it to files together with a 70 by 70
        /// removable thumbnail.
        /// </summary>
        async Task SelectPicture()
        {
            Plugin.Media.Abstractions.MediaFile file;
            // The media plugin is initialized before its capability flags are read.
            await Plugin.Media.CrossMedia.Current.Initialize();

            if (!Plugin.Media.CrossMedia.Current.IsPickPhotoSupported)
            {
                await this.DisplayAlert("No Gallery", "Cannot Select an image", "OK");
                return;
            }

            file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync();

            // A null file, as on a cancelled pick, ends here with nothing added.
            if (file == null)
                return;

            // StyleId carries the file path, which OnTapImage uses to find the matching MediaFile
            // when the thumbnail is removed.
            FFImageLoading.Forms.CachedImage image = new FFImageLoading.Forms.CachedImage()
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
                ErrorPlaceholder = "error.png"
            };
            // The factory opens a new stream from the file on each load, so the file must stay
            // undisposed while the thumbnail may still load.
            image.Source = ImageSource.FromStream(() => { return file.GetStream(); });

            // add tap recognizer
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += OnTapImage;
            image.GestureRecognizers.Add(tapGestureRecognizer);

            // The thumbnail and file are added to their lists together, which keeps images and
            // files the same length.
            imageslayout.Children.Add(image);
            images.Add(image);
            files.Add(file);

        }
        /// <summary>
        /// Resets the main page's IsBusy each time the page shows, which re-enables the image and
        /// send handlers that check it.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler is attached to the shared web service only while the page shows. Any
            // TriggerWorkflow completion it receives pops the current navigation page.
            Service.CmgrWebService.WebService.TriggerWorkflowCompleted += TriggerWorkflowReturned;
            Device.BeginInvokeOnMainThread(()=> {
                App.Current.MainPage.IsBusy = false;
            });
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Detaching here keeps completions that arrive after the page has gone from reaching
            // this page's handler.
            Service.CmgrWebService.WebService.TriggerWorkflowCompleted -= TriggerWorkflowReturned;
        }
        /// <summary>
        /// After confirmation, removes the tapped thumbnail from the layout and from images, then
        /// drops the file whose Path equals the thumbnail's StyleId.
        /// </summary>
        private async void OnTapImage(object sender, EventArgs e)
        {
            bool answer = await this.DisplayAlert("Remove Image", "Would you like to remove this image?", "Yes", "No");
            if (answer)
            {
                var el = (FFImageLoading.Forms.CachedImage)sender;
                imageslayout.Children.Remove(el);
                images.Remove(el);
                Plugin.Media.Abstractions.MediaFile toRemove = null;
                // The loop does not stop early, so if two files share a path, the last one in the
                // list is the one removed.
                foreach (Plugin.Media.Abstractions.MediaFile file in files)
                {
                    if (file.Path == el.StyleId)
                    {
                        toRemove = file;
                    }
                }
                if (toRemove != null)
                {
                    files.Remove(toRemove);
                }
            }
        }



        /// <summary>
        /// Takes a new photo with the camera and adds it like SelectPicture does. The GUID file
        /// name gives each shot a distinct path, which keeps the StyleId match in OnTapImage to a
        /// single file.
        /// </summary>
        async System.Threading.Tasks.Task TakePicture()
        {
            Plugin.Media.Abstractions.MediaFile file;


            await Plugin.Media.CrossMedia.Current.Initialize();

            // Both the camera's presence and photo support are required, otherwise the user is
            // told and nothing is added.
            if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
            {
                await this.DisplayAlert("No Camera", "Camera is unavailable.", "OK");
                return;
            }

            file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                Directory = "Ixvirio",
                Name = Guid.NewGuid().ToString() + ".jpg"

            });

            // A null file, as when the camera is dismissed without a shot, adds nothing.
            if (file == null)
                return;
            FFImageLoading.Forms.CachedImage image = new FFImageLoading.Forms.CachedImage()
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
                ErrorPlaceholder = "error.png"
            };
            image.Source = ImageSource.FromStream(() => { return file.GetStream(); });

            // add tap recognizer
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += OnTapImage;
            image.GestureRecognizers.Add(tapGestureRecognizer);

            imageslayout.Children.Add(image);
            images.Add(image);
            files.Add(file);
        }
    }
}
