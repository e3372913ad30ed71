/*
 * Shows a participant's contact log entries in a grid, narrowed by a date range and by search
 * text, with buttons to open the selected entry or add a new one. Each time the page appears, and
 * on a date change while the main page is not busy, all entries for Settings.ParticipantId are
 * requested from the web service. The completion handler keeps them in Logs, and SetContactLogs
 * filters them by the pickers' days into list. A submitted search then filters list, not Logs,
 * into currentsearchlist, while the shared searchText also drives cell highlighting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvirio.Cmgr.Logging;
using DevExpress.Mobile.DataGrid;
using Plugin.Geolocator;
using Xamarin.Forms;
using SmartTenancy.CustomRenderer;
using SmartTenancy.Configuration;


namespace SmartTenancy
{
    public class ContactLogsPage : ContentPage
    {
        StackLayout stack;
        GridControl grid;
        String searchText;
        DeepDatePicker startDatePicker;
        DeepDatePicker endDatePicker;
        DeepButton viewContactBtn;
        /// <summary>
        /// Every entry from the last successful web service result, before any date filter.
        /// </summary>
        ContactLogEntry[] Logs;
        /// <summary>
        /// Set when the add page is pushed so a second tap cannot push another; cleared in
        /// OnAppearing.
        /// </summary>
        Boolean AddClicked = false;

        /// <summary>
        /// Entries inside the current date range; searches filter this list, and clearing the
        /// search text puts it back in the grid.
        /// </summary>
        List<ContactLogEntry> list = new List<ContactLogEntry>();
        /// <summary>
        /// Rows most recently handed to the grid by either the date filter or a search.
        /// </summary>
        List<ContactLogEntry> currentsearchlist;
        public ContactLogsPage()
        {


            Title = "Contact's Logs";

            var searchStack = new StackLayout { Orientation = StackOrientation.Vertical };

            this.stack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            ScrollView scroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = stack
            };

            var BtnStack = new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.EndAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(5, 0, 5, 5) };

            Content = new StackLayout
            {
                Children = {
                    searchStack,
                    scroll,
                    BtnStack
                },

                BackgroundColor = Color.FromHex("#333333")
            };

            SearchBar bar = new SearchBar();
            bar.TextChanged += SearchTextChanged;
            bar.SearchButtonPressed += SearchComplete;
            searchStack.Children.Add(bar);

            var datepickerStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };

            // Both pickers stay disabled until SetContactLogs has shown the first result, so no
            // date change can start a request before the page has loaded; the range starts 30 days
            // back.
            startDatePicker = new DeepDatePicker()
            {
                IsEnabled = false,
                Margin = new Thickness(5, 5, 5, 5),
                Date = DateTime.Now.AddDays(-30),

            };
            startDatePicker.DateSelected += DateChanged;
            startDatePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
            datepickerStack.Children.Add(startDatePicker);

            datepickerStack.Children.Add(new DeepLabel() { Text = " To ", Margin = new Thickness(0, 15, 0, 0) });


            endDatePicker = new DeepDatePicker()
            {

                IsEnabled = false,
                Date = DateTime.Now,
                Margin = new Thickness(5, 5, 5, 5)
            };
            endDatePicker.DateSelected += DateChanged;
            endDatePicker.HorizontalOptions = LayoutOptions.FillAndExpand;

            datepickerStack.Children.Add(endDatePicker);
             searchStack.Children.Add(datepickerStack);

             grid = new GridControl();

            grid.AllowDeleteRows = false;
           
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            grid.VerticalOptions = LayoutOptions.FillAndExpand;

            // Runs as cells are drawn and highlights text that matches the search.
            grid.CustomizeCell += OnCustomizeCell;
            grid.SelectionChanged += OnSelectionChanged;
            grid.AllowEditRows = false;

            grid.Columns.Add (new TextColumn{ FieldName = "time", Caption = "Time" });
            grid.Columns.Add (new TextColumn{ FieldName = "user_context", Caption = "UserContext" });
            grid.Columns.Add (new TextColumn{ FieldName = "summary", Caption = "Summary" });
            grid.Columns.Add (new TextColumn{ FieldName = "author", Caption = "Author" });

            stack.Children.Add(grid);

            viewContactBtn = new DeepButton();
            viewContactBtn.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(DeepButton));
            viewContactBtn.Text = "  View Contact Log Entry  ";
            viewContactBtn.Clicked += ViewContactBtnClicked;
            viewContactBtn.VerticalOptions = LayoutOptions.CenterAndExpand;
            viewContactBtn.HorizontalOptions = LayoutOptions.FillAndExpand;
            BtnStack.Children.Add(viewContactBtn);

            var AddContactBtn = new DeepButton();
            AddContactBtn.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(DeepButton));
            AddContactBtn.Text = "  Add Contact Log Entry  ";
             AddContactBtn.Clicked += AddBtnClicked;
            AddContactBtn.VerticalOptions = LayoutOptions.CenterAndExpand;
            AddContactBtn.HorizontalOptions = LayoutOptions.FillAndExpand;
            BtnStack.Children.Add(AddContactBtn);

            // The handler is attached once per page instance, and each request started from
            // OnAppearing or DateChanged ends in ContactLogsReturned.
            Service.CmgrWebService.WebService.GetAllContactLogEntriesCompleted += ContactLogsReturned;
        }

        private void ContactLogsReturned(object sender, GetAllContactLogEntriesCompletedEventArgs e)
        {

            // On a failed call the error is reported and Logs, the grid and the pickers are left
            // as they were, so after a failed first load the pickers stay disabled.
            if (e.Error != null)
            {
                App.Current.WebServiceError();
                return;
            }

            Logs = e.Result;
            // The picker dates are midnight, so the current time of day is added to both ends.
            SetContactLogs(startDatePicker.Date + DateTime.Now.TimeOfDay, endDatePicker.Date + DateTime.Now.TimeOfDay);

        }

        private void DateChanged(object sender, DateChangedEventArgs e)
        {
            if (!App.Current.MainPage.IsBusy && App.Current.CheckForInternet())
            {
                Service.CmgrWebService.WebService.GetAllContactLogEntriesAsync(Settings.ParticipantId);
            }



        }


        private void SetContactLogs(DateTime start, DateTime end)
        {
            currentsearchlist = new List<ContactLogEntry>();

            // The calendar dates are compared, so an entry made on any day from the start date to
            // the end date is kept.
            foreach (ContactLogEntry entry in Logs)
            {
                // Example: if the current time is 14:00, start is 14:00 on the first day, yet an
                // entry at 09:00 that day still passes because both sides are cut to their date.
                if ((start.Date <= entry.time.Date) && (entry.time.Date <= end.Date))
                {
                    currentsearchlist.Add(entry);
                }

            }
            // list now holds the date range result, so a later search only looks within these days
            // and any earlier search result in the grid is replaced.
            list = currentsearchlist;
            // Grid, picker and busy-state changes are posted to the main thread; a row handle of
            // -1 leaves no row selected after the reload.
            Device.BeginInvokeOnMainThread(() =>
            {

                grid.ItemsSource = currentsearchlist;
                grid.SelectedRowHandle = -1;
                startDatePicker.IsEnabled = endDatePicker.IsEnabled = true;
                App.Current.MainPage.IsBusy = false;
            });
        }

            
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The guard is cleared so the add button works again whenever the page shows, then
            // entries are reloaded; unlike DateChanged this does not check IsBusy.
            AddClicked = false;
            if (App.Current.CheckForInternet())
            {
                Service.CmgrWebService.WebService.GetAllContactLogEntriesAsync(Settings.ParticipantId);
            }
        }

        private void AddBtnClicked(object sender, EventArgs e)
        {
            // Ignored while the main page is busy, or once an add page has been pushed and this
            // page has not yet reappeared.
            if (!App.Current.MainPage.IsBusy && !AddClicked)
            {
                AddClicked = true;
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PushModalAsync(new NavigationPage(new AddContactPage()));
                });
            }
        }

        private void ViewContactBtnClicked(object sender, EventArgs e)
        {
            if (!App.Current.MainPage.IsBusy)
            {
               
                ContactLogEntry log = grid.SelectedDataObject as ContactLogEntry;
                // Nothing opens when no row is selected, when the selected item is not a
                // ContactLogEntry, or when its id is Guid.Empty.
                if (log != null && log.id != Guid.Empty)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PushModalAsync(new NavigationPage(new ContactLogPage(log)));
                    });
                }


            }

        }
        void OnSelectionChanged(object sender, RowEventArgs e)
        {
            // Any handle from 0 up enables the view button; the -1 set after each reload or search
            // disables it.
            if (grid.SelectedRowHandle >= 0)
            {
                viewContactBtn.IsEnabled = true;
                return;
            }
            viewContactBtn.IsEnabled = false;
        }

        private void SearchComplete(object sender, EventArgs e)
        {
            var bar = (SearchBar)sender;
            searchText = bar.Text;

            currentsearchlist = new List<ContactLogEntry>();
            // Only list is searched, so entries outside the chosen dates never match. The test is
            // a case-insensitive substring match on author, description, user_context or summary;
            // description has no grid column, so a row can match on text that is not shown.
            foreach (ContactLogEntry log in list)
            {
                // A field left empty (null) matches as empty text. The search text comes from the
                // bar, so it must be set when the search is submitted.
                if ((log.author ?? "").ToUpper().Contains(searchText.ToUpper()) ||
                    (log.description ?? "").ToUpper().Contains(searchText.ToUpper()) ||
                    (log.user_context ?? "").ToUpper().Contains(searchText.ToUpper()) ||
                 (log.summary ?? "").ToUpper().Contains(searchText.ToUpper()))
                {
                    currentsearchlist.Add(log);

                }
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                grid.ItemsSource = currentsearchlist;
                // Repainting makes OnCustomizeCell apply the highlight for the submitted text.
                grid.Redraw(false);
                grid.SelectedRowHandle = -1;


            });
        }

        void OnCustomizeCell(CustomizeCellEventArgs e)
        {
            // With no search text every cell keeps the grid's default colours.
            if (string.IsNullOrEmpty(searchText))
            {
                return;
            }



            // Case is ignored by upper-casing both sides, so the search text "call" highlights a
            // cell showing "Phone Call". Selected cells keep the selection colours, and Handled
            // makes the grid use the colours set here.
            if (e.DisplayText.ToUpper().Contains(searchText.ToUpper()) && !e.IsSelected)
            {
                e.BackgroundColor = DevExpress.Mobile.DataGrid.Theme.ThemeManager.Theme.CellCustomizer.HighlightColor;
                e.ForeColor = Color.Black;
                e.Handled = true;
            }

        }

        void SearchTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            var bar = (SearchBar)sender;
            searchText = bar.Text;
            grid.SelectedRowHandle = -1;

            Device.BeginInvokeOnMainThread(() =>
            {
                // Typing only changes the highlighting, since rows are filtered when the search is
                // submitted; clearing the text puts the whole date-filtered list back in the grid.
                if (string.IsNullOrEmpty(searchText))
                {
                    grid.ItemsSource = list;
                }
                grid.Redraw(false);


            });
        }
    }
}
