/*
 * Lists the documents assigned to the current participant and saves a chosen one to the device. On
 * appearance the page reattaches its two completion handlers to the shared service client and
 * requests the document list, without data, for Settings.ParticipantId. DocumentsReturned rebuilds
 * the rows, each with a Download button whose StyleId holds the document's Id. A tap asks for
 * confirmation, sets the main page busy and requests the full document by that Id.
 * DownloadCompleted passes the file name and bytes to the platform ISaveAndLoadDocument service,
 * reports the outcome and clears the busy flag.
 */
using SmartTenancy.Configuration;
using SmartTenancy.CustomRenderer;
using SmartTenancy.Interfaces;
using SmartTenancy.Service.CmgrWebService;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace SmartTenancy
{
    public class DocumentsPage : ContentPage
    {
        StackLayout stack;
        /// <summary>
        /// Replaced as a whole by each listing; it is public, so other code can read the last
        /// result.
        /// </summary>
        public List<CmgrWcfService.Document> documents = new List<CmgrWcfService.Document>();
        public DocumentsPage()
        {
            var titleStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            stack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            ScrollView scroller = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = stack
            };
            var layout = new StackLayout { Children = { titleStack, scroller } };
            layout.BackgroundColor = Color.FromHex("#333333");
            Content = layout;
            titleStack.Children.Add(new DeepLabel()
            {
                Text = "Documents:",
                FontSize = 20,
                TextColor = Color.White,
                Margin = new Thickness(10, 0, 0, 0)
            });
            // Handlers go on the shared static client, so they stay attached until OnDisappearing
            // removes them; OnAppearing attaches them again.
            Service.CmgrWebService.WebService.GetDocumentWithoutDataCompleted += DocumentsReturned;
            Service.CmgrWebService.WebService.DownloadDocumentCompleted += DownloadCompleted;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Removed first, so the constructor's handlers are not attached twice.
            Service.CmgrWebService.WebService.GetDocumentWithoutDataCompleted -= DocumentsReturned;
            Service.CmgrWebService.WebService.DownloadDocumentCompleted -= DownloadCompleted;
            Service.CmgrWebService.WebService.GetDocumentWithoutDataCompleted += DocumentsReturned;
            Service.CmgrWebService.WebService.DownloadDocumentCompleted += DownloadCompleted;
            if (App.Current.CheckForInternet())
            {
                // The list only loads when a connection check passes; each listing replaces the
                // rows of the one before.
                Service.CmgrWebService.WebService.GetDocumentWithoutDataAsync(Settings.ParticipantId);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Service.CmgrWebService.WebService.GetDocumentWithoutDataCompleted -= DocumentsReturned;
            Service.CmgrWebService.WebService.DownloadDocumentCompleted -= DownloadCompleted;
        }

        void DocumentsReturned(object sender, GetDocumentWithoutDataCompletedEventArgs e)
        {
                // On a service error no rows change and the busy flag is left as it was.
                if (e.Error != null)
                {
                    App.Current.WebServiceError();
                    return;
                }
                // Copying into a new list means an empty or null result shows the "no documents"
                // message rather than a blank page.
                documents = new List<CmgrWcfService.Document>(e.Result ?? new CmgrWcfService.Document[0]);
                stack.Children.Clear();
                if (documents == null || documents.Count == 0)
                {
                    stack.Children.Add(new DeepLabel()
                    {
                        Text = "You currently dont have any documents assigned to you." 
                    }
                 );
                }
                else
                {
                    foreach (var document in documents)
                    {
                        // Each row is a horizontal pair: the file name label, pushed to the start,
                        // and the Download button, pushed to the end with a fixed width of 150.
                        StackLayout layout = new StackLayout();
                        layout.Orientation = StackOrientation.Horizontal;

                        DeepButton button = new DeepButton();
                        button.Clicked += DownloadDeepButtonClicked;
                        // StyleId carries the Id as text so the shared click handler can rebuild
                        // the Guid from it with new Guid.
                        button.StyleId = document.Id.ToString();
                        button.Text = "Download";
                        button.TextColor = Color.Black;
                        button.WidthRequest = 150;
                        button.Margin = new Thickness(2, 2, 2, 2);
                        button.HorizontalOptions = LayoutOptions.EndAndExpand;

                        // The displayed name is Filename and Extension joined with nothing
                        // between, e.g. Filename "report" and Extension ".pdf" show as report.pdf.
                        layout.Children.Add(new DeepLabel() { Text = document.Filename + document.Extension, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(10, 0, 0, 0) });
                        layout.Children.Add(button);


                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // A one-pixel grey divider goes before every row except the first,
                            // because Clear ran before these queued updates; with three documents
                            // the stack ends as row, line, row, line, row.
                            if (stack.Children.Count >= 1)
                            {
                                stack.Children.Add(new BoxView
                                {
                                    Color = Color.Gray,
                                    HeightRequest = 1,
                                    MinimumHeightRequest = 1
                                });
                            }
                            stack.Children.Add(layout);
                        });
                    }
                }
                // Queued after the row updates, so busy is cleared once the rows are in place;
                // this also ends the busy state when there are no documents.
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.Current.MainPage.IsBusy = false;
                });
        }

        async void DownloadDeepButtonClicked(object sender, EventArgs e)
        {
            // While a download runs, the busy flag makes further taps do nothing until
            // DownloadCompleted clears it.
            if (!App.Current.MainPage.IsBusy)
            {
                bool answer = await DisplayAlert("Download", "Would you like to download this file?", "Yes", "No");
                if (answer)
                {
                    var button = (DeepButton)sender;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        App.Current.MainPage.IsBusy = true;
                    });
                    if (App.Current.CheckForInternet())
                    {
                        Service.CmgrWebService.WebService.DownloadDocumentAsync(new Guid(button.StyleId));
                    }
                }
            }
        }

        void DownloadCompleted(object sender, DownloadDocumentCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                App.Current.WebServiceError();
                return;
            }
            var document = e.Result;
            // A null result saves nothing and shows no alert, but busy is still cleared below.
            if (document != null)
            {
                // SaveDocument reports whether the write worked; the name passed is the same
                // Filename plus Extension shown in the list.
                if (DependencyService.Get<ISaveAndLoadDocument>().SaveDocument(document.Filename + document.Extension, document.Data))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DisplayAlert("Download", "Download Complete", "OK");
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DisplayAlert("Download", "Download Failed", "OK");
                    });
                }
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                App.Current.MainPage.IsBusy = false;
            });
        }
    }
}
