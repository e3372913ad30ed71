/*
 * Shows and edits one crimp's details (torque, location, comment, notes, approval status and up to
 * ten pictures) as a Xamarin.Forms view. SetContext binds a CrimpViewModel, and the resulting
 * binding-context change copies its editable values into the _actual fields and _inspectionStatus.
 * Close-and-save and swipe both compare the model against that copy, write the chosen status back
 * and report changes through MessagingCenter, so the approval buttons change only
 * _inspectionStatus until one of those paths runs. Pictures are picked through CrossMedia, stored
 * via the IPicturePicker dependency service and the local database, and shown in a five-column
 * thumbnail grid with a full-size viewer. ViewModel.IsBusy keeps swipes and picture paging from
 * overlapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Localization;

using WELVEBEX.Data;
using WELVEBEX.Messages;
using WELVEBEX.Model;
using WELVEBEX.Services.Interfaces;
using WELVEBEX.Utils;
using WELVEBEX.ViewModel;

using DevExpress.Mobile.DataGrid;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELVEBEX.Controls
{
	public partial class CrimpDetailsView : ContentView, ICrimpDetailsView
	{
        /// <summary>
        /// Set only by SetContext; null until the first call, so code reached before then must not
        /// dereference it.
        /// </summary>
        public CrimpViewModel ViewModel { get; private set; }
        public ContentView View { get { return this; } }

        /// <summary>
        /// Values of the bound model captured in OnBindingContextChanged; a difference between
        /// these and the model's current values is what marks the crimp as changed.
        /// </summary>
        private double? _actualTorque;
        private string _actualLocation = string.Empty;
        private string _actualComment = string.Empty;
        private string _actualNotes = string.Empty;
        /// <summary>
        /// Approval choice made with the three status buttons: null for none, true for approved,
        /// false for rejected. It reaches ViewModel.IsApproved only on close or on a swipe that
        /// detects a change.
        /// </summary>
        private bool? _inspectionStatus;
        private UnitsSystem _currentUnitsSystem;
        /// <summary>
        /// Models changed since the last close; its Count is sent with the close message, and the
        /// list is cleared afterwards.
        /// </summary>
        private List<CrimpViewModel> _cripsChangesList = new List<CrimpViewModel>();
        /// <summary>
        /// Separate copy of the model's image list taken in SetContext, so later adds and removes
        /// on ListOfImages make SequenceEqual report a difference.
        /// </summary>
        private List<CrimpPictureData> _actualCrimpPictureList = new List<CrimpPictureData>();

        /// <summary>
        /// Incremented on each detected change and reset to zero on close.
        /// </summary>
        private int countChanges = 0;
        private IPicturePicker _picturePicker;

        enum SwipeDirection { Previous, Next };

        public CrimpDetailsView()
        {
            InitializeComponent();

            // ViewModel is still null here, so the real binding happens in SetContext.
            BindingContext = ViewModel;

            entryCrimpTorque.LineColor = Color.Gray;
            entryCrimpTorqueValidator.IsVisible = false;
            entryCrimpTorqueValidator.Opacity = 0;

            PreviousInspection.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {
                    await OnSeeInspectionsClicked();
                })
            });

            addComments.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {
                    await AddCommentsClicked();
                })
            });

            addNotes.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {
                    await AddNotesClicked();
                })
            });

            // Tapping the background restores the fixed button grid the same way losing focus
            // does; Entry_Unfocused ignores its arguments, so nulls are passed.
            backgroundImage.GestureRecognizers.Add(
                new TapGestureRecognizer()
                {
                    Command = new Command(() =>
                    {
                        Entry_Unfocused(null, null);
                    })
                });

            AddPicture.GestureRecognizers.Add(
                new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        await OnAddPictureClicked();
                    })
                });

            // Both the details layout and the whole screen respond to swipes: left goes to the
            // next crimp, right to the previous one.
            CrimpDetailsLayoutSwipe.SwipedLeft += OnNextCrimpClicked;
            CrimpDetailsLayoutSwipe.SwipedRight += OnPreviousCrimpClicked;

            WholeDetailsScreenSwipe.SwipedLeft += OnNextCrimpClicked;
            WholeDetailsScreenSwipe.SwipedRight += OnPreviousCrimpClicked;

            // KeyboardFlags.None turns off capitalization, spellcheck and suggestions for the
            // location entry.
            entryCrimpLocation.Keyboard = Keyboard.Create(KeyboardFlags.None);

            if (Device.RuntimePlatform == Device.Android)
                btnApprove.WidthRequest = 92;
            if (Device.RuntimePlatform == Device.Android)
                btnReject.WidthRequest = 92;
            if (Device.RuntimePlatform == Device.Android)
                btnClear.WidthRequest = 60;

            _picturePicker = DependencyService.Get<IPicturePicker>();

            // Both attach helpers unsubscribe first, and removing a handler that was never added
            // does nothing, so each control ends up with exactly one subscription even after
            // repeated calls.
            AttachFocusEvents();
            AttachInspectionEvents();
        }

        private void AttachFocusEvents()
        {
            // Unsubscribing before subscribing keeps a second call from making each focus event
            // fire its handler twice.
            DetachFocusEvetns();

            entryCrimpLocation.Focused += Entry_Focused;
            entryCrimpTorque.Focused += Entry_Focused;
            editorComment.Focused += Entry_Focused;
            editorNotes.Focused += Entry_Focused;

            entryCrimpLocation.Unfocused += Entry_Unfocused;
            entryCrimpTorque.Unfocused += Entry_Unfocused;
            editorComment.Unfocused += Entry_Unfocused;
            editorNotes.Unfocused += Entry_Unfocused;
        }

        private void DetachFocusEvetns()
        {
            entryCrimpLocation.Focused -= Entry_Focused;
            entryCrimpTorque.Focused -= Entry_Focused;
            editorComment.Focused -= Entry_Focused;
            editorNotes.Focused -= Entry_Focused;

            entryCrimpLocation.Unfocused -= Entry_Unfocused;
            entryCrimpTorque.Unfocused -= Entry_Unfocused;
            editorComment.Unfocused -= Entry_Unfocused;
            editorNotes.Unfocused -= Entry_Unfocused;
        }

        private void AttachInspectionEvents()
        {
            DetachInspectionEvents();

            btnApprove.Clicked += OnApproveStatusClicked;
            btnReject.Clicked += OnRejectStatusClicked;
            btnClear.Clicked += OnNoneStatusClicked;
        }

        private void DetachInspectionEvents()
        {
            btnApprove.Clicked -= OnApproveStatusClicked;
            btnReject.Clicked -= OnRejectStatusClicked;
            btnClear.Clicked -= OnNoneStatusClicked;
        }

        /// <summary>
        /// Makes the comment editor visible through the model, then tries to focus it.
        /// </summary>
        async Task AddCommentsClicked()
        {
			this.ViewModel.IsCommentVisible = true;
            await FocusEditorWithDelay(editorComment);
        }

        async Task AddNotesClicked()
        {
            this.ViewModel.AreNotesVisible = true;
            await FocusEditorWithDelay(editorNotes);
        }

		/// <summary>
		/// Focuses only an editor that is already visible, waiting 300 ms before and after Focus,
		/// so the returned task takes at least 600 ms; an invisible editor returns at once without
		/// focusing.
		/// </summary>
		async Task FocusEditorWithDelay(Editor editor)
		{
			if (editor.IsVisible)
			{
				await Task.Delay(300);
				editor.Focus();
				await Task.Delay(300);
			}

		}

		/// <summary>
		/// While any text field has focus, the scrollable button grid replaces the fixed one;
		/// Entry_Unfocused reverses the swap.
		/// </summary>
		void Entry_Focused(object sender, FocusEventArgs e)
		{
			this.GridWithButtonFixed.IsVisible = false;
			this.GridWithButtonScrollable.IsVisible = true;
		}

		void Entry_Unfocused(object sender, FocusEventArgs e)
		{
			this.GridWithButtonFixed.IsVisible = true;
			this.GridWithButtonScrollable.IsVisible = false;
		}

		/// <summary>
		/// Nothing is saved while the torque text fails to parse. Otherwise a change against the
		/// snapshot adds the model to _cripsChangesList, the status is written back, the panels
		/// collapse, and a CrimpUpdatedMessage carries a copy of the model, true and the number of
		/// changed crimps. Snapshot, counters and picture copy are then reset even when ViewModel
		/// is null.
		/// </summary>
		internal void CloseAndSaveClicked(object sender, EventArgs e)
        {
            if (!ValidateTorqueEntry())
            {
                ShowTorqueError();
                return;
            }
            HideTorqueError();

            if (this.ViewModel != null)
            {
                // A crimp counts as changed if any captured value, the status or the picture
                // sequence differs. For example, picking Reject on an approved crimp makes
                // _inspectionStatus false against IsApproved true, which is enough on its own.
                if ((_actualTorque != ViewModel.Torque) ||
                    (_actualLocation != ViewModel.Location) ||
                    (_actualComment != ViewModel.Comment) ||
                    (_actualNotes != ViewModel.Notes) ||
                    (_inspectionStatus != ViewModel.IsApproved) ||
                   !_actualCrimpPictureList.SequenceEqual(ViewModel.ListOfImages))
                {
                    countChanges++;

                    if (!_cripsChangesList.Contains(this.ViewModel))
                    {
                        _cripsChangesList.Add(this.ViewModel);
                    }
                }

                // The status is written back whether or not anything changed; when nothing changed
                // it equals the value already there.
                this.ViewModel.IsApproved = _inspectionStatus;

                _actualLocation = string.Empty;
                _actualTorque = null;
                _actualComment = string.Empty;
                _actualNotes = string.Empty;

                this.ViewModel.IsCommentVisible = false;
                this.ViewModel.AreNotesVisible = false;
                MessagingCenter.Send<Application, CrimpUpdatedMessage>(Application.Current, "CrimpUpdatedMessage", new CrimpUpdatedMessage(ViewModel.CreateCopyWithEssentialData(), true, _cripsChangesList.Count));
            }

            countChanges = 0;
            _actualCrimpPictureList.Clear();
            _cripsChangesList.Clear();
        }

        /// <summary>
        /// An empty torque is accepted, meaning no value. Other text must parse as a number with
        /// NumberStyles.Number in the current UI culture's format, so "12.5" passes in a culture
        /// that uses a decimal point, while "12a" fails.
        /// </summary>
        private bool ValidateTorqueEntry()
        {
            if (string.IsNullOrEmpty(entryCrimpTorque.Text))
            {
                return true;
            }

            double localTorque;
            return double.TryParse(entryCrimpTorque.Text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentUICulture.NumberFormat, out localTorque);
        }

        /// <summary>
        /// async void, so callers continue before the 250 ms fade ends; the red underline appears
        /// only after the fade completes. The null check covers calls made before the named
        /// controls exist.
        /// </summary>
        private async void ShowTorqueError()
        {
            if (entryCrimpTorqueValidator != null && entryCrimpTorque != null)
            {
                entryCrimpTorqueValidator.IsVisible = true;
                await entryCrimpTorqueValidator.FadeTo(1, 250);
                entryCrimpTorque.LineColor = Color.Red;
            }
        }

        /// <summary>
        /// Reverses ShowTorqueError: fades the message out over 250 ms, then hides it and restores
        /// the gray underline.
        /// </summary>
        private async void HideTorqueError()
        {
            if (entryCrimpTorqueValidator != null && entryCrimpTorque != null)
            {
                await entryCrimpTorqueValidator.FadeTo(0, 250);
                entryCrimpTorqueValidator.IsVisible = false;
                entryCrimpTorque.LineColor = Color.Gray;
            }
        }

		/// <summary>
		/// Hides the inspections list and fades the details layout and fixed buttons back in;
		/// opacity is set to 0 before IsVisible so the layout does not flash at full opacity.
		/// </summary>
		internal async void OnBackClicked(object sender, EventArgs e)
		{
            await InspectionsLayout.FadeTo(0, 250, Easing.Linear);
            InspectionsLayout.IsVisible = false;
            CrimpDetailsLayout.Opacity = 0;
            CrimpDetailsLayout.IsVisible = true;
            GridWithButtonFixed.IsVisible = true;
            await CrimpDetailsLayout.FadeTo(1, 250, Easing.Linear);
            await GridWithButtonFixed.FadeTo(1, 200, Easing.Linear);
		}

        /// <summary>
        /// Mirror of OnBackClicked: fades out the details and the button bar, hides them, then
        /// fades the inspections list in from zero opacity.
        /// </summary>
        internal async Task OnSeeInspectionsClicked()
        {
            await CrimpDetailsLayout.FadeTo(0, 250, Easing.Linear);
            await GridWithButtonFixed.FadeTo(0, 200, Easing.Linear);
            CrimpDetailsLayout.IsVisible = false;
            GridWithButtonFixed.IsVisible = false;
			InspectionsLayout.Opacity = 0;
			InspectionsLayout.IsVisible = true;
            await InspectionsLayout.FadeTo(1, 250, Easing.Linear);
		}

		/// <summary>
		/// Clearing SelectedItem lets the same row be tapped again and leaves no row highlighted.
		/// </summary>
		internal void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e == null) return; // has been set to null, do not 'process' tapped event
			((ListView)sender).SelectedItem = null; // de-select the row
		}

		/// <summary>
		/// Runs whenever BindingContext changes, which SetContext forces by setting null and then
		/// the model. It records the model's current values as the comparison snapshot, shows the
		/// matching status button and reads the current units system.
		/// </summary>
		protected override async void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

            HideTorqueError();
			// Keep the actual data to easy way to compare it.
			_actualTorque = ViewModel.Torque;
			_actualLocation = ViewModel.Location;
			_actualNotes = ViewModel.Notes;
			_actualComment = ViewModel.Comment;
        
            _currentUnitsSystem = Properties.UnitsSystem;

            _inspectionStatus = ViewModel.IsApproved;

            // A null IsApproved highlights Clear, true highlights Approve and false highlights
            // Reject, matching the three status handlers.
            if (!ViewModel.IsApproved.HasValue) {
                SetActiveButton(btnClear, Color.FromHex("#646464"));
            } else if (ViewModel.IsApproved.Value == true) {
                SetActiveButton(btnApprove, Color.FromHex("#5BC096"));
            }
            else {
                SetActiveButton(btnReject, Color.FromHex("#E0484F"));
            }

			// Moving to 0,0 and fading to 1 undoes the off-screen offset and zero opacity that
			// PerformSwipe leaves on CrimpDetailsLayout.
			await Task.WhenAll(
                CrimpDetailsLayout.TranslateTo(0, 0, 250, Easing.Linear),
                CrimpDetailsLayout.FadeTo(1, 500, Easing.Linear));

            _picturePicker.IsPermissionGranted();
		}

		/// <summary>
		/// Closes any open picture viewer, rebinds, and rebuilds the thumbnails. BindingContext is
		/// cleared before ViewModel is assigned, so setting it to the new model always counts as a
		/// change, even for the same instance, and OnBindingContextChanged reads the new model.
		/// </summary>
		public void SetContext(CrimpViewModel crimp)
        {
            SelectedImage.Source = null;
            ImageLayout.IsVisible = false;
            OverlayImage.IsVisible = false;

            BindingContext = null;
            ViewModel = crimp;
            BindingContext = ViewModel;

            CleanGalleryGrid();

            if (this.ViewModel != null)
            {
                // Clears a busy flag that may have been left set by an earlier swipe or paging
                // call on this model.
                this.ViewModel.IsBusy = false;
                _actualCrimpPictureList.Clear();

                // Copies each entry rather than keeping the list reference, so the snapshot stays
                // as loaded while ListOfImages is edited.
                foreach (CrimpPictureData item in ViewModel.ListOfImages)
                {
                    _actualCrimpPictureList.Add(item);
                }

                if (this.ViewModel.ListOfImages.Count > 0)
                {
                    ShowPicturesInMiniatureGallery();
                }
                else
                {
                    HideMiniatureGalleryGrid();
                }
            }
        }


        /// <summary>
        /// Each status handler unhooks the status buttons while it changes the highlight and
        /// _inspectionStatus, then hooks them again; the model itself is not touched until close or
        /// swipe.
        /// </summary>
        internal void OnNoneStatusClicked(object sender, EventArgs e)
        {
            DetachInspectionEvents();
            SetActiveButton(btnClear, Color.FromHex("#646464"));
            _inspectionStatus = null;
            AttachInspectionEvents();
        }

        internal void OnApproveStatusClicked(object sender, EventArgs e)
        {
            DetachInspectionEvents();
            SetActiveButton(btnApprove, Color.FromHex("#5BC096"));
            _inspectionStatus = true;
            AttachInspectionEvents();
        }

        internal void OnRejectStatusClicked(object sender, EventArgs e)
        {
            DetachInspectionEvents();
            SetActiveButton(btnReject, Color.FromHex("#E0484F"));
            _inspectionStatus = false;
            AttachInspectionEvents();
        }

        /// <summary>
        /// Resets all three buttons to the light background with their own colored text, then
        /// inverts the chosen one: white text on its color.
        /// </summary>
        private void SetActiveButton(Button button, Color backgroundColor)
        {
            btnApprove.BackgroundColor = Color.FromHex("#FAFAFA");
            btnApprove.TextColor = Color.FromHex("#5BC096");

            btnReject.BackgroundColor = Color.FromHex("#FAFAFA");
            btnReject.TextColor = Color.FromHex("#E0484F");

            btnClear.BackgroundColor = Color.FromHex("#FAFAFA");
            btnClear.TextColor = Color.FromHex("#646464");

            button.TextColor = Color.FromHex("#FFFFFF");
            button.BackgroundColor = backgroundColor;
        }

        /// <summary>
        /// Binding null and then the same model again forces a full rebind: the snapshot, status
        /// buttons and thumbnail grid are all rebuilt from the model's current state.
        /// </summary>
        public void RefreshContent()
        {
            var actualViewModel = ViewModel;

            SetContext(null);
            SetContext(actualViewModel);
        }

        /// <summary>
        /// Swiping does nothing when the model reports one crimp or fewer.
        /// </summary>
        private void OnNextCrimpClicked(object sender, EventArgs e)
        {
            if (ViewModel.CrimpsCount > 1)
            {
                PerformSwipe(SwipeDirection.Next);
            }
        }

        private void OnPreviousCrimpClicked(object sender, EventArgs e)
        {
            if (ViewModel.CrimpsCount > 1)
            {
                PerformSwipe(SwipeDirection.Previous);
            }
        }

		/// <summary>
		/// Slides the layout out, jumps it to the opposite side, saves any detected change, then
		/// asks for the neighboring crimp. For Next the multiplier is -1, so the layout moves to x
		/// = -500 and then jumps to +500; Previous does the reverse. IsBusy drops a second swipe
		/// that arrives before the first finishes.
		/// </summary>
		private void PerformSwipe(SwipeDirection direction)
		{
            if (ViewModel.IsBusy)
                return;

            ViewModel.IsBusy = true;

			// Clears focus first so the fixed button grid is restored before the layout moves.
			UnfoucsAll();

			var transitionMultiplier = direction == SwipeDirection.Previous ? 1 : -1;

			Device.BeginInvokeOnMainThread(async () =>
			{
				await Task.WhenAll(
					CrimpDetailsLayout.TranslateTo(500 * transitionMultiplier, 0, 200, Easing.Linear),
					CrimpDetailsLayout.FadeTo(0, 150, Easing.Linear));

				await CrimpDetailsLayout.TranslateTo(-500 * transitionMultiplier, 0, 0);

                // Same change test as CloseAndSaveClicked; here a change is sent at once as a
                // single update with false and a count of 1, while _cripsChangesList keeps growing
                // until close.
                if ((_actualTorque != ViewModel.Torque) ||
                    (_actualLocation != ViewModel.Location) ||
                    (_actualNotes != ViewModel.Notes) ||
                    (_actualComment != ViewModel.Comment) ||
                    (_inspectionStatus != ViewModel.IsApproved) ||
                    !_actualCrimpPictureList.SequenceEqual(ViewModel.ListOfImages))
                {
                    ViewModel.IsApproved = _inspectionStatus;
                    countChanges++;

                    if (!_cripsChangesList.Contains(this.ViewModel))
                    {
                        _cripsChangesList.Add(ViewModel);
                    }

                    MessagingCenter.Send<Application, CrimpUpdatedMessage>(Application.Current, "CrimpUpdatedMessage", new CrimpUpdatedMessage(ViewModel.CreateCopyWithEssentialData(), false, 1));

                }

				// Sent whether or not anything changed; true asks for the next crimp, false for
				// the previous one.
				MessagingCenter.Send<Application, CrimpNextPreviousMessage>(Application.Current, "CrimpNextPreviousMessage", new CrimpNextPreviousMessage(direction == SwipeDirection.Next));

                // Runs on the main thread after the animations and messages, so IsBusy stays set
                // for the whole transition.
                ViewModel.IsBusy = false;
			});
		}

		/// <summary>
		/// Moves focus from the torque entry to the location entry.
		/// </summary>
		private void SetLocationFocus(object sender, EventArgs e)
		{
			this.entryCrimpTorque.Unfocus();
			this.entryCrimpLocation.Focus();
		}

		private void SetTorqueFocus(object sender, EventArgs e)
		{
			this.entryCrimpLocation.Unfocus();
			this.entryCrimpTorque.Focus();
		}

		private void UnfoucsAll()
		{
			this.entryCrimpLocation.Unfocus();
			this.entryCrimpTorque.Unfocus();
			this.editorComment.Unfocus();
			this.editorNotes.Unfocus();
		}


		/// <summary>
		/// Rebuilds the thumbnail grid from ListOfImages. Pictures whose file is missing are
		/// skipped without taking a slot; the rest fill five columns, then a second row, up to ten.
		/// With seven existing files the cells are (0,0) to (4,0), then (0,1) and (1,1).
		/// </summary>
		private void ShowPicturesInMiniatureGallery()
		{
			// The add-picture control stays visible only while fewer than ten pictures are listed,
			// counting entries whose files are missing.
			this.ViewModel.IsAddPictureVisible = (this.ViewModel.ListOfImages.Count < 10);

			int y = 0;
			int x = 0;
			int count = 0;

			PreviewGalleryGrid.Children.Clear();

			// One recognizer is shared by all thumbnails; the tapped thumbnail arrives as the
			// sender.
			TapGestureRecognizer imageTapRecognizer = new TapGestureRecognizer();
			imageTapRecognizer.Tapped += (s, e) =>
			{
				OnImageGalleryTapped(s, e);
			};

			foreach (var picture in this.ViewModel.ListOfImages)
			{
                if ((_picturePicker.FileExists(picture.PictureFilePath)) && count < 10)
				{
					var picSource = ImageSource.FromFile(picture.PictureFilePath);

					if (count == 5)
					{
						y = 1;
						x = 0;
					}

					var thumbnail = new MobImageWithData
					{
						Source = picSource,
						HeightRequest = 50,
						WidthRequest = 50,
						FileImageSize = picture.PictureFileSize,
						CreateDate = picture.PictureCreateDate,
						FilePath = picture.PictureFilePath
					};

					thumbnail.GestureRecognizers.Add(imageTapRecognizer);

					// The grid becomes visible only when at least one file exists, so a list with
					// only missing files leaves it as it was.
					PreviewGalleryGrid.IsVisible = true;
					PreviewGalleryGrid.Children.Add(thumbnail, x, y);

					x++;
					count++;
				}
			}
		}

		private void HideMiniatureGalleryGrid()
		{
			this.PreviewGalleryGrid.IsVisible = false;
		}

		private void CleanGalleryGrid()
		{
			this.PreviewGalleryGrid.Children.Clear();
		}

		/// <summary>
		/// Opens the full-size viewer for a thumbnail. The sender must be a MobImageWithData,
		/// because its Source, size, date and path are read without a null check. Paging arrows are
		/// hidden when exactly one picture is listed.
		/// </summary>
		private async void OnImageGalleryTapped(object sender, EventArgs args)
		{
			this.ViewModel.IsGalleryArrowsVisible = (this.ViewModel.ListOfImages.Count == 1)?false:true;

			var thumbnail = sender as MobImageWithData;

			this.ViewModel.PictureFileSize = "Size: " + thumbnail.FileImageSize + "KB";
			this.ViewModel.PictureCreateDate = "Date: " + thumbnail.CreateDate;

			this.SelectedImage.Source = thumbnail.Source;
			// The viewer's FilePath is what PerformPictures and OnDeleteImageClicked later use to
			// find the current picture.
			this.SelectedImage.FilePath = thumbnail.FilePath;

			this.OverlayImage.IsVisible = true;
			this.ImageLayout.IsVisible = true;

			await Task.WhenAll(this.ImageLayout.FadeTo(1, 200, Easing.Linear),
				this.OverlayImage.FadeTo(1, 200, Easing.Linear));
		}

		/// <summary>
		/// Fades the viewer and overlay out together over 200 ms before hiding them, so they
		/// disappear without a jump.
		/// </summary>
		internal async void OnCloseImageClicked(object sender, EventArgs e)
		{
			await Task.WhenAll(this.ImageLayout.FadeTo(0, 200, Easing.Linear),
				this.OverlayImage.FadeTo(0, 200, Easing.Linear));

			this.ImageLayout.IsVisible = false;
			this.OverlayImage.IsVisible = false;

		}

		internal async void OnDeleteImageClicked(object sender, EventArgs e)
		{
			await DeletePicture(this.SelectedImage.FilePath);
		}

        /// <summary>
        /// After the user confirms, deletes the file and its database row, refreshes the picture
        /// snapshot, pages the viewer to a neighbor, and then removes the entry from ListOfImages.
        /// Declining the question leaves everything unchanged.
        /// </summary>
        public async Task DeletePicture(string filePath)
        {
            bool result = await MessageCenter.DisplayQuestion(CrossLocalization.Current["alertBodyDeletePicture"], CrossLocalization.Current["alertTitleDeletePicture"]);

            if (result) 
            {
                _picturePicker.TryToDeletePhoto(filePath);
                await App.WELVEBEXApp.LocalDatabase.DeleteCrimpPicture(filePath);

				// The snapshot is copied while the deleted picture is still in ListOfImages, so
				// after the removal below the list no longer matches it and the crimp counts as
				// changed.
				this._actualCrimpPictureList.Clear();
				foreach (var crimpPicture in this.ViewModel.ListOfImages)
				{
                    this._actualCrimpPictureList.Add(crimpPicture);
				}

				int indexOfSelectedImage = this.ViewModel.ListOfImages.IndexOf(this.ViewModel.ListOfImages.Find(x => x.PictureFilePath.Contains(filePath)));
				// Deleting any picture but the first pages back to the previous one; deleting the
				// first pages forward. PerformPictures wraps around at either end.
				var direction = (indexOfSelectedImage > 0) ? SwipeDirection.Previous : SwipeDirection.Next;

				// Paging runs before the removal, so it still finds the deleted picture's index;
				// it returns early if IsBusy is set.
				await this.PerformPictures(direction);
                
                // Finds the first picture whose path contains filePath, the same match used for
                // the index above.
                this.ViewModel.ListOfImages.Remove(this.ViewModel.ListOfImages.Find(x => x.PictureFilePath.Contains(filePath)));
                this.ViewModel.IsGalleryArrowsVisible = (this.ViewModel.ListOfImages.Count == 1)?false:true;

                if (ViewModel.ListOfImages.Count > 0)
                {
                    ShowPicturesInMiniatureGallery();
                }
                else
                {
                    // With no pictures left, the gallery grid and the full-size viewer are both
                    // hidden.
                    HideMiniatureGalleryGrid();

					await Task.WhenAll(this.ImageLayout.FadeTo(0, 200, Easing.Linear),
						this.OverlayImage.FadeTo(0, 200, Easing.Linear));

                    this.ImageLayout.IsVisible = false;
                    this.OverlayImage.IsVisible = false;
                }
            }
		}

		/// <summary>
		/// Lets the app keep Bluetooth alive while the system picker is open, and restores the flag
		/// in finally, including after an error or a declined permission prompt. Errors are logged,
		/// not rethrown.
		/// </summary>
		internal async Task OnAddPictureClicked()
		{
            try
            {
                App.WELVEBEXApp.TerminateBluetoothOnSleep = false;

                // When permission is missing, the user may open the app settings; declining
                // returns. Permission is then checked again, so if it is still not granted, no
                // picker opens.
                if (!_picturePicker.IsPermissionGranted())
                {
                    bool result = await MessageCenter.DisplayQuestion(CrossLocalization.Current["alertBodyPermission"], CrossLocalization.Current["alertTitlePermission"]);
                    
                    if (result) {
                        _picturePicker.OpenAppSettings();
                    }
                    else {
                        return;
                    }
                }

                if (_picturePicker.IsPermissionGranted())
                {
                    // Pictures are scaled to at most 1024 pixels on the longer side, compressed at
                    // quality 50 and keep their metadata.
                    await CrossMedia.Current.PickPhotoAsync(
                        new PickMediaOptions
                        {
                            PhotoSize = PhotoSize.MaxWidthHeight,
                            MaxWidthHeight = 1024,
                            SaveMetaData = true,
                            CompressionQuality = 50

                        }).ContinueWith((t) =>
                        {
                            // Cancelled, failed or empty picks add nothing.
                            if (t.IsCanceled || t.IsFaulted || t.Result == null)
                                return;

                            // The save runs on the main thread because it updates ListOfImages and
                            // the gallery grid; the picked file and its stream are disposed when
                            // the save finishes.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                using (var file = t.Result)
                                using (var stream = file.GetStream())
                                    await SavePictureAndAddToGallery(stream, file.Path);
                            });
                        });
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("CrimpDetailsView", "OnAddPictureClicked", Device.RuntimePlatform, ex);
            }
            finally
            {
                App.WELVEBEXApp.TerminateBluetoothOnSleep = true;
            }
        }

        /// <summary>
        /// Copies the picked image into memory, saves it under a new GUID-based .jpg name through
        /// the picture picker, and lists it while fewer than ten pictures are present. The gallery
        /// is redrawn, and the file at imagePath is deleted after the memory stream is disposed.
        /// </summary>
        private async Task SavePictureAndAddToGallery(System.IO.Stream imageStream, string imagePath)
        {
            using (var memoryStream = new System.IO.MemoryStream())
            {
                imageStream.CopyTo(memoryStream);

                string name = System.Guid.NewGuid() + ".jpg";
                CrimpPictureData crimpPicture = await _picturePicker.SavePhoto(imagePath,
                                                                      memoryStream.ToArray(),
                                                                      name);

                if (ViewModel.ListOfImages.Count < 10)
                {
                    ViewModel.ListOfImages.Add(crimpPicture);
                }

                ShowPicturesInMiniatureGallery();
            }

            _picturePicker.TryToDeletePhoto(imagePath);
        }

		/// <summary>
		/// Both arrow handlers use PerformPictures, which wraps around at either end of the list.
		/// </summary>
		private async void OnNextPictureClicked(object sender, EventArgs e)
		{
            await PerformPictures(SwipeDirection.Next);
		}

		private async void OnPreviousPictureClicked(object sender, EventArgs e)
		{
            await PerformPictures(SwipeDirection.Previous);
		}

		/// <summary>
		/// Selects the picture after or before the one shown in the viewer, wrapping around, and
		/// reopens the viewer with it. IsBusy is the same flag PerformSwipe uses, so paging and
		/// swiping cannot overlap.
		/// </summary>
		private async Task PerformPictures(SwipeDirection direction)
		{

            if (this.ViewModel.IsBusy)
                return;

			this.ViewModel.IsBusy = true;
			await this.ImageLayout.FadeTo(0, 200, Easing.Linear);

			int modifyIndex = (direction == SwipeDirection.Previous) ? -1 : +1;
			int index = 0;
			// The current picture is found by the viewer's FilePath; if no path matches, the index
			// is -1, which leads to 0 for Next and to the last picture for Previous.
			CrimpPictureData picture = this.ViewModel.ListOfImages.Find(x => x.PictureFilePath.Contains(this.SelectedImage.FilePath));
			int indexOfSelectedImage = this.ViewModel.ListOfImages.IndexOf(picture);

			int imageCount = this.ViewModel.ListOfImages.Count();

			if (direction == SwipeDirection.Next) {
				index = indexOfSelectedImage + modifyIndex;

				// With four pictures, Next from index 3 wraps to 0, since 3 > 4 - 2; otherwise it
				// moves one forward.
				if (indexOfSelectedImage > (imageCount - 2))
				{
					index = 0;
				}
			} else {
				index = indexOfSelectedImage + modifyIndex;

				// Previous from index 0 wraps to the last picture: with four pictures, imageCount
				// is decremented to 3.
				if (indexOfSelectedImage < 1)
				{
					index = --imageCount;
				}
			}

			picture = this.ViewModel.ListOfImages[index];

			// A temporary thumbnail carries the picture's data so OnImageGalleryTapped can be
			// reused; it is never added to the grid.
			var thumbnail = new MobImageWithData
			{
				Source = ImageSource.FromFile(picture.PictureFilePath),
				HeightRequest = 50,
				WidthRequest = 50,
				FileImageSize = picture.PictureFileSize,
				CreateDate = picture.PictureCreateDate,
				FilePath = picture.PictureFilePath
			};

			// OnImageGalleryTapped is async void, so IsBusy is cleared while the viewer is still
			// fading back in.
			OnImageGalleryTapped(thumbnail, null);

			this.ViewModel.IsBusy = false;
		}
    }
}
