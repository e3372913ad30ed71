/*
 * Lets a tenant mark the repair slots they are free for, one week at a time, by toggling buttons
 * whose keys are kept in the calling page's AvailabilityText. The constructor builds a fixed
 * header with a week picker, a scrolling slot area and a footer button, fills the picker with week
 * keys from the configured repairTimes, then selects the first week so that WeekChanged draws it.
 * WeekChanged rebuilds the slot area from scratch on every pick and colours each slot by whether
 * its key is already in AvailabilityText. BtnChecked adds or removes one key per tap, so choices
 * outlive week changes because they live on the calling page, and ReturnTime only closes the modal
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SmartTenancy.CustomRenderer;
using Ixvirio.Cmgr.Configuration;

namespace SmartTenancy
{
    public class RepairTimeChooserPage : ContentPage
    {
        /// <summary>
        /// Slot area inside the scroll view; WeekChanged clears and refills it each time a week is
        /// picked.
        /// </summary>
        StackLayout stack;
        /// <summary>
        /// Holds one week key per qualifying repairTimes entry; the selected item is what
        /// WeekChanged compares each entry's week key against.
        /// </summary>
        DeepPicker weekSelectorPicker;
        /// <summary>
        /// Page that opened this one; its AvailabilityText holds the chosen slot keys and is read
        /// when slots are drawn and changed by every slot tap.
        /// </summary>
        RepairContactUsPage FromPage;
        /// <summary>
        /// Week keys passed over so far in the current WeekChanged run, used so each week is drawn
        /// once.
        /// </summary>
        List<string> dates = new List<string>();
        /// <summary>
        /// The job type whose slots are drawn, or null when no week matched it and the weeks of
        /// every job type are offered.
        /// </summary>
        string jobtype;

        /// <summary>
        /// Header, scroll view and footer sit in one root stack, so the instructions, picker and
        /// return button stay in place while only the slot list scrolls.
        /// </summary>
        public RepairTimeChooserPage(RepairContactUsPage frompage, string jobtype)
        {
            this.FromPage = frompage;
            this.jobtype = jobtype;
            var headerStack = new StackLayout() { Orientation = StackOrientation.Vertical };
            stack = new StackLayout() { VerticalOptions = LayoutOptions.FillAndExpand };
            ScrollView scrollview = new ScrollView() { VerticalOptions = LayoutOptions.FillAndExpand, Content = stack };
            var footerStack = new StackLayout();

            var rootStack = new StackLayout();
            rootStack.Children.Add(headerStack);
            rootStack.Children.Add(scrollview);
            rootStack.Children.Add(footerStack);
            rootStack.BackgroundColor = Color.FromHex("#333333");

            this.Content = rootStack;

            headerStack.Children.Add(new DeepLabel
            {
                Text = "These times represent the times that you are available for a repair. Selecting these times does not book an appointment, confirmation of a booking will be sent to you later.",
                FontSize = 16,
                TextColor = Color.White,
                Margin = new Thickness(5, 5, 0, 0)
            });

            headerStack.Children.Add(new DeepLabel { Text = "Week Beginning: ", FontSize = 18, TextColor = Color.White, Margin = new Thickness(5, 5, 0, 0), WidthRequest = 150 });
            weekSelectorPicker = new DeepPicker { HorizontalOptions = LayoutOptions.FillAndExpand };
            weekSelectorPicker.Margin = new Thickness(0, 5, 5, 0);

            weekSelectorPicker.SelectedIndexChanged += WeekChanged;

            // A week key is the first ten characters of the date's ToString, which follows the
            // current culture; where the date part prints in ten characters before the time, only
            // the date remains. Every key in this page is built with the same expression, so
            // picker items and entry keys compare equal. A culture whose whole string is shorter
            // than ten characters makes Substring throw.
            foreach (var repairtime in Configuration.Settings.Configuration.repairMenuItem.repairTimes)
            {
                if(repairtime.jobType == jobtype)
                    weekSelectorPicker.Items.Add(repairtime.weekCommencing.Date.ToString().Substring(0, 10));
            }

            // When no entry carries this job type, weeks of every job type are offered instead,
            // limited by start date. TimeSpan.Days truncates toward zero, so a week starting 15.9
            // days ahead gives 15 and is listed, one 20 days ahead is not, and weeks already begun
            // give a negative count and are listed.
            if (weekSelectorPicker.Items.Count <= 0)
            {
                // Clearing the stored job type makes WeekChanged accept entries of any job type,
                // matching the weeks just listed.
                this.jobtype = null;
                foreach (var repairtime in Configuration.Settings.Configuration.repairMenuItem.repairTimes)
                {
                    if ((repairtime.weekCommencing - DateTime.Now).Days <= 15)
                        weekSelectorPicker.Items.Add(repairtime.weekCommencing.Date.ToString().Substring(0, 10));
                }
            }
            // WeekChanged is attached above, so moving the selection from its initial -1 to the
            // first item fires it and draws that week before the page is shown.
            weekSelectorPicker.SelectedIndex = 0;
            headerStack.Children.Add(weekSelectorPicker);

            var backbtn = new DeepButton();
            backbtn.Clicked += ReturnTime;
            backbtn.Margin = new Thickness(5, 0, 5, 5);
            backbtn.Text = "Return Selected Times";
            backbtn.HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill };
            footerStack.Children.Add(backbtn);
        }

        private void WeekChanged(object sender, EventArgs e)
        {
            // A fresh list and an emptied slot area on each call, so nothing drawn for the
            // previously picked week remains.
            dates = new List<string>();
            stack.Children.Clear();
            foreach (var repairtime in Configuration.Settings.Configuration.repairMenuItem.repairTimes)
            {
                // Entries of another job type are skipped, and their weeks not recorded.
                if (jobtype != null && repairtime.jobType != jobtype)
                    continue;
                // The picked item is cut to ten characters again; items were built the same way,
                // so this leaves them unchanged and the comparison is key against key.
                if (repairtime.weekCommencing.Date.ToString().Substring(0, 10) == weekSelectorPicker.Items[weekSelectorPicker.SelectedIndex].ToString().Substring(0, 10))
                {
                    // If the same week start appears in more than one repairTimes entry of the job
                    // type, only the first is drawn. The key is recorded at the end of each such
                    // iteration, whether it matched or not.
                    if (!dates.Contains(repairtime.weekCommencing.Date.ToString().Substring(0, 10)))
                    {
                        // Each day gets a heading, one toggle button per configured time, then a
                        // one-unit grey separator. The seven day blocks differ only in the day
                        // name, the day's times list and the days added to the week start for the
                        // heading.
                        stack.Children.Add(new DeepLabel { Text = "Monday - " + repairtime.weekCommencing.Date, FontSize = 18 });
                        foreach (var time in repairtime.monday.times)
                        {
                            var button = new DeepButton();
                            button.Clicked += BtnChecked;
                            button.Margin = new Thickness(5, 0, 5, 0);
                            // The slot key joins the day name, the week's start key rather than
                            // the day's own date, two spaces, and the start and end times of day.
                            // A Monday slot from nine to twelve gives "Monday - " + week key + "
                            // 09:00:00 - 12:00:00". BtnChecked stores exactly this string and
                            // AvailabilityText is searched for it, so changing the format leaves
                            // earlier choices unmatched.
                            button.StyleId = "Monday - " + repairtime.weekCommencing.Date.ToString().Substring(0, 10) + "  " + time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();

                            // A key already in AvailabilityText starts black with white text, so
                            // slots chosen earlier, in another week or on an earlier visit to this
                            // page, show as chosen; all others start grey with black text.
                            if (FromPage.AvailabilityText.Contains(button.StyleId))
                            {
                                button.BackgroundColor = Color.Black;
                                button.TextColor = Color.White;
                            }
                            else
                            {
                                button.BackgroundColor = Color.Gray;
                                button.TextColor = Color.Black;
                            }
                            button.Text = time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();
                            button.HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill };

                            stack.Children.Add(button);
                        }
                        stack.Children.Add(new BoxView { HeightRequest = 1, MinimumHeightRequest = 1, Color = Color.Gray });

                        stack.Children.Add(new DeepLabel { Text = "Tuesday - " + repairtime.weekCommencing.Date.AddDays(1).Date.ToString().Substring(0, 10), FontSize = 18 });
                        foreach (var time in repairtime.tuesday.times)
                        {
                            var button = new DeepButton();
                            button.Clicked += BtnChecked;
                            button.Margin = new Thickness(5, 0, 5, 0);
                            // Tuesday's key still carries the week start date; the day name alone
                            // tells it apart from a Monday slot at the same times, and the same
                            // holds for the later days.
                            button.StyleId = "Tuesday - " + repairtime.weekCommencing.Date.ToString().Substring(0, 10) + "  " + time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();

                            if (FromPage.AvailabilityText.Contains(button.StyleId))
                            {
                                button.BackgroundColor = Color.Black;
                                button.TextColor = Color.White;
                            }
                            else
                            {
                                button.BackgroundColor = Color.Gray;
                                button.TextColor = Color.Black;
                            }
                            button.Text = time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();
                            button.HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill };

                            stack.Children.Add(button);
                        }
                        stack.Children.Add(new BoxView { HeightRequest = 1, MinimumHeightRequest = 1, Color = Color.Gray });

                        stack.Children.Add(new DeepLabel { Text = "Wednesday - " + repairtime.weekCommencing.Date.AddDays(2).Date.ToString(), FontSize = 18 });
                        foreach (var time in repairtime.wednesday.times)
                        {
                            var button = new DeepButton();
                            button.Clicked += BtnChecked;
                            button.Margin = new Thickness(5, 0, 5, 0);
                            button.StyleId = "Wednesday - " + repairtime.weekCommencing.Date.ToString().Substring(0, 10) + "  " + time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();

                            if (FromPage.AvailabilityText.Contains(button.StyleId))
                            {
                                button.BackgroundColor = Color.Black;
                                button.TextColor = Color.White;
                            }
                            else
                            {
                                button.BackgroundColor = Color.Gray;
                                button.TextColor = Color.Black;
                            }
                            button.Text = time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();
                            button.HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill };

                            stack.Children.Add(button);
                        }
                        stack.Children.Add(new BoxView { HeightRequest = 1, MinimumHeightRequest = 1, Color = Color.Gray });

                        stack.Children.Add(new DeepLabel { Text = "Thursday - " + repairtime.weekCommencing.Date.AddDays(3).Date.ToString(), FontSize = 18 });
                        foreach (var time in repairtime.thursday.times)
                        {
                            var button = new DeepButton();
                            button.Clicked += BtnChecked;
                            button.Margin = new Thickness(5, 0, 5, 0);
                            button.StyleId = "Thursday - " + repairtime.weekCommencing.Date.ToString().Substring(0, 10) + "  " + time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();

                            if (FromPage.AvailabilityText.Contains(button.StyleId))
                            {
                                button.BackgroundColor = Color.Black;
                                button.TextColor = Color.White;
                            }
                            else
                            {
                                button.BackgroundColor = Color.Gray;
                                button.TextColor = Color.Black;
                            }
                            button.Text = time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();
                            button.HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill };

                            stack.Children.Add(button);
                        }
                        stack.Children.Add(new BoxView { HeightRequest = 1, MinimumHeightRequest = 1, Color = Color.Gray });

                        stack.Children.Add(new DeepLabel { Text = "Friday - " + repairtime.weekCommencing.Date.AddDays(4).Date.ToString(), FontSize = 18 });
                        foreach (var time in repairtime.friday.times)
                        {
                            var button = new DeepButton();
                            button.Clicked += BtnChecked;
                            button.Margin = new Thickness(5, 0, 5, 0);
                            button.StyleId = "Friday - " + repairtime.weekCommencing.Date.ToString().Substring(0, 10) + "  " + time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();

                            if (FromPage.AvailabilityText.Contains(button.StyleId))
                            {
                                button.BackgroundColor = Color.Black;
                                button.TextColor = Color.White;
                            }
                            else
                            {
                                button.BackgroundColor = Color.Gray;
                                button.TextColor = Color.Black;
                            }
                            button.Text = time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();
                            button.HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill };

                            stack.Children.Add(button);
                        }
                        stack.Children.Add(new BoxView { HeightRequest = 1, MinimumHeightRequest = 1, Color = Color.Gray });

                        stack.Children.Add(new DeepLabel { Text = "Saturaday - " + repairtime.weekCommencing.Date.AddDays(5).Date.ToString(), FontSize = 18 });
                        foreach (var time in repairtime.saturday.times)
                        {
                            var button = new DeepButton();
                            button.Clicked += BtnChecked;
                            button.Margin = new Thickness(5, 0, 5, 0);
                            // The day name in this key is spelled exactly as written here and in
                            // the heading, and stored keys contain it that way; a changed spelling
                            // would no longer match keys already in AvailabilityText.
                            button.StyleId = "Saturaday - " + repairtime.weekCommencing.Date.ToString().Substring(0, 10) + "  " + time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();

                            if (FromPage.AvailabilityText.Contains(button.StyleId))
                            {

                                button.BackgroundColor = Color.Black;
                                button.TextColor = Color.White;
                            }
                            else
                            {
                                button.BackgroundColor = Color.Gray;
                                button.TextColor = Color.Black;
                            }
                            button.Text = time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();
                            button.HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill };

                            stack.Children.Add(button);
                        }
                        stack.Children.Add(new BoxView { HeightRequest = 1, MinimumHeightRequest = 1, Color = Color.Gray });


                        stack.Children.Add(new DeepLabel { Text = "Sunday - " + repairtime.weekCommencing.Date.AddDays(6).Date.ToString(), FontSize = 18 });
                        foreach (var time in repairtime.sunday.times)
                        {
                            var button = new DeepButton();
                            button.Clicked += BtnChecked;
                            button.Margin = new Thickness(5, 0, 5, 0);
                            button.StyleId = "Sunday - " + repairtime.weekCommencing.Date.ToString().Substring(0, 10) + "  " + time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();

                            if (FromPage.AvailabilityText.Contains(button.StyleId))
                            {
                                button.BackgroundColor = Color.Black;
                                button.TextColor = Color.White;
                            }
                            else
                            {
                                button.BackgroundColor = Color.Gray;
                                button.TextColor = Color.Black;
                            }
                            button.Text = time.start.TimeOfDay.ToString() + " - " + time.end.TimeOfDay.ToString();
                            button.HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill };

                            stack.Children.Add(button);
                        }
                        stack.Children.Add(new BoxView { HeightRequest = 1, MinimumHeightRequest = 1, Color = Color.Gray });
                    }
                }
                dates.Add(repairtime.weekCommencing.Date.ToString().Substring(0, 10));
            }
        }

        private void BtnChecked(object sender, EventArgs e)
        {
            // The sender is cast to DeepButton, so this handler must only be attached to
            // DeepButtons; its StyleId carries the slot key built in WeekChanged.
            var button = (DeepButton)sender;
            // The toggle is queued to run on the main thread because it changes button colours and
            // the shared selection.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Tapping toggles membership: a present key is removed and its button turned grey,
                // an absent key is added and its button turned black with white text. Two taps on
                // the same slot restore both the colours and the collection.
                if (FromPage.AvailabilityText.Contains(button.StyleId))
                {
                    button.BackgroundColor = Color.Gray;
                    button.TextColor = Color.Black;
                    FromPage.AvailabilityText.Remove(button.StyleId);
                }
                else
                {
                    button.BackgroundColor = Color.Black;
                    button.TextColor = Color.White;
                    FromPage.AvailabilityText.Add(button.StyleId);
                }
                // Assigning the value back to itself goes through the setter when AvailabilityText
                // is a property, so any work that setter does runs after every toggle.
                FromPage.AvailabilityText = FromPage.AvailabilityText;
            });
        }
        /// <summary>
        /// Choices are already written to FromPage.AvailabilityText on each tap, so returning needs
        /// no copying and only closes this page.
        /// </summary>
        private void ReturnTime(object sender, EventArgs e)
        {
            DeepButton backbtn = (DeepButton)sender;
            Device.BeginInvokeOnMainThread(async () =>
            {

                // This cast throws InvalidCastException if the application's main page is not a
                // NavigationPage, and then the pop below does not happen.
                var mainPage = (NavigationPage)Application.Current.MainPage;
                // Pops the top modal page, so this page is expected to have been shown with
                // PushModalAsync.
                await Navigation.PopModalAsync();
            });
        }
    }
}
