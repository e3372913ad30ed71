/*
 * Lets the user pick one job, or several in multiselect mode, from a list passed in or fetched
 * through the app's HTTP service, then saves or updates the work through JobSelectionViewModel.
 * The constructor that is used sets which hint is shown and what happens after a save: popping the
 * page or resetting the app's main page. Init builds the view model and the controls, and then
 * sets BindingContext, which makes PopulateData fill the grid with one JobItem per visible job.
 * Taps change the selection and fade the Next button between dim and full. A volatile busy flag
 * that all handlers share makes taps and clicks return early while a save runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using WELVEBEX.ViewModel;
using WELVEBEX.DataModel;
using WELVEBEX.Controls;
using WELVEBEX.Model.Cloud.JobsResponseJsonTypes;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.Utils;
using WELVEBEX.Messages;
using WELVEBEX.Data;
using Plugin.Localization;

namespace WELVEBEX.Views.ActionPanels
{
    public class JobSelectionActionPanel : ToolsActionPanel
    {
        /// <summary>
        /// Chooses which localized hint InitializeJobSelectionPanel puts in the info panel; None
        /// clears and hides it, though none of the three constructors sets None.
        /// </summary>
        enum HintMode
        {
            None = 0,
            JobSelectionOnline,
            OverwriteDuringCrimpsUpload,
            CrimpsDownload
        }

        /// <summary>
        /// Decides what NextButton_Clicked does once SaveWork has succeeded.
        /// </summary>
        enum NextAction
        {
            PopPageFromNavigationStack = 0,
            ResetAppMainPage
        }

        Grid itemsGrid;
        SearchBar search;
        JobSelectionViewModel viewModel;
        int? _workSetID; // used when panel is used for download crimps
        Button SelectAllButton;
        /// <summary>
        /// Set by NextButton_Clicked for the length of a save; the other handlers return at once
        /// while it is true.
        /// </summary>
        volatile bool IsBussy = false;

        HintMode hintMode = HintMode.None;
        NextAction nextAction = NextAction.PopPageFromNavigationStack;

        #region Constructors

        /// <summary>
        /// Passing no jobs makes Init fetch them online; after a save this panel is popped and a
        /// CrimpsDownloadedMessage is sent.
        /// </summary>
        public JobSelectionActionPanel(bool multiselect = false)
        {
            hintMode = multiselect ? HintMode.CrimpsDownload : HintMode.JobSelectionOnline;
            nextAction = NextAction.PopPageFromNavigationStack;
            Init(null, multiselect);
        }

        /// <summary>
        /// The caller supplies the jobs, so nothing is fetched, and a successful save resets the
        /// app's main page.
        /// </summary>
        public JobSelectionActionPanel(IList<WELVEBEX.Model.Cloud.JobsResponseJsonTypes.Job> jobs, bool multiselect)
        {
            hintMode = multiselect ? HintMode.CrimpsDownload : HintMode.JobSelectionOnline;
            nextAction = NextAction.ResetAppMainPage;
            Init(jobs, multiselect);
        }

        /// <summary>
        /// The workset ID is only read when Next is clicked, so assigning it after Init has started
        /// is enough.
        /// </summary>
        public JobSelectionActionPanel(IList<WELVEBEX.Model.Cloud.JobsResponseJsonTypes.Job> jobs, int? workSetID)
        {
            App.IsGridRefreshNeeded = true;
            hintMode = HintMode.OverwriteDuringCrimpsUpload;
            nextAction = NextAction.ResetAppMainPage;
            Init(jobs, false);
            _workSetID = workSetID;
        }

        /// <summary>
        /// Loads the jobs online when none are given and then builds the UI. It runs as async void
        /// from the constructors, so the panel may show before the view model exists. On a fetch
        /// error or a failed response it shows the error, pops the panel and stops.
        /// </summary>
        async void Init(IList<WELVEBEX.Model.Cloud.JobsResponseJsonTypes.Job> jobs, bool multiselect)
        {
            IList<Job> jobList = null;
            if (jobs == null)
            {
                GetJobsResponse response = null;
                ShowProgress();
                try
                {
                    response = await App.WELVEBEXApp.HttpService.GetJobs();
                }
                catch (Exception e)
                {
                    HideProgress();
                    await MessageCenter.DispayError(e.Message);
                    // With no job list there is nothing to show, so the panel removes itself.
                    await Navigation.PopAsync();
                    return;
                }
                HideProgress();

                // All three checks must pass. A response without a job list counts as a failure
                // even when the HTTP call succeeded.
                if (response != null && response.HttpResponse.IsSuccess && response.Jobs != null)
                {
                    jobList = response.Jobs;
                    // The second OrderBy replaces the first as the primary key, so jobs end up
                    // ordered by site name, and the job name order survives only as a tie-break
                    // within one site because the LINQ sort is stable.
                    jobList = jobList.OrderBy(x => x.Name).OrderBy(x => x.Site.Name).ToList();
                }
                else
                {
                    // A null response gets the localized download error; otherwise the server's
                    // own message is shown.
                    await MessageCenter.DispayError(response != null ? response.HttpResponse.ResponseMsg : CrossLocalization.Current["alertBodyDownloadJobsError"]);
                    await Navigation.PopAsync();
                    return;
                }
            }
            else
                jobList = jobs;

            viewModel = new JobSelectionViewModel(this.Navigation, jobList, multiselect);

            InitializeJobSelectionPanel();

            // Removing the handler before adding it leaves exactly one subscription.
            BindingContextChanged -= JobSelectionActionPanel_BindingContextChanged;
            BindingContextChanged += JobSelectionActionPanel_BindingContextChanged;

            // This assignment raises BindingContextChanged, so the handler must already be
            // attached. Filling therefore waits until both the view model and itemsGrid exist.
            BindingContext = viewModel;
        }

        void JobSelectionActionPanel_BindingContextChanged(object sender, EventArgs e)
        {
            PopulateData();
        }
        #endregion

        #region Methods

        public void InitializeJobSelectionPanel()
        {
            // Clears earlier content so the new controls do not stack on top of the old ones.
            MainListPanelMiddle.Children.Clear();

            search = new SearchBar { Placeholder = string.Empty, PlaceholderColor = Color.LightGray };
            search.BackgroundColor = Color.Transparent;
            search.Margin = new Thickness(0);
            search.HeightRequest = 40;
            search.HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
            search.BindingContext = viewModel;
            // The text is bound to SearchText and the search key to SearchBoxTextChangedCommand.
            // Besides this, TextChanged filters again on every keystroke.
            search.SetBinding(SearchBar.TextProperty, "SearchText");
            search.SetBinding(SearchBar.SearchCommandProperty, "SearchBoxTextChangedCommand");

            search.TextChanged -= Search_TextChanged;
            search.TextChanged += Search_TextChanged;

            itemsGrid = new Grid();
            itemsGrid.HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
            itemsGrid.VerticalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
            itemsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Title = viewModel.PromptText;

            MainListPanelMiddle.Children.Add(search);

            // The select-all button exists only in multiselect mode, which is why every later
            // FadeTo on it is guarded by Multiselect.
            if (viewModel.Multiselect)
            {
                SelectAllButton = new Button
                {
                    Text = CrossLocalization.Current["btnSelectAllVisible"],
                    BackgroundColor = Color.FromHex("#1277B6"),
                    TextColor = Color.FromHex("#F4FAFC"),
                    BorderRadius = 1,
                    HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true)
                };

                SelectAllButton.Clicked -= SelectAllButton_Clicked;
                SelectAllButton.Clicked += SelectAllButton_Clicked;
                MainListPanelMiddle.Children.Add(SelectAllButton);
            }

            var sv = new ScrollView();
            sv.VerticalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
            sv.HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
            sv.Content = itemsGrid;
            MainListPanelMiddle.Children.Add(sv);

            if (hintMode == HintMode.JobSelectionOnline)
            {
                InfoDescriptionLabel.Text = CrossLocalization.Current["onlineJobHint"];
                InfoPanel.IsVisible = true;
            }
            else if (hintMode == HintMode.OverwriteDuringCrimpsUpload)
            {
                InfoDescriptionLabel.Text = CrossLocalization.Current["overwriteJobHint"];
                InfoPanel.IsVisible = true;
            }
            else if (hintMode == HintMode.CrimpsDownload)
            {
                InfoDescriptionLabel.Text = CrossLocalization.Current["downloadCrimpsHint"];
                InfoPanel.IsVisible = true;
            }
            else
            {
                InfoDescriptionLabel.Text = String.Empty;
                InfoPanel.IsVisible = false;
            }

            // Dimmed to show that nothing is selected yet. The button still takes clicks, and
            // NextButton_Clicked checks the selection itself.
            NextButton.Opacity = .3;

            NextButton.Clicked -= NextButton_Clicked;
            NextButton.Clicked += NextButton_Clicked;
        }

        /// <summary>
        /// SelectAllVisibleItems returns how many items it selected; Next is brightened only when
        /// that count is above zero.
        /// </summary>
        async void SelectAllButton_Clicked(object sender, EventArgs e)
        {
            if (IsBussy)
                return;

            if (viewModel.SelectAllVisibleItems() > 0)
                await NextButton.FadeTo(1);
        }

        /// <summary>
        /// Filtering reaches rows that already exist through their IsVisible binding, so the grid
        /// is not rebuilt here.
        /// </summary>
        void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel.FilterJobsBySearchText();
        }

        /// <summary>
        /// Rebuilds the grid from scratch. A row is created only for a job that is visible at that
        /// moment.
        /// </summary>
        void PopulateData()
        {
            itemsGrid.RowDefinitions.Clear();
            itemsGrid.Children.Clear();
            for (int i = 0; i < viewModel.Jobs.Count; i++)
            {
                if (viewModel.Jobs[i].IsVisible)
                {
                    var jobItem = new JobItem()
                    {
                        HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true),
                        VerticalOptions = new LayoutOptions(LayoutAlignment.Fill, true)
                    };
                    jobItem.BindingContext = viewModel.Jobs[i];
                    jobItem.SetBinding(JobItem.IsVisibleProperty, "IsVisible");
                    jobItem.SetBinding(JobItem.IsSelectedProperty, "IsSelected");

                    jobItem.ItemTapped += JobItem_ItemTapped;

                    // Rows use auto height, and each visible job takes the next free row. If only
                    // jobs 0 and 2 are visible, they land in rows 0 and 1.
                    itemsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    itemsGrid.Children.Add(jobItem, 0, itemsGrid.RowDefinitions.Count - 1);
                }
            }
        }

        async void JobItem_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (IsBussy)
                return;

            if (e == null)
                return;

            // The tapped item's string form is matched against JobID, and the first job with that
            // ID is used.
            string jobId = e.Item.ToString();

            var job = viewModel.Jobs.FirstOrDefault(x => x.JobID == jobId);

            if (job == null)
                return;

            // Multiselect flips the tapped job. Single select clears every job first, so at most
            // one job stays selected.
            if (viewModel.Multiselect)
            {
                job.IsSelected = !job.IsSelected;
            }
            else
            {
                foreach (var item in viewModel.Jobs)
                    item.IsSelected = false;

                job.IsSelected = true;
            }

            // Next is full while at least one job is selected and dims with a spring easing when
            // none is.
            if (viewModel.SelectedJobs.Count > 0)
            {
                await NextButton.FadeTo(1);
                IsBussy = false;
            }
            else
                await NextButton.FadeTo(0.3, 300, Easing.SpringIn);
        }

        async void NextButton_Clicked(object sender, EventArgs e)
        {
            if (IsBussy)
                return;

            IsBussy = true;

            try
            {
                // With nothing selected, the select-all button is brightened in multiselect mode
                // as a hint, and no save happens.
                if (viewModel.SelectedJobs.Count == 0)
                {
                    if (viewModel.Multiselect)
                        await SelectAllButton.FadeTo(1);
                    IsBussy = false;
                    return;
                }

                // Dims the buttons and disables search so the selection cannot change during the
                // save.
                await NextButton.FadeTo(0.3);
                if (viewModel.Multiselect)
                    await SelectAllButton.FadeTo(0.3);
                search.IsEnabled = false;
                ShowProgress();

                //check if we are overwriting exsisting crimps. If yes delete them first
                if (viewModel.Multiselect) // overwrite job
                {
                    List<WorkSet> activeWorkSets = await viewModel.GetInspectorActiveWorkSetsForSelection();
                    if (activeWorkSets.Count > 0)
                    {
                        // The number of workset matches fills the placeholder in the localized
                        // question. Declining brightens the buttons again and returns; the finally
                        // block still hides progress and re-enables search.
                        if (!await MessageCenter.DisplayQuestion(string.Format(CrossLocalization.Current["alertBodyDeleteCrimps"], activeWorkSets.Count), CrossLocalization.Current["alertTitleDeleteCrimps"]))
                        {
                            HideProgress();
                            await NextButton.FadeTo(1);
                            if (viewModel.Multiselect)
                                await SelectAllButton.FadeTo(1);
                            IsBussy = false;
                            return;
                        }
                    }
                }

                // UpdateWork is tried only when a workset ID was given, and its success just pops
                // the page. When there is no ID, or UpdateWork returns false, the SaveWork path
                // below runs.
                bool result = _workSetID.HasValue;
                if (result)
                    result = await viewModel.UpdateWork(_workSetID.Value);

                if (result)
                {
                    await Navigation.PopAsync();
                }
                else
                {
                    if (await viewModel.SaveWork())
                    {
                        // The user session is saved only after SaveWork has reported success.
                        await App.WELVEBEXApp.SaveUserSession();
                        if (nextAction == NextAction.PopPageFromNavigationStack)
                        {
                            /// cirmps downloaded. Notify about it
                            MessagingCenter.Send(Application.Current, "CrimpsUploadedMessage", new CrimpsDownloadedMessage());
                            /// if coming from inspector log in. Pop job selection panel
                            if (Navigation.NavigationStack.Count > 0)
                                await Navigation.PopAsync();
                        }
                        else if (nextAction == NextAction.ResetAppMainPage)
                           await App.WELVEBEXApp.ResetMainPage();
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception from the steps above is shown under the localized error title. The
                // finally block then restores the busy flag and the search bar.
                await MessageCenter.DispayError(ex.Message, CrossLocalization.Current["errorTitle"]);
            }
            finally
            {
                HideProgress();
                search.IsEnabled = true;
                IsBussy = false;
            }
        }

        /// <summary>
        /// Pops the top modal page only when the modal stack has one.
        /// </summary>
        async void CloseModalPage()
        {
            if (Navigation.ModalStack.Any())
                await Navigation.PopModalAsync();      
        }

        #endregion
    }
}
