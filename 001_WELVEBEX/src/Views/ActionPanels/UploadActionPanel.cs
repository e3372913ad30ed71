/*
 * Shows the work sets held by an UploadViewModel as tappable rows under a search bar, and offers
 * an upload-all button. When the panel appears, the view model is refreshed and one WorkSetItem
 * row is built for each visible work set. Search edits re-filter the set and recompute the
 * button's look. Tapping a row selects that work set and opens job selection; the button uploads.
 * Both paths share the IsBussy flag, so a second tap or press returns while one is running.
 * _isUploadInProgress also keeps the Close item from dismissing the panel during an upload.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using WELVEBEX.ViewModel;
using WELVEBEX.Controls;
using WELVEBEX.Utils;
using WELVEBEX.Messages;
using Plugin.Localization;


namespace WELVEBEX.Views.ActionPanels
{
	public class UploadActionPanel:ToolsActionPanel
	{
		Grid itemsGrid;
		SearchBar search;
		/// <summary>
		/// Set when a tap or upload handler starts and cleared when it ends, so overlapping
		/// handlers return early.
		/// </summary>
		volatile bool IsBussy = false;
		/// <summary>
		/// True for the whole body of the upload handler, including the early return; the Close
		/// command reads it.
		/// </summary>
		volatile bool _isUploadInProgress = false;

        

        UploadViewModel viewModel
        {
            get;
            set;
        }

        /// <summary>
        /// Lock object that makes the check-and-set of IsBussy in ItemTappedAsync a single step.
        /// </summary>
        private object syncObject = new object();

		public UploadActionPanel()
		{
            Init();
		}

        /// <summary>
        /// The view model is created first because the search bar binds to it and Title is read
        /// from its PromptText.
        /// </summary>
        private void Init()
        {
			viewModel = new UploadViewModel();


			NextButton.Text = CrossLocalization.Current["btnUploadAll"];
			NextButton.BackgroundColor = Color.FromHex("#1277B6");
            NextButton.Opacity = 0.3;
			// Removing before adding leaves exactly one subscription even if Init runs more than
			// once.
			NextButton.Clicked -= NextButton_Clicked;
			NextButton.Clicked += NextButton_Clicked;
                      
			search = new SearchBar() { Placeholder = string.Empty, PlaceholderColor = Color.LightGray };
			search.BackgroundColor = Color.Transparent;
            search.Margin = new Thickness(0);

			search.HeightRequest = 40;
			search.HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true);

			// The search bar gets its own binding context, so its Text and SearchCommand bind to
			// the view model directly.
			search.BindingContext = viewModel;
			search.SetBinding(SearchBar.TextProperty, "SearchText");
			search.SetBinding(SearchBar.SearchCommandProperty, "SearchBoxTextChangedCommand");
            search.TextChanged -= Search_TextChanged;
            search.TextChanged += Search_TextChanged;
			

            itemsGrid = new Grid();
			itemsGrid.HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
			itemsGrid.VerticalOptions = new LayoutOptions(LayoutAlignment.Fill, true);           
			// One star-width column; each work set goes into a row of its own.
			itemsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			Title = viewModel.PromptText;

			MainListPanelMiddle.Children.Add(search);

			var sv = new ScrollView();
            sv.VerticalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
            sv.HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
            sv.Content = itemsGrid;
            MainListPanelMiddle.Children.Add(sv);
			
            InfoPanel.IsVisible = true;
			InfoDescriptionLabel.Text = CrossLocalization.Current["uploadHint"];

			LoadingIndicator.SetBinding(OverlayLoadingView.MessageTextProperty, "PopupText");           
			ToolbarItems.Add(new ToolbarItem { Text = "Close",
				Order = ToolbarItemOrder.Primary, Command = new Command(async () => {

				// Close does nothing during an upload or when no modal page is on the stack.
				if(!_isUploadInProgress && Navigation.ModalStack.Any())
                   await Navigation.PopModalAsync();
			} ) });
			BindingContext = viewModel;
            
		}            	        

		/// <summary>
		/// The button is dimmed while loading; the finally block hides progress and re-derives the
		/// button's opacity even if loading failed.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			try
			{
				await NextButton.FadeTo(0.3, 300);
				ShowProgress();
				await Load();
			}
			catch (Exception ex)
			{
                await MessageCenter.DispayError(ex.Message, CrossLocalization.Current["errorTitle"]);
			}
			finally
			{
				HideProgress();
				PrepareNextButton();
			}
		}

		private async System.Threading.Tasks.Task Load()
		{
			try
			{
				if (viewModel != null)
				{
					await viewModel.RefreshContent();
					PopulateData();
				}
			}
			catch (Exception ex)
			{
				await MessageCenter.DispayError(ex.Message, CrossLocalization.Current["errorTitle"]);
			}
		}

        /// <summary>
        /// Rebuilds all rows from scratch. A row is added only for a visible work set, but the
        /// control is placed at its index in Works. For example, with three work sets and the
        /// second hidden, two row definitions are added and the items land in rows 0 and 2.
        /// </summary>
        private void PopulateData()
        {
            itemsGrid.RowDefinitions.Clear();
            itemsGrid.Children.Clear();
            

            for (int i = 0; i < viewModel.Works.Count; i++)
			{
				if (viewModel.Works[i].IsVisible)
				{                     
                    // The constructor argument is true only when the session role is Inspector.
                    var ws = new WorkSetItem(App.WELVEBEXApp.Session.Role == WELVEBEX.Data.Role.Inspector) { HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true), VerticalOptions = new LayoutOptions(LayoutAlignment.Fill, true) };

                    ws.BindingContext = viewModel.Works[i];
                    // These bindings keep the row in step with its work set, so later filtering
                    // shows or hides rows without a rebuild.
                    ws.SetBinding(VisualElement.IsVisibleProperty, "IsVisible");
					ws.SetBinding(WorkSetItem.IsSelectedProperty, "IsSelected");
                    ws.SetBinding(WorkSetItem.IsWarningDisplayedProperty, "IsWarningDisplayed");
                    ws.SetBinding(WorkSetItem.ArePhotosDisplayedProperty, "ArePhotosDiplayed");
                    ws.GestureRecognizers.Add(new TapGestureRecognizer { TappedCallback = ItemTapped });

                    itemsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    itemsGrid.Children.Add(ws, 0, i);                            
                }
			}           
        }

		void Search_TextChanged(object sender, TextChangedEventArgs e)
		{
			viewModel.FilterWorksSetsBySearchText();
            PrepareNextButton();
		}

		private async void PrepareNextButton()
		{
            // The button is shown at full opacity when at least one visible work set has no
            // warning. For example, two visible sets with one warned gives a count of 1 and
            // opacity 1.
            if (viewModel.Works.Count(x => x.IsVisible && !x.IsWarningDisplayed) > 0 )
				await NextButton.FadeTo(1, 300);
			else
				await NextButton.FadeTo(0.3, 300);
		}

        /// <summary>
        /// The tap callback is synchronous, so it starts the async handler without awaiting it.
        /// </summary>
        private void ItemTapped(View v, object sender)
        {
            Task t = ItemTappedAsync(v);
            Task.WhenAll(t);
        }

        async Task ItemTappedAsync(View v)
        {
            lock(syncObject)
            {
                if (IsBussy)
                    return;
                IsBussy = true;
            }

            try
            {
                try
                {
                    // The offline check comes before any selection change; the return still passes
                    // through the outer finally, which clears IsBussy.
                    if (App.WELVEBEXApp.IsOffline)
                    {
                        await MessageCenter.DispayError(CrossLocalization.Current["alertBodyOffline"], CrossLocalization.Current["alertTitleOffline"]);
                        return;
                    }


                    if (v is WorkSetItem)
                    {
                        WorkSetItem ws = v as WorkSetItem;
                        // The tapped control is matched to its work set by WorkID. Deselecting
                        // everything first leaves the tapped set as the only selected one.
                        var selectedItem = viewModel.Works.FirstOrDefault(x => x.WorkSetID == ws.WorkID);

                        viewModel.DeselectAll();

                        if (selectedItem != null)
                        {
                            selectedItem.IsSelected = true;
                        }
                    }

                    var selectedWorkSet = viewModel.Works.FirstOrDefault(x => x.IsSelected);
                    if (selectedWorkSet != null)
                    {
                        // If the jobs request fails, the modal is popped. If it succeeds with a
                        // null job list, nothing happens.
                        var response = await App.WELVEBEXApp.HttpService.GetJobs();
                        if (!response.HttpResponse.IsSuccess)
                        {
                            await Navigation.PopModalAsync();
                            return;
                        }

                        if (response.Jobs != null)
                        {
                            await Navigation.PushAsync(new JobSelectionActionPanel(response.Jobs, selectedWorkSet.WorkSetID));
                        }
                    }
                }
                catch(Exception ex)
                {
                    await MessageCenter.DispayError(ex.Message, "Error");
                }
            }
            finally
            {
                IsBussy = false;
            }
		}

		void NextButton_Clicked(object sender, EventArgs e)
		{
            Task t = NextButton_ClickedAsync();
            Task.WhenAll(t);
		}

		/// <summary>
		/// Runs the upload-all flow. Every exit after IsBussy is set clears the flag again: the
		/// offline branch resets it directly, and the rest go through the finally block.
		/// </summary>
		async Task NextButton_ClickedAsync()
		{
            if (IsBussy)
                return;
            IsBussy = true;

            if (App.WELVEBEXApp.IsOffline)
            {
                await MessageCenter.DispayError(CrossLocalization.Current["alertBodyOffline"], CrossLocalization.Current["alertTitleOffline"]);
                IsBussy = false;
                return;
            }

            // The filter-reset message is sent before the check for uploadable items, so it goes
            // out even when nothing is uploaded.
            MessagingCenter.Send(Application.Current, "FilterResetMessage", new FilterResetMessage());

			try
			{
                _isUploadInProgress = true;

                // Uses the same rule as PrepareNextButton. The return still runs the finally
                // block, which restores the panel's state.
                if (viewModel.Works.Count(x => x.IsVisible && !x.IsWarningDisplayed) == 0)
				{
					return;
				}

                await NextButton.FadeTo(0.3, 300);
				ShowProgress();
                IsBackButtonDisabled = true; // Should not go back while uploading

				// Item1 is the number of work sets uploaded and Item2 the number of photos.
				var res = await viewModel.Upload();
                var uploaded = res.Item1;
                var uploadedPhotos = res.Item2;

                // Either count above zero counts as success. For example, 3 sets and 0 photos
                // gives the plain message with 3, while 0 sets and 2 photos gives the photo
                // message with 0 and 2. The panel then broadcasts CrimpsUploadedMessage and closes
                // itself.
                if (uploaded > 0 || uploadedPhotos > 0)
                {
                    await MessageCenter.DispayError(uploadedPhotos > 0 ? string.Format(CrossLocalization.Current["alertBodySuccessWithPhotosUpload"], uploaded, uploadedPhotos) : 
                                                     string.Format(CrossLocalization.Current["alertBodySuccessUpload"], uploaded), 
                                                    CrossLocalization.Current["alertTitleSuccessUpload"]);
                    MessagingCenter.Send(Application.Current, "CrimpsUploadedMessage", new CrimpsUploadedMessage());
                    await Navigation.PopModalAsync();
                }
				else 
                {               
                    // Both counts are zero, so the panel stays open after the failure alert.
                    await MessageCenter.DispayError(CrossLocalization.Current["alertBodyFailedUpload"], CrossLocalization.Current["alertTitleFailedUpload"]);
                }


			}
			catch(Exception ex)
			{
                await MessageCenter.DispayError(ex.Message, "Error");
			}
			finally
			{
				// Hides progress, restores back navigation and both flags, then re-derives the
				// button's opacity from the work sets that are left.
				HideProgress();
                IsBackButtonDisabled = false;
                _isUploadInProgress = false;
                IsBussy = false;
                PrepareNextButton();
			}

		}
	}
}
